/*
 * Runs a pop-up panel that shows the player's daily activity points against up to five reward
 * boxes, with two grids of regular and time-limited daily activities. OnCreate requests the
 * daily_award XML, and OnConfigLoaded hands it to awardDataManager. OnShow then maps each box's
 * award value to its sprite in levels, binds role properties and sends custom requests. Server
 * replies on custom message 427 either restyle the boxes or refill listDailyItem, which a short
 * timer splits, filters, sorts and pushes into the grids, whose item callbacks bind each row.
 * Clicking a row button dispatches on the activity type in StartActivityLogic. OnHide releases the
 * bindings, callback and timers that OnShow and later steps set up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;
using ZenvaLor.Interface;
using com.dorlemex.chosen.structs;

/// <summary>
/// The view framework drives this panel through the overridden hooks: OnCreate, then
/// OnConfigLoaded, then OnStart, followed by OnShow/OnHide pairs and finally OnDestroy. Fields
/// resolved in OnStart are used by every later hook.
/// </summary>
public class ActivePanel : IView
{
    /// <summary>
    /// Minimum guild level for the pet-explore entry; a queried guild level below 2 shows warning
    /// UI_activity_warning_2 instead of moving the player.
    /// </summary>
    private const int GUILD_LEVEL_LIMIT = 2;
    /// <summary>
    /// activitykind value that gives an open row in the regular grid the "chibangyeqian-1" mask
    /// sprite instead of "di2".
    /// </summary>
    private const int GUILD_ACTIVITY = 3;

    /// <summary>
    /// Passed to the base view and used as the back sign in every GUIBackManager.AddSign call in
    /// StartActivityLogic.
    /// </summary>
    private const string NAME = "ActivePanel";

    /// <summary>
    /// Cap on reward icons per row: GetActivityAwardList keeps at most this many ids, and both row
    /// callbacks hide the slots past the ids they got.
    /// </summary>
    private const int awardIconNum = 3;

    /// <summary>
    /// Sets the base view flags for a blurred, popped view that hides the main view, and a 1020 by
    /// 430 mask with z left at 0.
    /// </summary>
    public ActivePanel() : base(NAME)
    {
        this.bBlur = true;
        this.bEarlyZ = true;
        this.isHideMainView = true;
        this.isPop = true;

        Vector3 maskSizeRole = Vector3.zero;
        maskSizeRole.x = 1020;
        maskSizeRole.y = 430;

        this.maskSize = maskSizeRole;
    }

    //实现日常活动的枚举
    private enum DAILY_ACTIVE_TYPE
    {
        /// <summary>
        /// Each value is a server activity type id as read into DailyItemVo.type.
        /// StartActivityLogic casts vo.type to this enum, so a type with no member here matches no
        /// case and only hides the panel.
        /// </summary>
        DAILY_ACTIVITY_TYPE_COMMON_SCERET = 3, //采集普通宝石
        DAILY_ACTIVITY_TYPE_PET_SCERET = 4, //采集灵兽宝石
        DAILY_ACTIVITY_TYPE_ENHANCE = 5, //强化
        DAILY_ACTIVITY_TYPE_USE_ITEM = 6, //创造物品
        DAILY_ACTIVITY_TYPE_ARENA = 7, //竞技场
        /// <summary>
        /// Opens the guild info view when the player has joined a guild, otherwise the guild list.
        /// </summary>
        DAILY_ACTIVITY_TYPE_GUILD = 8,

        DAILY_ACTIVITY_TYPE_CONVOY = 9, //运镖
        DAILY_ACTIVITY_TYPE_TREASURE = 10, //藏宝图
        DAILY_ACTIVITY_TYPE_TREASURE_SCERET = 11, //藏宝图宝石
        DAILY_ACTIVITY_TYPE_NATION_BATTLE = 13, //国家战
        DAILY_ACTIVITY_TYPE_GIFT_GIVING = 14, //赠送
        DAILY_ACTIVITY_TYPE_DRINKING = 15, //请酒

        /// <summary>
        /// InitActivityTaskData drops rows of type 18 from both grids unless the role property
        /// RedPackOff is 0; it compares against the literal 18 rather than this member.
        /// </summary>
        DAILY_ACTIVITY_TYPE_SEND_REDPACKET = 18, //发红包

        DAILY_ACTIVITY_TYPE_JOIN_ARENA = 19, //比武败者森
        DAILY_ACTIVITY_TYPE_ENHANCE_SCERET = 20, //强化宝箱
        DAILY_ACTIVITY_TYPE_COPPER_SCERET = 21, //采集铜钱宝箱
        DAILY_ACTIVITY_TYPE_RANDOM_PK = 22, //随机PK：对应活动中心上的热血街斗！

        DAILY_ACTIVITY_TYPE_WORSHIP = 23, //膜拜
        DAILY_ACTIVITY_TYPE_WORLD_TOWER = 24, //通天塔
        DAILY_ACTIVITY_TYPE_PVP = 27, //跨服功能

        DAILY_ACTIVITY_TYPE_GUILD_WAR = 28, //帮派争霸
        DAILY_ACTIVITY_TYPE_PET_EXPLORE = 29, //灵兽仙境
        DAILY_ACTIVITY_TYPE_CVC_WAR = 30, // 势力战
        /// <summary>
        /// Besides its click case, this type gets the info1 help button that opens the hijack help
        /// text.
        /// </summary>
        DAILY_ACTIVITY_TYPE_HIJACK_HOSTAGE = 31, //劫匪押送

        DAILY_ACTIVITY_TYPE_TEAM_CHALLENGE = 33, //组队排位
        DAILY_ACTIVITY_TYPE_TEAM_LEAGUE_WORSHIP = 34, //组队排位膜拜

        DAILY_ACTIVITY_TYPE_OUTSIDE_BOSS = 50, //野外Boss

        DAILY_ACTIVITY_TYPE_DRINK = 51,//工会宴会

        DAILY_ACTIVITY_TYPE_PEAK_SHOWDOWN = 52, //巅峰对决

        DAILY_ACTIVITY_TYPE_TEAM_TREASURE = 53, //组队挖宝

        DAILY_ACTIVITY_TYPE_BATTLE_CRYSTAL = 54, //战略水晶

        /// <summary>
        /// This type also gets the info1 help button that opens the world boss help text, and its
        /// click calls WorldBossManager.BossButtonEvent.
        /// </summary>
        DAILY_ACTIVITY_TYPE_THE_DEMONS = 55 ,//世界BOSS

        DAILY_ACTIVITY_TYPE_TERRITORIAL_BATTLE = 56, //势力战
        DAILY_ACTIVITY_TYPE_ZHUOLU            = 57, //势力战

        /// <summary>
        /// This type also gets the info1 help button for the national activity help text; its click
        /// branches on the role's nation and current scene.
        /// </summary>
        DAILY_ACTIVITY_TYPE_STATE_BANQUET = 59, //国宴

        DAILY_ACTIVITY_TYPE_STATE_CROSSSERVER = 60, //跨服派对

    }
    //由配置表中获表所有数据
    private List<DailyItemVo> listDailyItem = new List<DailyItemVo>();
    /// <summary>
    /// Role int property that OnDailyFiveBoxShow reads: nonzero means the fifth box is open.
    /// SetIsShowFiveBox binds it and OnHide unbinds it.
    /// </summary>
    string bindRolePropDailyFiveBox = "DailyBoxLevel";
    private string delayTimeName_1 = "showEffectTween";
    /// <summary>
    /// Timer name under which OnFinishEffectTween schedules OnFinishTween; OnHide destroys it so
    /// the callback does not run on a hidden panel.
    /// </summary>
    private string delayTimeName_2 = "finishTween";
    //天天宝箱第5个位置，特效播放结束位置
    private Vector3 center_boxPos = Vector3.zero;
    //天天宝箱第5个位置，标准位置
    private Vector3 rightBottomBoxPos = Vector3.zero;
    
    //缓动时间
    private float posTweenTime = 1.2f;

    #region 界面资源变量
    private UIButton mBtnClose;  //关闭按钮
    private UIGrid activeGrid;  //活动列表表格
    private UIGrid activeLimitGrid;  //限时活动列表表
    /// <summary>
    /// Filled from the daily_award XML in OnConfigLoaded; OnShow looks up ids 1 to 4 and
    /// OnDailyFiveBoxShow looks up id 5 to get each box's key.
    /// </summary>
    private AwardDataManager awardDataManager = new AwardDataManager();
    private UINumLabel labActivityValue;  //活动值
    /// <summary>
    /// Award value string to box sprite, rebuilt on each OnShow and extended with the fifth box
    /// when it opens. OnDailyResolveAwardState matches server keys against it, and OnGetAwardDaily
    /// reverses it to find a clicked box's key. The config values for ids 1 to 5 must differ,
    /// because Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<string, StateSprite> levels = null;
    /// <summary>
    /// Box key to server state (0, 1 or 2) from the latest box-state reply. It stays null until
    /// that reply arrives, and OnGetAwardDaily then sends 0 for the state.
    /// </summary>
    private Dictionary<string, int> status = null;
    /// <summary>
    /// Progress bar whose fillAmount UpdateActivityValue sets from the activity value.
    /// </summary>
    private UISprite laodSprite;

    private StateSprite btnLevel1 = null;
    private StateSprite btnLevel2 = null;
    private StateSprite btnLevel3 = null; 
    private StateSprite btnLevel4 = null;
    private UIButton upFiveGiftBtn = null;//前往完成任务按钮
    private StateSprite fiveGiftBox = null;//第五个宝箱
    private UISprite fifthBoxBack = null;//第五个宝箱背景
    private UISprite spFullSceenBlackBack = null; //全屏黑背景
    private UISpriteAnimation effect = null;//定制宝箱动画
    private GameObject addPanelGo = null;//为特效加的头节点
    private UILabel lbUpLv = null; //提升等级
    private UILabel lbNotOpen = null; //未达到开启等级提示语
    /// <summary>
    /// Activity value that fills the bar completely: 130 points give fillAmount 1.
    /// </summary>
    private const int loadSpriteLength = 130;//激情奔放gride的长度  
    /// <summary>
    /// Cap applied to the shown value while the fifth box is closed. For example, 120 points show
    /// as 100 and fill 100 / 130, about 0.77 of the bar.
    /// </summary>
    private const int loadFourBoxLength = 100;

    /// <summary>
    /// Set when the go-to button is clicked. OnDailyFiveBoxShow reads it to keep the box hidden,
    /// and OnDailyResolveAwardState clears it after starting the unlock effect, so the effect plays
    /// once per click.
    /// </summary>
    private bool isHasClickUpBtn = false;//是否已经点击过前往达成
    /// <summary>
    /// Mirror of the five-box role property. It decides whether UpdateActivityValue applies the
    /// 100-point cap.
    /// </summary>
    private bool isOpenFiveBtn = false;
    /// <summary>
    /// Result of the level check in SetUpBtnIsGray. It decides whether a closed fifth box shows the
    /// go-to button or the not-open label.
    /// </summary>
    private bool isCanShowUpBtn = false;
    /// <summary>
    /// Timer name that batches list rebuilds: ResolveDailyActivityItem only schedules
    /// InitActivityTaskData when no timer with this name is pending.
    /// </summary>
    private const string DAILYTIME = "DailyTime";
    /// <summary>
    /// Only its level is filled, by OnGuildInfo. It stays null until a guild reply arrives, and the
    /// pet-explore case then does nothing beyond hiding the panel.
    /// </summary>
    GuildData.GuildInfo m_guildInfo = null;

    #endregion

    /// <summary>
    /// Only names the config to load; the loaded asset comes back through OnConfigLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath , "daily_award"));
    }

    /// <summary>
    /// Reads the asset from slot 1 of the store. When it is not a TextAsset, the award data stays
    /// empty and the lookups in OnShow find nothing.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        TextAsset xmlAsset = store[1] as TextAsset;
        store.Collect();
        if (xmlAsset != null)
        {
            awardDataManager.InitActivityValueAward(xmlAsset.bytes);
        }
    }

    /// <summary>
    /// Resolves every widget by its path under the panel, so these paths must match the prefab
    /// hierarchy. Both grids get their row callbacks here, before OnShow can fill them.
    /// </summary>
    public override void OnStart()
    {
        //------------时间活动 begin
        mBtnClose = GetChild<UIButton>("close");

        upFiveGiftBtn = GetChild<UIButton>("activityContail/controll/upBtn"); 
        labActivityValue = GetChild<UINumLabel>("activityContail/controll/labValue");
        activeGrid = GetChild<UIGrid>("activityContail/scrollView/grid");
        activeGrid.enabled = true;
        // UIGrid calls OnActiveGridChange once per data item added with AddCustomData when
        // UpdateCustomView runs.
        activeGrid.BindCustomCallBack(OnActiveGridChange);
        activeGrid.StartCustom();
        activeLimitGrid = GetChild<UIGrid>("activityContail/limitscrollView/grid");
        activeLimitGrid.enabled = true;
        // Same pattern for the time-limited grid, whose rows carry an extra activity-time label
        // and are bound by OnLimitActiveGridChange.
        activeLimitGrid.BindCustomCallBack(OnLimitActiveGridChange);
        activeLimitGrid.StartCustom();
        laodSprite = GetChild<UISprite>("activityContail/controll/load");

        btnLevel1 = GetChild<StateSprite>("activityContail/controll/level1");
        // All four boxes share one handler; OnGetAwardDaily tells them apart by searching levels
        // for the clicked sprite.
        UIEventListener.Get(btnLevel1.gameObject).onClick = OnGetAwardDaily;
        btnLevel2 = GetChild<StateSprite>("activityContail/controll/level2");
        UIEventListener.Get(btnLevel2.gameObject).onClick = OnGetAwardDaily;
        btnLevel3 = GetChild<StateSprite>("activityContail/controll/level3");
        UIEventListener.Get(btnLevel3.gameObject).onClick = OnGetAwardDaily;
        btnLevel4 = GetChild<StateSprite>("activityContail/controll/level4");
        UIEventListener.Get(btnLevel4.gameObject).onClick = OnGetAwardDaily;
        addPanelGo = GetChild("activityContail/controll/GameObject");
        fiveGiftBox = GetChild<StateSprite>("activityContail/controll/GameObject/level5");
        fifthBoxBack = GetChild<UISprite>("activityContail/controll/GameObject/Sprite");
        spFullSceenBlackBack = GetChild<UISprite>("activityContail/controll/GameObject/back");
        effect = GetChild<UISpriteAnimation>("activityContail/controll/GameObject/GameObject/effect");
        lbUpLv = GetChild<UILabel>("activityContail/controll/GameObject/Label");
        // Hidden until OnDailyResolveAwardState starts the unlock effect; OnFinishEffectTween
        // hides it again.
        lbUpLv.gameObject.SetActive(false);
        lbNotOpen = GetChild<UILabel>("activityContail/controll/GameObject/notOpen");

        // Local position the fifth box moves to while the unlock effect plays.
        center_boxPos.x = 67.57f;
        center_boxPos.y = 35.5f;

        // Resting local position of the fifth box, used when it is shown normally and as the tween
        // target after the effect.
        rightBottomBoxPos.x = 510.1f;
        rightBottomBoxPos.y = -285f;
    }

    /// <summary>
    /// Steps run in order. The five-box level check returns early when its config key is empty, so
    /// then nothing is bound or requested. The box map is rebuilt before the five-box property is
    /// bound, because that callback adds the fifth entry. After that come the activity value
    /// binding, the guild query, the daily record and activity data, and two custom requests whose
    /// replies arrive on message 427.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        //管理端配置“开启5宝箱所需满足的等级”填0的时候，游戏活动界面不现实5宝箱
        int statu = SetUpBtnIsGray();
        if (statu == -1)
        {
            return;
        }
        // A new map on every show drops the entries of the previous show, including a fifth box
        // added then.
        levels = new Dictionary<string, StateSprite>();
        LocalAwardData award = awardDataManager.GetActiveAwardDataById(1);
        levels.Add(award.value, btnLevel1);
        award = awardDataManager.GetActiveAwardDataById(2);
        levels.Add(award.value, btnLevel2);
        award = awardDataManager.GetActiveAwardDataById(3);
        levels.Add(award.value, btnLevel3);
        award = awardDataManager.GetActiveAwardDataById(4);
        levels.Add(award.value, btnLevel4);
        SetIsShowFiveBox();
        // Keeps the bar and number label in step with the role's DailyActivityValue until OnHide
        // unbinds it.
        BindPropManager.BindProp(ObjectManager.mRole, "DailyActivityValue", UpdateActivityValue,true);
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            // guildname is kept in a field because the guild-war and pet-explore cases treat an
            // empty name as not being in a guild.
            ObjectManager.mRole.mDataObject.QueryPropStringW("GuildName", ref guildname);
            if (!string.IsNullOrEmpty(guildname))
            {
                // Only players with a guild name register OnGuildInfo and query the guild, which
                // is how m_guildInfo gets its level.
                GuildDataManager.guildInfoCallBack.AppendCalls(OnGuildInfo);
                GuildDataManager.QueryGuildInfo();
            }
        }
        Instance.Get<DailyRecord>().RegistCallback(UpdateDailyRecord);
        Instance.Get<DailyRecord>().QueryData();
        ActivityDataManager.Init();
        ActivityDataManager.GetActivityData(null);
        // Argument 5 asks for the box states and argument 2 for the activity list, as the inline
        // notes say; both replies come back through OnReciveActiveState.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DAILY_ACTIVITY, 5);  // 请求5宝箱状态
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DAILY_ACTIVITY, 2);  //返回激情奔放活动列表
        CustomSystem.RegistCustomCallback(427, OnReciveActiveState);             //由服务器发送,返回日常宝箱的状态
    }
    /// <summary>
    /// Undoes what OnShow and the effect path set up: the list rebuild timer, the named effect
    /// timers, the daily record callback, both role property bindings and the 427 callback, then
    /// clears the activity data before the base hide.
    /// </summary>
    public override void OnHide()
    {
        if (TimerManager.IsHaveTimer(DAILYTIME))
        {
            TimerManager.DestroyTimer(DAILYTIME);
        }
        if (TimerManager.IsHaveTimer(delayTimeName_1))
        {
            TimerManager.DestroyTimer(delayTimeName_1);
        }
        if (TimerManager.IsHaveTimer(delayTimeName_2))
        {
            TimerManager.DestroyTimer(delayTimeName_2);
        }
        Instance.Get<DailyRecord>().UnRegistCallback(UpdateDailyRecord);
        BindPropManager.UnBindProp(ObjectManager.mRole, "DailyActivityValue", UpdateActivityValue);
        BindPropManager.UnBindProp(ObjectManager.mRole, bindRolePropDailyFiveBox, OnDailyFiveBoxShow);
        CustomSystem.UnRegistCustomCallback(427, OnReciveActiveState);
        ActivityDataManager.Clear();
        base.OnHide();
    }

    /// <summary>
    /// Only the close button, the go-to button and the black backdrop come through here; the boxes,
    /// row buttons and icons use UIEventListener handlers set elsewhere.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == mBtnClose.gameObject)
        {
            Hiding();
        }
        else if (sender == upFiveGiftBtn.gameObject)
        {
            //请求前往活动
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DAILY_ACTIVITY, 4);
            // Marks the click so the next box-state reply plays the unlock effect for the fifth
            // box.
            isHasClickUpBtn = true;
        }
        else if (sender == spFullSceenBlackBack.gameObject)
        {
            // The full-screen backdrop shown during the unlock effect ends it: a click sends the
            // box back to its resting spot.
            OnFinishEffectTween();
        }
    }

    /// <summary>
    /// Drops widget references so the destroyed GameObjects are not held by this view.
    /// </summary>
    public override void OnDestroy()
    {
        upFiveGiftBtn = null;
        fiveGiftBox = null;
        fifthBoxBack = null;
        spFullSceenBlackBack = null;
        effect = null;
        addPanelGo = null;
        mBtnClose = null;
        activeGrid = null;
        labActivityValue = null;
        levels = null;
        status = null;
        laodSprite = null;
        lbUpLv = null;
        lbNotOpen = null;
        btnLevel1 = null;
        btnLevel2 = null;
        btnLevel3 = null;
        btnLevel4 = null;
        base.OnDestroy();
    }

    /// <summary>
    /// 服务器配置开启5宝箱所需的满足的等级
    /// </summary>
    /// <returns></returns>
    private int SetUpBtnIsGray()
    {
        fiveGiftBox.gameObject.SetActive(false);
        fifthBoxBack.gameObject.SetActive(false);
        string mixLevel = GameConfigManager.GetConfigDataById("DayAwardOpenFiveBtnMixLv");
        if (string.IsNullOrEmpty(mixLevel))
        {
            return -1;
        }
        int currLevel = ObjectManager.mRole.mLevel;
        if (currLevel < UtilTools.IntParse(mixLevel ,0))
        {
            isCanShowUpBtn = false;
            upFiveGiftBtn.isEnabled = false;
            upFiveGiftBtn.gameObject.SetActive(false);
            lbNotOpen.gameObject.SetActive(true);
        }
        else
        {
            isCanShowUpBtn = true;
            upFiveGiftBtn.gameObject.SetActive(true);
            upFiveGiftBtn.isEnabled = true;
            lbNotOpen.gameObject.SetActive(false);
        }
        return 1;
    }


    /// <summary>
    /// 设置是否显示第五宝箱
    /// </summary>
    private int SetIsShowFiveBox()
    {
        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, bindRolePropDailyFiveBox, OnDailyFiveBoxShow, true);
        }
        else
        {
            return -1;
        }
        return 1;
    }

    /// <summary>
    /// 通过属性判断
    /// </summary>
    /// <param name="sceneObj"></param>
    private void OnDailyFiveBoxShow(IGameSceneObj sceneObj)
    {
        int showState = 0; 
        ObjectManager.mRole.mDataObject.QueryPropInt(bindRolePropDailyFiveBox, ref showState);
        isOpenFiveBtn = showState == 0 ? false : true;
        if (isOpenFiveBtn)
        {
            upFiveGiftBtn.gameObject.SetActive(false);
            UIEventListener.Get(fiveGiftBox.gameObject).onClick = OnGetAwardDaily;
            LocalAwardData award = awardDataManager.GetActiveAwardDataById(5);
            levels.Add(award.value, fiveGiftBox);
            if (isHasClickUpBtn)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DAILY_ACTIVITY, 2);
            }
            else//未点击过前往完成任务按钮
            {
                fifthBoxBack.gameObject.SetActive(true);
                fiveGiftBox.gameObject.SetActive(true);
                fiveGiftBox.gameObject.transform.localPosition = rightBottomBoxPos;
            }
        }
        else
        {
            if (isCanShowUpBtn)
            {
                upFiveGiftBtn.gameObject.SetActive(true);
                lbNotOpen.gameObject.SetActive(false);
            }
            else
            {
                upFiveGiftBtn.gameObject.SetActive(false);
                lbNotOpen.gameObject.SetActive(true);
            }
           
            fiveGiftBox.gameObject.SetActive(false);
            fifthBoxBack.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reads the value from the object passed in, caps it at 100 while the fifth box is closed, and
    /// uses the same number for the bar and the label. For example, 90 points show "90" and fill 90
    /// / 130, about 0.69, whether the box is open or not. 130 points fill the bar completely only
    /// once the box is open.
    /// </summary>
    private void UpdateActivityValue(IGameSceneObj sceneObj)
    {
        int activeValue = 0;
        sceneObj.QueryPropInt("DailyActivityValue", ref activeValue);
        if (!isOpenFiveBtn)
        {
            activeValue = Mathf.Min(activeValue ,loadFourBoxLength );//留5宝箱复活宝箱的位置
        }
        laodSprite.fillAmount = activeValue / (float)loadSpriteLength ;
        labActivityValue.WriteConstomNumText(activeValue.ToString(), "huo");
    }
    /// <summary>
    /// 服务器反馈的5个宝箱状态；全部的日常列表
    /// </summary>
    /// <param name="args"></param>
    private void OnReciveActiveState(VarList args)
    {
        int index = 2;

        int post = args.GetInt(index++);
        switch (post)
        {
            case 1://1代表的是5宝箱活动的领取状态
                string awardState = args.GetString(index++);
                if (awardState != string.Empty)
                {
                    OnDailyResolveAwardState(awardState);//解析字符串显示对应的状态  
                }
                break;
            case 3://活动列表
                ResolveDailyActivityItem(index, args); 
                break;
            default:
                break;
        }
    }
   
    /// <summary>
    /// 解析服务器字符串，设置5宝箱状态
    /// </summary>
    /// <param name="awards"></param>
    private void OnDailyResolveAwardState(string awards)
    {
        status = UtilTools.FormatKeyNumberDot(awards);
        foreach (string levelKey in status.Keys)
        {
            if (levels.ContainsKey(levelKey))
            {
                StateSprite box = levels[levelKey];
                if (box != null)
                {
                    Transform child = box.transform.FindChild("light");
                    int tiredvalue = status[levelKey];
                    if (tiredvalue == 0)
                    {
                        box.SetButtonState(UIButtonColor.State.Normal);
                    }
                    else if (tiredvalue == 1)
                    {
                        box.SetButtonState(UIButtonColor.State.Normal);
                        if (child != null)
                        {
                            child.gameObject.SetActive(true);
                        }
                    }
                    else if (tiredvalue == 2)
                    {
                        box.SetButtonState(UIButtonColor.State.Disabled);
                        if (child != null)
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        // The box's collider and StateSprite are disabled so it cannot be clicked mid-effect, the
        // backdrop is shown to catch the closing click, and the box moves to its center position.
        if (isHasClickUpBtn)
        {
            isHasClickUpBtn = false;
            fiveGiftBox.gameObject.SetActive(true);
            BoxCollider boxCollider = fiveGiftBox.gameObject.GetComponent<BoxCollider>();
            if (boxCollider != null)
            {
                boxCollider.enabled = false;
            }
            fiveGiftBox.enabled = false;
            spFullSceenBlackBack.gameObject.SetActive(true);
            fiveGiftBox.gameObject.transform.localPosition = center_boxPos;

            // The panel added to addPanelGo gets a depth one above the scroll list's panel, so the
            // box and effect draw over the list. OnFinishTween removes it again.
            Transform tempTTF = activeGrid.transform.parent;
            if (tempTTF != null)
            {
                UIPanel listPanel = tempTTF.GetComponent<UIPanel>();
                if (listPanel != null)
                {
                    UIPanel addedPanel = addPanelGo.gameObject.AddComponent<UIPanel>();
                    if (addedPanel != null)
                    {
                        addedPanel.depth = listPanel.depth + 1;
                    }
                }
            }

            // Refreshes the value at once, because isOpenFiveBtn may now lift the 100-point cap
            // that was applied before.
            if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
            {
                UpdateActivityValue(ObjectManager.mRole.mDataObject);
            }

            lbUpLv.gameObject.SetActive(true);
            effect.gameObject.SetActive(true);
            // The effect plays through and then hides itself from its callback; the box stays in
            // the center until the backdrop is clicked.
            effect.Reset(1);
            effect.m_callBack = delegate
            {
                effect.gameObject.SetActive(false);
            };
        }
    }

    /// <summary>
    /// Hides the effect and label, then tweens the box to its resting spot over posTweenTime (1.2
    /// s). A timer with the same length runs OnFinishTween once the tween should be done.
    /// </summary>
    private void OnFinishEffectTween()
    {
        effect.gameObject.SetActive(false);
        lbUpLv.gameObject.SetActive(false);
        TweenerManager.Instance.BeginPosition(fiveGiftBox.gameObject, posTweenTime, rightBottomBoxPos);
        TimerManager.AddDelayTimer(delayTimeName_2, posTweenTime, OnFinishTween);
    }
    /// <summary>
    /// Removes the depth panel added for the effect and restores the resting state: backdrop
    /// hidden, box background shown, collider and StateSprite enabled again.
    /// </summary>
    private void OnFinishTween()
    {
        UIPanel addedPanel = addPanelGo.gameObject.GetComponent<UIPanel>();
        if (addedPanel != null)
        {
            GameObject.DestroyImmediate(addedPanel);
        }
        spFullSceenBlackBack.gameObject.SetActive(false);
        fifthBoxBack.gameObject.SetActive(true);
        BoxCollider boxCollider = fiveGiftBox.gameObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = true;
        }
        fiveGiftBox.enabled = true;
    }
    /// <summary>
    /// 解析活动列表
    /// </summary>
    /// <param name="p"></param>
    /// <param name="args"></param>
    private void ResolveDailyActivityItem(int p, VarList args)
    {
        listDailyItem.Clear();
        while (p < args.GetCount())
        {
            DailyItemVo itemvo = new DailyItemVo();
            itemvo.type = args.GetInt(p++);  //日常活动类型
            itemvo.surplus = args.GetInt(p++);// 完成次数
            itemvo.total = args.GetInt(p++); //总次数
            itemvo.residueNum = args.GetInt(p++); //剩余完成次数
            itemvo.state = args.GetInt(p++);     //正在举行是否已结束
           
            if (TaskManager.GetDailyByType(itemvo.type) != null)
            {
                listDailyItem.Add(itemvo);
            }
        }
        // Several list replies within 0.05 s cause a single rebuild, and that rebuild reads
        // whatever listDailyItem holds when the timer fires.
        if (!TimerManager.IsHaveTimer(DAILYTIME))
        {
            TimerManager.AddDelayTimer(DAILYTIME, 0.05f, InitActivityTaskData);
        }
    }

    private void UpdateDailyRecord(RecordMode mode,Record<DailyItemVo> record, DailyItemVo item, int row)
    {
        if (this == null)
        {
            return;
        }
    }
    /// <summary>
    /// Filled in OnShow from the role's GuildName property; empty means no guild for the guild-war
    /// and pet-explore cases.
    /// </summary>
    string guildname = string.Empty;
    /// <summary>
    /// Expects two arguments: a VarList and its start index as a boxed int, or the unboxing cast
    /// throws. Any other argument count, or a non-VarList first argument, is ignored. Only the int
    /// at start + 2 is kept, as the guild level.
    /// </summary>
    private void OnGuildInfo(params object[] args)
    {
        if (args == null || args.Length != 2)
        {
            return;
        }
        VarList data = args[0] as VarList;
        if (data == null)
        {
            return;
        }
        int startIndex = (int)args[1];
        if (m_guildInfo == null)
        {
            m_guildInfo = new GuildData.GuildInfo();
        }
        m_guildInfo.level = data.GetInt(startIndex + 2);
    }
    /// <summary>
    /// Rows whose config activitykind is 1 go to the time-limited grid and all others to the
    /// regular grid, each sorted by its comparer. Both grids are cleared and refilled, then
    /// redrawn. Rows whose config level is -1 are never added, and type 18 is left out unless
    /// RedPackOff is 0; with no role data it is left out as well.
    /// </summary>
    private void InitActivityTaskData()
    {
        List<DailyItemVo> commonActive = new List<DailyItemVo>();
        List<DailyItemVo> limirActive = new List<DailyItemVo>();
        DailyItemVo dailyvo;

        for (int i = 0; i < listDailyItem.Count; i++)
        {
            dailyvo = listDailyItem[i];
            if (TaskManager.GetDailyByType(dailyvo.type).activitykind == 1)
            {
                limirActive.Add(dailyvo);
            }
            else
            {
                commonActive.Add(dailyvo);
            }
        }

        commonActive.Sort(Compare_Index_Common);
        limirActive.Sort(Compare_Index_Limit);
        bool showRedRed = false;
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null) 
        {
            int powerCoefficient = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("RedPackOff", ref powerCoefficient);
            showRedRed = powerCoefficient == 0;
        }
        if (activeGrid != null)
        {
            activeGrid.ClearCustomGrid();
            for (int i = 0; i < commonActive.Count; i++)
            {
                dailyvo = commonActive[i];
                if(!showRedRed && dailyvo.type == 18)
                {
                    continue;
                }
                {
                    if (TaskManager.GetDailyByType(dailyvo.type).level != -1)
                    {
                        activeGrid.AddCustomData(dailyvo);
                    }
                }
            }
            activeGrid.UpdateCustomView();
        }
        if (activeLimitGrid != null)
        {
            activeLimitGrid.ClearCustomGrid();
            for (int i = 0; i < limirActive.Count; i++)
            {
                dailyvo = limirActive[i];
                if(!showRedRed && dailyvo.type == 18)
                {
                    continue;
                }
                // limitactivityweek is a comma list of weekday numbers compared with DayOfWeek,
                // where Sunday is 0 and Saturday is 6. For example, "1,3,5" lists the row on
                // Monday, Wednesday and Friday only, and then only if its state is nonzero and its
                // level is not -1.
                string time = TaskManager.GetDailyByType(dailyvo.type).limitactivityweek;
                string[] timeArry = time.Split(',');
                int week = (int)GameDefine.GetLocalDataTime().DayOfWeek;
                int skip = 0;
                for (int j = 0; j < timeArry.Length; j++)
                {
                    if (week == UtilTools.IntParse(timeArry[j] ,0))
                    {
                        skip++;
                    }
                }
                if (skip > 0)
                {
                    {
                        if (TaskManager.GetDailyByType(dailyvo.type).level != -1 && dailyvo.state != 0)
                        {
                            activeLimitGrid.AddCustomData(dailyvo);
                           
                        }
                    }
                }
            }
            activeLimitGrid.UpdateCustomView();
        }
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int Compare_Index_Limit(DailyItemVo a, DailyItemVo b)
    {
        DailyActivityVo aa = TaskManager.GetDailyByType(a.type);        
        DailyActivityVo bb = TaskManager.GetDailyByType(b.type);
        int[] aTime = GetLimitActivityTime(a);
        int[] bTime = GetLimitActivityTime(b);
        int aBeginTime = 0;
        int aEndTime = 0;
        int bBeginTime = 0;
        int bEndTime = 0;
        aBeginTime = aTime[0];
        aEndTime = aTime[1];
        bBeginTime = bTime[0];
        bEndTime = bTime[1];
        // The windows come from GetLimitActivityTime, so this value is compared against seconds
        // since midnight as produced by TimeToSecond.
        int curTime = GameDefine.GetLocalTotleSecond();
        if (aa == null || bb == null)
        {
            return 0;
        }
        if (curTime <= aBeginTime && curTime <= bBeginTime)
        {
            if (aBeginTime < bBeginTime)
            {
                return -1;
                
            }
            else if (aBeginTime > bBeginTime)
            {
                return 1;
            }
            else if(aBeginTime == bBeginTime)
            {
                if (aEndTime > bEndTime)
                {
                    return 1;
                }
                else if (aEndTime < bEndTime)
                {
                    return -1;
                }
            }
            return 0;
        }
        if (curTime >= aEndTime && curTime >= bEndTime)
        {
            if (aBeginTime < bBeginTime)
            {
                return -1;

            }
            else if (aBeginTime > bBeginTime)
            {
                return 1;
            }
            else if (aBeginTime == bBeginTime)
            {
                if (aEndTime > bEndTime)
                {
                    return 1;
                }
                else if (aEndTime < bEndTime)
                {
                    return -1;
                }
            }
            return 0;
        }
        // a has ended and b has not started, so the upcoming b goes ahead of a.
        if (curTime >= aEndTime && curTime <= bBeginTime)
        {
            return 1;
        }
        if (curTime >= bEndTime && curTime <= aBeginTime)
        {
            return -1;
        }
        // Reached only when a has not ended, so a is running and b is upcoming; a goes first.
        if (curTime >= aBeginTime && curTime <= bBeginTime)
        {
            return -1;
        }
        if (curTime >= bBeginTime && curTime <= aBeginTime)
        {
            return 1;
        }
        // a has ended while b is running, so b goes first; the next test is the mirror case.
        if (curTime >= aEndTime && curTime >= bBeginTime && curTime <= bEndTime)
        {
            return 1;
        }
        if (curTime >= bEndTime && curTime >= aBeginTime && curTime <= aEndTime)
        {
            return -1;
        }
        // Both running: the later start sorts first, unlike the not-started and ended groups.
        if (curTime >= aBeginTime && curTime <= aEndTime && curTime >= bBeginTime && curTime <= bEndTime)
        {
            if (aBeginTime > bBeginTime)
            {
                return -1;
            }
            else if (aBeginTime < bBeginTime)
            {
                return 1;
            }
            else if (aEndTime > bEndTime)
            {
                return 1;
            }
            else if (aEndTime < bEndTime)
            {
                return -1;
            }
        }

        return 0;
    }
    /// <summary>
    /// 排序
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private int Compare_Index_Common(DailyItemVo a, DailyItemVo b)
    {
        DailyActivityVo aa = TaskManager.GetDailyByType(a.type);
        DailyActivityVo bb = TaskManager.GetDailyByType(b.type);
        if (aa.indexkind == 1 && bb.indexkind == 2 || (aa.indexkind == 2 && bb.indexkind == 1 || (aa.indexkind == 1 && bb.indexkind == 1) || (aa.indexkind == 2 && bb.indexkind == 2)))  //当前比不在的前
        {
           
            if (a.residueNum == 0 && b.residueNum > 0)
            {
                return 1;
            }
            else if (a.residueNum > 0 && b.residueNum == 0)
            {
                return -1;
            }
            if (aa == null || bb == null)
            {
                return 0;
            }

            if (aa.index > bb.index)
            {
                return 1;
            }
            else if (aa.index < bb.index)
            {
                return -1;
            }
            return 0;
        }
        if (aa.indexkind == 1 && bb.indexkind == 3 || aa.indexkind == 2 && bb.indexkind == 3)
        {
            if (a.residueNum == 0 && b.surplus != bb.valueTotal)
            {
                return 1;
            }
            else if (a.residueNum > 0 && b.surplus == bb.valueTotal)
            {
                return -1;
            }
            if (aa == null || bb == null)
            {
                return 0;
            }
            if (aa.index > bb.index)
            {
                return 1;
            }
            else if (aa.index < bb.index)
            {
                return -1;
            }
        }
        if (aa.indexkind == 3 && bb.indexkind == 1 || aa.indexkind == 3 && bb.indexkind == 2)
        {
            if (a.surplus != aa.valueTotal && b.residueNum == 0)
            {
                return -1;
            }
            else if (a.surplus == aa.valueTotal && b.residueNum > 0)
            {
                return 1;
            }
            if (aa == null || bb == null)
            {
                return 0;
            }
            if (aa.index > bb.index)
            {
                return 1;
            }
            else if (aa.index < bb.index)
            {
                return -1;
            }
        }
        // For two kind-3 rows, a finished a against an unfinished b returns 1.
        if (aa.indexkind == 3 && bb.indexkind == 3)
        {
            if (a.surplus != aa.valueTotal && b.surplus == bb.valueTotal)
            {
                return -1;
            }
            else if (a.surplus == aa.valueTotal && b.surplus != bb.valueTotal)
            {
                return 1;
            }
            if (aa == null || bb == null)
            {
                return 0;
            }
            if (aa.index > bb.index)
            {
                return 1;
            }
            else if (aa.index < bb.index)
            {
                return -1;
            }
        }

        return 0;
    }
    /// <summary>
    /// 点击活动下面的按钮更改活动状态
    /// </summary>
    /// <param name="go"></param>
    private void OnGetAwardDaily(GameObject go)
    {
        StateSprite box = go.GetComponent<StateSprite>();
        foreach (KeyValuePair<string, StateSprite> pair in levels)
        {
            if (pair.Value == box)
            {
                int state = 0;
                if (status != null && status.ContainsKey(pair.Key))
                {
                    state = status[pair.Key];
                }
                if (!GUIManager.HasView<DailyAwardResPanel>())
                {
                    GUIManager.ShowView<DailyAwardResPanel>(UtilTools.StringBuilder(pair.Key, ",", state.ToString()));
                }
            }
        }
    }

    //激情奔放第二行
    public int TimeToSecond(string timer)
    {
        if(string.IsNullOrEmpty(timer))
        {
            timer = "00:00:00";
        }
        DateTime datetime = Convert.ToDateTime(timer);

        return datetime.Hour * GameDefine.Number.SECOND_FOR_1_HOUR + datetime.Minute * GameDefine.Number.SECOND_FOR_1_MIN + datetime.Second;
    }
    /// <summary>
    /// 限时活动获得活动时间
    /// </summary>
    /// <param name="vo"></param>
    /// <returns></returns>
    private int[] GetLimitActivityTime(DailyItemVo vo)
    {
        int[] temp = new int[2];
        string time = TaskManager.GetDailyByType(vo.type).time;
        string[] timeArry = time.Split(';');
        int beginTime = 0;
        int endTime = 0;

        int curTime = GameDefine.GetLocalTotleSecond();
        if (timeArry.Length > 0)
        {
            for (int i = 0; i < timeArry.Length; i++)
            {
                string timeEntry = timeArry[i];
                string[] tiem = timeEntry.Split(',');
                if (tiem.Length == 2)
                {
                    //数据容错处理，如果没有进入时间断里的任意时间段
                    if(curTime <= TimeToSecond(tiem[1]))
                    {
                        beginTime = TimeToSecond(tiem[0]);
                        endTime = TimeToSecond(tiem[1]);
                        break;
                    }                     
                }
            } 
            if(beginTime==0||endTime==0)
            {
                string timeEntry = timeArry[timeArry.Length-1] ;
                string[] tiem = timeEntry.Split(',');
                if (tiem.Length == 2)
                {
                    beginTime = TimeToSecond(tiem[0]);
                    endTime = TimeToSecond(tiem[1]);
                }
            }

            temp[0] = beginTime;
            temp[1] = endTime;
        }
        return temp;
    }
    /// <summary>
    /// 获取活动奖励列表
    /// </summary>
    /// <param name="vo"></param>
    /// <returns></returns>
    private string[] GetActivityAwardList(DailyItemVo vo)
    {
        string awardThing = TaskManager.GetDailyByType(vo.type).awardthing;
        string[] titemArry = awardThing.Split(',');
        int awardCount = titemArry.Length;
        string[] awardID;
        if (awardCount > awardIconNum)
        {
            awardID = new string[awardIconNum];
            for (int i = 0; i < awardIconNum; i++)
            {
                awardID[i] = titemArry[i];
            }
        }
        else
        {
            awardID = new string[awardCount];
            for (int i = 0; i < awardCount; i++)
            {
                awardID[i] = titemArry[i];
            }
        }
        return awardID;
    }

   
    /// <summary>
    /// True when the config closes the entrance. The time-limited rows then hide their button, but
    /// only while the activity has not started or has already ended.
    /// </summary>
    bool OnButtonIsShow(DailyItemVo vo)
    {
        return TaskManager.GetDailyByType(vo.type).isCloseEnterance == 1;
    }
    /// <summary>
    /// 刷新活动列表
    /// </summary>
    /// <param name="item"></param>
    private void OnLimitActiveGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        DailyItemVo vo = item.oData as DailyItemVo;
        if (vo == null)
        {
            return;
        }
        int i = 0;
        UILabel size = item.mScripts[i++] as UILabel;
        UILabel title = item.mScripts[i++] as UILabel;
        UILabel countLabel = item.mScripts[i++] as UILabel;
        UIButton button = item.mScripts[i++] as UIButton;
        UISprite info1 = item.mScripts[i++] as UISprite;
        // info2 is read without a post-increment and every later read pre-increments, so the
        // indexes stay consecutive: info2 is 5, mask 6, time 7, activity value 8, activity time 9,
        // icon 10 and rewards 11 to 13.
        UILabel info2 = item.mScripts[i] as UILabel;
        UISprite mask = item.mScripts[++i] as UISprite;
        UILabel time = item.mScripts[++i] as UILabel;
        UILabel activeValue = item.mScripts[++i] as UILabel;
        UILabel activeTime = item.mScripts[++i] as UILabel;
        UITexture icon = item.mScripts[++i] as UITexture;
        UITexture[] goods = new UITexture[3];
        for (int j = 0; j < goods.Length; j++)
        {
            goods[j] = item.mScripts[++i] as UITexture;
        }
        // The animated frame shows only while the current time lies inside the row's chosen
        // window.
        UISpriteAnimation SoulFrame = item.transform.FindChild("back/SoulFrame").GetComponent<UISpriteAnimation>();
        DailyActivityVo temp = TaskManager.GetDailyByType(vo.type);
        int beginTime = 0;
        int endTime = 0;
        int[] activityTime = GetLimitActivityTime(vo);
        beginTime = activityTime[0];
        endTime = activityTime[1];
        int curTime = GameDefine.GetLocalTotleSecond();
        string[] awardID = GetActivityAwardList(vo);
        if (temp != null)  //没有表示活动不开放了
        {
            title.text = TextManager.GetString("name_quality_4", TextManager.GetString(temp.title));
            // A total of 0 hides the count. For kind 2 the remaining count is shown through
            // ConvertSecsToHours; other kinds show remaining against total.
            if (vo.total == 0)
            {
                countLabel.gameObject.SetActive(false);
            }
            else
            {
                countLabel.gameObject.SetActive(true);
                if (temp.indexkind == 2)
                {
                    countLabel.fontSize = 22;
                    countLabel.text = GameDefine.ConvertSecsToHours(vo.residueNum);
                }
                else
                {
                    countLabel.text = TextManager.GetString("UI_richang_01", vo.residueNum, vo.total);
                }
            }
            if (temp.activevalue == 0)
            {
                activeValue.gameObject.SetActive(false);
            }
            else
            {
                activeValue.gameObject.SetActive(true);
                // Shows points earned against points available. For example, 2 of 5 completions at
                // 10 points each show 20 against 50.
                activeValue.text = TextManager.GetString("name_quality_1", TextManager.GetString("UI_richang_02", vo.surplus * temp.activevalue, temp.valueTotal * temp.activevalue));
            }
            // The row button is renamed "enter" plus the type, for example "enter22".
            button.gameObject.name = UtilTools.StringBuilder("enter", vo.type.ToString());
            activeTime.text = UtilTools.StringBuilder( GameDefine.ConvertSecsToMinute(beginTime) , "--" , GameDefine.ConvertSecsToMinute(endTime));
            if (SoulFrame != null)
            {
                if (curTime >= beginTime && curTime <= endTime)
                {
                    SoulFrame.gameObject.SetActive(true);
                }
                else
                {
                    SoulFrame.gameObject.SetActive(false);
                }
            }
            if (icon != null)
            {
                if (!string.IsNullOrEmpty(temp.iconpath))
                {
                    UtilTools.SetMainTexture(icon, UtilTools.StringBuilder("Textures/Interface/", Language.LanguageVersion.ToString(), "/", temp.iconpath));
                }
                //设置icon
            }
            // Shows one reward texture per id and hides the rest. For example, two ids show slots
            // 0 and 1 and hide slot 2.
            if (awardID.Length > 0)
            {
                if (!string.IsNullOrEmpty(awardID[0]))
                {
                    for (int j = 0; j < awardID.Length; j++)
                    {
                        goods[j].gameObject.SetActive(true);
                        ItemInfo awardItem = UtilsProp.GetItemInfo(awardID[j]);
                        UtilTools.SetMainTexture(goods[j], UtilTools.StringBuilder(ResourceDefine.IconItemPath, awardItem.strPhoto));
                    }
                    for (int j = awardID.Length; j < awardIconNum; j++)
                    {
                        goods[j].gameObject.SetActive(false);
                    }
                }
                else
                {
                    for (int j = 0; j < awardIconNum; j++)
                    {
                        goods[j].gameObject.SetActive(false);
                    }
                }
            }
            // Only three activity types get the info1 help icon, each opening its own help text;
            // all other rows hide it.
            if (info1 != null)
            {
                if (vo.type == (int)DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_STATE_BANQUET)
                {
                    info1.gameObject.SetActive(true);
                    UIEventListener.Get(info1.gameObject).onClick = NationActivityHelp;
                }
                else if (vo.type == (int)DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_THE_DEMONS)
                {
                    info1.gameObject.SetActive(true);
                    UIEventListener.Get(info1.gameObject).onClick = WorldBossHelp;
                }
                else if (vo.type == (int)DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_HIJACK_HOSTAGE)
                {
                    info1.gameObject.SetActive(true);
                    UIEventListener.Get(info1.gameObject).onClick = HiJackHelp;
                }
                else
                {
                    info1.gameObject.SetActive(false);
                }
            }
        }
        // At or above the required level, the row is greyed once its window has ended and white
        // before it starts. In both of those cases the button's visibility follows OnButtonIsShow.
        // While the window runs, the button is always shown on the "di2" mask. Below the level,
        // the button is hidden and UI18015 shows the required level. Reward icons stay clickable
        // in every case, and the row itself never takes clicks.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mLevel >= temp.level)
        {
            if (curTime > endTime)
            {
                button.gameObject.SetActive(!OnButtonIsShow(vo));
                mask.color = Color.grey;
                icon.color = Color.grey;
                UIEventListener.Get(item.gameObject).onClick = null;
                UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
                for (int j = 0; j < goods.Length; j++)
                {
                    UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
                }
            }
            else if (curTime < beginTime)
            {
                button.gameObject.SetActive(!OnButtonIsShow(vo));
                mask.color = Color.white;
                icon.color = Color.white;
                UIEventListener.Get(item.gameObject).onClick = null;
                UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
                for (int j = 0; j < goods.Length; j++)
                {
                    UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
                }
            }
            else
            {
                button.gameObject.SetActive(true);
                mask.spriteName = "di2";
                mask.color = Color.white;
                icon.color = Color.white;
                UIEventListener.Get(item.gameObject).onClick = null;
                UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
                for (int j = 0; j < goods.Length; j++)
                {
                    UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
                }
            }
            info2.gameObject.SetActive(false);
        }
        else
        {
            button.gameObject.SetActive(false);
            info2.gameObject.SetActive(true);
            mask.color = Color.white;
            icon.color = Color.white;
            info2.text = TextManager.GetString("UI18015", temp.level);
            mask.spriteName = "di2";
            UIEventListener.Get(item.gameObject).onClick = null;
            UIEventListener.Get(button.gameObject).onClick = null;
            for (int j = 0; j < goods.Length; j++)
            {
                UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
            }
        }
    }

    /// <summary>
    /// Each help handler opens HelpPanel with its own text key and ignores the clicked object.
    /// </summary>
    void WorldBossHelp(GameObject go)
    {
        GUIManager.ShowView<HelpPanel>("WorldBossHelpInfo");
    }

    void NationActivityHelp(GameObject go)
    {
        GUIManager.ShowView<HelpPanel>("NationalActivityHelpInfo");
    }

    void HiJackHelp(GameObject go)
    {
        GUIManager.ShowView<HelpPanel>("HiJackHelpHelpInfo");
    }

    /// <summary>
    /// Returns the role's FatigueValue property, or 0 when there is no role data.
    /// </summary>
    int GetTiredValue()
    {
        if (ObjectManager.mRole != null&&ObjectManager.mRole.mDataObject != null)
        {
            int value = 0;
            ObjectManager.mRole.mDataObject.QueryPropInt("FatigueValue", ref value);
            return  value;
        }
        return 0;
    }


    /// <summary>
    /// 刷新活动列表
    /// </summary>
    /// <param name="item"></param>
    private void OnActiveGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }
        DailyItemVo vo = item.oData as DailyItemVo;
        if (vo == null)
        {
            return;
        }
        int i = 0;
        UILabel size = item.mScripts[i++] as UILabel;
        UILabel title = item.mScripts[i++] as UILabel;
        UILabel countLabel = item.mScripts[i++] as UILabel;
        UIButton button = item.mScripts[i++] as UIButton;
        UISprite info1 = item.mScripts[i++] as UISprite;
        UILabel info2 = item.mScripts[i] as UILabel;
        UISprite mask = item.mScripts[++i] as UISprite;
        UILabel time = item.mScripts[++i] as UILabel;
        UILabel activeValue = item.mScripts[++i] as UILabel;
        UITexture icon = item.mScripts[++i] as UITexture;
        UITexture[] goods = new UITexture[awardIconNum];
        
        for (int j = 0; j < goods.Length; j++)
        {
            goods[j] = item.mScripts[++i] as UITexture;
        }
        DailyActivityVo temp = TaskManager.GetDailyByType(vo.type);
        string[] awardID = GetActivityAwardList(vo);
        if (temp != null)  //没有日常活动表示不开放
        {
            title.text = TextManager.GetString("name_quality_4", TextManager.GetString(temp.title));

            // The row with title key ActivityTitle_11 shows the fatigue value in place of its
            // count, at (78, -30).
            if (temp.title.Equals("ActivityTitle_11"))
            {
                if (countLabel != null)
                {
                    countLabel.gameObject.SetActive(true);//精力值活动特殊处理
                    int tiredValue = GetTiredValue();
                    countLabel.transform.localPosition = new Vector3(78, -30, 0);
                    countLabel.text = UILabel.ForceBR(TextManager.GetString("UISecretPet027", tiredValue));
                }
            }
            else  if (vo.total == 0) //无数据则隐藏
            {
                countLabel.gameObject.SetActive(false);
            }
            else
            {
                countLabel.gameObject.SetActive(true);
                // Both branches set the label position, so where it sits never depends on an
                // earlier binding of the same row.
                countLabel.transform.localPosition = new Vector3(74, -22, 0);
                if (temp.indexkind == 2)//显示的是时间
                {
                    countLabel.fontSize = 22;

                    countLabel.text = GameDefine.ConvertSecsToHours(vo.residueNum);
                }
                else//倒数数字
                {
                    countLabel.text = TextManager.GetString("UI_richang_01", vo.residueNum, vo.total);
                }
              
            }
            if (temp.activevalue == 0)
            {
                activeValue.gameObject.SetActive(false);
            }
            else
            {
                activeValue.gameObject.SetActive(true);
                 activeValue.text = TextManager.GetString("name_quality_1", TextManager.GetString("UI_richang_02", vo.surplus * temp.activevalue, temp.valueTotal * temp.activevalue));
            }
            button.gameObject.name = UtilTools.StringBuilder("enter", vo.type.ToString());
            if (icon != null)
            {
                if (!string.IsNullOrEmpty(temp.iconpath))
                {
                    UtilTools.SetMainTexture(icon,UtilTools.StringBuilder("Textures/Interface/", Language.LanguageVersion.ToString(), "/", temp.iconpath));
                }                
                //设置icon
            } 
            if (awardID.Length > 0)
            {
                if (!string.IsNullOrEmpty(awardID[0]))
                {
                    for (int j = 0; j < awardID.Length; j++)
                    {
                        goods[j].gameObject.SetActive(true);
                        ItemInfo awardItem = UtilsProp.GetItemInfo(awardID[j],0);
                        UtilTools.SetMainTexture(goods[j], UtilTools.StringBuilder(ResourceDefine.IconItemPath, awardItem.strPhoto));
                    }
                    for (int j = awardID.Length; j < awardIconNum; j++)
                    {
                        goods[j].gameObject.SetActive(false);
                    }
                }
                else
                {
                    for (int j = 0; j < awardIconNum; j++)
                    {
                        goods[j].gameObject.SetActive(false);
                    }
                }
            }
            if (info1 != null)
            {
                if (vo.type == (int)DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_STATE_BANQUET)
                {
                    info1.gameObject.SetActive(true);
                    UIEventListener.Get(info1.gameObject).onClick = NationActivityHelp;
                }
                else if (vo.type == (int)DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_THE_DEMONS)
                {
                    info1.gameObject.SetActive(true);
                    UIEventListener.Get(info1.gameObject).onClick = WorldBossHelp;
                }
                else if (vo.type == (int)DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_HIJACK_HOSTAGE)
                {
                    info1.gameObject.SetActive(true);
                    UIEventListener.Get(info1.gameObject).onClick = HiJackHelp;
                }
                else
                {
                    info1.gameObject.SetActive(false);
                }
            }
        }
        // Kinds 1 and 2 count as finished at 0 remaining and kind 3 at completed equal to
        // valueTotal. Finished rows are greyed but keep their button. Open rows use the "di2"
        // mask, or the guild sprite for activitykind 3. Below the required level, the handling
        // matches the time-limited grid.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mLevel >= temp.level)
        {
            if (temp.indexkind == 1 || temp.indexkind == 2)
            {
                if (vo.residueNum == 0)
                {
                    button.gameObject.SetActive(true);
                    mask.color = Color.grey;
                    icon.color = Color.grey;
                    UIEventListener.Get(item.gameObject).onClick = null;
                    UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
                    for (int j = 0; j < goods.Length; j++)
                    {
                        UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
                    }
                }
				else
				{
					button.gameObject.SetActive(true);
					mask.spriteName = "di2";
					mask.color = Color.white;
					icon.color = Color.white;
					if (temp.activitykind == GUILD_ACTIVITY)
					{
						mask.spriteName = "chibangyeqian-1";
					}
					UIEventListener.Get(item.gameObject).onClick = null;
					UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
					for (int j = 0; j < goods.Length; j++)
					{
						UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
					}    
				}
            }
            else 
            {
                if (vo.surplus == temp.valueTotal)
                {
                    button.gameObject.SetActive(true);
                    mask.color = Color.grey;
                    icon.color = Color.grey;
                    UIEventListener.Get(item.gameObject).onClick = null;
                    UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
                    for (int j = 0; j < goods.Length; j++)
                    {
                        UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
                    }
                }
                else
                {
                    button.gameObject.SetActive(true);
                    mask.spriteName = "di2";
                    mask.color = Color.white;
                    icon.color = Color.white;
                    if (temp.activitykind == GUILD_ACTIVITY)
                    {
						mask.spriteName = "chibangyeqian-1";
                    }
                    UIEventListener.Get(item.gameObject).onClick = null;
                    UIEventListener.Get(button.gameObject).onClick = StartActivityLogic;
                    for (int j = 0; j < goods.Length; j++)
                    {
                        UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
                    }
                }
            }
            info2.gameObject.SetActive(false);
        }
        else
        {
            button.gameObject.SetActive(false);
			mask.color = Color.white;
			icon.color = Color.white;
			info2.gameObject.SetActive(true);
			info2.text = TextManager.GetString("UI18015", temp.level);
			mask.spriteName = "di2";
			UIEventListener.Get(item.gameObject).onClick = null;
			UIEventListener.Get(button.gameObject).onClick = null;
			for (int j = 0; j < goods.Length; j++)
			{
				UIEventListener.Get(goods[j].gameObject).onClick = StartActivityAward;
			}
        }
    }

    /// <summary>
    /// 活动信息
    /// </summary>
    /// <param name="go"></param>
    public void StartActivityAward(GameObject go)
    {
        UIGridItem co = NGUITools.FindInParents<UIGridItem>(go);
        if (co == null)
        {
            return;
        }
        DailyItemVo vo = co.oData as DailyItemVo;
        if (vo == null)
        {
            return;
        }
        if (!GUIManager.HasView<DailyActivityAwardPanel>())
        {
            GUIManager.ShowView<DailyActivityAwardPanel>(vo.type.ToString());
        }
    }

    /// <summary>
    /// 活动操作
    /// </summary>
    /// <param name="go"></param>
    public void StartActivityLogic(GameObject go)
    {
        UIGridItem co = NGUITools.FindInParents<UIGridItem>(go);
        if (co == null)
        {
            return;
        }
        DailyItemVo vo = co.oData as DailyItemVo;
        if (vo == null)
        {
            return;
        }
        switch ((DAILY_ACTIVE_TYPE)vo.type)
        {
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_COMMON_SCERET:
                // Opens the map view only if no SecretMapPanel is running.
                if (GUIManager.GetViewRuning<SecretMapPanel>("SecretMapPanel") == null)   //采集普通宝石
                {
                    GUIBackManager.AddSign(NAME, null);
                    
                    GUIManager.ShowView<SecretMapPanel>();
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_PET_SCERET:
                if (GUIManager.GetViewRuning<PetSecretMainUI>(PetSecretMainUI.NAME) == null)   //采集灵兽宝石
                {
                    GUIBackManager.AddSign(NAME, null);
                    GUIManager.ShowView<PetSecretMainUI>();
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_ENHANCE:   //强化
                if (!GUIManager.HasView<StrengthenPanel>())
                {
                    GUIManager.ShowView<StrengthenPanel>();
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_USE_ITEM: //创造物品
                {
                    GUIBackManager.AddSign(NAME, null);
                    // Any open ActivityPrompt is destroyed first so it reopens with this activity
                    // (id 6), the current and total task counts, and the UI20408 confirm label.
                    // The return keeps this panel open behind it.
                    ActivityVo actvo = ActivityManager.GetActivityById (6);
                    if (GUIManager.HasView<ActivityPrompt>())
                    {
                        GUIManager.DestroyView<ActivityPrompt>();
                    }
                    object[] viewArgs = new object[3];
                    viewArgs[0] = actvo;
                    viewArgs[1] = ActivityDataManager.fireCurrTask;
                    viewArgs[2] = ActivityDataManager.fireTotalTask;
                    GUIManager.ShowView<ActivityPrompt>(viewArgs);
                    ActivityPrompt ap = GUIManager.GetViewRuning<ActivityPrompt>("ActivityPrompt");
                    if (ap != null)
                    {
                        ap.SetSureLbl = TextManager.GetUIString("UI20408");
                    }
                    return;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_ARENA: //竞技场：对应活动中心上的热血比武！
                {
                    ActivityVo actvo = ActivityManager.GetActivityById(4);
                    if (GUIManager.HasView<ActivityPrompt>())
                    {
                        GUIManager.DestroyView<ActivityPrompt>();
                    }
                    // The static flag is set before the prompt is shown. The prompt gets activity
                    // 4 with the fight counts, and then the fight stamp is requested.
                    ActivityPrompt.SetHotBloodWarState = true;
                    object[] viewArgs = new object[3];
                    viewArgs[0] = actvo;
                    viewArgs[1] = ActivityDataManager.dailyCurrFight;
                    viewArgs[2] = ActivityDataManager.dailyTotalFight;
                    GUIManager.ShowView<ActivityPrompt>(viewArgs);
                    DailyFightManager.ReQuestDailyFightStamp();
                    return;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_GUILD:  //帮会
                {
                    if (GuildDataManager.guildDate.IsJionGuild())
                    {
                        GUIBackManager.AddSign(NAME, null);
                        if (!GUIManager.HasView<GuildInfoPanel>())
                        {
                            GUIManager.ShowView<GuildInfoPanel>();
                        }
                    }
                    else
                    {
                        GUIBackManager.AddSign(NAME, null);
                        if (!GUIManager.HasView<GuildListPanel>())
                        {
                            GUIManager.ShowView<GuildListPanel>();
                        }
                    }

                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_CONVOY: //镖车
                {
                    GUIBackManager.AddSign(NAME, null);

                    ActivityVo actvo = ActivityManager.GetActivityById (5);
                    if (GUIManager.HasView<ActivityPrompt>())
                    {
                        GUIManager.DestroyView<ActivityPrompt>();
                    }
                    // Same pattern as the item case with activity 5, plus a fourth argument for
                    // the transport flag.
                    object[] viewArgs = new object[4];
                    viewArgs[0] = actvo;
                    viewArgs[1] = ActivityDataManager.escortCurrTask;
                    viewArgs[2] = ActivityDataManager.escortTotalTask;
                    viewArgs[3] = ActivityDataManager.bTransporting;
                    
                    GUIManager.ShowView<ActivityPrompt>(viewArgs);
                    ActivityPrompt ap = GUIManager.GetViewRuning<ActivityPrompt>("ActivityPrompt");
                    if (ap != null)
                    {
                        ap.SetSureLbl = TextManager.GetUIString("UI20408");
                    }
                    return;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_TREASURE:   //藏宝图
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<ShopPanel>())
                    {
                        GUIManager.ShowView<ShopPanel>();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_TREASURE_SCERET: //藏宝图宝石
                {
                    if (!GUIManager.HasView<SecretAwardEnterPanel>())
                    {
                        GUIBackManager.AddSign(NAME, null);
                        // This case and the two box cases below open the same view and differ only
                        // in the SecretParam type they pass.
                        SecretParam param = new SecretParam();
                        param.type = SecretManager.SecretType.AWARD_CANGBIN;
                        GUIManager.ShowView<SecretAwardEnterPanel>(param);
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_NATION_BATTLE: //国家战
                {
                    if (!GUIManager.HasView<ActivitySubPanel>())
                    {
                        // Opens ActivitySubPanel with argument 1 without adding a back sign.
                        GUIManager.ShowView<ActivitySubPanel>(1);
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_GIFT_GIVING://赠送
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<FriendsPanel>())
                    {
                        GUIManager.ShowView<FriendsPanel>();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_DRINKING://请酒
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<FriendsPanel>()) 
                    {
                        GUIManager.ShowView<FriendsPanel>();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_SEND_REDPACKET: //发红包
                {
                    if (!GUIManager.HasView<RedPackPanel>())
                    {
                        GUIBackManager.AddSign(NAME, null);
                        RedPackPanel.OpenParm parm = new RedPackPanel.OpenParm();
                        parm.type = RedPackPanel.TYPE.SENDPACK;
                        GUIManager.ShowView<RedPackPanel>(parm);
                    }

                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_JOIN_ARENA: //打开竞技场主界面
                {
                    if (!GUIManager.HasView<AthleticsPanel>())
                    {
                        GUIBackManager.AddSign(NAME, null);
                        GUIManager.ShowView<AthleticsPanel>();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_ENHANCE_SCERET: //强化宝箱
                {
                    if (!GUIManager.HasView<SecretAwardEnterPanel>())
                    {
                        GUIBackManager.AddSign(NAME, null);
                        SecretParam param = new SecretParam();
                        param.type = SecretManager.SecretType.AWARD_NIBAO;
                        GUIManager.ShowView<SecretAwardEnterPanel>(param);
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_COPPER_SCERET: //铜钱宝箱
                {
                    if (!GUIManager.HasView<SecretAwardEnterPanel>())
                    {
                        GUIBackManager.AddSign(NAME, null);
                        SecretParam param = new SecretParam();
                        param.type = SecretManager.SecretType.AWARD_NAJIN;
                        GUIManager.ShowView<SecretAwardEnterPanel>(param);
                    } 
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_RANDOM_PK: //随机PK：对应活动中心上的热血街斗！
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (GUIManager.HasView<ActivePkPrompt>())
                    {
                        GUIManager.DestroyView<ActivePkPrompt>();
                    }
                    GUIManager.ShowView<ActivePkPrompt>();
                   
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_WORSHIP: //膜拜
                {
                    if (ObjectManager.mRole != null)
                    {
                        // Does nothing when miCanDrink is 2. If the role is in the scene's nation
                        // and UtilTools.GetWorship finds the WorshipPos config for this scene, the
                        // worship request goes out at once; otherwise a confirm prompt asks before
                        // sending it.
                        if(ObjectManager.mRole.miCanDrink != 2)
                        {
                            Vector3 vec3;
                            if (ObjectManager.mRole.Nation == GameSceneManager.iNation && UtilTools.GetWorship(GameSceneManager.sceneID.ToString(), GameConfigManager.GetConfigDataById("WorshipPos"), out vec3))
                            {
                                OnSureBtn();
                            }
                            else
                            {
                                SendToMsgChangeScene();
                            }
                        }      
                    }     
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_WORLD_TOWER:  //通天塔
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (GUIManager.HasView<WorldTowerPanel>())
                    {
                        GUIManager.DestroyView<WorldTowerPanel>();
                    }
                    GUIManager.ShowView<WorldTowerPanel>(0);
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_PVP:
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<CrossServerFightMainPanel>())
                    {
                        GUIManager.ShowView<CrossServerFightMainPanel>();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_GUILD_WAR:
                {
                    // An empty guild name shows the UI_activity_warning_1 text and returns,
                    // leaving this panel open.
                    if (string.IsNullOrEmpty(guildname))
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText, "UI_activity_warning_1");
                        return;
                    }
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<GuildCrossPanel>())
                    {
                        GUIManager.ShowView<GuildCrossPanel>();
                    }
                } break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_PET_EXPLORE:
                {
                    if (string.IsNullOrEmpty(guildname))
                    {
                        if (!GUIManager.HasView<SystemText>())
                        {
                            GUIManager.ShowView<SystemText>();
                        }
                        GUIManager.CallViewFunc<SystemText>(OnCallSystemText, "UI_activity_warning_1");
                        return;
                    }
                    // With no guild reply yet, m_guildInfo is null and nothing happens here.
                    // Otherwise a level below 2 warns and returns. Inside the station scene the
                    // role is pathed to a fixed point in the current scene; elsewhere a station
                    // request is sent.
                    if (m_guildInfo != null)
                    {
                        if (m_guildInfo.level < GUILD_LEVEL_LIMIT)
                        {
                            if (!GUIManager.HasView<SystemText>())
                            {
                                GUIManager.ShowView<SystemText>();
                            }
                            GUIManager.CallViewFunc<SystemText>(OnCallSystemText, "UI_activity_warning_2");
                            return;
                        }
                        if (GameSceneManager.bStationScene)
                        {
                            Vector3 vec = Vector3.one;
                            vec.x = 13.00f;
                            vec.y = 90.00f;
                            vec.z = -104.00f;
                            if (ObjectManager.mRole != null && ObjectManager.mRole.mRoleControl != null)
                            {
                                ObjectManager.mRole.mRoleControl.AutoFindCrossSencePath(GameSceneManager.sceneID.ToString(), vec);
                            }
                        }
                        else 
                        {
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_STATION , 0 , 2);
                        }
                    }
                } break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_CVC_WAR:   //势力战
                GUIBackManager.AddSign(NAME, null);
                if (!GUIManager.HasView<CVCWarEnter>())
                {
                    GUIManager.ShowView<CVCWarEnter>();
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_HIJACK_HOSTAGE://劫匪押送
                GUIBackManager.AddSign(NAME, null);
                HijackActivity.ReqJoinHijackActivity();
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_TEAM_CHALLENGE:
                // Looks up activity 16; if it is missing the case returns without a back sign and
                // leaves this panel open. Otherwise its subItem is passed to ActivitySubPanel.
                ActivityVo actvos = new ActivityVo();

                actvos = ActivityManager.GetActivityById(16);

                if (actvos == null)
                {
                    return;
                }
                GUIBackManager.AddSign(NAME, null);
                if (!GUIManager.HasView<ActivitySubPanel>())
                {
                    GUIManager.ShowView<ActivitySubPanel>(actvos.subItem);
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_TEAM_LEAGUE_WORSHIP:
                if (ObjectManager.mRole != null)
                {
                    // The league worship request is sent only when miCanDrink is not 9.
                    if (ObjectManager.mRole.miCanDrink != 9)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 18);
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_OUTSIDE_BOSS://野外BOSS
                GUIBackManager.AddSign(NAME, null);
                if (!GUIManager.HasView<OutSideBossPanel>())
                {
                    GUIManager.ShowView<OutSideBossPanel>();
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_DRINK://工会宴席
                {
                    // Outside the station scene this enters the guild dine station; inside it, the
                    // role is pathed to within radius 2 of the GuildWineJar config point in the
                    // current scene.
                    if (!GameSceneManager.bStationScene)
                    {
                        GuildDataManager.EnterGuildDineStation();
                    }
                    else
                    {
                        string temp = GameConfigManager.GetConfigDataById("GuildWineJar");
                        int radiu = 2;
                        Vector4 vc = UtilTools.ParseVector4(temp);
                        FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), vc, radiu);
                    }
                    break;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_PEAK_SHOWDOWN:
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<OneOnOneFightPanel>())
                    {
                        GUIManager.ShowView<OneOnOneFightPanel>();
                    }
                    break;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_TEAM_TREASURE://组队挖宝
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DIG_TREASURE , 4);
                    break;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_BATTLE_CRYSTAL:
                {
                    GUIBackManager.AddSign(NAME, null);
                    if (!GUIManager.HasView<CrossResourceWarFightPanel>())
                    {
                        GUIManager.ShowView<CrossResourceWarFightPanel>();
                    }
                    break;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_THE_DEMONS :
                {
                    WorldBossManager.BossButtonEvent(true);
                    break;
                }
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_TERRITORIAL_BATTLE:
                GUIBackManager.AddSign(NAME, null);
                if(!GUIManager.HasView<ManorChoosePanel>())
                {
                    GUIManager.ShowView<ManorChoosePanel>();
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_ZHUOLU:
                // The cross-war flag chooses between the cross-server and the national
                // nation-select view.
                if (ActiveFunctionPrompt.bIsCrossWar)
                {
                    if (!GUIManager.HasView<CWarSelectNationPanel>())
                    {
                        GUIManager.ShowView<CWarSelectNationPanel>();
                    }
                }
                else
                {
                    if(!GUIManager.HasView<NWarSelectNationPanel>())
                    {
                        GUIManager.ShowView<NWarSelectNationPanel>();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_STATE_BANQUET:
                // Compares the current scene with a different scene id for nation 1 than for other
                // nations. A match calls StayMain; otherwise ActivityNotStayMain is called.
                if (ObjectManager.mRole.Nation == 1)
                {
                    if (GameSceneManager.sceneID != 2)
                    {
                        NationalActivityMessage.ActivityNotStayMain();
                    }
                    else
                    {
                        NationalActivityMessage.StayMain();
                    }
                }
                else
                {
                    if (GameSceneManager.sceneID != 52)
                    {
                        NationalActivityMessage.ActivityNotStayMain();
                    }
                    else
                    {
                        NationalActivityMessage.StayMain();
                    }
                }
                break;
            case DAILY_ACTIVE_TYPE.DAILY_ACTIVITY_TYPE_STATE_CROSSSERVER:
                if (ObjectManager.mRole != null)
                {
                    // Queries the cross-server visit only when miCanDrink is not 14.
                    if (ObjectManager.mRole.miCanDrink != 14)
                    {
                        CrossServerFightManager.QueryVisit();
                    }
                }
                break;
        }
        Hiding();
    }
    /// <summary>
    /// Fills a SystemPrompt with a pooled CANCEL-style prompt whose OK callback asks
    /// GuildDataManager to enter the guild activity. It does nothing when the view is not a
    /// SystemPrompt.
    /// </summary>
    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt pr = view as SystemPrompt;
        if (pr != null)
        {
            PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            type.layer = 3;
            type.title = TextManager.GetUIString("UI30108");
            type.content = TextManager.GetString("guild_activity_enter_msg");
            type.style = PromptType.Style.CANCEL;

            type.callback_ok = (PromptType data) =>
            {
                GuildDataManager.QueryEnterGuildActivity();
            };
            pr.UpdateContent(type);
        }
    }
    /// <summary>
    /// Builds an OK-style pooled prompt titled UI50022 whose content is the UI string for the key
    /// in args[0]. With no string key the content is left unset. The text is added to the view
    /// passed in, and SystemText is shown first if it is missing.
    /// </summary>
    private void OnCallSystemText(IView view, params object[] args)
    {
        PromptType ptemp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
        ptemp.top = true;
        ptemp.title = TextManager.GetUIString("UI50022");
        if (args != null)
        {
            string strType = args[0] as string;
            if (strType != null)
            {
                ptemp.content = TextManager.GetUIString(strType);
            }
        }
        ptemp.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(ptemp);
        }
    }

    /// <summary>
    /// Sends the guild task's number from the first GUILD record with quest message 18. It does
    /// nothing when there are no records or the first is null.
    /// </summary>
    private void ConfirmEnter(PromptType data)
    {
        List<TaskItemData> records = Instance.Get<TaskRecord>().GetTaskList(TaskType.Type.GUILD);

        if (records != null && records.Count > 0)
        {
            TaskItemData firstRecord = records[0];
            if (firstRecord == null)
            {
                return;
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, 18, firstRecord.taskNo);
        }
    }

    /// <summary>
    /// Fills the SystemPrompt with a CANCEL-style prompt using UI330028 whose OK runs OnSureBtn. It
    /// does nothing when the view is null or not a SystemPrompt.
    /// </summary>
    private void OnCallSystemPromptSendToMsgChangeScene(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }
        SystemPrompt pr = view as SystemPrompt;
        if (pr != null)
        {
            PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            type.layer = 3;
            type.title = TextManager.GetUIString("UI30108");
            type.content = TextManager.GetString("UI330028");
            type.style = PromptType.Style.CANCEL;

            type.callback_ok = OnSureBtn;
            pr.UpdateContent(type);
        }
    }

    /// <summary>
    /// Shows SystemPrompt if it is missing, then has the framework call the builder above with that
    /// view.
    /// </summary>
    private void SendToMsgChangeScene()
    {
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPromptSendToMsgChangeScene);
    }

    /// <summary>
    /// The null default lets the same method run directly from the worship case and as a prompt OK
    /// callback.
    /// </summary>
    private void OnSureBtn(PromptType data = null)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OFFICER_WORSHIP , 3);//由于隐射服务器从比武界面传递过来。所以不能使用UserMe.DataId.CS_SPRING_WORSHIP。
    }

    /// <summary>
    /// Adds a FAILED-style text with the activity_prompt_num message to the SystemText passed in.
    /// It does nothing for a null or other view.
    /// </summary>
    private void OnCallSystemTextOnPromptNumber(IView view, params object[] args)
    {
        if (view == null)
        {
            return;
        }
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            PromptType ptemp = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            ptemp.top = false;
            ptemp.title = TextManager.GetUIString("UI30108");
            ptemp.content = TextManager.GetString("activity_prompt_num");
            ptemp.style = PromptType.Style.FAILED;
            systemText.AddText(ptemp);
        }
    }

    /// <summary>
    /// Shows SystemText if it is missing, then has the framework call the builder above with it.
    /// </summary>
    private void OnPromptNumber()
    {
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallSystemTextOnPromptNumber);
    }
}
