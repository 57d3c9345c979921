/*
 * Shows who killed the player and when, and offers the revive choices the server lists. OnShow
 * reloads the countdown settings from config, clears the labels, hides the buttons and registers
 * for custom message 420. The server's revive data then arrives through OnCallBack, which fills
 * the kill text and lays out the listed buttons. Each revive button sends a relive request whose
 * number matches its slot, some only after a confirmation prompt. Countdown timers send the
 * default choice themselves when they reach zero, and OnHide unregisters the message and stops the
 * main countdown.
 */
using System;
using UnityEngine;

public class DeadPromptPanel : IView
{
    /// <summary>
    /// Rebirth values stored by OnCallBack. All three fill the DeadPrompt_5 line, and only the cost
    /// appears in the confirmation prompt.
    /// </summary>
    private int reviveNeipanTime;
    private int reviveNeipanCost;
    private int reviveNeipanBuff;
    /// <summary>
    /// Seconds before the automatic choice. Both are overwritten from config on every OnShow.
    /// </summary>
    private int reviveCountdown = 120;
    private int quitCountdown = 120;
    /// <summary>
    /// Seconds the nearby button stays disabled in the NianShou scene or a world boss scene. Unlike
    /// the other timers it is not read from config.
    /// </summary>
    private int reviveNearly = 10;//就近复活限制的时间
    /// <summary>
    /// Server cost truncated to int. It is shown in the texts and compared against MIngot before
    /// the paid in-place revive.
    /// </summary>
    private int reviveCost = 10;
    /// <summary>
    /// At or below this role level the in-place revive is free and needs no prompt.
    /// </summary>
    private int freeLevel = 25;
    /// <summary>
    /// Killer text kept by OnCallBack so ConfirmHelp can send it with the help request.
    /// </summary>
    private string mKillerName = string.Empty;

    private UILabel mKilledContent;
    private UILabel mContent, mLabel, mNLabel;
    /// <summary>
    /// The slot index is the number used in the server's result list and, for slots 0, 1, 2 and 4,
    /// the number sent in the relive request.
    /// </summary>
    private UIButton[] btns = new UIButton[5];
    private UIButton helpBtn;//是否求助

    public DeadPromptPanel()
        : base("DeadPromptPanel")
    {
        isDefault = true;
        isSound = false;
        isBgReceiveEvent = false;
        isGuideDefault = true;
        isShowBlackBg = true;
        uiFlag = 3;
    }

    public override void OnStart()
    {
        mNLabel = GetChild<UILabel>("nearly/Label");
        mLabel = GetChild<UILabel>("Countdown");
        mKilledContent = GetChild<UILabel>("killedContent");
        mContent = GetChild<UILabel>("content");

        btns[0] = GetChild<UIButton>("place"); //原地复位
        btns[1] = GetChild<UIButton>("nearly"); //就近复活
        btns[2] = GetChild<UIButton>("king"); //活动地点复活
        btns[3] = GetChild<UIButton>("quit"); //回城复活
        btns[4] = GetChild<UIButton>("resraet"); //内盘重生
        helpBtn = GetChild<UIButton>("Help");
    }

    public override void OnShow()
    {
        base.OnShow();
        // Config values that fail to parse become 0.
        reviveCountdown = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ReviveTimer"), 0);
        freeLevel = UtilTools.IntParse(GameConfigManager.GetConfigDataById("ReviveFreeLevel"), 0);
        quitCountdown = UtilTools.IntParse(GameConfigManager.GetConfigDataById("QuitTimer"), 0);
        //年兽或世界BOSS限制就近复活时间
        if (NationData.GetSceneMode() == SceneMode.NianShou || WorldBossManager.BInWorldBossScene())
        {
            // Runs before HideAll, which only deactivates the button objects. The disabled state
            // set here therefore lasts until OnReviveNearly re-enables the button.
            SetButtonUnClick();
        }
        HideAll();
        // Server pushes on message 420 reach OnPromptCallBack until OnHide unregisters it.
        CustomSystem.RegistCustomCallback(420, OnPromptCallBack);
    }

    /// <summary>
    /// 设置按钮无法点击
    /// </summary>
    private void SetButtonUnClick()
    {
        btns[1].isEnabled = false;
        mNLabel.text = string.Empty;
        // Counts down from reviveNearly. Each tick goes to OnReviveNearly, which shows the
        // remaining seconds in mNLabel.
        TimerManager.AddTimerCount("ButtonUnClick", reviveNearly, OnReviveNearly);
    }

