/*
 * Three nation-war UI pieces live here. NationWarFightOrder is a sub-panel that shows the shared
 * order chat text and, for a king only, lets the player send text orders and flag markers to the
 * server. CWarSelectNationPanel asks the server for both camps' records when shown, fills in the
 * defend and attack columns, and lets the player pick an attack or defense buff or ask to leave
 * the war. NWLianZPanel is driven through its static Begin and Hide: it shows a streak number with
 * a scale pulse and a countdown that hides the panel when it reaches zero.
 */
using UnityEngine;
using ZenvaLor.Interface;
using System.Text;
using SysUtils;

/// <summary>
/// King order panel. Field lookups happen in OnStart, so OnShow and OnClick rely on OnStart having
/// run first.
/// </summary>
public class NationWarFightOrder: SubUIObject
{
    UILabel mContent;
    UIInput mInput;
    UIButton msend;    
    UIButton mfightFlag;
    UIButton mspeak;

    GameObject flagView;
    UISprite flagViewCloseBtn;
    GameObject outFlag;
    GameObject inFlag;
    GameObject leftFlag;
    GameObject rightFlag;
    GameObject mainFlag;

    GameObject kingPermission;

    /// <summary>
    /// Maximum message length, read from config in OnStart and compared against the raw input
    /// length in OnClick.
    /// </summary>
    int limitLen;    // 文字限制

    /// <summary>
    /// Realtime of the last accepted flag click. Zero means no click since the last OnShow, so the
    /// next click always passes ClickFightFlag.
    /// </summary>
    private float flagClickTimer = 0f;

    /// <summary>
    /// Room type that OnLoginRoom and LeaveRoom compare against args[0]; OnShow sets it.
    /// </summary>
    int warRoomType;
    /// <summary>
    /// Set true or false only when a room event's type equals warRoomType.
    /// </summary>
    bool isCallRoom;

    public NationWarFightOrder(GameObject go): base(go)
    {
        
    }

    /// <summary>
    /// Only drops the references to UI objects; it does not unbind callbacks. OnHide handles that.
    /// </summary>
    ~NationWarFightOrder()
    {
        mContent = null;
        mInput = null;
        msend = null;
        mfightFlag = null;
        mspeak = null;

        flagView = null;
        flagViewCloseBtn = null;
        outFlag = null;
        inFlag = null;
        leftFlag = null;
        rightFlag = null;
        mainFlag = null;

        kingPermission = null;
    }
    public override void OnStart()
    {
        mContent = GetChild<UILabel>("ScrollView/table/Content");
        mInput = GetChild<UIInput>("king/Input");
        msend = GetChild<UIButton>("king/send");        
        mfightFlag = GetChild<UIButton>("king/fightFlag");
        mspeak = GetChild<UIButton>("king/speak");

        // If this resolves to 0, every non-empty message fails the length check in OnClick.
        limitLen = UtilTools.IntParse(GameConfigManager.GetConfigDataById("FightOrderChatLimit"), 0);

        // The child path spelling "fiagView" must match the prefab, or the flag view and its flags
        // stay null.
        flagView = GetChild("fiagView");
        flagViewCloseBtn = GetChild<UISprite>("fiagView/closebtn");
        outFlag = GetChild("fiagView/flag2");
        inFlag = GetChild("fiagView/flag5");
        leftFlag = GetChild("fiagView/flag3");
        rightFlag = GetChild("fiagView/flag4");
        mainFlag = GetChild("fiagView/flag6");

        kingPermission = GetChild("king");

        // Registers this instance so other code can reach it through Instance; OnDestroy clears
        // the registration.
        Instance.Set<NationWarFightOrder>(this, true);
    }

    public override void OnDestroy()
    {
        Instance.Clean<NationWarFightOrder>();
    }

