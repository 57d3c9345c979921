/*
 * Runs the in-scene secret-realm HUD: it shows the frame that matches each server message, runs
 * countdowns for it, and lights or blinks three stars as time passes. OnShow hides the main frames
 * and queries the server. Replies arrive through OnSecretCallBack, which is registered for custom
 * message 418 in OnCreate and removed in OnDestroy. It reads a header and passes the rest of the
 * list to one handler per frame. Each handler shows its frame and starts a keyed TimerManager
 * countdown whose tick redraws the time label and, for the open and screen frames, the stars.
 */
using UnityEngine;
using SysUtils;
using System;

public class SecretPanel : IView
{
    public const string Name = "SecretPanel";

    /// <summary>
    /// 更新秘境倒计时标志量
    /// </summary>
    private const string SECRETSCREENKEY = "SecretScreenKey";
    /// <summary>
    /// Each key names one TimerManager countdown, so starting a timer again under the same key and
    /// destroying it later both go through the key. OnStopTimeCountDown destroys all seven keys.
    /// </summary>
    private const string SECRETOPENKEY = "SecretOpenKey";
    private const string SECRETCANGBINAWARDKEY = "SecretCangBinAwardKey";
    private const string SECRETPETKEY = "SecretPetKey";
    private const string SECRETUPDATEPOS = "SecretUpdatePos";
    private const string SECRETNAJINAWARDKEY = "SecretNaJinAwardKey";
    private const string SECRETNIBAOAWARDKEY = "SecretNiBaoAwardKey";

    private UIButton quit;

    private GameObject award_CangBinFrame;

    private GameObject screenFrame;

    private GameObject openFrame;

    private GameObject petFrame;

    private GameObject award_NaJinFrame;

    private GameObject award_NiBaoFrame;

    private GameObject petFrame_addBtn;

    /// <summary>
    /// Holds the last elite state read from a SECRET_SCENE_ELITE_POS message. It stays -1 until the
    /// first such message arrives.
    /// </summary>
    private int bossState = -1;

    /// <summary>
    /// Printed as the first number of the boss label ("bossNum of 1"). It is set to 0 when a new
    /// elite is born and to 1 when the elite boss dies.
    /// </summary>
    private int bossNum = 0;

    public SecretPanel()
        : base(Name)
    {
        this.isGuideDefault = true;
        this.mbHideDestroy = false;
        isDefault = true;
    }

    public override void OnCreate(object arge)
    {
        base.OnCreate(arge);
        // Routes server custom messages with id 418 to OnSecretCallBack. OnDestroy unregisters the
        // same pair, so the panel must not outlive its registration.
        CustomSystem.RegistCustomCallback(418, OnSecretCallBack);
    }

    public override void OnStart()
    {
        quit = GetChild<UIButton>("offset/quit");

        award_CangBinFrame = GetChild("offset/CangBinFrame");

        award_NaJinFrame = GetChild("offset/NaJinFrame");

        award_NiBaoFrame = GetChild("offset/NiBaoFrame");

        screenFrame = GetChild("offset/Screen");

        openFrame = GetChild("offset/Open");

        petFrame = GetChild("offset/Pet");

        petFrame_addBtn = GetChild("offset/Pet/addNum");

        // Stars start hidden on the CangBin frame, which lights them itself from its counts, and
        // visible on the screen and open frames, whose timer ticks then turn them off as time
        // runs.
        SetActiveStar(award_CangBinFrame, false);

        SetActiveStar(screenFrame, true);

        SetActiveStar(openFrame, true);
    }