    private void HideAll()
    {
        mLabel.text = string.Empty;
        mKilledContent.text = string.Empty;
        mContent.text = string.Empty;
        for (int i = 0; i < 5; ++i)
        {
            // Skips slots that GetChild left null in OnStart.
            if (btns[i] != null)
            {
                btns[i].gameObject.SetActive(false);
            }
        }
        // Only OnCallBack shows the help button again, and only under its scene and nation rule.
        helpBtn.gameObject.SetActive(false);//是否求助
    }

    /// <summary>
    /// Server reply carrying the revive data. result is the comma-separated list of button slots,
    /// time is passed to GameDefine.ConverLocSecsToTime, and nation is compared with the scene's
    /// nation for the help button.
    /// </summary>
    public void OnCallBack(string result, long time, int flag, string content, long cost, int nation, long neipanCost, int neipanBuff, long neipanTime)
    {
        string string_core = string.Empty;
        // flag 2 uses content as it is. Any other flag passes it through TextManager.GetNameString
        // first.
        if (flag == 2)
        {
            string_core = content;
        }
        else
        {
            string_core = TextManager.GetNameString(content);
        }
        // The costs must be stored before ShowReviveContent runs, because its text lines read
        // these fields.
        reviveCost = (int)cost;
        this.reviveNeipanCost = (int)neipanCost;
        this.reviveNeipanBuff = neipanBuff;
        this.reviveNeipanTime = (int)neipanTime;
        ShowKilledConttent(time, string_core);
        ShowReviveContent(result);
        mKillerName = string_core;

        // Without a role the help button stays hidden, though the kill text and buttons are
        // already set.
        if (ObjectManager.mRole == null)
            return;
        if (ObjectManager.mRole.mDynamicUnit != null)
            ObjectManager.mRole.StopMove();

        //是否求助
        if (GameSceneManager.GetSceneInOutside(GameSceneManager.sceneID) && ObjectManager.mRole.Nation == GameSceneManager.iNation && nation != GameSceneManager.iNation
            || MapConfigManager.IsMidScene(GameSceneManager.sceneID))
        {
            // Reached when an outside scene belongs to the role's nation and the killer's nation
            // differs, or in any mid scene. Because && binds before ||, the mid-scene case needs
            // no nation match. A nation of -1 still keeps the button hidden.
            if (nation != -1)
                helpBtn.gameObject.SetActive(true);
        }
    }

    private void ShowKilledConttent(long time, string name)
    {
        if (mKilledContent == null)
            return;
        string str = GameDefine.ConverLocSecsToTime(time);
        // DeadPrompt_killed is formatted with the converted time first and the killer text second.
        mKilledContent.text = TextManager.GetString("DeadPrompt_killed", str, name);
    }