    public override void OnShow(params object[] args)
    {
        Active = true;
        // Resetting the throttle lets the first flag click after each show go through at once.
        flagClickTimer = 0f;

        if (mInput != null)
        {
            mInput.defaultText = string.Empty;
            mInput.value = string.Empty;
        }

        if (flagView != null)
        {
            flagView.SetActive(false);
        }

        if (ObjectManager.mRole != null)
        {
            // NationPostChange runs whenever the role's NationPost property changes, and it
            // decides whether the king controls are visible.
            BindPropManager.BindProp(ObjectManager.mRole, "NationPost", NationPostChange, true);
        }

        if (mContent != null)
        {
            // The label is filled from FightOrderData right away, so it is current before any
            // callback fires.
            mContent.text = UILabel.ForceBR(FightOrderData.GetChatContent());
        }
        
        // Every one of these six events just redraws the same chat text. OnHide must remove the
        // same six, or each new show adds another subscription and the text redraws several times
        // per event.
        FightOrderData.KingOrderCallBack.AppendCalls(OrderCallBack);
        FightOrderData.KingSpeakCallBack.AppendCalls(OrderCallBack);
        FightOrderData.NationWarWeaponCallBack.AppendCalls(OrderCallBack);
        FightOrderData.NationOfficialSkillCallBack.AppendCalls(OrderCallBack);
        FightOrderData.KingMarkFlag.AppendCalls(OrderCallBack);
        FightOrderData.KingSpeek.AppendCalls(OrderCallBack);

        // Fixed room type that incoming room events are matched against.
        warRoomType = 11;
    }

    /// <summary>
    /// Room-open handler. It casts args[0] to int, so a non-null args array must hold an int first.
    /// isCallRoom becomes true only when the type equals warRoomType.
    /// </summary>
    void OnLoginRoom(params object[] args)
    {
        if (args == null)
        {
            return;
        }

        int type = (int)args[0];

        LogSystem.LogWarning("-------监听国战房间号 开启---",type);

        if (warRoomType == type)
        {
            LogSystem.LogWarning("-------国战房间号开启 接受别人讲话---");
            isCallRoom = true;
        }
    }

    /// <summary>
    /// Mirror of OnLoginRoom. A matching room type clears isCallRoom, and other types are only
    /// logged.
    /// </summary>
    void LeaveRoom(params object[] args)
    {
        if (args == null)
        {
            return;
        }

        int type = (int)args[0];

        LogSystem.LogWarning("-------监听国战房间号 关闭---", type);

        if (warRoomType == type)
        {
            LogSystem.LogWarning("-------国战房间号 关闭--");
            isCallRoom = false;
        }
    }

