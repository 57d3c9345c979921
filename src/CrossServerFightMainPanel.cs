/*
 * Runs a league screen with a schedule, a team, registration buttons, an invite list, chat and
 * awards. OnShow registers handlers with CrossServerFightManager and sends queries; each reply
 * fills panel state. The schedule reply fills CompetitionTimeList, and ShowCompetitionTimeInfo
 * sets the static m_curCompetition stage from it; that stage then drives the labels, the build
 * sprites and the choice between two team rank requests. Team replies rebuild memberList and five
 * slot widgets, where member nIndex n uses list position n-1. Everything registered during OnShow
 * is released again in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;
using Object = UnityEngine.Object;

public class CrossServerFightMainPanel : IView
{
    /// <summary>
    /// Holds the same text the constructor passes to its base class. It is the sign given to
    /// GUIBackManager before opening the rank and honour views, and the argument passed to
    /// HelpPanel.
    /// </summary>
    public const string NAME = "CrossServerFightMainPanel";

    /// <summary>
    /// Rank list name used to request the team's preliminary rank. OnReciveMySelfRanking also
    /// compares each reply's list name with it and ignores replies for any other list.
    /// </summary>
    private const string PreliminariesRandName = "global_unit_league_rank";

    /// <summary>
    /// SetButtonState picks AloneTimeKey or TeamTimeKey by match type, and SetLblTime uses
    /// CompetitionTimeKey. Reusing a key lets code find and destroy an old countdown before
    /// starting a new one, and OnDestroy destroys all three.
    /// </summary>
    private const string AloneTimeKey = "CrossServerFightMain_AloneTimeKey";
    private const string TeamTimeKey = "CrossServerFightMain_TeamTimeKey";
    private const string CompetitionTimeKey = "CrossServerFightMain_CompetitionTimeKey";

    //自动点击时间
    private const float CLICK_DELAYTIME = 1f;

    /// <summary>
    /// Tab shown in the invite panel. UpdateGrid sorts friends by power only while this is Friend.
    /// </summary>
    private CrossServerFightMainPanel.CallforType m_curType;
    /// <summary>
    /// Holds the action the status button performs next. OnClick sends a prepare request for
    /// Prepare and a cancel request for CancelPrepare; NoPrepare and Matching do nothing there.
    /// </summary>
    private MatchStat m_curStat;                                                            //当前备战状态

    /// <summary>
    /// Seven date labels in stage order, preliminaries first and crowning last. The list position
    /// equals the CrossServerFightCompetition value of the stage it shows.
    /// </summary>
    private List<UILabel> mlblCompetitionDateList = new List<UILabel>();                    //赛程列表日期显示
    private List<UILabel> mlblCompetitionJourneyList = new List<UILabel>();                 //赛程列表进程
    private List<UISprite> msprCompetitionBuildList = new List<UISprite>();                 //赛程建筑    
    /// <summary>
    /// Date strings of the form year.month.day, each the part before '_' in the schedule reply.
    /// ShowCompetitionTimeInfo treats positions 0 to 5 as preliminary days and position i from 6 on
    /// as stage i-5.
    /// </summary>
    private List<string> CompetitionTimeList = new List<string>();                          //赛程日期列表
    
    /// <summary>
    /// Background texture. OnShow loads it and OnDestroy drops the reference.
    /// </summary>
    private UITexture mMapTexture;                                                          //背景贴图
    private UIButton maloneBtn;                                                             //个人赛报名按钮
    private UIButton mteamBtn;                                                              //小队赛报名按钮
    private UIButton mcloseBtn;                                                             //返回按钮
    private UILabel mlabNum;                                                                //每日剩余次数
    private GameObject mhelpBtn;                                                            //帮助按钮
    /// <summary>
    /// Default of 7; OnStart replaces it with the configured MaxCreateNameLegth value.
    /// </summary>
    private int mMaxInputLength = 7;                                                        //输入框可输入最大字符长度
    /// <summary>
    /// Typed team name cut to mMaxInputLength characters. RequestCreateTeam sends this copy, not
    /// the input field's text.
    /// </summary>
    private string strNowTeamName = string.Empty;                                           //当前组队名称
    /// <summary>
    /// Slot labels in order 1 to 5. The member with nIndex n uses position n-1 here, in
    /// msprTeamList and in msprAddTeamList.
    /// </summary>
    private List<UILabel> mlblTeamList = new List<UILabel>();                               //队员列表
    private List<UISprite> msprTeamList = new List<UISprite>();                             //队员列表图标
    private List<UISprite> msprAddTeamList = new List<UISprite>();                          //队员添加


    /// <summary>
    /// First level from the loaded config. Its ID goes with each registration request, and while it
    /// is null the registration buttons send nothing.
    /// </summary>
    private FightLevelInfo mCurrFightLevelInfo;                                             //关卡信息
    /// <summary>
    /// mCurPhase and mCurMatchType are reset in OnShow and set by OnReciveBattleJoin and
    /// SetButtonState. Both registration buttons read the one shared mCurMatchType.
    /// </summary>
    private RegistrationPhase mCurPhase;                                                    //当前报名状态
    private MatchType mCurMatchType;                                                        //当前报名类型

    /// <summary>
    /// Value of Time.realtimeSinceStartup at the last click CheckCanClickButton accepted.
    /// </summary>
    private float lastClickTime;                                                            //发真排队按钮时间
    /// <summary>
    /// Daily entry count read from the PVPEnterNumDay property. OnClick refuses both registration
    /// buttons once it reaches 10, and it stays 0 until the property callback runs.
    /// </summary>
    private int curNum;                                                                     //次数

    /// <summary>
    /// 活动赛
    /// </summary>
    private bool bShowaLongPanel;   //是否显示活动赛入口
    /// <summary>
    /// Panel that slides in and out. bShowaLongPanel tracks which way it was last moved.
    /// </summary>
    private GameObject mobjaLongPanel;  //活动赛节点
    /// <summary>
    /// Build child 7. Clicking it toggles mobjaLongPanel, with a one-unit click cooldown.
    /// </summary>
    private GameObject mobjaLong;
    /// <summary>
    /// Build child 8. Clicking it starts the count query that can open the honour view.
    /// </summary>
    private GameObject mobjTeamHonour;  //战队英雄榜节点

    /// <summary>
    /// 当前赛事
    /// </summary>
    public static CrossServerFightCompetition m_curCompetition = CrossServerFightCompetition.NONE;
    /// <summary>
    /// Set from the team query reply and cleared on QuitTeam. Like m_curCompetition it is static,
    /// so its value outlives this panel instance.
    /// </summary>
    public static string strMyTeamName = string.Empty;     //当前战队名称
    /// <summary>
    /// Shows the season number from the schedule reply plus one.
    /// </summary>
    private UILabel mlblTitle;

    /// <summary>
    /// 创建战队面板
    /// </summary>
    private GameObject mobjCreatePanel; //创建战队面板
    private GameObject mobjCreateClose;
    private UIButton mbtnCreate;    //创建战队按钮
    /// <summary>
    /// Opened by the icon button and hidden again on the next press of that button.
    /// </summary>
    private GameObject mobjIconPanel;   //创建图标选择面板，默认隐藏
    private UIButton mbtnIconChoose;    //圆形选择按钮
    private UITexture mtextureCreatBadge;   //创建战队时显示的徽章图片
    private UITexture mtextureCreatBoder;   //创建战队时显示的战旗边框
    /// <summary>
    /// Flipped by each press of mbtnIconChoose. True opens the icon panel and fills both grids;
    /// false hides the panel.
    /// </summary>
    private bool bShowIconChoose;   //显示icon选择面板
    private UIGrid mgridIconBadge;  //图标选择的表
    private UIGrid mgridIconBorder; //边框
    /// <summary>
    /// Previously highlighted badge and border rows, whose mScripts[1] marker is hidden on the next
    /// choice. While null, even the default index 0 can be picked.
    /// </summary>
    private UIGridItem mLastGridItemBadge;
    private UIGridItem mLastGridItemBorder;
    private UIButton mbtnSure;  //创建战队时的确定按钮
    private UIInput mInputName; //战队名称
    private UILabel mlblCreatTeamCost;  //创建战队消耗水晶数量
    /// <summary>
    /// Parsed in OnShow from the configured cost text. The create button compares it with the
    /// player's MIngot.
    /// </summary>
    private long nCreatTeamCost;    //消耗水晶
    /// <summary>
    /// Positions in the badge list from GetIconByType(2) and the border list from GetIconByType(1).
    /// Both start at 0, so an unpicked icon sends the first entry.
    /// </summary>
    private int nIndexBadge;    //选择图标下标
    private int nIndexBorder;   //选择边框下标

    /// <summary>
    /// 队伍显示
    /// </summary>
    private string strTeamUid;  //战队
    /// <summary>
    /// Hidden until SetTeamInfo or SetCreatTeamInfo shows it.
    /// </summary>
    private GameObject mobjTeamPanel;   //战队面板
    private UITexture msprTeamBadge;    //战队图标
    private UITexture msprTeamBorder;   //战队边框
    private UILabel mlblTeamName;   //战队名称
    private UILabel mlblTeamRank;   //战队排名
    /// <summary>
    /// Captain marker. It is moved under the captain's slot sprite while keeping its local
    /// position.
    /// </summary>
    private GameObject mobjCaptain; //队长标识
    /// <summary>
    /// Slot index of the last clicked add sprite.
    /// </summary>
    private int nAddTeamIndex;  //添加队员
    /// <summary>
    /// Shared by QueryTeamInfo, which replaces it with one search result, and ShowCallforGangGrid,
    /// which rebuilds it from paged guild replies. The last reply to arrive decides its contents.
    /// </summary>
    private List<object> members = new List<object>(); //申请加入队伍好友列表
    /// <summary>
    /// Online friends from the friend record, sorted by power while the friend tab is active.
    /// </summary>
    private List<object> m_list = new List<object>();   //按战力排好序的好友列表

    /// <summary>
    /// 邀请panel
    /// </summary>
    private GameObject mobjCallForTeamPanel;    //邀请panel
    /// <summary>
    /// Tab 0 shows friends and tab 1 shows guild members; OnChangeButtonGroup switches the grids.
    /// </summary>
    private RadioButtonGroup mRadioButtonGroup; //radiobutton
    private UILabel mlblSearch; //搜索框
    private UIButton mbtnSearch;    //搜索按钮
    private UIGrid mgridFriend; //好友列表
    private UIGrid mgridGang;   //战队列表
    private UIButton mbtnCallforClose;  //邀请panel关闭按钮
    /// <summary>
    /// Rebuilt on each switch to the friend tab, with UpdateGrid as its refresh callback. OnDestroy
    /// destroys it.
    /// </summary>
    private FriendRecord friendRecord;  //好友
    /// <summary>
    /// Next guild member page ShowCallforGangGrid will accept. Page 0 resets it to 0.
    /// </summary>
    private int currentIndex = 0;   //战队
    /// <summary>
    /// Current team members, each placed in a slot by its nIndex from 1 to 5. QuitTeam replaces the
    /// list with a new empty one.
    /// </summary>
    private List<SentaiMember> memberList;  //队员
    private UIPanel mSymbolback;
    /// <summary>
    /// 聊天相关 
    /// </summary>
    private GameObject lastclick;  //上一次提交
    private UIPanel mSymbolScroll;    //表情面板
    private GameObject SymbolBtn;     //表情按钮
    private GameObject mInputBtn;     //输入文字按钮
    private SymbolInput mInput;       //聊天输入框
    /// <summary>
    /// SendChat refuses text longer than this. AddSymbol works with twice this value because symbol
    /// codes are longer than the text they show.
    /// </summary>
    private int MaxInputLimit = 25;   //最大输入字符
    /// <summary>
    /// Cooldown length given to ButtonCoolTimerManager.Click for each chat send.
    /// </summary>
    private int GuildTime = 5;        //聊天消息CD时间

    /// <summary>
    /// 奖励面板相关
    /// </summary>
    private GameObject mAwardPools;         //报名奖励面板
    /// <summary>
    /// Close button of the award panel.
    /// </summary>
    private GameObject mAwardClose;
    private UIGrid mAwardGrid;              //奖励物品列表 
    private GameObject queryAwardBtn;       //联赛奖励按钮
    /// <summary>
    /// Rebuilt by SetLeagueAwards each time the award button is pressed, keeping only non-null
    /// entries.
    /// </summary>
    private List<object> mawardlist = new List<object>();        //奖励列表
    /// <summary>
    /// 按钮
    /// </summary>
    private UISprite msprTeamStat;  //队伍状态
    private UILabel mlblTeamStat;   //队伍状态显示
    /// <summary>
    /// mlblCurTimes shows which match round the countdown refers to.
    /// </summary>
    private UISprite msprCurTimes;  //当前阶段位置
    private UILabel mlblCurTimes;   //阶段时间
    private GameObject mbtnAtt;     //属性查看按钮
    /// <summary>
    /// mobjAttPanel slides with the same tweens as the entry panel. Its close button is only shown
    /// while it is open.
    /// </summary>
    private GameObject mobjAttPanel;    //属性查看panel
    private GameObject mobjAttClose;//属性查看关闭按钮
    /// <summary>
    /// Four labels. ShowAttInfo turns some green depending on how many distinct jobs the team has.
    /// </summary>
    private List<UILabel> mlblAttList = new List<UILabel>();//属性查看文字列表

    /// <summary>
    /// 跨服接口
    /// </summary>
    CrossServerFightDataManager crossServerFightDataManager = new CrossServerFightDataManager();

    /// <summary>
    /// Sets flags kept by the base view: blur, early depth, a 1020 by 560 mask, and hiding the main
    /// view while this one is open.
    /// </summary>
    public CrossServerFightMainPanel() : base("CrossServerFightMainPanel")
    {
        bBlur = true;
        bEarlyZ = true;
        maskSize = new Vector3()
        {
            x = 1020,
            y = 560,
            z = 0,
        };
        isHideMainView = true;
    }

    /// <summary>
    /// 界面初始化
    /// </summary>
    public override void OnStart()
    {
        
        // Replaces the default name limit of 7 with the configured value.
        mMaxInputLength = UtilTools.IntParse(GameConfigManager.GetConfigDataById("MaxCreateNameLegth"));

        mMapTexture = GetChild<UITexture>("UIFrame/Bgtex");

        //查看按钮
        mobjaLongPanel = GetChild("Control/objAlongPanel/root");
        // Plays the tween backwards, the same call ShowaLongPanel uses to hide it. The panel
        // therefore starts hidden while bShowaLongPanel is false.
        EffectMoveOut(mobjaLongPanel);
        maloneBtn = GetChild<UIButton>("Control/objAlongPanel/root/aloneBtn");                  //个人赛
        mteamBtn = GetChild<UIButton>("Control/objAlongPanel/root/teamBtn");                    //小队赛
        mcloseBtn = GetChild<UIButton>("UIFrame/CloseButton");
        mlabNum = GetChild<UILabel>("Control/Award/Personal/lblName");
        mhelpBtn = GetChild("UIFrame/helpBtn");
        mlblTitle = GetChild<UILabel>("UIFrame/Title");

        queryAwardBtn = GetChild("Control/Award/AwardBtn");
        mAwardPools = GetChild("Control/Award/AwardPools");     
        mAwardClose = GetChild("Control/Award/AwardPools/close");
        mAwardGrid = GetChild<UIGrid>("Control/Award/AwardPools/UISrollView/UIGrid");
        // OnGridChange fills each award row and OnClickSubItem opens an item tip. Both are bound
        // before StartCustom.
        mAwardGrid.BindCustomCallBack(OnGridChange);
        mAwardGrid.fnonClickSubItem = OnClickSubItem;
        mAwardGrid.StartCustom();
        if (mAwardPools != null)
        {
            mAwardPools.gameObject.SetActive(false);
        }

        //赛程列表
        //预赛时间
        UILabel lblCom = GetChild<UILabel>("Control/Award/Preliminaries/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //32强角斗士
        lblCom = GetChild<UILabel>("Control/Award/Prel32/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //16强博士
        lblCom = GetChild<UILabel>("Control/Award/Pre16/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //八强讲师
        lblCom = GetChild<UILabel>("Control/Award/Pre8/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //四强教授
        lblCom = GetChild<UILabel>("Control/Award/Pre4/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //决赛铂金冠军战
        lblCom = GetChild<UILabel>("Control/Award/Semifinals/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //授冠仪式
        lblCom = GetChild<UILabel>("Control/Award/Finals/lblTime");
        mlblCompetitionDateList.Add(lblCom);
        //赛程列表比赛状态
        //预赛时间
        lblCom = GetChild<UILabel>("Control/Award/Preliminaries/lblName");
        mlblCompetitionJourneyList.Add(lblCom);
        //32强角斗士
        lblCom = GetChild<UILabel>("Control/Award/Prel32/lblName");
        mlblCompetitionJourneyList.Add(lblCom);
        //16强博士
        lblCom = GetChild<UILabel>("Control/Award/Pre16/lblName");
        mlblCompetitionJourneyList.Add(lblCom);
        //八强      讲师
        lblCom = GetChild<UILabel>("Control/Award/Pre8/lblName");
        mlblCompetitionJourneyList.Add(lblCom);
        //四强      教授
        lblCom = GetChild<UILabel>("Control/Award/Pre4/lblName");
        mlblCompetitionJourneyList.Add(lblCom);
        //决赛      白金冠军战
        lblCom = GetChild<UILabel>("Control/Award/Semifinals/lblName");
        mlblCompetitionJourneyList.Add(lblCom);
        //授冠      授冠仪式
        lblCom = GetChild<UILabel>("Control/Award/Finals/lblName");
        mlblCompetitionJourneyList.Add(lblCom);

        //创建战队面板
        mobjCreatePanel = GetChild("Control/CreatPanel");       //创建界面    
        // The create panel stays hidden and the create button visible until a team reply arrives;
        // SetTeamInfo then hides the button.
        mobjCreatePanel.SetActive(false);
        mobjCreateClose = GetChild("Control/CreatPanel/CloseButton");
        mbtnCreate = GetChild<UIButton>("Control/CreateBtn");       //创建战队按钮    
        mbtnCreate.gameObject.SetActive(true);
        mobjIconPanel = GetChild("Control/CreatPanel/IconPanel");      //战队图标选择界面
        mobjIconPanel.SetActive(false);
        mbtnIconChoose = GetChild<UIButton>("Control/CreatPanel/Icon");  //点击弹出图标选择界面
        mtextureCreatBadge = GetChild<UITexture>("Control/CreatPanel/Icon/teamIcon/Badge");       //图标
        mtextureCreatBoder = GetChild<UITexture>("Control/CreatPanel/Icon/teamIcon/Border");     //边框
        mbtnSure = GetChild<UIButton>("Control/CreatPanel/SureBtn");        //立即创建战队
        mlblCreatTeamCost = GetChild<UILabel>("Control/CreatPanel/moneyBack/Moneyvaule");   //创建战队需要花费的水晶数
        mInputName = GetChild<UIInput>("Control/CreatPanel/NameInput");     //输入框
        // NameInputChange keeps a cut copy without touching the field. NameSubmit also writes the
        // cut text back into the field.
        mInputName.onChange.Add(new EventDelegate(NameInputChange));
        mInputName.onSubmit.Add(new EventDelegate(NameSubmit));
        // An empty default text keeps placeholder text out of the field.
        mInputName.defaultText = string.Empty;
        //创建战队选择图标部分面板
        mgridIconBadge = GetChild<UIGrid>("Control/CreatPanel/IconPanel/Badge/UIGrid");        //图标grid
        // Both icon grids hold plain path strings, so they share one row filler but have separate
        // selection handlers.
        mgridIconBadge.BindCustomCallBack(UpdateIconGridChangeItem);
        mgridIconBadge.SelectItem = OnClickIconBadgeItem;
        mgridIconBadge.StartCustom();
        mgridIconBorder = GetChild<UIGrid>("Control/CreatPanel/IconPanel/Border/UIGrid");      //边框grid 
        mgridIconBorder.BindCustomCallBack(UpdateIconGridChangeItem);
        mgridIconBorder.SelectItem = OnClickIconBorderItem;
        mgridIconBorder.StartCustom();

        //队伍中聊天相关控件
        SymbolBtn = GetChild("Control/TeamPanel/InfoTips/SymbolBtn");
        mSymbolback = GetChild<UIPanel>("Control/Symbolback");
        mSymbolScroll = GetChild<UIPanel>("Control/Symbolback/SymbolScroll");
        // Each child of the symbol panel is a clickable symbol. Its GameObject name is the text
        // appended to the chat input.
        for (int i = 0; i < mSymbolScroll.transform.childCount; ++i)
        {
            UIEventListener.Get(mSymbolScroll.transform.GetChild(i).gameObject).onClick = OnSelectSymbolClick;
        }
        mInputBtn = GetChild("Control/TeamPanel/InfoTips/InputBtn");
        mInput = GetChild<SymbolInput>("Control/TeamPanel/InfoTips/Input");
        // Submitting from the field passes the field as sender, not mInputBtn. SendChat's
        // lastclick check depends on which of the two was used.
        mInput.onSubmit.Add(new EventDelegate(() => { SendChat(mInput.gameObject); }));

        //队伍显示
        mobjTeamPanel = GetChild("Control/TeamPanel");  //队伍显示
        mobjTeamPanel.SetActive(false);
        msprTeamBadge = GetChild<UITexture>("Control/TeamPanel/sprTeamBadge");
        msprTeamBorder = GetChild<UITexture>("Control/TeamPanel/sprTeamBorder");
        mlblTeamName = GetChild<UILabel> ("Control/TeamPanel/lblTeamName");
        mlblTeamRank = GetChild<UILabel>("Control/TeamPanel/lblRand");
        mobjCaptain = GetChild("Control/TeamPanel/TeamList/1/spr/sprblag");
        mbtnAtt = GetChild("Control/TeamPanel/sprAtt");
        mobjAttPanel = GetChild("Control/TeamPanel/TeamAtt/AttPanel");
        // The attribute panel starts moved out and its close button hidden; ShowAttInfo reverses
        // both.
        EffectMoveOut(mobjAttPanel);
        mobjAttClose = GetChild("Control/TeamPanel/CloseButton");
        mobjAttClose.SetActive(false);
        // Labels are named 0 to 3 under lblList.
        for (int i = 0; i < 4; ++i)
        {
            UILabel lblAtt = GetChild<UILabel>("Control/TeamPanel/TeamAtt/AttPanel/lblList/" + i);
            mlblAttList.Add(lblAtt);
        }


        // Slots are named 1 to 5 in the hierarchy and stored at positions 0 to 4. A missing child
        // is skipped, so positions match slot numbers only when all five exist.
        for (int i = 0; i < 5; i++)  //队友列表
        {
            UILabel lblName = GetChild<UILabel>("Control/TeamPanel/TeamList/" + (i + 1) + "/Label");
            if (lblName != null)
            {
                mlblTeamList.Add(lblName);
                lblName.text = TextManager.GetString("UIBattlefield068", (i + 1).ToString());
            }

            UISprite spr = GetChild<UISprite>("Control/TeamPanel/TeamList/" + (i + 1) + "/spr");    //队伍图标列表
            if (spr != null)
            {
                // Only member sprites get OnDelegate, the handler that sends a position change.
                // Add sprites get just the depth and highlight handlers.
                SnailDragDropItem ddi = spr.GetComponent<SnailDragDropItem>();
                if (ddi != null)
                {
                    ddi.OnDelegate = OnTeamMemberChageIndex;
                    ddi.OnIDragStarItem = OnTeamMemberDragStar;
                    ddi.OnDragItem = OnTeamMemberDrag;
                    ddi.OnDragEndItem = OnTeamMemberDragEnd;
                }
                msprTeamList.Add(spr);
                // Member sprites stay hidden until a member fills the slot.
                spr.gameObject.SetActive(false);
            }

            UISprite sprAdd = GetChild<UISprite>("Control/TeamPanel/TeamList/" + (i + 1) + "/sprAdd"); //添加队友
            if (sprAdd != null)
            {
                SnailDragDropItem ddi = sprAdd.GetComponent<SnailDragDropItem>();
                if (ddi != null)
                {
                    ddi.OnIDragStarItem = OnTeamMemberDragStar;
                    ddi.OnDragItem = OnTeamMemberDrag;
                    ddi.OnDragEndItem = OnTeamMemberDragEnd;
                }
                msprAddTeamList.Add(sprAdd);
            }
        }
        // Build sprites 0 to 6 line up with the stage values. SetBuildSprit colours them and
        // OnClick opens the rank view by this position.
        for (int i = 0; i < 7; i++)  //赛程列表建筑
        {
            UISprite sprBuild = GetChild<UISprite>("Control/Builds/Buildshows/" + i);
            msprCompetitionBuildList.Add(sprBuild);
        }
        // Children 7 and 8 under the same parent are separate buttons, not stage builds.
        mobjaLong = GetChild("Control/Builds/Buildshows/7");
        mobjTeamHonour = GetChild("Control/Builds/Buildshows/8");

        //邀请panel
        mobjCallForTeamPanel = GetChild("Control/CallForTeamPanel");
        mobjCallForTeamPanel.SetActive(false);
        // The change handler is set before Init.
        mRadioButtonGroup = GetChild<RadioButtonGroup>("Control/CallForTeamPanel/RadioButton");
        mRadioButtonGroup.GroupChangeEvent = OnChangeButtonGroup;
        mRadioButtonGroup.Init();
        mlblSearch = GetChild<UILabel>("Control/CallForTeamPanel/NameInput/Label");
        mbtnSearch = GetChild<UIButton>("Control/CallForTeamPanel/btnSearch");
        mbtnCallforClose = GetChild<UIButton>("Control/CallForTeamPanel/CloseButton");
        mgridFriend = GetChild<UIGrid>("Control/CallForTeamPanel/friendPanel/UIGird");
        // Friend rows are filled by UpdateCallforGridChangeItem and guild rows by
        // OnUpdateCallforGangDataRow.
        mgridFriend.BindCustomCallBack(UpdateCallforGridChangeItem);
        mgridFriend.StartCustom();
        mgridGang = GetChild<UIGrid>("Control/CallForTeamPanel/GangPanel/UIGird");
        mgridGang.BindCustomCallBack(OnUpdateCallforGangDataRow);
        mgridGang.StartCustom();
        // Created here so team replies can add members before any team exists.
        memberList = new List<SentaiMember>();

        //按钮
        msprTeamStat = GetChild<UISprite>("Control/StatBtn");
        mlblTeamStat = GetChild<UILabel>("Control/StatBtn/Label");
        msprCurTimes = GetChild<UISprite>("Control/sprCurTime");
        mlblCurTimes = GetChild<UILabel>("Control/sprCurTime/Label");

    }

    /// <summary>
    /// 界面展示
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        // Handlers are added here on each show and removed in OnDestroy.
        RegisterCallBack();
        
        // Starts the chain: schedule reply, then OnRankReceive, then QueryTeamStat and
        // ShowCompetitionTimeInfo.
        QueryTime();

        // The reply comes back through queryUnitCallBack to SetTeamInfo.
        CrossServerFightManager.QueryTeam();

        if (mlblCreatTeamCost != null)
        {
            // The cost label shows the raw config text, and the parsed value is what the create
            // button compares against.
            mlblCreatTeamCost.text = GameConfigManager.GetConfigDataById("CrossServerFightCreatTeamCost");
            nCreatTeamCost = UtilTools.IntParse(mlblCreatTeamCost.text);
        }
        // Both states are reset before asking for the registration state, so the buttons act as
        // unregistered until a reply changes them.
        mCurPhase = RegistrationPhase.None;
        mCurMatchType = MatchType.REQUEST_APPLY_PVP_NONE;

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PVP_WAR, 2);  //请求报名状态

        if (ObjectManager.mRole != null)
        {
            // OnCrossFightWinChanged reads the property again from the current player, so the
            // label and curNum follow each change.
            BindPropManager.BindProp(ObjectManager.mRole, "PVPEnterNumDay", OnCrossFightWinChanged);
        }
        UtilTools.SetMainTexture(mMapTexture, ResourceDefine.UITexPath + "BackGrounds/" + "cross_server_fight");
        // Picks the first level from the config loaded through OnCreate.
        InitLevel();
    }

    /// <summary>
    /// 战队名称输入
    /// </summary>
    private void NameInputChange()
    {
        // Keeps the first mMaxInputLength characters. With a limit of 7 and nine typed characters,
        // the first seven are stored while the field still shows all nine. An empty field leaves
        // the previous value in place.
        if (mInputName != null && string.IsNullOrEmpty(mInputName.value) == false)
        {
            strNowTeamName = mInputName.value;
            if (mInputName.value.Length > mMaxInputLength)
            {
                strNowTeamName = mInputName.value.Substring(0, mMaxInputLength);
            }
        }
    }
    /// <summary>
    /// Same cut as NameInputChange, but the shortened text is also written back into the field.
    /// </summary>
    private void NameSubmit()
    {
        if (mInputName != null && string.IsNullOrEmpty(mInputName.value) == false)
        {
            strNowTeamName = mInputName.value;
            if (mInputName.value.Length > mMaxInputLength)
            {
                strNowTeamName = mInputName.value.Substring(0, mMaxInputLength);
                mInputName.value = strNowTeamName;
            }
        }
    }

    /// <summary>
    /// 注册回调
    /// </summary>
    private void RegisterCallBack()
    {
        // Each of these eleven handlers has a matching RemoveCalls in RemoveCallsBack. Adding a
        // handler here without removing it there would leave it attached after destroy.
        CrossServerFightManager.queryUnitCallBack.AppendCalls(SetTeamInfo);
        CrossServerFightManager.createUnitCallBack.AppendCalls(SetCreatTeamInfo);
        CrossServerFightManager.addMemberCallBack.AppendCalls(AddTeamInfo);
        CrossServerFightManager.removeMemberCallBack.AppendCalls(DeleteTeamInfo);
        CrossServerFightManager.quitUnitCallBack.AppendCalls(QuitTeam);
        CrossServerFightManager.searchMemberCallBack.AppendCalls(QueryTeamInfo);
        CrossServerFightManager.guildMemberListCallBack.AppendCalls(ShowCallforGangGrid);
        CrossServerFightManager.queryLeagueCallBack.AppendCalls(ShowTeamStat);
        CrossServerFightManager.prepareCallBack.AppendCalls(SetPrepareStat);
        CrossServerFightManager.cancelPrepareCallBack.AppendCalls(SetCancelPrepareStat);
        CrossServerFightManager.queryTeamRankCallBack.AppendCalls(SetTeamRankInfo);
    }

    /// <summary>
    /// 销毁回调
    /// </summary>
    private void RemoveCallsBack()
    {
        CrossServerFightManager.queryUnitCallBack.RemoveCalls(SetTeamInfo);
        CrossServerFightManager.createUnitCallBack.RemoveCalls(SetCreatTeamInfo);
        CrossServerFightManager.addMemberCallBack.RemoveCalls(AddTeamInfo);
        CrossServerFightManager.removeMemberCallBack.RemoveCalls(DeleteTeamInfo);
        CrossServerFightManager.quitUnitCallBack.RemoveCalls(QuitTeam);
        CrossServerFightManager.searchMemberCallBack.RemoveCalls(QueryTeamInfo);
        CrossServerFightManager.guildMemberListCallBack.RemoveCalls(ShowCallforGangGrid);
        CrossServerFightManager.queryLeagueCallBack.RemoveCalls(ShowTeamStat);
        CrossServerFightManager.prepareCallBack.RemoveCalls(SetPrepareStat);
        CrossServerFightManager.cancelPrepareCallBack.RemoveCalls(SetCancelPrepareStat);
        CrossServerFightManager.queryTeamRankCallBack.RemoveCalls(SetTeamRankInfo);
    }

    /// <summary>
    /// 界面变换
    /// </summary>
    private void OnChangeButtonGroup(GameObject button)
    {
        // Reads the group's selected index rather than the button argument. Indices other than 0
        // and 1 change nothing.
        switch (mRadioButtonGroup.SelectedIndex)
        {
            case 0: //好友
                m_curType = CallforType.Friend;
                mgridFriend.ClearCustomGrid();
                // A new FriendRecord calls UpdateGrid when its data is ready, and UpdateGrid fills
                // the friend grid.
                friendRecord = new FriendRecord(UpdateGrid, 1);
                mgridFriend.gameObject.SetActive(true);
                mgridGang.gameObject.SetActive(false);
                break;
            case 1: //战队
                m_curType = CallforType.Gang;
                mgridFriend.gameObject.SetActive(false);
                mgridGang.gameObject.SetActive(true);
                // The reply comes back through guildMemberListCallBack to ShowCallforGangGrid.
                GuildDataManager.QueryGuildMember();
                break;
        }
    }

    /// <summary>
    /// 次数显示
    /// </summary>
    /// <param name="sceneObj"></param>
    private void OnCrossFightWinChanged(IGameSceneObj sceneObj)
    {
        // Ignores the argument and reads the count from the current player. curNum set here is
        // what OnClick compares with 10.
        IGameSceneObj player = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        if (player != null)
        {
            int nTotalNum = UtilTools.IntParse(GameConfigManager.GetConfigDataById("CrossServerFightTotalNum"));			
            player.QueryPropInt("PVPEnterNumDay", ref curNum);
            mlabNum.text = TextManager.GetString("UIBattlefield057", curNum.ToString(), nTotalNum.ToString());
        }
    }

    /// <summary>
    /// 初始化关卡信息
    /// </summary>
    public override void OnCreate(object arge)
    {
        // Asks for the config file. OnConfigLoaded receives it.
        SetConfig(ResourceDefine.XMLPath + "CrossServerFight");
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // Position 0 holds the file name and position 1 the asset. Both are read before Collect is
        // called on the store.
        string configname = store[0] as string;
        TextAsset mTextAsset = store[1] as TextAsset;
        store.Collect();

        // Only files whose name contains CrossServerFight are parsed into level data.
        if (mTextAsset != null && configname.Contains("CrossServerFight"))
        {
            crossServerFightDataManager.InitFightInfos(mTextAsset.bytes);
        }
    }

    #region 关卡相关

    /// <summary>
    /// 初始化关卡信息
    /// </summary>
    private void InitLevel()
    {
        // The first level becomes the one sent with registration requests. A null list leaves the
        // previous value.
        List<FightLevelInfo> list = crossServerFightDataManager.GetLevelInfos();
        if (list != null)
        {
            mCurrFightLevelInfo = list[0];
        }
    }

    #endregion

    #region 战队界面相关


    /// <summary>
    /// Raises the dragged sprite and its BG child by 5 depth. The old depths are saved on the item
    /// so OnTeamMemberDragEnd can restore them.
    /// </summary>
    private void OnTeamMemberDragStar(GameObject obj)
    {
        SnailDragDropItem item = obj.GetComponent<SnailDragDropItem>();
        if (item == null)
        {
            return;
        }

        UISprite sp = item.transform.GetComponent<UISprite>();
        if (sp != null)
        {
            item.nDepth = sp.depth;
            sp.depth = item.nDepth + 5;
        }

        sp = item.transform.FindChild("BG").GetComponent<UISprite>();
        if (sp != null)
        {
            item.nDepthChilder = sp.depth;
            sp.depth = item.nDepthChilder + 5;
        }
    }

    /// <summary>
    /// Clears the highlight on the BG saved from the previous drag step, then highlights the BG of
    /// obj and saves it. Only one slot stays highlighted while dragging.
    /// </summary>
    private void OnTeamMemberDrag(GameObject obj, SnailDragDropItem objSelf)
    {
        SnailDragDropItem item = obj.GetComponent<SnailDragDropItem>();
        if (item != null)
        {
            if (objSelf.msprDragLast != null)
            {
                objSelf.msprDragLast.spriteName = "touxiamhkuang";
            }

            UISprite sp = obj.transform.FindChild("BG").GetComponent<UISprite>();
            if (sp != null)
            {
                objSelf.msprDragLast = sp;
                sp.spriteName = "touxiangkuang1";
            }
        }
    }

    /// <summary>
    /// A saved depth of 0 is treated as never raised and left alone. The last highlighted BG is
    /// then set back to its normal sprite.
    /// </summary>
    private void OnTeamMemberDragEnd(GameObject obj)
    {
        SnailDragDropItem item = obj.GetComponent<SnailDragDropItem>();
        if (item == null)
        {
            return;
        }

        if (item.nDepth != 0)
        {
            item.transform.GetComponent<UISprite>().depth = item.nDepth;
        }

        if (item.nDepthChilder != 0)
        {
            item.transform.FindChild("BG").GetComponent<UISprite>().depth = item.nDepthChilder;
        }

        if (item.msprDragLast != null)
        {
            item.msprDragLast.spriteName = "touxiamhkuang";
        }
    }

    /// <summary>
    /// 队员调整位置
    /// </summary>
    /// <param name="strStar">开始位置</param>
    /// <param name="strEnd">目标位置</param>
    private void OnTeamMemberChageIndex(string strStar, string strEnd)
    {
        // Both slot strings are parsed to ints before the move is sent to CrossServerFightManager.
        int star = UtilTools.IntParse(strStar);
        int end = UtilTools.IntParse(strEnd);

        CrossServerFightManager.ChangeMemberIndex(star, end);
    }

    /// <summary>
    /// Removing a delegate that was never added does nothing in C#, so add sprites without
    /// OnDelegate can pass through here too.
    /// </summary>
    private void ClearChangeMemberIndexCallBack(List<UISprite> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            SnailDragDropItem item = list[i].GetComponent<SnailDragDropItem>();
            if (item != null)
            {
                item.OnDelegate -= OnTeamMemberChageIndex;

                item.OnIDragStarItem -= OnTeamMemberDragStar;
                item.OnDragItem -= OnTeamMemberDrag;
                item.OnDragEndItem -= OnTeamMemberDragEnd;
            }
        }
    }

    #endregion

    #region 赛事信息==========================================================================================

    /// <summary>
    /// 查询赛事时间信息
    /// </summary>
    private void QueryTime()
    {
        // Registers the handler under id 9 before sending the request, so the reply is not missed.
        // OnDestroy removes id 9.
        RankManager.SetGlobalRankCallBack(9, OnRankReceive);
        RankManager.GetGlobalRankForKey("Unit_League_Date");
    }

    /// <summary>
    /// 服务器回执赛事时间数据
    /// </summary>
    /// <param name="args"></param>
    protected void OnRankReceive(params object[] args)
    {
        // Field 4 of the reply holds '|'-separated values. Field 0 is the season number and every
        // later field is a date followed by '_' and more text.
        if (args != null && args.Length > 0)
        {
            VarList list = args[0] as VarList;
            if (list != null)
            {
                string strTime = list.GetString(4);

                string[] strArray = strTime.Split('|');
                if (mlblTitle != null)
                {
                    // The season number is shown plus one, so a reply starting with 0 shows season
                    // 1.
                    mlblTitle.text = TextManager.GetString("UIBattlefield001", (UtilTools.IntParse(strArray[0]) + 1).ToString());
                }
                // Starts at 1 because field 0 is the season number, not a date. The list is
                // cleared first, so each reply replaces the stored dates.
                CompetitionTimeList.Clear();
                for (int i = 1; i < strArray.Length; i++)
                {
                    CompetitionTimeList.Add(strArray[i].Split('_')[0]);
                }
                // Dates are stored before ShowCompetitionTimeInfo runs, because it reads them.
                CrossServerFightManager.QueryTeamStat();
                ShowCompetitionTimeInfo();
            }
        }
        
    }

    /// <summary>
    /// 赛事信息显示
    /// </summary>
    private void ShowCompetitionTimeInfo()
    {
        // Needs the time config. Without it, or when a clock string does not split into three
        // parts, nothing is shown and no rank query is sent.
        Unit_league_timeDataVo vo = CrossServerFightManager.GetTime();
        if(vo == null)
        {
            return;
        }
        // The first apply time is the daily start and the third over time is the daily end. Both
        // are applied to every date, so mApplyTimeItemlist needs at least one entry and
        // mOverTimeItemlist at least three.
        string[] strArray = vo.mApplyTimeItemlist[0].Split(':');
        if(strArray == null || strArray.Length != 3)
        {
            return;
        }
        int ApplyBeginHour = UtilTools.IntParse(strArray[0]);
        int ApplyBeginMinute = UtilTools.IntParse(strArray[1]);
        int ApplyBeginSecond = UtilTools.IntParse(strArray[2]);

        strArray = vo.mOverTimeItemlist[2].Split(':');
        if(strArray == null || strArray.Length != 3)
        {
            return;
        }
        int ApplyEndHour = UtilTools.IntParse(strArray[0]);
        int ApplyEndMinute = UtilTools.IntParse(strArray[1]);
        int ApplyEndSecond = UtilTools.IntParse(strArray[2]);
        DateTime now = GameDefine.GetServerLocalDataTime();
        // Dates are checked in order, and each one that matches overwrites m_curCompetition, so
        // the last match wins. Setting i to 5 makes the loop continue at 6, skipping the remaining
        // preliminary days once a current or upcoming one is found.
        for(int i = 0; i < CompetitionTimeList.Count; ++i)
        {
            string[] Array = CompetitionTimeList[i].Split('.');

            int nYear = UtilTools.IntParse(Array[0]);
            int nMonth = UtilTools.IntParse(Array[1]);
            int nDay = UtilTools.IntParse(Array[2]);

            DateTime ApplyBeginTime = new DateTime(nYear, nMonth, nDay, ApplyBeginHour, ApplyBeginMinute, ApplyBeginSecond);
            DateTime ApplyEndTime = new DateTime(nYear, nMonth, nDay, ApplyEndHour, ApplyEndMinute, ApplyEndSecond);
            // This date's window has ended.
            if (now.CompareTo(ApplyEndTime) > 0)
            {
                // For a stage date, the preliminary progress label shows the finished text and
                // label i-5 shows the done text. The stage moves to the next one: i = 7 marks
                // label 2 done and sets stage 3. Position 5 is the last preliminary day, so after
                // it ends label 0 is done and the stage becomes 1.
                if (i > 4)
                {
                    mlblCompetitionJourneyList[0].text = TextManager.GetString("UIBattlefield050");
                    mlblCompetitionDateList[i - 5].text = TextManager.GetString("UILeagueWar05");
                    // For the last date, the crowning stage 6 stays current only on that same
                    // calendar day. On later days the stage falls back to the preliminaries.
                    if(i == (CompetitionTimeList.Count - 1))
                    {
                        DateTime Now = new DateTime(nYear, nMonth, nDay);
                        DateTime CompTime = GameDefine.GetServerLocalDataTime().Date;
                        if(Now.CompareTo(CompTime) == 0)
                        {
                            m_curCompetition = CrossServerFightCompetition.UNIT_MATCH_CONTENT_1;
                        }
                        else
                        {
                            m_curCompetition = CrossServerFightCompetition.UNIT_MATCH_CONTENT_0;
                        }
                    }
                    else
                    {
                        m_curCompetition = (CrossServerFightCompetition)(i - 4);
                    }
                }
                else
                {
                    // A finished preliminary day before position 5 shows day i+1 and keeps the
                    // stage at preliminaries; position 3 shows day 4.
                    mlblCompetitionJourneyList[0].text = TextManager.GetString("UIBattlefield049", (i + 1).ToString());
                    m_curCompetition = CrossServerFightCompetition.UNIT_MATCH_CONTENT_0;
                }
            }
            else if(now.CompareTo(ApplyBeginTime) >= 0 && now.CompareTo(ApplyEndTime) <= 0)
            {
                // Positions 0 to 5 are preliminary days: label 0 shows the in-progress text and
                // the progress label shows day i+1. From 6 on, label i-5 shows the in-progress
                // text and becomes the current stage; position 8 makes stage 3 current.
                if (i < 6)
                {
                    mlblCompetitionDateList[0].text = TextManager.GetString("UILeagueWar04");
                    mlblCompetitionJourneyList[0].text = TextManager.GetString("UIBattlefield049", (i + 1).ToString());
                    m_curCompetition = CrossServerFightCompetition.UNIT_MATCH_CONTENT_0;
                    i = 5;
                }
                else
                {
                    mlblCompetitionDateList[i - 5].text = TextManager.GetString("UILeagueWar04");
                    m_curCompetition = (CrossServerFightCompetition)(i - 5);
                }
            }
            else if(now.CompareTo(ApplyBeginTime) < 0)
            {
                // Now is before this date's window. For a preliminary day, label 0 shows the start
                // clock time if the date is today, otherwise the date. The stage stays at
                // preliminaries.
                if (i < 6)
                {
                    DateTime Now = new DateTime(nYear, nMonth, nDay);
                    DateTime CompTime = GameDefine.GetServerLocalDataTime().Date;
                    if (Now.CompareTo(CompTime) == 0)
                    {
                        mlblCompetitionDateList[0].text = vo.mApplyTimeItemlist[0];
                    }
                    else
                    {
                        mlblCompetitionDateList[0].text = CompetitionTimeList[i];
                    }

                    mlblCompetitionJourneyList[0].text = TextManager.GetString("UIBattlefield049", (i + 1).ToString());
                    i = 5;
                    m_curCompetition = CrossServerFightCompetition.UNIT_MATCH_CONTENT_0;
                }
                else
                {
                    // An upcoming stage date fills its own label the same way but leaves the stage
                    // unchanged. The loop goes on, so every later date is labelled too.
                    DateTime Now = new DateTime(nYear, nMonth, nDay);
                    DateTime CompTime = GameDefine.GetServerLocalDataTime().Date;
                    if (Now.CompareTo(CompTime) == 0)
                    {
                        mlblCompetitionDateList[i - 5].text = vo.mApplyTimeItemlist[0];
                    }
                    else
                    {
                        mlblCompetitionDateList[i - 5].text = CompetitionTimeList[i];
                    }
                }
            }
        }

        // Colours the progress label at the current stage's position. NONE is -1 and would be no
        // valid position, so it is skipped.
        if(m_curCompetition != CrossServerFightCompetition.NONE)
        {
            mlblCompetitionJourneyList[(int)m_curCompetition].color = ColorDefine.Green;
        }

        // strTeamUid is only set by SetTeamInfo. For preliminaries and the 32 stage, the rank
        // comes from the preliminary rank list; in later stages it comes from the team status
        // query.
        if(!string.IsNullOrEmpty(strTeamUid))
        {
            if(m_curCompetition == CrossServerFightCompetition.UNIT_MATCH_CONTENT_0 || m_curCompetition == CrossServerFightCompetition.UNIT_MATCH_CONTENT_32)
            {
                RankManager.SetGlobalRankCallBack(4, OnReciveMySelfRanking);
                RankManager.GetGlobalRank(PreliminariesRandName, strTeamUid);
            }
            else
            {
                CrossServerFightManager.QueryTeamStatus();
            }
        }
        SetBuildSprit();
        
    }

    /// <summary>
    /// 建筑图图标显示
    /// </summary>
    private void SetBuildSprit()
    {
        // Builds before the current stage are white and builds after it are grey. The current one
        // is white and gets "-1" appended to its sprite name, and the EndsWith check stops this
        // from adding a second "-1".
        for(int i = 0; i < msprCompetitionBuildList.Count; ++i)
        {
            if (i < (int)m_curCompetition)
            {
                msprCompetitionBuildList[i].color = ColorDefine.White;
            }
            else if (i == (int)m_curCompetition)
            {
                // For the crowning build the suffix also depends on time. Once server time passes
                // the third over time on the date at this build's position in CompetitionTimeList,
                // the sprite name is left as it is.
                if(m_curCompetition == CrossServerFightCompetition.UNIT_MATCH_CONTENT_1)
                {
                    Unit_league_timeDataVo vo = CrossServerFightManager.GetTime();
                    if (vo == null)
                    {
                        return;
                    }
                    string[] strArray = vo.mOverTimeItemlist[2].Split(':');
                    if (strArray == null || strArray.Length != 3)
                    {
                        return;
                    }
                    int ApplyEndHour = UtilTools.IntParse(strArray[0]);
                    int ApplyEndMinute = UtilTools.IntParse(strArray[1]);
                    int ApplyEndSecond = UtilTools.IntParse(strArray[2]);

                    string[] Array = CompetitionTimeList[i].Split('.');

                    int nYear = UtilTools.IntParse(Array[0]);
                    int nMonth = UtilTools.IntParse(Array[1]);
                    int nDay = UtilTools.IntParse(Array[2]);

                    DateTime ApplyEndTime = new DateTime(nYear, nMonth, nDay, ApplyEndHour, ApplyEndMinute, ApplyEndSecond);
                    DateTime now = GameDefine.GetServerLocalDataTime();
                    if (now.CompareTo(ApplyEndTime) > 0)
                    {
                        msprCompetitionBuildList[i].color = ColorDefine.White;
                    }
                    else
                    {
                        msprCompetitionBuildList[i].color = ColorDefine.White;
                        string strSprName = msprCompetitionBuildList[i].spriteName;
                        if (!strSprName.EndsWith("-1"))
                        {
                            msprCompetitionBuildList[i].spriteName = strSprName + "-1";
                        }
                    }
                }
                else
                {
                    msprCompetitionBuildList[i].color = ColorDefine.White;
                    string strSprName = msprCompetitionBuildList[i].spriteName;
                    if (!strSprName.EndsWith("-1"))
                    {
                        msprCompetitionBuildList[i].spriteName = strSprName + "-1";
                    }
                }
            }
            else
            {
                msprCompetitionBuildList[i].color = ColorDefine.Grey;
            }
        }
        
    }

    #endregion
    #region gridItem相关
    /// <summary>
    /// Row layout: mScripts[0] is the title and mScripts[1] to [8] are item slots. All eight are
    /// hidden first, then award i shows in slot i+1, with a quality sprite named from the item's
    /// colour level.
    /// </summary>
    private void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        CrossserverfightawardDataVo vo = item.oData as CrossserverfightawardDataVo;
        if (vo == null)
        {
            return;
        }

        UILabel lbl = item.mScripts[0] as UILabel;
        for (int i = 1; i < 9; i++)
        {
            UISprite spr = (UISprite)item.mScripts[i];
            spr.gameObject.SetActive(false);
        }

        lbl.text = TextManager.GetUIString(vo.mTile);
        for (int i = 0; i < vo.mAwardItemList.Count; i++)
        {
            LeagueAwardItem info = vo.mAwardItemList[i];
            if (info != null) //排行奖励
            {
                UISprite sprSlot = (UISprite)item.mScripts[i + 1];
                sprSlot.gameObject.SetActive(true);
                UITexture icon = sprSlot.transform.FindChild("icon").GetComponent<UITexture>();
                UISprite quality = sprSlot.transform.FindChild("Quality").GetComponent<UISprite>();
                UILabel stack = sprSlot.transform.FindChild("stackNumber").GetComponent<UILabel>();
                stack.text = info.ItemCount.ToString();
                ItemInfo itemInfo = ItemManager.GetItemInfo(info.ItemID);
                if (itemInfo != null)
                {
                    UtilTools.SetItemTexture(icon, itemInfo.strID);
                    quality.spriteName = "quality" + itemInfo.iColorLevel;
                }
            }
        }
    }
    /// <summary>
    /// The clicked slot's mIndex picks the award entry. Indices outside the award list are ignored.
    /// </summary>
    public void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null)
        {
            return;
        }
        CrossserverfightawardDataVo oItemInfo = (CrossserverfightawardDataVo)oItem.oData;
        if (oItemInfo == null)
        {
            return;
        }

        int index = OSubItem.GetComponent<UIGridSubItem>().mIndex;
        if (index < 0 || index > (oItemInfo.mAwardItemList.Count - 1))
        {
            return;
        }
        string ItemID = oItemInfo.mAwardItemList[index].ItemID;
        ShowItemInfo(ItemID);
    }
    /// <summary>
    /// Does nothing while an item tip is already open or the item is unknown. Otherwise it builds
    /// the tip data from the item's photo path and colour level.
    /// </summary>
    private void ShowItemInfo(string itemID)
    {
        if (string.IsNullOrEmpty(itemID))
        {
            return;
        }

        //显示装备Tip
        if (!GUIManager.HasView<ItemTipPanel>())
        {
            PackItemInfo packItemInfo = new PackItemInfo();
            ItemInfo item = ItemManager.GetItemInfo(itemID);
            if (item == null)
            {
                packItemInfo = null;
                return;
            }

            packItemInfo.itemId = itemID;
            packItemInfo.iconPath = ResourceDefine.IconItemPath + item.strPhoto;
            packItemInfo.quality = item.iColorLevel;

            GUIManager.ShowView<ItemTipPanel>(packItemInfo);
        }
    }

    /// <summary>
    /// Row data is an icon path relative to the team icon folder.
    /// </summary>
    private void UpdateIconGridChangeItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        string vo = item.oData as string;

        UITexture icon = item.mScripts[0] as UITexture;
        if (icon != null)
        {
            UtilTools.SetMainTexture(icon, ResourceDefine.IconCrossServerFightTeamPath + vo);
        }
    }

    /// <summary>
    /// Row layout: 0 name, 1 level, 3 fight, 4 job sprite, 5 invite button. Position 2 is not used
    /// here.
    /// </summary>
    private void OnUpdateCallforGangDataRow(UIGridItem item)
    {
        if (item == null || item.oData == null || item.mScripts == null)
        {
            return;
        }

        GuildData.GuildMemberUnit vo = item.oData as GuildData.GuildMemberUnit;
        if (vo == null)
        {
            return;
        }

        UILabel lblName = item.mScripts[0] as UILabel;
        UILabel lblLv = item.mScripts[1] as UILabel;
        UILabel lblFight = item.mScripts[3] as UILabel;
        UISprite sprJob = item.mScripts[4] as UISprite;
        UIButton btnInvite = item.mScripts[5] as UIButton;

        ModelInfo info = RoleConfigManager.GetModelInfo(vo.jobPosition, vo.sex);
        if (sprJob != null && info != null)
        {
            sprJob.spriteName = "touxiang_job" + info.strIcon;
        }
        lblName.text = vo.name;
        if (lblLv != null)
        {
            lblLv.text = "Lv " + vo.level;
        }
        if (lblFight != null)
        {
            lblFight.text = vo.fight.ToString();
        }

        // The invite sends the member's name and then removes the row from the grid, so one list
        // entry cannot be invited twice.
        UIEventListener.Get(btnInvite.gameObject).onClick = delegate(GameObject go)
        {
            CrossServerFightManager.CallforFriend(vo.name);
            mgridGang.DeleteCustomData(item.oData);
        };
    }

    /// <summary>
    /// Same layout as the guild rows. Level and power are shown after fixed UI text prefixes.
    /// </summary>
    private void UpdateCallforGridChangeItem(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        FriendItemData info = item.oData as FriendItemData;
        if (info == null)
        {
            return;
        }

        UILabel lbl_name = item.mScripts[0] as UILabel;
        UILabel lbl_level = item.mScripts[1] as UILabel;
        UILabel lbl_fight = item.mScripts[3] as UILabel;
        UISprite spr_texService = item.mScripts[4] as UISprite;
        UIButton btn_select = item.mScripts[5] as UIButton;

        lbl_name.text = info.name;
        lbl_level.text = TextManager.GetUIString("UI210002") + info.level;
        lbl_fight.text = TextManager.GetUIString("UI50009") + " : " + info.power;
        // Job sprite number: sex 1 gives job*2-1, any other sex gives job*2. Job 3 gives 5 or 6.
        // The team slots use the same rule.
        if (info.sex == 1)
        {
            spr_texService.spriteName = "touxiang_job" + (info.job * 2 - 1);
        }
        else
        {
            spr_texService.spriteName = "touxiang_job" + info.job * 2;
        }

        // As with guild rows, the row is removed right after the invite is sent.
        UIEventListener.Get(btn_select.gameObject).onClick = delegate(GameObject go)
        {
            CrossServerFightManager.CallforFriend(info.name);
            mgridFriend.DeleteCustomData(item.oData);
        };
    }
    #endregion

    #region 创建战队相关

    /// <summary>
    /// 设置创建战队时的图标相关信息
    /// </summary>
    private void SetTeamIcon(int nType)
    {
        // Type 1 loads the border picked by nIndexBorder. Any other value loads the badge picked
        // by nIndexBadge from type 2.
        if (nType == 1)
        {
            //搜索边框信息
            List<CrossserverfightcreaticonDataVo> Orderlist = CrossServerFightManager.GetIconByType(nType);
            UtilTools.SetMainTexture(mtextureCreatBoder, ResourceDefine.IconCrossServerFightTeamPath 
                + Orderlist[nIndexBorder].IconPath);
        }
        else
        {
            //搜索图标信息
            List<CrossserverfightcreaticonDataVo> Orderlist = CrossServerFightManager.GetIconByType(2);
            UtilTools.SetMainTexture(mtextureCreatBadge, 
                ResourceDefine.IconCrossServerFightTeamPath + Orderlist[nIndexBadge].IconPath);
        }
    }

    /// <summary>
    /// 选择图标
    /// </summary>
    private void OnClickIconBadgeItem(int iSelect, bool active, bool select)
    {
        // Only a selected, active row counts. Picking the already chosen index is ignored once a
        // row has been highlighted.
        if (active == false || select == false)
        {
            return;
        }

        if (nIndexBadge == iSelect && mLastGridItemBadge != null)
        {
            return;
        }

        nIndexBadge = iSelect;

        SetTeamIcon(2);

        // Hides the marker on the previous row before showing it on the newly selected one.
        if (mLastGridItemBadge != null)
        {
            mLastGridItemBadge.mScripts[1].gameObject.SetActive(false);
        }

        mLastGridItemBadge = mgridIconBadge.GetSelectedGridItem();

        if (mLastGridItemBadge == null)
        {
            return;
        }

        UISprite sprite = mLastGridItemBadge.mScripts[1] as UISprite;
        if (sprite != null)
        {
            sprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 选择边框
    /// </summary>
    private void OnClickIconBorderItem(int iSelect, bool active, bool select)
    {
        // Same flow as the badge handler, using the border index, the border grid and the saved
        // border row.
        if (active == false || select == false)
        {
            return;
        }

        if (nIndexBorder == iSelect && mLastGridItemBorder != null)
        {
            return;
        }

        nIndexBorder = iSelect;

        SetTeamIcon(1);

        if (mLastGridItemBorder != null)
        {
            mLastGridItemBorder.mScripts[1].gameObject.SetActive(false);
        }

        mLastGridItemBorder = mgridIconBorder.GetSelectedGridItem();

        if (mLastGridItemBorder == null)
        {
            return;
        }

        UISprite sprite = mLastGridItemBorder.mScripts[1] as UISprite;
        if (sprite != null)
        {
            sprite.gameObject.SetActive(true);
        }
    }
    #endregion

    #region 邀请panle相关
    /// <summary>
    /// Sends the label text as typed. The reply arrives through searchMemberCallBack and is shown
    /// by QueryTeamInfo.
    /// </summary>
    private void SearchFirend()
    {
        CrossServerFightManager.SearchFirend(mlblSearch.text);
    }

    /// <summary>
    /// 发送聊天信息
    /// </summary>
    /// <param name="go">获取输入框的内容的物体</param>
    private void SendChat(GameObject go)
    {
        // Empty text is ignored. Text longer than MaxInputLimit is refused with a notice and kept
        // in the field.
        string content = mInput.value;
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        if (content.Length > MaxInputLimit)
        {
            SystemText.ShowNoneSystemText(TextManager.GetString("sys_chat_info_04"));
            return;
        }
        // Opens FlowScreenPanel if it is not open; OnDestroy closes it.
        if (!GUIManager.HasView<FlowScreenPanel>())
        {
            GUIManager.ShowView<FlowScreenPanel>();
        }
        // When the sender changes, for example from the button to Enter, the previous sender's
        // remaining cooldown is checked first, so switching senders cannot skip the wait. A send
        // clears the field and records the sender.
        if (lastclick != go)
        {
            int nCD = (int)Instance.Get<ButtonCoolTimerManager>().GetLeftTime(lastclick);
            if (nCD <= 0)
            {
                if (Instance.Get<ButtonCoolTimerManager>().Click(go, GuildTime))
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 13, 0, WideString.ToWideString(content));
                    mInput.value = string.Empty;
                    lastclick = go;
                }
            }
            else
            {
                ShowTimeOut(string.Format(TextManager.GetSysString("sys_chat_to_frequently"), nCD));
            }
        }
        else
        {
            // Same sender: Click refuses during the cooldown, and the refusal shows the seconds
            // left.
            if (Instance.Get<ButtonCoolTimerManager>().Click(go, GuildTime))
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHAT, 13, 0, WideString.ToWideString(content));
                mInput.value = string.Empty;
                lastclick = go;
            }
            else
            {
                int seconds = (int)Instance.Get<ButtonCoolTimerManager>().GetLeftTime(go);
                ShowTimeOut(string.Format(TextManager.GetSysString("sys_chat_to_frequently"), seconds));
            }
        }
    }

    /// <summary>
    /// 设置冷却时间
    /// </summary>
    private void ShowTimeOut(string content)
    {
        // Takes a pooled prompt with red text and hands it to SystemText through OnCallText,
        // opening that view first if it is not already open.
        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.top = false;
        promptType.title = TextManager.GetUIString("UI50022");
        promptType.content = LabelTool.RedString(content);
        promptType.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallText, promptType);
    }

    /// <summary>
    /// Expects exactly one argument, the prompt; anything else is ignored.
    /// </summary>
    private static void OnCallText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        PromptType promptType = args[0] as PromptType;
        if (promptType == null)
        {
            return;
        }

        SystemText ack = view as SystemText;
        if (ack != null)
        {
            ack.AddText(promptType);
        }
    }


    #endregion

    /// <summary>
    /// 显示战队图标选择界面
    /// </summary>
    private void ShowCreatIcon()
    {
        // Badges come from type 2 and borders from type 1. A grid is rebuilt only when its list
        // has entries, so an empty list keeps the old rows.
        List<CrossserverfightcreaticonDataVo> voList = CrossServerFightManager.GetIconByType(2);
        if(voList != null)
        {
            if(voList.Count > 0)
            {
                mgridIconBadge.ClearCustomGrid();
                for(int i = 0; i < voList.Count; ++i)
                {
                    mgridIconBadge.AddCustomData(voList[i].IconPath);
                }
                mgridIconBadge.UpdateCustomView();
            }
        }
        voList = CrossServerFightManager.GetIconByType(1);
        if(voList != null)
        {
            if(voList.Count > 0)
            {
                mgridIconBorder.ClearCustomGrid();
                for(int i = 0; i < voList.Count; ++i)
                {
                    mgridIconBorder.AddCustomData(voList[i].IconPath);
                }
                mgridIconBorder.UpdateCustomView();
            }
        }
        mobjIconPanel.SetActive(true);
    }



    /// <summary>
    /// 界面消失时
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
    }

    /// <summary>
    /// 界面销毁时
    /// </summary>
    public override void OnDestroy()
    {
        // Undoes what OnStart and OnShow set up: server handlers, timers by key, rank callbacks 9,
        // 4 and 18, drag handlers, the property binding, the friend record, the chat view and the
        // input events.
        base.OnDestroy();
        RemoveCallsBack();
        mMapTexture = null;
        if (CompetitionTimeList != null)
        {
            CompetitionTimeList.Clear();
        }
        if(crossServerFightDataManager != null)
        {
            crossServerFightDataManager.Clear();
        }
        TimerManager.DestroyTimer(AloneTimeKey);
        TimerManager.DestroyTimer(TeamTimeKey);
        TimerManager.DestroyTimer(CompetitionTimeKey);
        RankManager.RemoveGlobalRankCallBack(9, OnRankReceive);
        ClearChangeMemberIndexCallBack(msprTeamList);
        ClearChangeMemberIndexCallBack(msprAddTeamList);
        RankManager.RemoveGlobalRankCallBack(4, OnReciveMySelfRanking);
        RankManager.RemoveGlobalRankCallBack(4, OnReciveMySelfRanking);
        BindPropManager.UnBindProp(ObjectManager.mRole, "PVPEnterNumDay", OnCrossFightWinChanged);
        RankManager.RemoveGlobalRankCallBack(18, SetTotalCount);
        if (friendRecord != null)
        {
            friendRecord.Destroy();
        }
        //关闭聊天窗口
        if (GUIManager.HasView<FlowScreenPanel>())
        {
            GUIManager.DestroyView<FlowScreenPanel>();
        }
        maloneBtn = null;
        mteamBtn = null;
        friendRecord = null;
        mlabNum = null;
        if (mInputName != null)
        {
            mInputName.onChange.Clear();
            mInputName.onSubmit.Clear();
        }
        mInputName = null;

    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    /// <param name="sender">按钮物体</param>
    /// <param name="param">参数</param>
    public override void OnClick(GameObject sender, System.Object param)
    {
        //返回按钮
        if (mcloseBtn.gameObject == sender)
        {
            // Shows the previous view through GUIBackManager, then hides this one.
            GUIBackManager.ShowBack();
            Hiding();
        }
        else if (maloneBtn.gameObject == sender) //个人赛
        {

            // Below 10 entries today, a click counts only if CheckCanClickButton allows it, which
            // means at most one per CLICK_DELAYTIME. At 10 or more a tip is shown instead.
            if (curNum < 10)
            {
                    if (CheckCanClickButton())
                        OnAloneButtonClick();
            }
            else
            {
                string tip = TextManager.GetUIString("UIBattlefield047");

                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(PopUpTipsForCrossServerFight, tip);
            }

        }
        else if (mteamBtn.gameObject == sender)//小队赛
        {

            if (curNum < 10)
            {
                    if (CheckCanClickButton())
                        OnTeamButtonClick();
            }
            else
            {
                string tip = TextManager.GetUIString("UIBattlefield047");

                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(PopUpTipsForCrossServerFight, tip);
            }

        }
        else if (mhelpBtn == sender)
        {
            OnShowHelpInfo();
        }

        else if (mbtnCreate.gameObject == sender)//创建战队按钮
        {
            // The create panel and the create button replace each other; the panel's close button
            // swaps them back.
            mobjCreatePanel.SetActive(true);
            mbtnCreate.gameObject.SetActive(false);
        }
        else if (mobjCreateClose == sender)
        {
            mobjCreatePanel.SetActive(false);
            mbtnCreate.gameObject.SetActive(true);
        }
        else if (mbtnIconChoose.gameObject == sender)//选择创建战队图标按钮
        {
            bShowIconChoose = !bShowIconChoose;
            if (bShowIconChoose)
            {
                mobjIconPanel.SetActive(true);
                ShowCreatIcon();
            }
            else
            {
                mobjIconPanel.SetActive(false);
            }
        }
        else if (mbtnSure.gameObject == sender)//立即创建战队
        {
            // Compares MIngot with the configured cost. If the player has too little, a tip is
            // shown and no request is sent.
            long money = 0;

            money = Instance.Get<MoneyData>().MIngot;
            if (money >= nCreatTeamCost)
            {
                RequestCreateTeam();
            }
            else
            {
                //金钱不足
                string tip = TextManager.GetUIString("UI470012");

                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }

                GUIManager.CallViewFunc<SystemText>(PopUpTipsForCrossServerFight, tip);
            }
        }
        else if (mbtnCallforClose.gameObject == sender)//关闭邀请好友界面
        {
            mobjCallForTeamPanel.SetActive(false);
        }
        else if (mbtnSearch.gameObject == sender)    //搜索按钮
        {
            // Sends the search, then clears the friend grid so only the reply's row will show.
            SearchFirend();
            mgridFriend.ClearCustomGrid();
        }
        else if (sender.Equals(mInputBtn))
        {
            SendChat(mInputBtn);
        }
        else if (sender == SymbolBtn.gameObject)
        {
            // Toggles the symbol panel from its current active state.
            SetSymbolVisibel(!mSymbolback.gameObject.activeSelf);
        }
        else if (sender.Equals(queryAwardBtn))
        {
            SetLeagueAwards();
            mAwardPools.gameObject.SetActive(true);
        }
        else if (sender.Equals(mAwardClose))
        {
            mAwardPools.gameObject.SetActive(false);
        }
        else if (sender.Equals(mbtnAtt))
        {
            ShowAttInfo();
        }
        else if (sender.Equals(mobjAttClose))
        {
            mobjAttClose.gameObject.SetActive(false);
            EffectMoveOut(mobjAttPanel);
        }
        else if (sender.Equals(msprTeamStat.gameObject))
        {
            // After a prepare or cancel reply, SetStat flips m_curStat, so the next click sends
            // the opposite request.
            switch(m_curStat)
            {
                case MatchStat.Prepare:
                    CrossServerFightManager.RequestPrepare();
                    break;
                case MatchStat.CancelPrepare:
                    CrossServerFightManager.CancelPrepare();
                    break;
            }
        }
        else if(mobjTeamHonour.Equals(sender))
        {
            ShowTeamHonour();
        }
        else if (mobjaLong.Equals(sender))
        {
            // The click is ignored while the one-unit cooldown on this object runs.
            if (!Instance.Get<ButtonCoolTimerManager>().Click(mobjaLong,CLICK_DELAYTIME))
            {
                return;
            }
            ShowaLongPanel();
        }
        // These loops run after the else-if chain for every click. An add slot saves its index and
        // opens the invite panel.
        for (int i = 0; i < msprAddTeamList.Count; i++)
        {
            if (msprAddTeamList[i] != null && msprAddTeamList[i].gameObject == sender) //申请入队界面
            {
                nAddTeamIndex = i;
                ShowCallforPanel();
            }
        }
        // An occupied slot opens the member menu for the member whose nIndex is the position plus
        // one.
        for (int i = 0; i < msprTeamList.Count; i++)
        {
            if (msprTeamList[i] != null && msprTeamList[i].gameObject == sender) //队伍成员面板
            {
                ShowTeamInfo(i);
            }
        }
        // Builds up to the current stage open that stage's rank view. A later build shows a tip
        // naming the current stage with key "UIBattlefield0" plus 50 plus the stage, so stage 2
        // gives UIBattlefield052. With NONE, which is -1, every build shows the not-started tip.
        for(int i = 0; i < msprCompetitionBuildList.Count; ++i)
        {
            if(msprCompetitionBuildList[i] != null && msprCompetitionBuildList[i].gameObject == sender)
            {
                if(i <= (int)m_curCompetition)
                {
                    ShowRankInfo(i);
                }
                else
                {
                    string tip = string.Empty;
                    if(m_curCompetition == CrossServerFightCompetition.NONE)
                    {
                        tip = TextManager.GetString("UIBattlefield109");
                    }
                    else
                    {
                        tip = TextManager.GetString("UIBattlefield0" + (50 + (int)m_curCompetition));
                        tip = TextManager.GetString("UIBattlefield097", tip);
                    }

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(PopUpTipsForCrossServerFight, tip);
                }
            }
        }
    }    
    /// <summary>
    /// Registers callback 18 and asks for the total count of global_champion_rank. SetTotalCount
    /// handles the reply.
    /// </summary>
    private void ShowTeamHonour()
    {
        RankManager.SetGlobalRankCallBack(18, SetTotalCount);
        RankManager.GetGlobalRankTotalCount("global_champion_rank");
    }
    /// <summary>
    /// A count of 0 shows a tip. Otherwise the view is reopened with the count, after a back sign
    /// is pushed so the back button returns here.
    /// </summary>
    public void SetTotalCount(params object[] args)
    {
        if (args != null && args.Length > 0)
        {
            VarList list = args[0] as VarList;
            if (list != null)
            {
                int nTotalCount = list.GetInt(4);
                if (nTotalCount == 0)
                {
                    //重置榜单
                    //上一届赛事获胜队伍尚未更新单日重置时间!
                    string tip = TextManager.GetString("UIBattlefield111");

                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }

                    GUIManager.CallViewFunc<SystemText>(PopUpTipsForCrossServerFight, tip);
                }
                else
                {
                    GUIBackManager.AddSign(NAME);

                    if (GUIManager.HasView<CrossServerFightTeamHonour>())
                    {
                        GUIManager.DestroyView<CrossServerFightTeamHonour>();
                    }

                    GUIManager.ShowView<CrossServerFightTeamHonour>(nTotalCount);
                }
            }
        }
    }
    /// <summary>
    /// 活动赛
    /// </summary>
    private void ShowaLongPanel()
    {
        // Each call flips the flag and slides the panel in or out to match.
        bShowaLongPanel = !bShowaLongPanel;
        if (bShowaLongPanel)
        {
            EffectMoveIn(mobjaLongPanel);
        }
        else
        {
            EffectMoveOut(mobjaLongPanel);
        }
    }

    /// <summary>
    /// Adds a TweenPosition when the object has none, sets ease in and out, and plays it backwards.
    /// EffectMoveIn plays the same tween forwards.
    /// </summary>
    public void EffectMoveOut(GameObject obj)
    {
        if (obj != null)
        {
            TweenPosition TweenMove = obj.GetComponent<TweenPosition>();
            if (TweenMove == null)
            {
                TweenMove = obj.AddComponent<TweenPosition>();                
            }
            TweenMove.steeperCurves = true;
            TweenMove.method = UITweener.Method.EaseInOut;
            TweenMove.PlayReverse();
        }
    }

    public void EffectMoveIn(GameObject obj)
    {
        if (obj != null)
        {
            TweenPosition TweenMove = obj.GetComponent<TweenPosition>();
            if (TweenMove == null)
            {
                TweenMove = obj.AddComponent<TweenPosition>();
            }
            TweenMove.steeperCurves = true;
            TweenMove.method = UITweener.Method.EaseInOut;
            TweenMove.PlayForward();
        }
    }
    /// <summary>
    /// 显示排行信息
    /// </summary>
    private void ShowRankInfo(int index)
    {

        // Pushes a back sign so returning leads here, and destroys an open rank view so it is
        // rebuilt for the new stage.
        GUIBackManager.AddSign(NAME);

        if (GUIManager.HasView<TeamRankInfo>())
        {
            GUIManager.DestroyView<TeamRankInfo>();
        }

        GUIManager.ShowView<TeamRankInfo>(index);
    }



    /// <summary>
    /// 属性查看
    /// </summary>
    private void ShowAttInfo()
    {
        // With n distinct jobs, the first n-1 labels turn green and the rest stay grey. Jobs 1, 1
        // and 2 give two distinct jobs, so only label 0 turns green; one job or an empty team
        // leaves all grey.
        if(memberList == null)
        {
            return;
        }
        ClearAtt();
        List<int> jobList = new List<int>();
        for(int i = 0; i < memberList.Count; ++i)
        {
            if(memberList[i] != null)
            {
                if(!jobList.Contains(memberList[i].nJob))
                {
                    jobList.Add(memberList[i].nJob);
                }
            }
        }
        if(jobList.Count > 1)
        {
            for(int i = 0; i < (jobList.Count - 1); ++i)
            {
                mlblAttList[i].color = ColorDefine.Green;
            }
        }
        mobjAttClose.gameObject.SetActive(true);
        EffectMoveIn(mobjAttPanel);
    }

    /// <summary>
    /// 清除属性
    /// </summary>
    private void ClearAtt()
    {
        for(int i = 0; i < mlblAttList.Count; ++i)
        {
            mlblAttList[i].color = ColorDefine.Grey;
        }
    }

    /// <summary>
    /// 联赛奖励
    /// </summary>
    private void SetLeagueAwards()
    {
        // Copies the non-null entries. The grid is replaced only when the source has entries, so
        // an empty source keeps the previous rows.
        mawardlist.Clear();

        List<CrossserverfightawardDataVo> crossAwardList = CrossServerFightManager.GetAwardList();
        if (crossAwardList != null && crossAwardList.Count > 0)
        {
            for (int i = 0; i < crossAwardList.Count; i++)
            {
                if (crossAwardList[i] != null)
                {
                    mawardlist.Add(crossAwardList[i]);
                }
            }
            mAwardGrid.ClearCustomData();
            mAwardGrid.AddCustomDataList(mawardlist);
        }
    }

    /// <summary>
    /// 表情选择
    /// </summary>
    /// <param name="go"></param>
    private void OnSelectSymbolClick(GameObject go)
    {
        // Closes the symbol panel and appends the clicked object's name to the input.
        SetSymbolVisibel(false);
        AddSymbol(go.name);
    }

    /// <summary>
    /// 表情页
    /// </summary>
    /// <param name="value"></param>
    private void SetSymbolVisibel(bool value)
    {
        mSymbolback.gameObject.SetActive(value);
    }

    private void AddSymbol(string p)
    {
        // Lengths are measured without symbols and compared with twice the limit less a margin of
        // 10. A field of 30 and a symbol of 5 give 45, which is under 50 and is appended; 35 and 5
        // give 50, which is refused.
        int nLength = NGUIText.StripSymbols(this.mInput.value).Length;
        int pLength = NGUIText.StripSymbols(p).Length;
        if (nLength + pLength + 10 < MaxInputLimit * 2)
        {
            mInput.value += p;
        }
    }

    /// <summary>
    /// 显示队伍成员简介信息
    /// </summary>
    /// <param name="nIndex"></param>
    private void ShowTeamInfo(int nIndex)
    {
        // Slot i maps to the member with nIndex i+1; an empty slot does nothing. The player's own
        // slot offers only quitting. The captain also gets two team actions on other members, and
        // everyone else gets info and whisper.
        SentaiMember member = GetMemberByIndex(nIndex + 1);
        if (member == null)
        {
            return;
        }

        List<SystemBtnItem> items = new List<SystemBtnItem>();
        if(ObjectManager.mRole.Name.Equals(member.strName))
        {
            items.Add(new SystemBtnItem(TextManager.GetString("UIBattlefield080"), OnQuitTeam));
        }
        else if (bCaptain())
        {
            items.Add(new SystemBtnItem(TextManager.GetString("UI50010"), OnButtonClickInfo, member));
            items.Add(new SystemBtnItem(TextManager.GetString("UI10049"), OnChatClick, member.strName));
            items.Add(new SystemBtnItem(TextManager.GetString("UIBattlefield079"), OnOverTeam, member.nIndex));
            items.Add(new SystemBtnItem(TextManager.GetString("UIBattlefield081"), OnFiredTeam, member.strName));
        }
        else
        {
            items.Add(new SystemBtnItem(TextManager.GetString("UI50010"), OnButtonClickInfo, member));
            items.Add(new SystemBtnItem(TextManager.GetString("UI10049"), OnChatClick, member.strName));
        }
        
        Information Info = new Information(member.strName,1, 1, member.strGuildName, member.nSex, member.nJob);

        if (!GUIManager.HasView<SystemBtnList>())
        {
            GUIManager.ShowView<SystemBtnList>();
        }

        GUIManager.CallViewFunc<SystemBtnList>(CallOnButtonClickAction, items, Info);
    }
    /// <summary>
    /// Returns the first member with that slot number, or null.
    /// </summary>
    private SentaiMember GetMemberByIndex(int p)
    {
        for(int i = 0; i < memberList.Count; ++i)
        {
            if(memberList[i].nIndex == p)
            {
                return memberList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// args[0] is the button list and args[1] the role info, matching the order ShowTeamInfo passes
    /// them.
    /// </summary>
    private void CallOnButtonClickAction(IView view, params object[] args)
    {
        if (args != null)
        {
            List<SystemBtnItem> btns = args[0] as List<SystemBtnItem>;
            Information roleinfo = args[1] as Information;
            SystemBtnList btnList = view as SystemBtnList;
            if (btnList != null)
            {
                btnList.SetButtonList(btns);
                btnList.ShowInfo(roleinfo);
            }
        }
    }

    /// <summary>
    /// True only if the member marked captain has the player's name.
    /// </summary>
    private bool bCaptain()
    {
        string rolename = ObjectManager.mRole.Name;
        for(int i = 0; i < memberList.Count; ++i)
        {
            if (memberList[i].bCaptain && memberList[i].strName.Equals(rolename))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Asks for confirmation. The member name travels in okParam and is read back in the OK
    /// callback.
    /// </summary>
    private void OnFiredTeam(object data = null)
    {
        string strTile = TextManager.GetUIString("UI50022");
        string strCallText = TextManager.GetString("UIBattlefield110", TextManager.GetString("UIBattlefield081"));


        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.layer = 3;
        promptType.title = strTile;
        promptType.content = strCallText;
        promptType.style = PromptType.Style.CANCEL;
        promptType.okParam = data as string;
        promptType.callback_ok = delegate(PromptType p)
        {
            string strName = p.okParam as string;

            CrossServerFightManager.FiredTeam(strName);
        };
		GUIManager.ShowView<SystemPrompt>(promptType);
    }

    /// <summary>
    /// Asks for confirmation before sending the quit request; the request goes only from the OK
    /// callback.
    /// </summary>
    private void OnQuitTeam(object data = null)
    {
        string strTile = TextManager.GetUIString("UI50022");
        string strCallText = TextManager.GetString("UIBattlefield110", TextManager.GetString("UIBattlefield080"));


        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.layer = 3;
        promptType.title = strTile;
        promptType.content = strCallText;
        promptType.style = PromptType.Style.CANCEL;
        promptType.callback_ok = delegate(PromptType p)
        {
            CrossServerFightManager.QuitTeam();
        };
        GUIManager.ShowView<SystemPrompt>(promptType);
    }
    /// <summary>
    /// data must be the boxed int slot number, since it is unboxed directly. It travels in okParam
    /// to the callback.
    /// </summary>
    private void OnOverTeam(object data = null)
    {
        string strTile = TextManager.GetUIString("UI50022");
        string strCallText = TextManager.GetString("UIBattlefield110", TextManager.GetString("UIBattlefield079"));


        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.layer = 3;
        promptType.title = strTile;
        promptType.content = strCallText;
        promptType.style = PromptType.Style.CANCEL;
        promptType.okParam = (int)data;
        promptType.callback_ok = delegate(PromptType p)
        {
            int nIndex = (int)p.okParam;
            CrossServerFightManager.OverTeam(nIndex);
        };
        GUIManager.ShowView<SystemPrompt>(promptType);
    }

    /// <summary>
    /// Opens the chat view on the whisper tab if it is not open, then sets the whisper target to
    /// this name.
    /// </summary>
    private void OnChatClick(object data = null)
    {
        if (data != null)
        {
            string name = data as string;
            if (!GUIManager.HasView<ChatPanel>())
            {
                GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
            }
            GUIManager.CallViewFunc<ChatPanel>(CallOnButtonClickChat, name);
        }
    }

    private void CallOnButtonClickChat(IView view, params object[] args)
    {
        if (args != null)
        {
            string name = args[0] as string;
            ChatPanel chatpanel = view as ChatPanel;
            if (chatpanel != null)
            {
                chatpanel.SetWhisperName(name);
            }
        }
    }

    private void OnButtonClickInfo(object data = null)
    {
        if (data != null)
        {
            SentaiMember info = data as SentaiMember;
            if (info != null)
            {
                ThirdRoleViewPanel.LookOthers(info.strName, info.nJob);
            }
        }
    }

    /// <summary>
    /// 显示申请加入队伍面板
    /// </summary>
    private void ShowCallforPanel()
    {
        // The invite panel always opens on the friend tab.
        m_curType = CallforType.Friend;
        mRadioButtonGroup.SelectedIndex = (int)m_curType;
        mobjCallForTeamPanel.SetActive(true);
    }

    /// <summary>
    /// 查询指定人物信息
    /// </summary>
    /// <param name="args"></param>
    public void QueryTeamInfo(params object[] args)
    {
        // Shows the friend grid before checking the reply. args[1] is the offset of the first
        // field, and the fields are read in this order: name, level, country, job, sex, power,
        // guild name. The single result replaces members.
        mgridFriend.gameObject.SetActive(true);
        mgridGang.gameObject.SetActive(false);
        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int index = (int)args[1];

        FriendItemData vo = new FriendItemData();
        //好友面板grid
        vo.name = info.GetString(index++);
        vo.level = info.GetInt(index++);
        vo.country = info.GetInt(index++);
        vo.job = info.GetInt(index++);
        vo.sex = info.GetInt(index++);
        vo.power = info.GetInt(index++);
        vo.guildname = info.GetString(index++);

        members.Clear();
        members.Add(vo);
        if (mgridFriend != null)
        {
            mgridFriend.UpdateCustomDataListAll(members);
        }
    }

    /// <summary>
    /// 添加队员信息
    /// </summary>
    /// <param name="args"></param>
    public void AddTeamInfo(params object[] args)
    {
        // Fields start at args[1]: name, slot, job, sex, captain flag, online flag, guild. The
        // slot must be 1 to 5 because it picks position slot-1. Online members show white and
        // offline ones grey.
        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int index = (int)args[1];

        SentaiMember unit = new SentaiMember();
        unit.strName = info.GetString(index++);
        unit.nIndex = info.GetInt(index++);
        unit.nJob = info.GetInt(index++);
        unit.nSex = info.GetInt(index++);
        unit.bCaptain = (info.GetInt(index++) == 1);
        unit.bOnline = (info.GetInt(index++) == 1);
        unit.strGuildName = info.GetString(index++);

        memberList.Add(unit);
        if (unit.nSex == 1)
        {
            msprTeamList[unit.nIndex - 1].spriteName = "touxiang_job" + (unit.nJob * 2 - 1);
        }
        else
        {
            msprTeamList[unit.nIndex - 1].spriteName = "touxiang_job" + (unit.nJob * 2);
        }
        if (unit.bOnline)
        {
            msprTeamList[unit.nIndex - 1].color = ColorDefine.White;
        }
        else
        {
            msprTeamList[unit.nIndex - 1].color = ColorDefine.Grey;
        }
        msprTeamList[unit.nIndex - 1].gameObject.SetActive(true);
        msprAddTeamList[unit.nIndex - 1].gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置战队信息
    /// </summary>
    /// <param name="args"></param>
    public void SetTeamInfo(params object[] args)
    {
        // The header holds a wide team name, an icon string "badge,border" and a uid. A member
        // count then follows, with each member laid out as in AddTeamInfo. The icons are set only
        // when the string splits into exactly two parts.
        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int index = (int)args[1];

        string strTeamName = info.GetWideStr(index++);
        mlblTeamName.text = strTeamName;
        strMyTeamName = strTeamName;
        string strIcon = info.GetString(index++);
        strTeamUid = info.GetString(index++);

        string[] strArray = strIcon.Split(',');
        if (strArray != null && strArray.Length == 2)
        {
            UtilTools.SetMainTexture(msprTeamBadge, ResourceDefine.IconCrossServerFightTeamPath + strArray[0]);
            UtilTools.SetMainTexture(msprTeamBorder, ResourceDefine.IconCrossServerFightTeamPath + strArray[1]);
        }

        int nCount = info.GetInt(index++);
        // Clears the member list and resets every slot before refilling, so each reply replaces
        // the whole team.
        memberList.Clear();
        ClearTeamSpr();
        for (int i = 0; i < nCount; i++)
        {
            SentaiMember unit = new SentaiMember();
            unit.strName = info.GetString(index++);
            unit.nIndex = info.GetInt(index++);
            unit.nJob = info.GetInt(index++);
            unit.nSex = info.GetInt(index++);
            unit.bCaptain = (info.GetInt(index++) == 1);
            unit.bOnline = (info.GetInt(index++) == 1);
            unit.strGuildName = info.GetString(index++);
            memberList.Add(unit);

            if (unit.bCaptain)
            {
                Vector3 captainPos = mobjCaptain.transform.localPosition;
                mobjCaptain.transform.parent = msprTeamList[unit.nIndex - 1].transform;
                mobjCaptain.transform.localPosition = captainPos;
            }

            // The player's own slot label turns green. ClearTeamSpr made every sprite white, so
            // only offline members need grey.
            if (ObjectManager.mRole != null && unit.strName.Equals(ObjectManager.mRole.Name))
            {
                mlblTeamList[unit.nIndex - 1].color = ColorDefine.Green;
            }
            if (unit.nSex == 1)
            {
                msprTeamList[unit.nIndex - 1].spriteName = "touxiang_job" + (unit.nJob * 2 - 1);
            }
            else
            {
                msprTeamList[unit.nIndex - 1].spriteName = "touxiang_job" + (unit.nJob * 2);
            }
            if (!unit.bOnline)
            {
                msprTeamList[unit.nIndex - 1].color = ColorDefine.Grey;
            }
            msprTeamList[unit.nIndex - 1].gameObject.SetActive(true);
            msprAddTeamList[unit.nIndex - 1].gameObject.SetActive(false);
        }
        // The same stage-based rank choice as in ShowCompetitionTimeInfo, now that strTeamUid is
        // known.
        mbtnCreate.gameObject.SetActive(false);
        mobjTeamPanel.SetActive(true);
        if (m_curCompetition == CrossServerFightCompetition.UNIT_MATCH_CONTENT_0 || m_curCompetition == CrossServerFightCompetition.UNIT_MATCH_CONTENT_32)
        {
            RankManager.SetGlobalRankCallBack(4, OnReciveMySelfRanking);
            RankManager.GetGlobalRank(PreliminariesRandName, strTeamUid);
        }
        else
        {
            CrossServerFightManager.QueryTeamStatus();
        }
    }

    /// <summary>
    /// Hides every member sprite, shows every add sprite and resets colours. It relies on the label
    /// and add lists being as long as msprTeamList.
    /// </summary>
    private void ClearTeamSpr()
    {
        for (int i = 0; i < msprTeamList.Count; i++)
        {
            msprTeamList[i].gameObject.SetActive(false);
            msprAddTeamList[i].gameObject.SetActive(true);
            mlblTeamList[i].color = ColorDefine.White;
            msprTeamList[i].color = ColorDefine.White;
        }
    }

    /// <summary>
    /// 战队排名回执
    /// </summary>
    /// <param name="args"></param>
    private void OnReciveMySelfRanking(params object[] args)
    {
        // Fields from position 2: list name, a seed that is skipped, an on-list flag, then the
        // rank. Replies for other lists are ignored. In the 32 stage a rank over 64 shows
        // UIBattlefield067, so rank 70 shows that text there but shows the rank during
        // preliminaries.
        VarList list = args[0] as VarList;
        if (list != null)
        {
            int index = 2;
            string name = list.GetString(index++);
            if (PreliminariesRandName == name)//武道馆
            {
                index++;//rankSeed
                int isOnRank = list.GetInt(index++);//是否上榜
                if (isOnRank == 1)
                {
                    int rank = list.GetInt(index++);
                    mlblTeamRank.text = TextManager.GetString("UIBattlefield066", rank);
                    if (m_curCompetition == CrossServerFightCompetition.UNIT_MATCH_CONTENT_32 && rank > 64)
                    {
                        mlblTeamRank.text = TextManager.GetString("UIBattlefield067");
                    }
                    else
                    {
                        mlblTeamRank.text = TextManager.GetString("UIBattlefield066", rank);
                    }
                }
                else
                {
                    mlblTeamRank.text = TextManager.GetString("UIGVG_Star_005");
                }
            }
        }
    }

    /// <summary>
    /// 显示战队排名
    /// </summary>
    /// <param name="args"></param>
    public void SetTeamRankInfo(params object[] args)
    {
        // Rank 0 shows UIBattlefield067, 1 shows UILeagueWar73 and 2 shows UILeagueScore1. Any
        // other rank n shows UILeagueScore followed by n, so 4 gives UILeagueScore4.
        if(args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int index = (int)args[1];
        int nRank = info.GetInt(index++);
        if(nRank == 0)
        {
            mlblTeamRank.text = TextManager.GetString("UIBattlefield067");
        }
        else if(nRank == 1)
        {
            mlblTeamRank.text = TextManager.GetString("UILeagueWar73");
        }
        else if(nRank == 2)
        {
            mlblTeamRank.text = TextManager.GetString("UILeagueScore1");
        }
        else
        {
            mlblTeamRank.text = TextManager.GetString("UILeagueScore" + nRank);
        }
    }

    /// <summary>
    /// 取消报名回执
    /// </summary>
    /// <param name="args"></param>
    public void SetCancelPrepareStat(params object[] args)
    {
        // After a cancel the button again offers prepare, so the state becomes Prepare.
        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }
        int index = (int)args[1];
        string name = info.GetWideStr(index++);
        SetStat(MatchStat.Prepare, name);
    }

    /// <summary>
    /// 报名回执
    /// </summary>
    /// <param name="args"></param>
    public void SetPrepareStat(params object[] args)
    {
        // After a prepare the button offers cancel, so the state becomes CancelPrepare.
        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int index = (int)args[1];
        string name = info.GetWideStr(index++);
        SetStat(MatchStat.CancelPrepare, name);
    }

    /// <summary>
    /// 设置报名状态
    /// </summary>
    private void SetStat(MatchStat stat, string name)
    {
        //更换按钮状态
        if (ObjectManager.mRole != null && ObjectManager.mRole.Name.Equals(name))
        {
            // Only a reply about the player changes the button. A reply about any member changes
            // that member's slot label.
            m_curStat = stat;
            SetBtnStat(m_curStat);
        }

        //编辑队伍状态
        for (int i = 0; i < memberList.Count; i++)
        {
            if (memberList[i] != null && memberList[i].strName.Equals(name))
            {
                // CancelPrepare marks the member as prepared; otherwise the label goes back to the
                // default slot text.
                if (stat == MatchStat.CancelPrepare)
                {
                    mlblTeamList[memberList[i].nIndex - 1].text = TextManager.GetString("UIBattlefield069");
                }
                else
                {
                    mlblTeamList[memberList[i].nIndex - 1].text = TextManager.GetString("UIBattlefield068", memberList[i].nIndex);
                }
            }
        }
    }

    /// <summary>
    /// 显示备战情况
    /// </summary>
    /// <param name="args"></param>
    public void ShowTeamStat(params object[] args)
    {
        // Reply: a state int cast to MatchStat, a count, then that many pairs of wide name and
        // flag. Labels are reset first, then flagged members are marked prepared and the player's
        // own label turns green.
        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList info = args[0] as VarList;
        if (info == null)
        {
            return;
        }

        int index = (int)args[1];
        int nStat = info.GetInt(index++);
        m_curStat = (MatchStat)nStat;
        SetBtnStat(m_curStat);
        ClearTeamStat();
        int count = info.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            string name = info.GetWideStr(index++);
            bool bFlag = (info.GetInt(index++) == 1);

            //编辑队伍状态
            if (bFlag)
            {
                for (int j = 0; j < memberList.Count; j++)
                {
                    if (memberList[j] != null && memberList[j].strName.Equals(name))
                    {
                        mlblTeamList[memberList[j].nIndex - 1].text = TextManager.GetString("UIBattlefield069");
                    }
                }
            }

            //通过名字绿色显示自己
            if (ObjectManager.mRole != null && name.Equals(ObjectManager.mRole.Name))
            {
                for (int j = 0; j < memberList.Count; j++)
                {
                    if (memberList[j] != null && memberList[j].strName.Equals(name))
                    {
                        mlblTeamList[memberList[j].nIndex - 1].color = ColorDefine.Green;                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// 清空当前备战信息
    /// </summary>
    private void ClearTeamStat()
    {
        for (int i = 0; i < mlblTeamList.Count; i++)
        {
            mlblTeamList[i].text = TextManager.GetString("UIBattlefield068", (i + 1));
            mlblTeamList[i].color = ColorDefine.White;
        }
    }

    /// <summary>
    /// 设置队伍按钮状态
    /// </summary>
    /// <param name="stat"></param>
    private void SetBtnStat(MatchStat stat)
    {
        //显示当前时段的时间节点
        Unit_league_timeDataVo vo = CrossServerFightManager.GetTime();
        // Without the time config neither sprite nor countdown changes. NoPrepare counts down to
        // apply times in red with hours, Prepare and CancelPrepare count down to match times in
        // green, and Matching stops the countdown and clears the label.
        if (vo == null)
        {
            return;
        }        
        switch (stat)
        {
            case MatchStat.NoPrepare:
                msprTeamStat.spriteName = "beizhan1";
                SetLblTime(vo.mApplyTimeItemlist, false);
                break;
            case MatchStat.Prepare:
                msprTeamStat.spriteName = "beizhan";
                SetLblTime(vo.mMatchTimeItemlist);
                break;
            case MatchStat.CancelPrepare:
                msprTeamStat.spriteName = "quxiaobeizhan";
                SetLblTime(vo.mMatchTimeItemlist);
                break;
            case MatchStat.Matching:
                msprTeamStat.spriteName = "pipeizhong1";
                if (TimerManager.IsHaveTimer(CompetitionTimeKey))
                {
                    TimerManager.DestroyTimer(CompetitionTimeKey);
                }
                mlblTeamStat.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// 赛事计时器显示
    /// </summary>
    private void SetLblTime(List<string> timeList, bool bFlag = true)
    {
        // Goes through the dates in order. The first future date shows in red with round 1, and
        // the method stops.
        DateTime now = GameDefine.GetServerLocalDataTime().Date;
        for (int i = 0; i < CompetitionTimeList.Count; ++i)
        {
            //读取赛事时间
            string[] compArray = CompetitionTimeList[i].Split('.');

            int nYear = UtilTools.IntParse(compArray[0]);
            int nMonth = UtilTools.IntParse(compArray[1]);
            int nDay = UtilTools.IntParse(compArray[2]);

            DateTime CompTime = new DateTime(nYear, nMonth, nDay);//这是今天比赛的时间

            if (now.CompareTo(CompTime) < 0)//时间晚于比赛时间
            {
                mlblTeamStat.text = LabelTool.RedString(CompetitionTimeList[i]);
                mlblCurTimes.text = TextManager.GetString("UIBattlefield099", 1.ToString());
                return;
            }
            else if (now.CompareTo(CompTime) == 0)   //比赛当天
            {
                now = GameDefine.GetServerLocalDataTime();

                for (int j = 0; j < timeList.Count; j++)
                {
                    //读取比赛时间
                    string[] strArray = timeList[j].Split(':');

                    int Hour = UtilTools.IntParse(strArray[0]);
                    int Minute = UtilTools.IntParse(strArray[1]);
                    int Second = UtilTools.IntParse(strArray[2]);

                    CompTime = new DateTime(now.Year, now.Month, now.Day, Hour, Minute, Second);//这是今天比赛的时间
                    if (now.CompareTo(CompTime) < 0)//时间晚于比赛时间
                    {
                        mlblCurTimes.text = TextManager.GetString("UIBattlefield099", (j + 1).ToString());

                        TimeSpan ts = CompTime - now;
                        if (TimerManager.IsHaveTimer(CompetitionTimeKey))
                        {
                            TimerManager.DestroyTimer(CompetitionTimeKey);
                        }
                        TimerManager.AddTimerCount(CompetitionTimeKey, (float)ts.TotalSeconds, OnComptitionMatchingCountDown, bFlag);
                        return;
                    }
                }
                mlblTeamStat.text = LabelTool.RedString(CompetitionTimeList[i]);
            }
        }
    }

    /// <summary>
    /// 匹配队伍计时器
    /// </summary>
    private void OnComptitionMatchingCountDown(int count, params object[] args)
    {
        // Turns the remaining seconds into clock fields by adding them to a zero DateTime. 3725
        // shows as 02:05 in the green form and as 01:02:05 inside UIBattlefield098 in the red
        // form.
        bool bFlag = (bool)args[0];
        DateTime dt;
        string strTime;
        DateTime range;
        range = new DateTime();
        dt = range.AddSeconds(count);

        if (bFlag)
        {
            if(mlblTeamStat != null)
            {
                mlblTeamStat.text = LabelTool.GreenString(dt.Minute.ToString("00") + ":" + dt.Second.ToString("00"));
            }
        }
        else
        {
            strTime = dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00") + ":" + dt.Second.ToString("00");
            if (mlblTeamStat != null)
            {
                mlblTeamStat.text = LabelTool.RedString(TextManager.GetString("UIBattlefield098", strTime));
            }
        }
    }
    /// <summary>
    /// 工会成员
    /// </summary>
    /// <param name="args"></param>
    public void ShowCallforGangGrid(params object[] args)
    {
        // The grid is cleared on every page. The reply gives the page total, this page's index, a
        // count, then ten fields per member. Page 0 starts a new list, and only the page equal to
        // currentIndex is taken, so pages out of order are dropped.
        mgridGang.ClearCustomGrid();

        if (args == null || args.Length != 2)
        {
            return;
        }

        VarList list = args[0] as VarList;
        if (list == null)
        {
            return;
        }

        int index = (int)args[1];
        int nGuildIndex = list.GetInt(index++);
        int nNowIndex = list.GetInt(index++);
        if (nNowIndex == 0)
        {
            currentIndex = 0;
            members = new List<object>();            
        }
        if (members == null)
        {
            return;
        }
        int nCount = list.GetInt(index++);
        if (nNowIndex == currentIndex)
        {
            currentIndex++;

            string rolename = "";
            if (ObjectManager.mRole != null)
            {
                rolename = ObjectManager.mRole.Name;
            }
            if (nCount > 0)
            {
                for (int i = 0; i < nCount; i++)
                {
                    GuildData.GuildMemberUnit vo = new GuildData.GuildMemberUnit();
                    vo.guildPosition = list.GetInt(index++);
                    vo.name = list.GetWideStr(index++);
                    vo.sex = list.GetInt(index++);
                    vo.level = list.GetInt(index++);
                    vo.jobPosition = list.GetInt(index++);
                    vo.contribution = list.GetInt(index++);
                    vo.maxContribution = list.GetInt(index++);
                    vo.fight = list.GetInt(index++);
                    vo.online = list.GetInt(index++);
                    vo.offlinehours = list.GetInt(index++);

                    // Only online members other than the player are kept.
                    if (vo.online > 0 && !rolename.Equals(vo.name))
                    {
                        members.Add(vo);
                    }
                }
            }

            // With 3 pages, the grid fills after pages 0, 1 and 2, when currentIndex reaches 3,
            // sorted by fight from highest.
            if (currentIndex >= nGuildIndex)
            {
                members.Sort(CompareGang);
                if (mgridGang != null)
                {
                    mgridGang.UpdateCustomDataListAll(members);
                }
            }
        }
    }

    /// <summary>
    /// Orders by fight from highest to lowest. Equal values return 0, and List.Sort does not keep
    /// their original order.
    /// </summary>
    private static int CompareGang(object a, object b)
    {
        GuildData.GuildMemberUnit Ao = a as GuildData.GuildMemberUnit;
        GuildData.GuildMemberUnit Bo = b as GuildData.GuildMemberUnit;

        if (Ao.fight < Bo.fight)
        {
            return 1;
        }
        else if (Ao.fight > Bo.fight)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Clears the grid, copies the record and drops offline friends. The loop runs from the end so
    /// RemoveAt does not shift entries still to be checked. With no online friends the grid stays
    /// empty.
    /// </summary>
    private void UpdateGrid(BasicRec record)
    {
        //刷新好友界面所有数据
        m_list.Clear();
        if (mgridFriend != null)
        {
            mgridFriend.ClearCustomGrid();
        }

        m_list.AddRange(record.List);

        //先移除isOnline为0的玩家
        for (int i = m_list.Count - 1; i >= 0; i--)
        {
            if ((m_list[i] as FriendItemData).online == 0)
            {
                m_list.RemoveAt(i);
            }
        }

        if (m_curType == CallforType.Friend && m_list.Count > 0)
        {
            m_list.Sort(CompareFunc);
        }

        if (mgridFriend != null && m_list.Count > 0)
        {
            mgridFriend.UpdateCustomDataListAll(m_list);
        }
    }

    /// <summary>
    /// Orders by power from highest to lowest, like CompareGang.
    /// </summary>
    private static int CompareFunc(object a, object b)
    {
        FriendItemData Afd = a as FriendItemData;
        FriendItemData Bfd = b as FriendItemData;

        if (Afd.power < Bfd.power)
        {
            return 1;
        }
        else if (Afd.power > Bfd.power)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 请求创建战队
    /// </summary>
    private void RequestCreateTeam()
    {
        // An empty field or a name equal to the placeholder text is refused as no name entered.
        if (string.IsNullOrEmpty(mInputName.value) || mInputName.value.Equals(TextManager.GetString("UIBattlefield070")))
        {
            string tip = TextManager.GetUIString("UIBattlefield070");

            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }

            GUIManager.CallViewFunc<SystemText>(PopUpTipsForCrossServerFight, tip);
            return;
        }

        // Builds "badge,border" from the picked indices, the same format SetTeamInfo and
        // SetCreatTeamInfo split. A missing list leaves that part empty.
        List<CrossserverfightcreaticonDataVo> iconList = CrossServerFightManager.GetIconByType(2);
        string strBadge = string.Empty;
        if (iconList != null)
        {
            strBadge = iconList[nIndexBadge].IconPath;
        }

        iconList = CrossServerFightManager.GetIconByType(1);
        string strBorder = string.Empty;
        if (iconList != null)
        {
            strBorder = iconList[nIndexBorder].IconPath;
        }

        string strIcon = strBadge + "," + strBorder;
        // Cuts the name once more before sending, since strNowTeamName may hold text set before
        // the limit was loaded.
        if (strNowTeamName.Length > mMaxInputLength)
        {
            strNowTeamName = strNowTeamName.Substring(0, mMaxInputLength);
        }
        CrossServerFightManager.RequestCreateTeam(strNowTeamName, strIcon);
    }

    /// <summary>
    /// 创建战队回执
    /// </summary>
    /// <param name="args"></param>
    public void SetCreatTeamInfo(params object[] args)
    {
        // args are the team name and the icon string. The panel switches to the team view with one
        // member, the player, as captain in slot 1, and the rank label shows the not-on-list text.
        if (args == null || args.Length != 2)
        {
            return;
        }

        string strTeamName = args[0] as string;
        string strIcon = args[1] as string;

        mobjCreatePanel.SetActive(false);
        mobjTeamPanel.SetActive(true);
        memberList.Clear();
        ClearTeamSpr();
        CrossServerFightManager.QueryTeamStat();
        mlblTeamName.text = strTeamName;

        string[] strArray = strIcon.Split(',');
        if (strArray != null && strArray.Length == 2)
        {
            UtilTools.SetMainTexture(msprTeamBadge, ResourceDefine.IconCrossServerFightTeamPath + strArray[0]);
            UtilTools.SetMainTexture(msprTeamBorder, ResourceDefine.IconCrossServerFightTeamPath + strArray[1]);
        }

        if (ObjectManager.mRole != null)
        {
            SentaiMember unit = new SentaiMember();
            unit.strName = ObjectManager.mRole.Name;
            unit.nJob = ObjectManager.mRole.job;
            unit.nSex = ObjectManager.mRole.sex;
            unit.strGuildName = ObjectManager.mRole.GuildName;
            unit.nIndex = 1;
            unit.bCaptain = true;
            memberList.Add(unit);

            msprTeamList[0].gameObject.SetActive(true);
            mlblTeamList[0].color = ColorDefine.Green;

            Vector3 captainPos = mobjCaptain.transform.localPosition;
            mobjCaptain.transform.parent = msprTeamList[0].transform;
            mobjCaptain.transform.localPosition = captainPos;

            if (ObjectManager.mRole.sex == 1)
            {
                msprTeamList[0].spriteName = "touxiang_job" + (ObjectManager.mRole.job * 2 - 1);
            }
            else
            {
                msprTeamList[0].spriteName = "touxiang_job" + (ObjectManager.mRole.job * 2);
            }
        }
        mlblTeamRank.text = TextManager.GetString("UIGVG_Star_005");
    }

    /// <summary>
    /// 退出战队
    /// </summary>
    /// <param name="args"></param>
    public void QuitTeam(params object[] args)
    {
        // Replaces the member list and returns to the create state: team and invite panels hidden,
        // create button shown, static team name cleared.
        memberList = new List<SentaiMember>();
        mobjTeamPanel.gameObject.SetActive(false);
        mbtnCreate.gameObject.SetActive(true);
        mobjCallForTeamPanel.gameObject.SetActive(false);
        strMyTeamName = string.Empty;
    }

    /// <summary>
    /// 删除队员
    /// </summary>
    /// <param name="args"></param>
    public void DeleteTeamInfo(params object[] args)
    {
        // args[0] is the freed slot number from 1 to 5. Its member entry is removed, and the slot
        // shows its add sprite again.
        if (args == null || args.Length != 1)
        {
            return;
        }

        int nIndex = (int)args[0];
        for (int i = 0; i < memberList.Count; i++)
        {
            if (nIndex == memberList[i].nIndex)
            {
                memberList.RemoveAt(i);
            }
        }
        msprTeamList[nIndex - 1].gameObject.SetActive(false);
        msprAddTeamList[nIndex - 1].gameObject.SetActive(true);
    }

    /// <summary>
    /// 收到入队邀请
    /// </summary>
    public void PopReceiveInvite(string strName, string strTeamName)
    {
        // The team name is stored in cancelParam, and both answer handlers read it from there.
        string strTile = TextManager.GetUIString("UI50022");
        string strCallText = TextManager.GetString("UIBattlefield074", strName, strTeamName);

        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.layer = 3;
        promptType.title = strTile;
        promptType.content = strCallText;
        promptType.style = PromptType.Style.CANCEL;
        promptType.callback_ok = ConfirmResponseInviteOk;
        promptType.callback_cancel = ConfirmResponseInviteCancel;
        promptType.cancelParam = strTeamName;
        GUIManager.ShowView<SystemPrompt>(promptType);
    }

    /// <summary>
    /// Accepting sends 1 with the team name; ConfirmResponseInviteCancel sends 0.
    /// </summary>
    private void ConfirmResponseInviteOk(PromptType data)
    {
        if (data == null)
        {
            return;
        }

        string strTeamName = data.cancelParam as string;
        CrossServerFightManager.ResponseInvite(1, strTeamName);
    }

    private void ConfirmResponseInviteCancel(PromptType data)
    {
        if (data == null)
        {
            return;
        }

        string strTeamName = data.cancelParam as string;
        CrossServerFightManager.ResponseInvite(0, strTeamName);
    }

    /// <summary>
    /// 弹出提示
    /// </summary>
    private void PopUpTipsForCrossServerFight(IView pView, params object[] args)
    {
        // Runs through CallViewFunc, after the caller made sure SystemText exists. Unlike
        // ShowTimeOut, the prompt is marked top.
        string content = args[0] as string;

        PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        promptType.top = true;
        promptType.title = TextManager.GetUIString("UI50022");
        promptType.content = content;
        promptType.style = PromptType.Style.OK;

        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }

        SystemText systemText = pView as SystemText;
        if (systemText != null)
        {
            systemText.AddText(promptType);
        }
    }

    /// <summary>
    /// 显示帮助
    /// </summary>
    private void OnShowHelpInfo()
    {
        // Opens help with this panel's name unless a help view is already open.
        if (!GUIManager.HasView<HelpPanel>())
        {
            GUIManager.ShowView<HelpPanel>(NAME);
        }
    }

    /// <summary>
    /// Values match the radio button indices, since ShowCallforPanel casts the type to an index.
    /// </summary>
    public enum CallforType //申请信息
    {
        Friend = 0,
        Gang = 1,
    }

    /// <summary>
    /// Values 0 to 6 are positions in the date, progress and build lists. NONE is -1, below every
    /// position, which OnClick relies on when comparing stages.
    /// </summary>
    public enum CrossServerFightCompetition
    {
        UNIT_MATCH_CONTENT_1 = 6,//授冠
        UNIT_MATCH_CONTENT_2 = 5,//决赛
        UNIT_MATCH_CONTENT_4 = 4,//四选一
        UNIT_MATCH_CONTENT_8 = 3,//八选一
        UNIT_MATCH_CONTENT_16 = 2,//十六强
        UNIT_MATCH_CONTENT_32 = 1,//三十二强
        UNIT_MATCH_CONTENT_0 = 0,//预赛
        NONE = -1,

    }

    /// <summary>
    /// ShowTeamStat casts a reply int to this enum, so the order 0 to 3 must stay as it is.
    /// </summary>
    private enum MatchStat
    {
        NoPrepare,
        Prepare,
        CancelPrepare,
        Matching,
    }

    /// <summary>
    /// 0 and 1 match the match type argument of the registration messages and the type passed to
    /// OnReciveBattleJoin.
    /// </summary>
    private enum MatchType
    {
        REQUEST_APPLY_PVP_NONE = -1,

        REQUEST_APPLY_PVP_ONE = 0,

        REQUEST_APPLY_PVP_TEAM = 1,
    }

    /// <summary>
    /// 报名状态
    /// </summary>
    public enum RegistrationPhase
    {
        None,//完全没有报名
        SIGNUP,//已经报名
        ENTERING,//报名成功排队中
    }

    #region 报名相关

    /// <summary>
    /// 自动点击
    /// </summary>
    /// <returns></returns>
    private bool CheckCanClickButton()
    {
        // Accepts a click only more than CLICK_DELAYTIME after the last accepted one, and refused
        // clicks do not move the mark. With a mark at 10.0, a click at 10.6 is refused and one at
        // 11.2 is accepted.
        if (Time.realtimeSinceStartup - lastClickTime > CLICK_DELAYTIME)
        {
            lastClickTime = Time.realtimeSinceStartup;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 小队赛点击
    /// </summary>
    private void OnTeamButtonClick()
    {
        //报名按钮
        if (mCurMatchType != MatchType.REQUEST_APPLY_PVP_TEAM)
        {
            // When the shared type is not team, a team registration with the level ID is sent.
            // After an alone registration, the team button therefore registers again rather than
            // cancelling.
            if (mCurrFightLevelInfo != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PVP_WAR, 1, mCurrFightLevelInfo.ID);
            }
          
        }
        //取消报名按钮
        else if (mCurPhase == RegistrationPhase.SIGNUP)
        {
            OnCannelBattleSignin(MatchType.REQUEST_APPLY_PVP_TEAM);
        }
        //传送按钮
        else if (mCurPhase == RegistrationPhase.ENTERING)
        {
            CrossServerFightManager.OnSureCrossServer(null);

        }

    }

    /// <summary>
    /// 个人赛点击
    /// </summary>
    private void OnAloneButtonClick()
    {
        // Same flow as the team button, using type 0 for the alone match.
        if (mCurMatchType != MatchType.REQUEST_APPLY_PVP_ONE)
        {
            if (mCurrFightLevelInfo != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PVP_WAR, 0, mCurrFightLevelInfo.ID);
            }
           
        }
        else if (mCurPhase == RegistrationPhase.SIGNUP)
        {
            OnCannelBattleSignin(MatchType.REQUEST_APPLY_PVP_ONE);
        }
        else if (mCurPhase == RegistrationPhase.ENTERING)
        {
            CrossServerFightManager.OnSureCrossServer(null);

        }

    }

    /// <summary>
    /// 取消报名
    /// </summary>
    /// <param name="type"></param>
    private void OnCannelBattleSignin(MatchType type)
    {
        // The cancel message is the same for both match types.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PVP_WAR, 3);
    }

    /// <summary>
    /// 取消报名的回应
    /// </summary>
    /// <param name="type"></param>
    public void OnReciveCannelSucceed(int type)
    {
        // A cancel resets the phase and both the sprite and the countdown for that type.
        OnReciveBattleJoin(type, RegistrationPhase.None, 0);
    }

    /// <summary>
    /// 报名的回应
    /// </summary>
    /// <param name="type"></param>
    /// <param name="state"></param>
    /// <param name="time"></param>
    public void OnReciveBattleJoin(int type, RegistrationPhase state, int time)
    {
        //设置当前报名状态
        mCurPhase = state;

        // Sets the phase first, then the button sprite and countdown for types 0 and 1. Other
        // types only change the phase.
        if (state == RegistrationPhase.SIGNUP) //已经报名了
        {
            if (type == 0) //个人赛
            {
                SetButtonState(maloneBtn, (MatchType)type, "pipeizhong", time);
            }
            else if (type == 1)//小队赛
            {
                SetButtonState(mteamBtn, (MatchType)type, "pipeizhong", time);
            }
        }
        else if (state == RegistrationPhase.ENTERING)  //推送进入
        {
            if (type == 0) //个人赛
            {
                SetButtonState(maloneBtn, (MatchType)type, "jinru", time);
            }
            else if (type == 1)//小队赛
            {
                SetButtonState(mteamBtn, (MatchType)type, "jinru", time);
            }
        }
        else  //返回初始状态
        {
            if (type == 0) //个人赛
            {
                SetButtonState(maloneBtn, MatchType.REQUEST_APPLY_PVP_NONE, "gerenpipei", time);
            }
            else if (type == 1)//小队赛
            {
                SetButtonState(mteamBtn, MatchType.REQUEST_APPLY_PVP_NONE, "duizhangpipei", time);
            }
        }
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    /// <param name="button"></param>
    /// <param name="type"></param>
    /// <param name="spname"></param>
    /// <param name="time"></param>
    private void SetButtonState(UIButton button, MatchType type, string spname, int time)
    {
        // Records the type in the shared mCurMatchType and sets the Icon sprite. A time of 0 hides
        // the labTime label; a positive time shows it and starts a countdown keyed by the type,
        // with the label and type as arguments.
        mCurMatchType = type;
        UISprite sp = IView.GetChild<UISprite>("Icon", button.gameObject);
        UILabel lbl = IView.GetChild<UILabel>("labTime", button.gameObject);
        //设置当前按钮
        if (sp != null)
        {
            sp.spriteName = spname;
        }
        //设置当前时间
        if (time == 0)
        {
            if (lbl != null)
            {
                lbl.gameObject.SetActive(false);
            }
        }
        else if (time > 0)
        {
            if (lbl != null)
            {
                lbl.gameObject.SetActive(true);
            }
            string key = string.Empty;
            if (type == MatchType.REQUEST_APPLY_PVP_ONE)
            {
                key = AloneTimeKey;
            }
            else if (type == MatchType.REQUEST_APPLY_PVP_TEAM)
            {
                key = TeamTimeKey;
            }
            TimerManager.AddTimerCount(key, time, OnMatchingCountDown, lbl, type);
        }
    }
    /// <summary>
    /// 匹配计时器响应
    /// </summary>
    /// <param name="count"></param>
    /// <param name="args"></param>
    private void OnMatchingCountDown(int count, params object[] args)
    {
        // While time remains the label shows minutes and seconds, so 125 shows 02:05. At 0 the
        // type from args[1] resets that button to its unregistered state.
        if (count > 0)
        {
            UILabel lbl = args[0] as UILabel;
            DateTime range = new DateTime();
            DateTime dt = range.AddSeconds(count);
            lbl.text = TextManager.GetString("UIBattlefield007", dt.Minute.ToString("00") + ":" + dt.Second.ToString("00"));
        }
        else if (args.Length >= 2)
        {
            int type = (int)args[1];
            OnReciveBattleJoin(type, RegistrationPhase.None, 0);
        }
    }
    #endregion
}