    /// <summary>
    /// Example: result "0,1,3" shows place, nearly and quit at x -210, 0 and 210, y -161. It writes
    /// three text lines and starts the timers for entries 1 and 3.
    /// </summary>
    private void ShowReviveContent(string result)
    {
        // An empty result leaves every button hidden and starts no countdown.
        if (string.IsNullOrEmpty(result)) return;
        var results = result.Split(',');
        if (results == null || results.Length <= 0)
        {
            if (btns[1] != null)
            {
                btns[1].gameObject.SetActive(true);
                Vector3 v = Vector3.zero;
                v.x = 0;
                v.y = -140f;
                v.z = 0;
                btns[1].transform.localPosition = v;
            }
            if (mContent != null)
                mContent.text = TextManager.GetString("Guild003");
            TimerManager.AddTimerCount("DeadPromptPanel", reviveCountdown, OnReviveCountdown);
            return;
        }
        // spacing is the gap between buttons and firstX the x of the first one. With 3 buttons:
        // -210, 0, 210. With 4: -220, -55, 105, 245 after the +10 and +15 nudges. Counts of 1 or
        // 5+ put every button at x 0.
        int length = results.Length;
        int spacing = 0;//间隔值
        int firstX = 0;//间隔偏移值
        if (length == 2)
        {
            spacing = 300;
            firstX = 0 - 150;
        }
        else if (length == 3)
        {
            spacing = 210;
            firstX = 0 - 210;
        }
        else if (length == 4)
        {
            spacing = 155;
            firstX = 0 - 220;
        }
        string content = string.Empty;
        for (int i = 0; i < length; ++i)
        {
            // Empty entries, or ones that don't parse to 0-4, are skipped. Their position i still
            // counts, so the remaining buttons keep their x slots.
            if (string.IsNullOrEmpty(results[i])) continue;
            int index = UtilTools.IntParse(results[i], -1);
            if (index < 0 || index >= 5) continue;
            if (btns[index] != null)
            {
                btns[index].gameObject.SetActive(true);
                Vector3 v = Vector3.zero;
                if (length == 4 && i == 1)
                {
                    v.x = firstX + spacing * i + 10;
                }
                else if (length == 4 && i == 2)
                {
                    v.x = firstX + spacing * i + 15;
                }
                else
                {
                    v.x = firstX + spacing * i;
                }
                v.y = -161f;
                v.z = 0;
                btns[index].transform.localPosition = v;
                // Slot 2 adds no text line. Slot 0's line depends on the free level, slot 4 fills
                // in the rebirth values, and the others use DeadPrompt_ plus the index.
                if (index != 2)
                {
                    if (index == 0)
                    {
                        if (ObjectManager.mRole != null && ObjectManager.mRole.mLevel <= freeLevel)
                        {
                            content += TextManager.GetString("DeadPrompt_0") + "\n";
                        }
                        else
                        {
                            content += TextManager.GetString("DeadPrompt_4", reviveCost) + "\n";
                        }
                    }
                    else if (index == 4) // 内盘重生
                    {
                        content += TextManager.GetString("DeadPrompt_5", this.reviveNeipanCost, this.reviveNeipanBuff, this.reviveNeipanTime) + "\n";
                    }
                    else
                    {
                        content += TextManager.GetString("DeadPrompt_" + index) + "\n";
                    }
                }
                // Both timers use the name DeadPromptPanel, which OnHide and the zero-count
                // callbacks destroy.
                if (index == 1)
                {
                    TimerManager.AddTimerCount("DeadPromptPanel", reviveCountdown, OnReviveCountdown);
                }
                else if (index == 3)
                {
                    TimerManager.AddTimerCount("DeadPromptPanel", quitCountdown, OnQuitCountdown);
                }
            }
        }
        // Lines are joined with \n, and the last one keeps its trailing newline.
        mContent.text = content;
    }

    private void OnPromptCallBack(SysUtils.VarList args)
    {
        // Element 2 of message 420 is the command. Only command 1 is handled, and it hides the
        // panel.
        int command = args.GetInt(2);
        if (command == 1)
        {
            Hiding();
        }
    }

    /// <summary>
    /// 就近复活阻止倒计时
    /// </summary>
    /// <param name="count"></param>
    /// <param name="args"></param>
    void OnReviveNearly(int count, params object[] args)
    {
        // At zero the timer is removed and the button becomes usable again. Until then the label
        // reads UI30105 followed by the remaining count in brackets.
        if (count == 0 && btns != null && btns.Length >= 2)
        {
            TimerManager.DestroyTimer("ButtonUnClick");
            btns[1].isEnabled = true;
            mNLabel.text = TextManager.GetUIString("UI30105");
        }
        else
        {
            mNLabel.text = count.ToString();
            mNLabel.text = TextManager.GetUIString("UI30105") + "(" + count.ToString() + ")";
        }
    }

    void OnReviveCountdown(int count, params object[] args)
    {
        if (count == 0)
        {
            TimerManager.DestroyTimer("DeadPromptPanel");
            // At zero the panel sends relive 1 by itself, the same request the nearby button
            // sends.
            GameCommand.SendCustom(CustomHeader.CH_CLIENT_CUSTOMMSG_REQUEST_RELIVE, 1);
        }
        else
        {
            if (mLabel != null)
            {
                mLabel.text = TextManager.GetString("DeadPrompt_revive", count);
            }
        }
    }

    void OnQuitCountdown(int count, params object[] args)
    {
        if (count == 0)
        {
            TimerManager.DestroyTimer("DeadPromptPanel");
            // At zero it does what the quit button does: it queries the scene to return to and
            // hides the panel.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_SCENE_BACK);
            Hiding();
        }
        else
        {
            if (mLabel != null)
            {
                mLabel.text = TextManager.GetString("DeadPrompt_quit", count);
            }
        }
    }