    /// <summary>
    /// The "king" child holds the input, send, flag and speak controls. It is shown only when the
    /// role exists and its official post is king. A missing role or any other post hides it.
    /// </summary>
    private void NationPostChange(IGameSceneObj sceneObj)
    {
        if (kingPermission != null)
        {
            // 有權力
            if (ObjectManager.mRole != null)
            {
                // 直接判断
                if (ObjectManager.mRole.mOfficial == NationData.ENationOfficialType.NATION_OFFICIAL_king)
                {
                    kingPermission.SetActive(true);
                }
                else
                {
                    kingPermission.SetActive(false);
                }
            }
            else
            {
                kingPermission.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Enables or disables the speak button; a null button is skipped.
    /// </summary>
    private void SetSpeakBtn(bool result)
    {
        if (mspeak != null)
        {
            mspeak.isEnabled = result;
        }
    }

    /// <summary>
    /// Unsubscribes the same six events that OnShow subscribed, so a hidden panel no longer
    /// rewrites mContent.
    /// </summary>
    public override void OnHide()
    {
        FightOrderData.NationWarWeaponCallBack.RemoveCalls(OrderCallBack);
        FightOrderData.KingOrderCallBack.RemoveCalls(OrderCallBack);
        FightOrderData.KingSpeakCallBack.RemoveCalls(OrderCallBack);
        FightOrderData.NationOfficialSkillCallBack.RemoveCalls(OrderCallBack);
        FightOrderData.KingMarkFlag.RemoveCalls(OrderCallBack);
        FightOrderData.KingSpeek.RemoveCalls(OrderCallBack);

        Active = false;
    }

    // 按下的回调
    public void OnPress(GameObject sender, object param)
    {
    
    }

    /// <summary>
    /// Returns true when the click belongs to one of this panel's controls and false otherwise. The
    /// send branch checks for empty input first and length second, and only sends when both pass.
    /// The flag branches go through ClickFightFlag, so clicks less than 3 seconds apart are
    /// dropped.
    /// </summary>
    public override bool OnClick(GameObject sender)
    {
        if (sender == msend.gameObject)
        {
            if (string.IsNullOrEmpty(mInput.value))
            {
                SystemText.ShowMsgTips(TextManager.GetString("War_order_01"), PromptType.Style.FAILED);    // 空       
            }
            else if (mInput.value.Length > limitLen)
            {
                // The length is measured before FilterWords runs, so the limit applies to what the
                // player typed.
                SystemText.ShowMsgTips(TextManager.GetString("War_order_02"), PromptType.Style.FAILED);    // 文字限制        
            }
            else
            {
                // The filtered text goes out twice, once on the war-room channel and once on the
                // push channel, and both use wide-string encoding. The input is cleared only after
                // a successful send, so a rejected message stays for editing.
                string noticestr = mInput.value;
                //过滤敏感词汇
                noticestr = FilterManager.FilterWords(noticestr);
                //发送给服务器

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 6, WideString.ToWideString(noticestr));

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 4, WideString.ToWideString(noticestr));

                mInput.value = string.Empty;
            }

            return true;
        }
        else if (sender == mfightFlag.gameObject)
        {
            if (flagView != null)
            {
                // Opens the flag chooser. The flag children are clicked inside it, and the close
                // button hides it again.
                flagView.SetActive(true);
            }
           
            return true;
        }
        else if (sender == flagViewCloseBtn.gameObject)
        {
            if (flagView != null)
            {
                flagView.SetActive(false);
            }
            return true;
        }
        else if (sender == outFlag)
        {
            if (ClickFightFlag())
            {
                // Each flag sends sub-command 5 with the same number as its child name: flag2
                // sends 2, flag3 sends 3, flag4 sends 4, flag5 sends 5 and flag6 sends 6. Renaming
                // or remapping a flag means changing both sends.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 5, 2);

                // 行军中和战斗室都要发送
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 5, 2);
            }
            return true;
        }
        else if (sender == inFlag)
        {
            if (ClickFightFlag())
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 5, 5);

                // 行军中和战斗室都要发送
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 5, 5);
            }
            return true;
        }
        else if (sender == rightFlag)
        {
            if (ClickFightFlag())
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 5, 4);

                // 行军中和战斗室都要发送
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 5, 4);
            }
            return true;
        }
        else if (sender == leftFlag)
        {
            if (ClickFightFlag())
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 5, 3);

                // 行军中和战斗室都要发送
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 5, 3);
            }
            return true;
        }
        else if (sender == mainFlag)
        { 
            if (ClickFightFlag())
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SNS_PUSH_MODULE, 5, 6);

                // 行军中和战斗室都要发送
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 5, 6); 
            }         
            return true;
        }
      
        // Not one of this panel's controls, so the click is left for other handlers.
        return false; 
    }
    //文本显示
    void OrderCallBack(params object[] args)
    {
        if (mContent != null)
        {
            mContent.text = UILabel.ForceBR(FightOrderData.GetChatContent());
        }
    }

    /// <summary>
    /// Throttles flag markers to one per 3 seconds of real time. Example: a click at 10.0 passes
    /// and stores 10.0. A click at 12.0 is 2.0 later, so it fails and shows a tip. A click at 13.5
    /// is 3.5 later, so it passes and stores 13.5. A rejected click does not move the stored time.
    /// </summary>
    private bool ClickFightFlag()
    {
        if (flagClickTimer <= 0f)
        {
            flagClickTimer = Time.realtimeSinceStartup;
            return true;
        } 
        else
        {
            if (Time.realtimeSinceStartup - flagClickTimer > 3f)
            {
                flagClickTimer = Time.realtimeSinceStartup;
                return true;
            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetString("War_order_05"), PromptType.Style.NONE);
                return false;
            }
        }
    }
}
/// <summary>
/// 国战阵营选择界面
/// </summary>
public class CWarSelectNationPanel:IView
{
    /// <summary>
    /// View name passed to the base constructor.
    /// </summary>
    public const string NAME = "CWarSelectNationPanel";
    //只是纯粹的图片名称，方便在战斗中调用
    const string ATTACK = "jingongfang";
    const string DEFENSE = "fangshoufang";

    /// <summary>
    /// Both arrays hold 8 labels, one per slot listed below. OnShowTeamData fills all 8, and
    /// OnBuffCallBack fills slot 0 and clears the rest.
    /// </summary>
    private UILabel[] mlblDefend = new UILabel[8];
    private UILabel[] mlblAtack = new UILabel[8];
    //[0]表示名字
    //[1]表示积分
    //[2]表示大胜利
    //[3]表示胜利
    //[4]表示平局
    //[5]表示失败
    //[6]表示大败
    //[7]表示胜率

    private UIButton closedBtn;
    private UIButton enterBtn;
    private UIButton exitBtn;
    private UISprite atkBuff;
    private UISprite defBuff;
    private UISprite atkSelected;
    private UISprite defSelected;
    /// <summary>
    /// True only when the player is outside the fight scene. Buff clicks are ignored while it is
    /// false.
    /// </summary>
    private bool canUseBuff = false;