    public override void OnShow()
    {
        base.OnShow();
        // Starts from a blank HUD: boss labels off, the CangBin, pet, screen and open frames
        // hidden, quit shown. A server reply re-enables whichever frame applies.
        SetShowBossLabel(false);
        award_CangBinFrame.SetActive(false);
        petFrame.SetActive(false);
        screenFrame.SetActive(false);
        openFrame.SetActive(false);
        quit.gameObject.SetActive(true);

        // Asks for the current scene info. The answer comes back through OnSecretCallBack and
        // decides which frame is shown.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_INFOR_SCENE_INFO);

        // Only the three award realm types also ask whether the scene award can be taken. The
        // current type is passed so the reply can be matched to it.
        if (SecretManager.GetCurSecretType == SecretManager.SecretType.AWARD_CANGBIN
            || SecretManager.GetCurSecretType == SecretManager.SecretType.AWARD_NAJIN
            || SecretManager.GetCurSecretType == SecretManager.SecretType.AWARD_NIBAO)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_ENABLE_TAKESCENEAWARD, (int)SecretManager.GetCurSecretType);
        }

        // On the next scene change the panel destroys itself, and OnSceneChangeClose removes this
        // same handler.
        GameSceneManager.mSceneChanged.AppendCalls(OnSceneChangeClose);
    }

    private void OnSceneChangeClose(params object[] args)
    {
        GUIManager.DestroyView<SecretPanel>();

        GameSceneManager.mSceneChanged.RemoveCalls(OnSceneChangeClose);
    }

    private void OnGetElitePos()
    {
    }

    public override void OnHide()
    {
        base.OnHide();
        // Hiding the panel stops every countdown, so no tick writes to labels that are not shown.
        OnStopTimeCountDown();
    }

    public override void OnDestroy()
    {
        CustomSystem.UnRegistCustomCallback(418, OnSecretCallBack);
        quit = null;
        award_CangBinFrame = null;
        screenFrame = null;
        openFrame = null;
        petFrame = null;
        award_NaJinFrame = null;
        award_NiBaoFrame = null;
        base.OnDestroy();
    }

    public override void OnClick(GameObject sender, object param)
    {
        // The quit button opens a confirm prompt whose text depends on the realm type. ALONE and
        // ALONE_ELITE share UI13025, PET uses UI13035, and every other type uses UI13027.
        if (sender == quit.gameObject)
        {
            string content = string.Empty;
            if (SecretManager.GetCurSecretType == SecretManager.SecretType.ALONE)
            {
                content = TextManager.GetUIString("UI13025");
            }
            else if (SecretManager.GetCurSecretType == SecretManager.SecretType.ALONE_ELITE)
            {
                content = TextManager.GetUIString("UI13025");
            }
            else if (SecretManager.GetCurSecretType == SecretManager.SecretType.PET)
            {
                content = TextManager.GetUIString("UI13035");
            }
            else
            {
                content = TextManager.GetUIString("UI13027");
            }
            // The prompt object comes from the pool. If the pool returns null, no prompt is shown
            // and the click does nothing.
            PromptType data = PoolManager.PopObject<PromptType>(MemoryType.PromptType);
            if (data != null)
            {
                data.layer = 3;
                data.title = TextManager.GetUIString("UI50022");
                data.content = content;
                data.style = PromptType.Style.CANCEL;
                // Quitting is only sent to the server after the player confirms, through
                // ConfirmQuit.
                data.callback_ok = ConfirmQuit;
                GUIManager.ShowView<SystemPrompt>(data);
            }
        }
        else if (sender == petFrame_addBtn)
        {
            // The pet frame's add button sends the same SET_MONSTER extend request that
            // SecretPetEnterPanel's add button uses.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_INFOR_ADD_EXTENDINFO, (int)ExtendType.SET_MONSTER);
        }
    }

    private void OnStopTimeCountDown()
    {
        TimerManager.DestroyTimer(SECRETSCREENKEY);
        TimerManager.DestroyTimer(SECRETOPENKEY);
        TimerManager.DestroyTimer(SECRETCANGBINAWARDKEY);
        TimerManager.DestroyTimer(SECRETPETKEY);
        TimerManager.DestroyTimer(SECRETUPDATEPOS);
        TimerManager.DestroyTimer(SECRETNAJINAWARDKEY);
        TimerManager.DestroyTimer(SECRETNIBAOAWARDKEY);
    }

    /// <summary>
    /// 设置星星显示
    /// </summary>
    private void SetActiveStar(GameObject parent, bool value)
    {
        // Expects a "stars" child holding star0, star1 and star2 under the given frame, and sets
        // all three to the same visibility.
        GameObject star0 = GetChild("stars/star0", parent);

        GameObject star1 = GetChild("stars/star1", parent);

        GameObject star2 = GetChild("stars/star2", parent);

        star0.SetActive(value);

        star1.SetActive(value);

        star2.SetActive(value);
    }

    private void OnClickAddHandler()
    {
    }

    /// <summary>
    /// 确认购买
    /// </summary>
    private void ConfirmBuy(PromptType data)
    {
        // Asks the server for the SET_BUY extension. It takes the prompt data to fit the prompt
        // callback signature.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_INFOR_ADD_EXTENDINFO, (int)ExtendType.SET_BUY);
    }

    /// <summary>
    /// 秘境信息回调函数
    /// </summary>
    private void OnSecretCallBack(VarList args2)
    {
        // Works on a pooled copy of the incoming list. The same copy is handed to result panels
        // and SecretCountDownPanel.
        VarList args = VarList.GetVarList();
        args.Copy(args2);
        // The first two entries are skipped. The header is read at entry 2, and each
        // GetInt(index++) reads then advances, so every handler receives the index just past the
        // values already read.
        int index = 2;
        int header = args.GetInt(index++);
        // One branch per header. The score-control branch splits again on the count style to reach
        // the open frame or the screen frame.
        if (header == (int)SceneCommitType.SSCT_QUERY_INFOR_SOCRE_CONTROL)
        {
            int key = args.GetInt(index++);
            if (key == (int)CountStyle.COUNT_ALONE)
            {
                OnReciveOpenInfo(args, index);
            }
            else if (key == (int)CountStyle.COUNT_SCREEN)
            {
                OnReciveScreenInfo(args, index);
            }
        }
        else if (header == (int)SceneCommitType.SSCT_QUERY_INFOR_ADD_EXTENDINFO)
        {
            OnRecivePetInfo(args, index);
        }
        else if (header == (int)SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_GET_AWARD)
        {
            // Award messages carry a result type that picks the CangBin, NaJin or NiBao frame.
            // Other result types are ignored.
            int key = args.GetInt(index++);
            if (key == (int)ResultType.SAT_CUP_NATION_AWARD)
            {
                OnReciveAwardCangBinTime(args, index);
            }
            else if(key == (int)ResultType.SAT_NAJIN_NATION_AWARD)
            {
                OnReciveAwardNaJinTime(args, index);
            }
            else if (key == (int)ResultType.SAT_NIBAO_NATION_AWARD)
            {
                OnReciveAwardNiBaoTime(args, index);
            }
        }
        else if (header == (int)SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_SHOW_RESULT)
        {
            // Result panels open only while the player is still in a secret scene. Any existing
            // instance is destroyed first, so the new one is built from this message's data.
            if (SecretManager.CheckIsSecretScene())
            {
                if (GUIManager.HasView<SecretOverPanel>())
                {
                    GUIManager.DestroyView<SecretOverPanel>();
                }
                GUIManager.ShowView<SecretOverPanel>(args);
            }
        }
        else if (header == (int)SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_SHOW_AWARD_RESULT)
        {
            if (SecretManager.CheckIsSecretScene())
            {
                if (GUIManager.HasView<SecretAwardOverPanel>())
                {
                    GUIManager.DestroyView<SecretAwardOverPanel>();
                }
                GUIManager.ShowView<SecretAwardOverPanel>(args);
            }
        }
        else if (header == (int)CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE)
        {
            // A plain scene-query header closes whichever result panel is open. Because of the
            // else-if, the award panel is only closed when no SecretOverPanel exists.
            if (GUIManager.HasView<SecretOverPanel>())
            {
                GUIManager.DestroyView<SecretOverPanel>();
            }
            else if (GUIManager.HasView<SecretAwardOverPanel>())
            {
                GUIManager.DestroyView<SecretAwardOverPanel>();
            }
        }
        else if (header == (int)SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_ELITE_POS)
        {
            // New elite born: the counter resets to 0, an arrow points to the position, the boss
            // labels show, and SecretMonsterPanel is recreated. Elite boss dead: the counter
            // becomes 1, quit is hidden, and the arrow is removed. New boss born: only the arrow
            // and labels are updated, and the counter is kept.
            bossState = args.GetInt(index++);
            if (bossState == (int)ClientFunc.SA_NEW_ELITE_BORN)
            {
                bossNum = 0;
                OnAddPosition(args, index);
                SetShowBossLabel(true);
                if (GUIManager.HasView<SecretMonsterPanel>())
                {
                    GUIManager.DestroyView<SecretMonsterPanel>();
                }
                GUIManager.ShowView<SecretMonsterPanel>();
            }
            else if (bossState == (int)ClientFunc.SA_ELITE_BOSS_DEAD)
            {
                bossNum = 1;
                SetShowBossLabel(true);
                quit.gameObject.SetActive(false);
                OnRemovePostion(args, index);
            }
            else if (bossState == (int)ClientFunc.SA_NEW_BOSS_BORN)
            {
                OnAddPosition(args, index);
                SetShowBossLabel(true);
            }
        }
        else if (header == (int)SecretEnterPanel.SecretSecondMsg.SECRET_SCENE_COUNT_DOWN)
        {
            // A server countdown replaces this panel's timers. All of them are stopped before
            // SecretCountDownPanel opens, and it opens at most once.
            OnStopTimeCountDown();
            if (GUIManager.HasView<SecretCountDownPanel>() == false)
                GUIManager.ShowView<SecretCountDownPanel>(args);
        }
    }

    private void OnResolveQueryServer(VarList args, int index)
    {
    }

    #region //独立秘密
    private void OnReciveOpenInfo(VarList args, int index)
    {
        openFrame.SetActive(true);

        // Expected layout after the key: silver limit, one skipped entry, experience limit, one
        // skipped entry, then the countdown length in seconds.
        int silverLimit = args.GetInt(index++);
        index++;
        int exprieceLimit = args.GetInt(index++);
        index++;
        int time = args.GetInt(index++);

        UILabel labGnum = GetChild<UILabel>("GNum", openFrame);
        labGnum.text = TextManager.GetString("UI18008", silverLimit, exprieceLimit);

        // Starts or replaces the open-frame countdown. OnOpenTimerEvent receives the count on each
        // tick.
        TimerManager.AddTimerCount(SECRETOPENKEY, time, OnOpenTimerEvent);
    }

    /// <summary>
    /// true 显示boss label, false 显示时间和银币文字
    /// </summary>
    /// <param name="visible"></param>
    private void SetShowBossLabel(bool visible)
    {
        //银两
        UILabel labGnum = GetChild<UILabel>("GNum", openFrame);
        UILabel labelG = GetChild<UILabel>("labBoss", openFrame);
        //秘境目标
        UILabel labelB = GetChild<UILabel>("LabelB", openFrame);
        //秘境目标结束
        UILabel labelH = GetChild<UILabel>("LabelG", openFrame);

        // true shows the target label and the boss counter and hides the end label and the silver
        // label. false does the reverse.
        labelB.gameObject.SetActive(visible);
        labelG.gameObject.SetActive(visible);
        // Uses the same UI18008 text as the silver line, filled with bossNum and 1, so the boss
        // label reads as 0 of 1 or 1 of 1.
        labelG.text = TextManager.GetString("UI18008", bossNum, 1);

        labelH.gameObject.SetActive(!visible);

        labGnum.gameObject.SetActive(!visible);
    }

    void OnOpenTimerEvent(int count, params object[] args)
    {
        if (this == null)
            return;

        // Redraws the open-frame time, then reads the current scene's star thresholds to update
        // and blink its stars.
        UILabel label = GetChild<UILabel>("alonetime", openFrame);
        SetFrameCountTime(count, label);

        SecretItemVo item = SecretManager.GetDataBySceneId(GameSceneManager.sceneID);
        if (item != null)
        {
            // starLevel is split into at least three parts. Part 0 is the time limit for three
            // stars, part 1 for two stars and part 2 for one star; with fewer parts the stars are
            // left as they are.
            string[] str_star = UtilTools.FormatStringDot(item.starLevel);
            if (str_star.Length >= 3)
            {
                int star_value_3 = UtilTools.IntParse(str_star[0]);
                int star_value_2 = UtilTools.IntParse(str_star[1]);
                int star_value_1 = UtilTools.IntParse(str_star[2]);

                SetStartLevel(openFrame, count, item.limitTime, star_value_3, star_value_2, star_value_1);
                SetStartFlicker(openFrame, count, item.limitTime, star_value_3, star_value_2, star_value_1);
            }
        }
    }

    #endregion

    #region //中原宠物
    private void OnRecivePetInfo(VarList args, int index)
    {
        if (petFrame != null)
        {
            petFrame.SetActive(true);
        }

        int time = args.GetInt(index++);
        // Starts the pet countdown. Each tick only redraws the pet frame's time label.
        TimerManager.AddTimerCount(SECRETPETKEY, time, OnPetTimerEvent);
    }

    void OnPetTimerEvent(int count, params object[] args)
    {
        UILabel label = GetChild<UILabel>("time", petFrame);
        SetFrameCountTime(count, label);
    }
    #endregion

    /// <summary>
    /// 设置时间
    /// </summary>
    private void SetFrameCountTime(int count, UILabel label)
    {
        if (label != null && count >= 0)
        {
            // The count in seconds is added to DateTime's zero value, so its hour, minute and
            // second fields give the clock text. For example, 125 gives 00:02:05.
            DateTime date = new DateTime();
            date = date.AddSeconds(count);
            // Counts above 60 use the white text and 60 or less use the red text. So 61 is white,
            // while 60 (00:01:00) and 45 (00:00:45) are red.
            if (count > 60)
            {
                label.text = TextManager.GetString("secret_panel_time_white", date.Hour.ToString("00"), date.Minute.ToString("00"), date.Second.ToString("00"));
            }
            else
            {
                label.text = TextManager.GetString("secret_panel_time_red", date.Hour.ToString("00"), date.Minute.ToString("00"), date.Second.ToString("00"));
            }
        }
    }

    #region //通天塔
    /// <summary>
    /// 通天塔
    /// </summary>
    private void OnReciveScreenInfo(VarList args, int index)
    {
        if (screenFrame != null)
        {
            screenFrame.SetActive(true);
        }
        int time = args.GetInt(index++);
        TimerManager.AddTimerCount(SECRETSCREENKEY, time, OnScreenTimerEvent);
    }
    #endregion

    #region //龙鳍
    private void OnReciveAwardNiBaoTime(VarList args, int index)
    {
        if (award_NiBaoFrame != null)
        {
            award_NiBaoFrame.SetActive(true);
        }

        int time = args.GetInt(index++);
        // NiBao and NaJin each have their own key, so their countdowns run and stop independently.
        TimerManager.AddTimerCount(SECRETNIBAOAWARDKEY, time, OnReciveAwardNiBaoCountTime);
    }

    private void OnReciveAwardNiBaoCountTime(int count, params object[] args)
    {
        UILabel label = GetChild<UILabel>("time", award_NiBaoFrame);
        SetFrameCountTime(count, label);
    }

    #endregion

    #region //纳金
    /// <summary>
    /// 收到纳金奖励阶段时间
    /// </summary>
    private void OnReciveAwardNaJinTime(VarList args, int index)
    {
        if (award_NaJinFrame != null)
        {
            award_NaJinFrame.SetActive(true);
        }

        int time = args.GetInt(index++);
        TimerManager.AddTimerCount(SECRETNAJINAWARDKEY, time, OnReciveAwardNaJinCountTime);
    }

    private void OnReciveAwardNaJinCountTime(int count, params object[] args)
    {
        UILabel label = GetChild<UILabel>("time", award_NaJinFrame);
        SetFrameCountTime(count, label);
    }

    #endregion

    #region //国庆秘境
    /// <summary>
    /// 国家秘境
    /// </summary>
    private void OnReciveAwardCangBinTime(VarList args, int index)
    {
        award_CangBinFrame.gameObject.SetActive(true);

        // Seven ints in fixed order: star count, boss count, box count, their three maxima, and
        // the countdown. The local bossNum hides the field, so the boss label counter is not
        // changed here.
        int star_num3 = args.GetInt(index++);
        int bossNum = args.GetInt(index++);
        int boxNum = args.GetInt(index++);
        int star_max3 = args.GetInt(index++);
        int bossMax = args.GetInt(index++);
        int boxMax = args.GetInt(index++);
        int time = args.GetInt(index++);

        UILabel star3 = GetChild<UILabel>("Enum", award_CangBinFrame);
        UILabel labBoss = GetChild<UILabel>("BossNum", award_CangBinFrame);
        UILabel labBox = GetChild<UILabel>("BoxNum", award_CangBinFrame);

        labBoss.text = TextManager.GetString("UI310237", bossNum, bossMax);
        star3.text = TextManager.GetString("UI310238", star_num3, star_max3);
        labBox.text = TextManager.GetString("UI310236", boxNum, boxMax);

        GameObject star_obj0 = GetChild("stars/star0", award_CangBinFrame);
        GameObject star_obj1 = GetChild("stars/star1", award_CangBinFrame);
        GameObject star_obj2 = GetChild("stars/star2", award_CangBinFrame);
        // Each star lights when one count reaches its maximum: star0 for stars, star1 for boxes,
        // star2 for bosses.
        star_obj0.SetActive(star_num3 == star_max3);
        star_obj1.SetActive(boxNum == boxMax);
        star_obj2.SetActive(bossNum == bossMax);

        // The CangBin tick only redraws the time. Its stars come from the counts above, not from
        // star thresholds.
        TimerManager.AddTimerCount(SECRETCANGBINAWARDKEY, time, OnNationTimerEvent);
    }

    void OnNationTimerEvent(int count, params object[] args)
    {
        UILabel label = GetChild<UILabel>("alonetime", award_CangBinFrame);
        SetFrameCountTime(count, label);
    }
    #endregion

    private void OnAddPosition(VarList args, int index)
    {
        // Skips one entry, then reads x and z. The arrow target keeps the role's current y.
        index++;
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null)
        {
            Vector3 pos = mRole.Position;
            pos.x = args.GetFloat(index++);
            pos.z = args.GetFloat(index++);
            mRole.DisplayArrow(pos, 1, 5);
        }
    }

    private void OnRemovePostion(VarList args, int index)
    {
        index++;
        CRoleObject mRole = ObjectManager.mRole;
        if (mRole != null)
        {
            // Clears the arrow that OnAddPosition showed for the elite.
            mRole.HideArrowPrompt();
        }
    }

    #region //屠魔秘境
    void OnScreenTimerEvent(int count, params object[] args)
    {
        UILabel label = GetChild<UILabel>("time", screenFrame);
        SetFrameCountTime(count, label);

        // Same star handling as the open frame, applied to the screen frame. If the scene has no
        // configuration, it stops after the time label.
        SecretItemVo item = SecretManager.GetDataBySceneId(GameSceneManager.sceneID);
        if (item == null)
            return;
        string[] str_star = UtilTools.FormatStringDot(item.starLevel);
        if (str_star.Length >= 3)
        {
            int star_value_3 = UtilTools.IntParse(str_star[0]);
            int star_value_2 = UtilTools.IntParse(str_star[1]);
            int star_value_1 = UtilTools.IntParse(str_star[2]);

            SetStartLevel(screenFrame, count, item.limitTime, star_value_3, star_value_2, star_value_1);
            SetStartFlicker(screenFrame, count, item.limitTime, star_value_3, star_value_2, star_value_1);
        }
    }
    #endregion

    private void SetStartLevel(GameObject parent, int count, int maxTime, int star_value_3, int star_value_2, int star_value_1)
    {
        if (this == null)
            return;

        GameObject star_obj0 = GetChild("stars/star0", parent);
        GameObject star_obj1 = GetChild("stars/star1", parent);
        GameObject star_obj2 = GetChild("stars/star2", parent);

        // valueTime is maxTime minus count, floored at 0. Example: maxTime 600 and count 450 give
        // 150; maxTime 600 and count 700 give 0.
        int valueTime = maxTime - count;
        valueTime = Mathf.Max(0, valueTime);

        // The first threshold that valueTime does not exceed decides the stars. With thresholds
        // 180/300/600 and valueTime 150, all three stars show; at 250, star0 turns off; above 600,
        // none show.
        if (valueTime <= star_value_3)
        {
            star_obj0.SetActive(true);
            star_obj1.SetActive(true);
            star_obj2.SetActive(true);
        }
        else if (valueTime <= star_value_2)
        {
            star_obj0.SetActive(false);
            star_obj1.SetActive(true);
            star_obj2.SetActive(true);
        }
        else if (valueTime <= star_value_1)
        {
            star_obj0.SetActive(false);
            star_obj1.SetActive(false);
            star_obj2.SetActive(true);
        }
        else
        {
            star_obj0.SetActive(false);
            star_obj1.SetActive(false);
            star_obj2.SetActive(false);
        }
    }

    private void SetStartFlicker(GameObject parent, int count, int maxTime, int star_value_3, int star_value_2, int star_value_1)
    {
        int valueTime = maxTime - count;
        valueTime = Mathf.Max(0, valueTime);

        // The flicker window length is read from game config on every tick.
        int flicker = UtilTools.IntParse(GameConfigManager.GetConfigDataById("Secret_Star_Flicker_Time"));

        // A star blinks just before its threshold is passed. With star_value_3 180 and a window of
        // 10, star0 blinks while valueTime is 171 to 179. Only the first matching window is
        // handled.
        if (valueTime > (star_value_3 - flicker) && valueTime < star_value_3)
        {
            GameObject star_obj0 = GetChild("stars/star0", parent);
            // A ping-pong alpha tween is started only while the star has no TweenAlpha component,
            // so later ticks inside the window do not start another.
            if (star_obj0.GetComponent<TweenAlpha>() == null)
            {
                CTweenAlpha tween = TweenerManager.Instance.BeginAlpha(star_obj0, 0.5f, 0.0f, string.Empty, 0.0f);
                tween.style = CTweener.Style.PingPong;
            }
        }
        else if (valueTime > (star_value_2 - flicker) && valueTime < star_value_2)
        {
            GameObject star_obj1 = GetChild("stars/star1", parent);
            if (star_obj1.GetComponent<TweenAlpha>() == null)
            {
                CTweenAlpha tween = TweenerManager.Instance.BeginAlpha(star_obj1, 0.5f, 0.0f, string.Empty, 0.0f);
                tween.style = CTweener.Style.PingPong;
            }
        }
        else if (valueTime > (star_value_1 - flicker) && valueTime < star_value_1)
        {
            GameObject star_obj2 = GetChild("stars/star2", parent);
            if (star_obj2.GetComponent<TweenAlpha>() == null)
            {
                CTweenAlpha tween = TweenerManager.Instance.BeginAlpha(star_obj2, 0.5f, 0.0f, string.Empty, 0.0f);
                tween.style = CTweener.Style.PingPong;
            }
        }
    }

    private void ConfirmQuit(PromptType data)
    {
        // Pet realms leave with SCENE_BACK, and every other type with QUIT_SECRET.
        if (SecretManager.GetCurSecretType == SecretManager.SecretType.PET)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_SCENE_BACK);
        }
        else
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUERY_SCENE, (int)SceneCommitType.SSCT_QUERY_INFOR_QUIT_SECRET);
        }
    }
}