    public void OnCallSystemText(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            // A pooled PromptType carries the UI10087 notice shown when the player lacks ingots
            // for the paid revive.
            PromptType param = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            param.top = false;
            param.content = TextManager.GetString("UI10087");
            param.style = PromptType.Style.NONE;
            systemText.AddText(param);
        }
    }

    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt promt = view as SystemPrompt;
        if (promt != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI10085"); ;
            // Confirming calls OnSureResurrectClick, which sends relive 0.
            data.content = TextManager.GetString("DeadPrompt_revive_cost", reviveCost);
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = OnSureResurrectClick;
            promt.UpdateContent(data);
        }
    }

    public void OnCallSystemPromptNeiPan(IView view, params object[] args)
    {
        SystemPrompt promt = view as SystemPrompt;
        if (promt != null)
        {
            PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            data.layer = 3;
            data.title = TextManager.GetUIString("UI10085"); ;
            // Only the rebirth cost is shown here. Confirming sends relive 4 through
            // OnSureResurrectNeiPanClick.
            data.content = TextManager.GetString("DeadPrompt_nirvana_cost", reviveNeipanCost);
            data.style = PromptType.Style.CANCEL;
            data.callback_ok = OnSureResurrectNeiPanClick;
            promt.UpdateContent(data);
        }
    }

    void OnSureResurrectNeiPanClick(PromptType data = null)
    {
        GameCommand.SendCustom(CustomHeader.CH_CLIENT_CUSTOMMSG_REQUEST_RELIVE, 4);
    }

    public override void OnClick(GameObject sender, object param)
    {
        // Each relive request carries the slot number of the clicked button.
        if (sender == btns[1].gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CH_CLIENT_CUSTOMMSG_REQUEST_RELIVE, 1);
        }
        else if (sender == btns[4].gameObject) // 内盘重生
        {
            // The prompt view is shown first if it is absent, then CallViewFunc fills it with the
            // rebirth confirmation.
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPromptNeiPan);
        }
        else if (sender == btns[2].gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CH_CLIENT_CUSTOMMSG_REQUEST_RELIVE, 2);
        }
        else if (sender == btns[0].gameObject)
        {
            // Uses the same free-level rule as the text built in ShowReviveContent, so a free
            // revive is sent with no prompt.
            if (ObjectManager.mRole != null && ObjectManager.mRole.mLevel <= freeLevel)
            {
                GameCommand.SendCustom(CustomHeader.CH_CLIENT_CUSTOMMSG_REQUEST_RELIVE, 0);
            }
            else
            {
                // The ingot check happens on the client before any prompt. Short funds only show a
                // notice and send nothing.
                if (Instance.Get<MoneyData>().MIngot < reviveCost)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
                }
                else
                {
                    if (!GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.ShowView<SystemPrompt>();
                    }
                    GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
                }
            }
        }
        else if (sender == btns[3].gameObject)
        {
            // Quit sends no relive request. It queries the scene to return to and hides the panel.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_SCENE_BACK);
            Hiding();
        }
        //是否求助
        else if (sender == helpBtn.gameObject)
        {
            // Unlike the revive prompts, this one passes its PromptType straight to ShowView
            // instead of using CallViewFunc.
            string tiptext = string.Empty;
            tiptext = TextManager.GetSysString("deadhelp00002");
            PromptType par = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            par.layer = 3;
            par.title = TextManager.GetUIString("UI50022"); ;
            par.content = tiptext;
            par.style = PromptType.Style.CANCEL;
            par.callback_ok = ConfirmHelp;
            GUIManager.ShowView<SystemPrompt>(par);
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        CustomSystem.UnRegistCustomCallback(420, OnPromptCallBack);
        // Only the DeadPromptPanel timer is destroyed here. ButtonUnClick is destroyed by
        // OnReviveNearly when its count reaches zero.
        TimerManager.DestroyTimer("DeadPromptPanel");
    }


    public override void OnDestroy()
    {
        mKilledContent = null;
        mContent = null;
        mLabel = null;
        helpBtn = null;

        for (int i = 0; i < 5; ++i)
        {
            btns[i] = null;
        }
        btns = null;
        base.OnDestroy();
    }

    void OnSureResurrectClick(PromptType data = null)
    {
        GameCommand.SendCustom(CustomHeader.CH_CLIENT_CUSTOMMSG_REQUEST_RELIVE, 0);
    }
    //确认求助按钮回调
    void ConfirmHelp(PromptType data)
    {
        // The stored killer text is sent as a wide string with help type
        // CALLHELPTYPE_KILLER_XIANGCHOU.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_CALLHELP, (int)CallHelpType.CALLHELPTYPE_KILLER_XIANGCHOU,WideString.ToWideString(mKillerName));
    }
}