    /// <summary>
    /// 阵营的region区分
    /// </summary>
    private UISprite mAtackSprite;
    private UISprite mDefendSprite;

    private UITexture mTexture;

    public CWarSelectNationPanel() : base(NAME)
    {
        bEarlyZ = true;
        isHideMainView = true;

        // Mask size of 1040 by 590. Only x and y are set, and z stays 0.
        Vector3 mask = Vector3.zero;
        mask.x = 1040;
        mask.y = 590;
        maskSize = mask;
    }
    
    public override void OnStart()
    {
        mlblDefend[0] = GetChild<UILabel>("team/defend/name");
        mlblDefend[1] = GetChild<UILabel>("team/defend/point");
        mlblDefend[2] = GetChild<UILabel>("team/defend/bigwin");
        mlblDefend[3] = GetChild<UILabel>("team/defend/win");
        mlblDefend[4] = GetChild<UILabel>("team/defend/deuce");
        mlblDefend[5] = GetChild<UILabel>("team/defend/lose");
        mlblDefend[6] = GetChild<UILabel>("team/defend/biglose");
        mlblDefend[7] = GetChild<UILabel>("team/defend/winrate");

        mlblAtack[0] = GetChild<UILabel>("team/attack/name");
        mlblAtack[1] = GetChild<UILabel>("team/attack/point");
        mlblAtack[2] = GetChild<UILabel>("team/attack/bigwin");
        mlblAtack[3] = GetChild<UILabel>("team/attack/win");
        mlblAtack[4] = GetChild<UILabel>("team/attack/deuce");
        mlblAtack[5] = GetChild<UILabel>("team/attack/lose");
        mlblAtack[6] = GetChild<UILabel>("team/attack/biglose");
        mlblAtack[7] = GetChild<UILabel>("team/attack/winrate");

        mAtackSprite = this.GetChild<UISprite>("team/attack/Sprite");
        mDefendSprite = this.GetChild<UISprite>("team/defend/Sprite");
        // Hidden until the server sends a valid camp, so an unknown side shows no marker.
        this.mAtackSprite.gameObject.SetActive(false);
        this.mDefendSprite.gameObject.SetActive(false);

        enterBtn = GetChild<UIButton>("component/EnterButton");
        exitBtn = GetChild<UIButton>("component/ExitButton");
        closedBtn = GetChild<UIButton>("BG/BtnClose");

        atkBuff = GetChild<UISprite>("component/attackBuff");
        defBuff = GetChild<UISprite>("component/defenseBuff");

        atkSelected = GetChild<UISprite>("component/attackStd");
        defSelected = GetChild<UISprite>("component/defenseStd");

        mTexture = GetChild<UITexture>("BG/Texture");
    }

    /// <summary>
    /// 更新界面的显示
    /// </summary>
    private void UpdateView()
    {
        // Inside the war fight scene only the exit button shows and buffs are locked. Outside it
        // only the enter button shows and buffs can be chosen.
        bool isInFight = NationData.BInNationWarFightScene();
        canUseBuff = !isInFight;

        enterBtn.gameObject.SetActive(!isInFight);
        exitBtn.gameObject.SetActive(isInFight);
        // Redraws the buff highlight from NationData.BuffType, so a buff chosen earlier is shown
        // on reopening.
        Buff();
    }

    public override void OnShow()
    {
        base.OnShow();

        UpdateView();

        //添加侦听
        NWMessageHandle.BufferQuery.AppendCalls(OnBuffCallBack);

        //数据更新
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_MEMBER, 2);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 1);
    }

    public override void OnCreate(object arge)
    {
        // The background texture loads asynchronously, and OnTextureLoaded applies it.
        SetTexture(UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "di3"));
    }

    public override void OnTextureLoaded(VarStore store)
    {
        // The material is taken from slot 1 before Collect releases the store, and it is only
        // assigned when both it and the texture exist.
        Material mat = store[1] as Material;
        store.Collect();
        if (mTexture != null && mat != null)
        {
            mTexture.material = mat;
        }
    }

    public override void OnHide()
    {
        base.OnHide();
        NWMessageHandle.BufferQuery.RemoveCalls(OnBuffCallBack);
    }

    public override void OnDestroy()
    {
        closedBtn = null;
        enterBtn = null;
        exitBtn = null;
        atkBuff = null;
        defBuff = null;
        atkSelected = null;
        defSelected = null;

        mAtackSprite = null;
        mDefendSprite = null;

        for (int i = 0; i < mlblAtack.Length; ++i)
        {
            mlblAtack[i] = null;
        }
        for (int j = 0; j < mlblDefend.Length; ++j)
        {
            mlblDefend[j] = null;
        }

        base.OnDestroy();
    }

    private void OnCallPrompt(IView view, params object[] args)
    {
        SystemPrompt prompt = view as SystemPrompt;

        if (prompt != null)
        {
            PromptType type = PoolManager.PopObject<PromptType>(PoolObjHandle<PromptType>.ePoolObjectType.ePoolObjectType_PromptType);

            type.layer = 3;
            type.title = TextManager.GetUIString("UI30108");    // 提示
            type.content = TextManager.GetString("ui_nationWar_020");   // 是否确认退出
            type.style = PromptType.Style.CANCEL;
            // Only confirming sends the leave request. Cancelling does nothing.
            type.callback_ok = OnCallPromptConfirm;

            prompt.UpdateContent(type);
        }     
    }

    private void OnCallPromptConfirm(PromptType type)
    {
        // Leave request, sent only from the prompt's OK callback.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_ROOM, 2);
    }
    /// <summary>
    /// Enter sends the current buff type as an int and hides the panel. Exit goes through a
    /// confirmation prompt. The buff buttons only work while canUseBuff is true.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == enterBtn.gameObject)
        {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NVN_WAR_MEMBER, 1,(int)NationData.BuffType);
                Hiding();
        }
        else if (sender == exitBtn.gameObject)
        {
            // The 0.5-second cooldown on the exit button stops rapid clicks from stacking prompts.
            if (Instance.Get<ButtonCoolTimerManager>().Click(exitBtn.gameObject, 0.5f))   // 防止ui弹出多个
            {
                // The prompt view is created only if it is absent. CallViewFunc then fills it
                // through OnCallPrompt.
                if (!GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.ShowView<SystemPrompt>();
                }

                GUIManager.CallViewFunc<SystemPrompt>(OnCallPrompt);
            }
        }
        else if (sender == closedBtn.gameObject)
        {
            Hiding();
        }
        else if (sender == atkBuff.gameObject)
        {
            if (!canUseBuff) { return; }
            // The new buff is written to NationData first, and Buff then redraws from it.
            NationData.SetNationWarBuff(NationData.NationWarBuffType.ATTACK);
            Buff();
        }
        else if (sender == defBuff.gameObject)
        {
            if (!canUseBuff) { return; }
            NationData.SetNationWarBuff(NationData.NationWarBuffType.DEFENSE);
            Buff();
        }
    }

    /// <summary>
    /// 更新阵营数据
    /// </summary>
    /// <param name="list"></param>
    public void OnShowTeamData(VarList list)
    {
        if (list == null)
        {
            return;
        }
        int startID = 3;

        int camp = list.GetInt(startID++);
        SetCamp(camp);

        string serverName = ServerStateManager.GetServerNameByID(list.GetInt(startID++).ToString());
        int point = list.GetInt(startID++);
        int bigWin = list.GetInt(startID++);
        int win = list.GetInt(startID++);
        int equal = list.GetInt(startID++);
        int lose = list.GetInt(startID++);
        int bigLose = list.GetInt(startID++);

        // The win rate counts big wins and wins over all games and is truncated to an int.
        // Example: 2 big wins, 4 wins, 1 draw, 2 losses and 1 big loss make 6 of 10, which gives
        // 60. One win out of three gives 33.33, which truncates to 33. With no games the rate
        // stays 0 instead of dividing by zero.
        int winrate = 0;
        if (bigWin + win + equal + lose + bigLose > 0)
        {
            winrate = (int)((bigWin + win) / ((float)(bigWin + win + equal + lose + bigLose)) * 100);
        }

        mlblDefend[0].text = serverName;
        mlblDefend[1].text = TextManager.GetString("NationalWar004", point);
        mlblDefend[2].text = TextManager.GetString("NationalWar005", bigWin);
        mlblDefend[3].text = TextManager.GetString("NationalWar006", win);
        mlblDefend[4].text = TextManager.GetString("NationalWar007", equal);
        mlblDefend[5].text = TextManager.GetString("NationalWar008", lose);
        mlblDefend[6].text = TextManager.GetString("NationalWar009", bigLose);
        mlblDefend[7].text = UtilTools.StringBuilder(TextManager.GetString("NationalWar010", winrate), "%");

        // startID has moved on to 11 here, so this reads the second block into the same locals.
        serverName = ServerStateManager.GetServerNameByID(list.GetInt(startID++).ToString());
        point = list.GetInt(startID++);
        bigWin = list.GetInt(startID++);
        win = list.GetInt(startID++);
        equal = list.GetInt(startID++);
        lose = list.GetInt(startID++);
        bigLose = list.GetInt(startID++);

        // Reset so the first block's rate cannot carry over when the second block has no games.
        winrate = 0;
        if (bigWin + win + equal + lose + bigLose > 0)
        {
            winrate = (int)((bigWin + win) / ((float)(bigWin + win + equal + lose + bigLose)) * 100);
        }

        mlblAtack[0].text = serverName;
        mlblAtack[1].text = TextManager.GetString("NationalWar004", point);
        mlblAtack[2].text = TextManager.GetString("NationalWar005", bigWin);
        mlblAtack[3].text = TextManager.GetString("NationalWar006", win);
        mlblAtack[4].text = TextManager.GetString("NationalWar007", equal);
        mlblAtack[5].text = TextManager.GetString("NationalWar008", lose);
        mlblAtack[6].text = TextManager.GetString("NationalWar009", bigLose);
        mlblAtack[7].text = UtilTools.StringBuilder(TextManager.GetString("NationalWar010", winrate), "%");
    }

    /// <summary>
    /// 更新Buff
    /// </summary>
    private void Buff()
    {
        //无Buff
        if (NationData.BuffType == NationData.NationWarBuffType.NULL)
        {
            if (atkBuff != null)
            {
                atkBuff.color = ColorDefine.White;
            }
            if (defBuff != null)
            {
                defBuff.color = ColorDefine.White;
            }
            if (atkSelected != null)
            {
                atkSelected.gameObject.SetActive(false);
            }
            if (defSelected != null)
            {
                defSelected.gameObject.SetActive(false);
            }
        }
        //h攻击
        if (NationData.BuffType == NationData.NationWarBuffType.ATTACK)
        {
            if (atkBuff != null)
            {
                atkBuff.color = ColorDefine.White;
            }
            if (defBuff != null)
            {
                defBuff.color = ColorDefine.Grey;
            }
            if (atkSelected != null)
            {
                atkSelected.gameObject.SetActive(true);
            }
            if (defSelected != null)
            {
                defSelected.gameObject.SetActive(false);
            }
        }
        else if (NationData.BuffType == NationData.NationWarBuffType.DEFENSE)
        {
            if (atkBuff != null)
            {
                atkBuff.color = ColorDefine.Grey;
            }
            if (defBuff != null)
            {
                defBuff.color = ColorDefine.White;
            }
            if (atkSelected != null)
            {
                atkSelected.gameObject.SetActive(false);
            }
            if (defSelected != null)
            {
                defSelected.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Only 1 or 2 are valid. Camp 2 sets the attack marker to ATTACK and the defend marker to
    /// DEFENSE. Camp 1 reverses both. Any other value logs an error and hides both markers.
    /// </summary>
    private void SetCamp(int camp)
    {
        bool isRight = ((camp == 1) || (camp == 2));
        if (isRight)
        {
            //1为被攻击方，2为攻击方
            mAtackSprite.spriteName = (camp == 2) ? ATTACK : DEFENSE;
            mDefendSprite.spriteName = (camp == 1) ? ATTACK : DEFENSE;
        }
        else
        {
            LogSystem.LogError(" Sync Camp is Error by Server!");
        }
        this.mAtackSprite.gameObject.SetActive(isRight);
        this.mDefendSprite.gameObject.SetActive(isRight);
    }
    /// <summary>
    /// Buff reply. From index 3 it reads the buff type, the camp and two server ids. The buff is
    /// stored in NationData, which overrides the local choice. The first id names the mlblDefend
    /// column and the second names the mlblAtack column. The stat labels are blanked until
    /// OnShowTeamData fills them.
    /// </summary>
    private void OnBuffCallBack(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        VarList list = args[0] as VarList;

        int startID = 3;
        int index = list.GetInt(startID++);
        int camp = list.GetInt(startID++);
        SetCamp(camp);
        int attack = list.GetInt(startID++);
        int defense = list.GetInt(startID++);
        NationData.SetNationWarBuff((NationData.NationWarBuffType)index);

        mlblDefend[0].text = ServerStateManager.GetServerNameByID(attack.ToString());
        mlblDefend[1].text = string.Empty;
        mlblDefend[2].text = string.Empty;
        mlblDefend[3].text = string.Empty;
        mlblDefend[4].text = string.Empty;
        mlblDefend[5].text = string.Empty;
        mlblDefend[6].text = string.Empty;
        mlblDefend[7].text = string.Empty;

        mlblAtack[0].text = ServerStateManager.GetServerNameByID(defense.ToString());
        mlblAtack[1].text = string.Empty;
        mlblAtack[2].text = string.Empty;
        mlblAtack[3].text = string.Empty;
        mlblAtack[4].text = string.Empty;
        mlblAtack[5].text = string.Empty;
        mlblAtack[6].text = string.Empty;
        mlblAtack[7].text = string.Empty;

        Buff();
    }
}

/// <summary>
/// 连战界面
/// </summary>
public class NWLianZPanel:IView
{
    /// <summary>
    /// isSound is false, so opening this panel plays no sound.
    /// </summary>
    public NWLianZPanel():base("NWLianZPanel")
    {
        isDefault = true;
        isSound = false;
    }

    /// <summary>
    /// Entry point for callers. It opens the panel only if it is not already open, and passes
    /// init=true in that case so the background and icon intro plays once. Later calls on an open
    /// panel only update the number, pulse it and restart the countdown.
    /// </summary>
    public static void Begin(string str, int timer)
    {
        bool init = false;
        if (!GUIManager.HasView<NWLianZPanel>())
        {
            init = true;
            GUIManager.ShowView<NWLianZPanel>();
        }
        GUIManager.CallViewFunc<NWLianZPanel>(
            OnCallBegin,
            init,
            str,
            timer);
        
    }

    /// <summary>
    /// Needs exactly three args in the order init, text, timer. It returns quietly if the count is
    /// wrong or the text is not a string.
    /// </summary>
    private static void OnCallBegin(IView view, params object[] args)
    {
        if (args == null || args.Length != 3)
        {
            return;
        }

        bool init = (bool)args[0];

        string show = args[1] as string;
        if (show == null)
        {
            return;
        }

        int timer = (int)args[2];

        NWLianZPanel panel = view as NWLianZPanel;
        if (panel != null)
        {
            if (init)
            {
                panel.ShowBackAndIcon();
            }
            panel.SetNum(show);
            panel.LianZhanEffect();
            panel.SetCountdown(timer);
        }
    }

    /// <summary>
    /// Static counterpart to Begin for outside callers.
    /// </summary>
    public static void Hide()
    {
        GUIManager.HideView<NWLianZPanel>("NWLianZPanel");
    }

    private UISprite mIcon;
    private UISprite mNationBg;
    private UINumLabel NumLabel;

    private GameObject mLabel;
    private UILabel mLabelTime;

    /// <summary>
    /// True while the number's grow and shrink tweens run. Another pulse cannot start until
    /// LianZhanSame clears it.
    /// </summary>
    private bool bPlaying;

    public override void OnStart()
    {
        mNationBg = GetChild<UISprite>("root/offset/NationBg");
        NumLabel = GetChild<UINumLabel>("root/offset/NumLabel");
        mIcon = GetChild<UISprite>("root/offset/Icon");
        mLabel = GetChild("root/offset/Label");
        mLabelTime = GetChild<UILabel>("root/offset/Label/timer");
    }

    /// <summary>
    /// OnShow calls this, so each fresh open starts with every part hidden until Begin shows the
    /// pieces it needs.
    /// </summary>
    private void HideAll()
    {
        mNationBg.gameObject.SetActive(false);
        NumLabel.gameObject.SetActive(false);
        mIcon.gameObject.SetActive(false);
        mLabel.SetActive(false);
    }

    public override void OnShow()
    {
        base.OnShow();
        HideAll();
        bPlaying = false;
    }

    public override void OnHide()
    {
        TimerManager.DestroyTimer("NationWarLZ");
        base.OnHide();
    }

    private void ShowBackAndIcon()
    {
        mNationBg.gameObject.SetActive(true);
        // The fill restarts from empty each time the intro plays. The repeating timer then grows
        // it, and the icon scales from 0 to 1 over 0.2 seconds.
        v = 0.0f;
        TimerManager.AddTimerRepeat("NWLianZUpdate", 0.0f, OnNWLianZUpdate);
        mIcon.gameObject.SetActive(true);
        CTweenScale tween = TweenerManager.Instance.BeginScale(mIcon.gameObject, 0.2f, Vector3.one, string.Empty);
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
    }

    /// <summary>
    /// Current fill amount of the background, between 0 and 1.
    /// </summary>
    float v = 0.0f;

    /// <summary>
    /// Each tick moves v halfway to 1: 0.5, 0.75, 0.875, 0.9375, 0.96875. The fifth tick passes
    /// 0.95, so v snaps to 1 and the repeating timer stops itself.
    /// </summary>
    void OnNWLianZUpdate()
    {
        v = Mathf.Lerp(v, 1.0f, 0.5f);
        if (v >= 0.95f)
        {
            v = 1.0f;
            TimerManager.DestroyTimer("NWLianZUpdate");
        }

        if (mNationBg != null)
        {
            mNationBg.fillAmount = v;
        }
    }

    /// <summary>
    /// The number is shown through WriteConstomNumText with "}" and an empty string as its second
    /// and third arguments, and the label is made visible first.
    /// </summary>
    private void SetNum(string num)
    {
        if(NumLabel == null)
        {
            return;
        }

        if (!NumLabel.gameObject.activeSelf)
        {
            NumLabel.gameObject.SetActive(true);
        }
        NumLabel.WriteConstomNumText(num, "}", string.Empty);
    }

    /// <summary>
    /// While a pulse is running, a new number still appears through SetNum but no new pulse starts.
    /// This stops overlapping scale tweens on the same object.
    /// </summary>
    private void LianZhanEffect()
    {
        if (NumLabel == null)
        {
            return;
        }
        if (!NumLabel.gameObject.activeSelf)
        {
            NumLabel.gameObject.SetActive(true);
        }
        if (bPlaying) 
        {
            return;
        }
        bPlaying = true;
        LianZhanBigger();
    }

    /// <summary>
    /// First half of the pulse: it grows from 1 to 3 times size over 0.1 seconds, then chains into
    /// LianZhanSmaller.
    /// </summary>
    private void LianZhanBigger()
    {
        if (NumLabel == null)
        {
            return;
        }

        CTweenScale tween = TweenerManager.Instance.BeginScale(NumLabel.gameObject, 0.1f, Vector3.one * 3, string.Empty);
        tween.from = Vector3.one;
        tween.to = Vector3.one * 3;
        tween.style = CTweener.Style.Once;
        tween.callback = LianZhanSmaller;
    }

    /// <summary>
    /// Second half: it shrinks from 3 times size back to 1 over 0.6 seconds, then chains into
    /// LianZhanSame.
    /// </summary>
    private void LianZhanSmaller()
    {
        if (NumLabel == null)
        {
            return;
        }

        CTweenScale tween2 = TweenerManager.Instance.BeginScale(NumLabel.gameObject, 0.6f, Vector3.one, string.Empty);
        tween2.from = Vector3.one * 3;
        tween2.to = Vector3.one;
        tween2.style = CTweener.Style.Once;
        tween2.callback = LianZhanSame;
    }

    /// <summary>
    /// End of the chain. It removes any TweenScale left on the number and clears bPlaying so the
    /// next Begin can pulse again.
    /// </summary>
    private void LianZhanSame()
    {
        if (NumLabel == null)
        {
            return;
        }
        TweenScale scale = NumLabel.GetComponent<TweenScale>();
        if (scale != null)
        {
            MonoBehaviour.Destroy(scale);
        }
        bPlaying = false;
    }

    private void SetCountdown(int count)
    {
        if (!mLabel.activeSelf)
        {
            mLabel.SetActive(true);
        }
        // Re-adding the named timer with a new count on each Begin restarts the countdown from
        // that value.
        TimerManager.AddTimerCount("NWLianZCountdown", count, OnNWLianZCountdown);
    }

    /// <summary>
    /// Counts above 30 seconds show in green and 1 to 30 show in red, so 45 is green and 30 is red.
    /// At 0 or below the panel hides itself.
    /// </summary>
    private void OnNWLianZCountdown(int time,params object[] args)
    {
        if (time > 0)
        {
            if (mLabelTime == null)
            {
                return;
            }

            if (time > 30)
            {
                mLabelTime.text = LabelTool.GreenString(GameDefine.ConvertSecsToTime(time));
            }
            else
            {
                mLabelTime.text = LabelTool.RedString(GameDefine.ConvertSecsToTime(time));
            }
        }
        else
        {
            Hiding();
        }
    }

    public override void OnDestroy()
    {
        mIcon = null;
        mNationBg = null;
        NumLabel = null;

        mLabel = null;
        mLabelTime = null;
        // Stops the countdown so it cannot call Hiding on a destroyed panel.
        TimerManager.DestroyTimer("NWLianZCountdown");
        base.OnDestroy();
    }
}
