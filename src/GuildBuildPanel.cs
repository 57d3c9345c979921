/*
 * Drives a guild-building screen with a list of six buildings on the left, the selected building's
 * picture, level, build progress and donation input in the middle, and a building-specific page on
 * the right. OnStart looks up the widgets and binds the grid callbacks. OnShow unpacks the opening
 * arguments, registers OnRegistCallBack for server replies and fills the building list. Selecting
 * a building stores its zero-based index in mSelectedUIGridItem, and every request sends that
 * index plus one. Replies are dispatched by a message code and update the shared level, material
 * and list fields that the page renderers read. OnCreate requests four XML configs, which
 * OnConfigLoaded feeds into the three config managers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using SysUtils;

/// <summary>
///  GuildBuildPanel 帮会建设界面
/// </summary>
  
public class GuildBuildPanel : IView
{
    /// <summary>
    /// Passed to the base constructor as this view's name.
    /// </summary>
    private const string NAME = "GuildBuildPanel";
    /// <summary>
    /// Vertical gap between the cloned level labels on the four-pavilion page: label i is placed at
    /// y = 227 - 22 * i, so the third label (i = 2) sits at y = 183.
    /// </summary>
    private const int LABELSPACE = 22;
    /// <summary>
    /// Step used by the Plus2 and Minus2 buttons. For example, an input of 7 becomes 17 after Plus2
    /// (before the material cap in SetUseCountWithLimit), and 7 becomes 0 after Minus2 because the
    /// result is clamped at zero.
    /// </summary>
    private const int constMulUse = 10;

    //控制按钮
    private UIButton mCloseBtn = null;
    /// <summary>
    /// The left and right arrows let the player browse other levels of the selected building.
    /// OnShowCurrentGuildArchitectureInfo hides both for ordinary buildings, and the Minus/Plus
    /// level methods and SetArrowBtnState show or hide them as the viewed level reaches 0 or
    /// GuildCfgManager.maxLevel.
    /// </summary>
    private UIButton mLeftBtn = null;
    private UIButton mRightBtn = null;

    // 帮会个人建设物资
    private long curMyBuildMaterial;

    // 帮会建设物资
    private long curGuildBuildMaterail;


    /// <summary>
    /// The base flags are set once at construction, before OnStart or OnShow run.
    /// </summary>
    public GuildBuildPanel()
        : base(NAME)
    {
        this.bBlur = true;
        this.isHideMainView = true;
        this.bEarlyZ = true;
        this.isPop = true;
        bAdaptUIZ = true;
    }

    // 建筑类型（服务器用，从1开始）
    public enum BUILDING_TYPE
    {
        /// <summary>
        /// The server numbers buildings from 1, so each value here is the matching
        /// GuildAchitectureType value plus one. For example, DEVILDEMONPOOL (5) corresponds to
        /// GUILD_BUILDING_DEMON_POOL (6), which is the comparison made in OnSelectGridItem and
        /// GetDevilDemonInfo.
        /// </summary>
        GUILD_BUILDING_NONE = 0,
        GUILD_BUILDING_MAIN = 1,
        GUILD_BUILDING_MINE = 2,
        GUILD_BUILDING_BUSINESS = 3,
        GUILD_BUILDING_POWER = 4,
        GUILD_BUILDING_TECH = 5,
        GUILD_BUILDING_DEMON_POOL = 6,
        GUILD_BUILDING_MAX = 7
    }

    // 捐献物资来源
    public enum GuildMemberPosition
    {
        /// <summary>
        /// PERSON and GUILDMASTER choose which material pool a donation draws from. The chosen
        /// value is stored in GuildPosition, caps the input in SetUseCountWithLimit and is sent
        /// with the upgrade request. The same two values are also compared with the role's
        /// miGuildPosition to decide who may summon.
        /// </summary>
        NONE = -1,
        PERSON = 0,
        GUILDMASTER = 1
    }

    // 建筑物类型
    public enum GuildAchitectureType
    {
        /// <summary>
        /// Zero-based building order. The same number indexes the positional entries of
        /// tmpGuildAchitecture (0 to 5), selects the right-hand page in OnShowRightPartParent and
        /// is passed as the index to GuildCfgManager lookups.
        /// </summary>
        HALL = 0,               // 议事厅
        MINEHOLE,               // 矿坑
        TRADEPLACE,             // 商贸厅
        FOURSPAVILION,          // 四方台
        LIBRARYSPAVILION,       // 藏书阁
        DEVILDEMONPOOL          // 妖魔池
    }

    // 矿坑是否可领取
    public enum QueryGetMaterial
    {
        /// <summary>
        /// These are the 0 and 1 that QueryIsCanGetMaterial tests for as literals when it greys out
        /// or enables the mine claim button.
        /// </summary>
        CANNOTGET = 0,
        CANGET = 1
    }

    // 操作结果
    public enum ReturnResult
    {
        /// <summary>
        /// Of these values, GetServerMsgRefreshGuildAchitecture checks only SUCCESS. Any other
        /// result leaves the levels, the list and the material labels as they were.
        /// </summary>
        NONE = 1,
        FAILURE = 2,
        SUCCESS = 4
    }

    //建筑列表
    private UIGrid mGuildAchitectureUIGrid = null;

    //选中框
    private UISprite m_selectFrame = null;

    //右侧建筑类型对应的View
    private Transform HallParent = null;
    private Transform MineHoleParent = null;
    private Transform TradePlaceParent = null;
    private Transform FourSpavilionParent = null;
    private Transform LibrarySpavilionParent = null;
    private Transform DevilDemonPoolParent = null;

    // 中间部分，界面标题和图片
    private UILabel mTitle = null;
    private UILabel mLvLabel = null;
    private UITexture mGuildAchitectureSprite = null;

    // 中间部分，输入个数、加减号
    private UILabel mlblInputNum = null;
    private UIButton mbtnPlus = null;
    private UIButton mbtnMinus = null;
    private UIButton mbtnPlus2 = null;
    private UIButton mbtnMinus2 = null;
    private UIButton mSureBtn = null;

    //帮会个人账户建设物资显示
    private UILabel mMyBuildMaterial = null;

    // 帮会建设物资显示
    private UILabel mGuildBuildMaterial = null;

    // 建设进度条
    private UISlider m_Progress = null;

    // 捐献物品个人或帮会
    private int GuildPosition = (int)GuildMemberPosition.NONE;

    // 个人Toggle
    private UIToggle mMyMaterial = null;

    // 帮会Toggle
    private UIToggle mGuildMaterial = null;

    // 角色名字
    private String Name = string.Empty;

    // 打开界面时传入的建筑索引
    private int index = -1;

    // 当前选中的建筑索引
    private int mSelectedUIGridItem = -1;

    // 当前帮会建筑数据
    private List<StationContainer.GuildAchitecture> tmpGuildAchitecture = new List<StationContainer.GuildAchitecture>();

    // 当前议事厅LV
    private int curHallLv = -1;
    // 临时议事厅LV
    private int tmpHallLv = -1;

    // 返回个人物资数量
    private int personMaterialNum = -1;
    // 返回个人资源产量
    private int personMaterialAdd = -1;
    // 返回帮会物资数量
    private int guildMaterialNum = -1;
    // 返回帮会资源产量
    private int guildMaterialAdd = -1;
    // 建筑最新等级
    private int newestAchitectrueLevel = -1;
    // 当前矿坑LV
    private int curMineHoleLv = -1;
    // 临时矿坑LV
    private int tmpMineHoleLv = -1;
    // 界面显示的昨日个人总获得量
    private UILabel _yestodayLbl = null;
    // 界面显示的可领取量
    private UILabel _canGetLbl = null;
    // 界面显示的可领取量描述
    private UILabel _getAwardLbl = null;
    // 界面显示的当前等级产量
    private UILabel curLv = null;
    // 界面显示的下等级产量
    private UILabel nextLv = null;
    // 右侧矿坑领取按钮
    private UISprite getBtn = null;
    // 领取后头顶飘字物资产出
    private long getMaterial = -1;

    //昨日收益列表
    private List<PackItemInfo> _yestodayRevenueList = new List<PackItemInfo>();
    // 可领取收益列表
    private List<PackItemInfo> _getAwardList = new List<PackItemInfo>();
    // v1.昨日收益列表
    private UIGrid _yestodayRevenueUIGrid = null;
    // v2.可领取收益列表
    private UIGrid _getAwardUIGrid = null;

    // 商贸厅Toggle
    private SingleSelectionButton m_singleSelectionButton = null;

    // 当前商贸厅LV
    private int curTradePlaceLv = -1;
    // 剩余冷却时间
    private int remainCoolTime = -1;
    // 临时商贸厅LV
    private int tmpTradePlace = -1;
    // 需求方
    private string demandName = string.Empty;
    // 商贸厅发布求购
    private UIGrid mTradePlaceSendUIGrid = null;
    // 商贸厅响应求购
    private UIGrid mTradePlaceRequestUIGrid = null;
    // 求购列表右侧
    private List<object> mTradePlaceList = new List<object>();
    // 雇佣列表右侧
    private List<GuildTradeCfgManager.TradePlaceData> mTradePlaceRequestList = new List<GuildTradeCfgManager.TradePlaceData>();
    // 商贸厅右侧发布请求Lb显示
    private GameObject send = null;
    // 商贸厅右侧响应请求Label显示
    private GameObject request = null;
    // 求购截止提示
    private UILabel countDown = null;
    // 时间显示
    private UILabel refTimesLabel = null;
    // request右侧请求按钮
    private UILabel requestLabel = null;

    // 藏书阁数据
    private List<LibrarySpavilionData> mLibrarySpavilionList = new List<LibrarySpavilionData>();
    // 藏书阁
    private UIGrid mLibrarySpavilionUIGrid = null;

    // 当前帮会捐献值
    private int curQueryGuildDonate = -1;
    // 学习后帮会捐献值
    private int curLearnGuildDonate = -1;
    // 帮会捐献值
    private UILabel guildDonateValue = null;

    // 临时藏书阁等级
    private int tmpLibrarySpavilionlv = -1;
    // 当前藏书阁等级
    private int curLibrarySpavilionLv = -1;

    // 四方台
    private UIPanel panel = null;
    // 当前四方台等级
    private int curFourSpavilionLv = -1;
    // 临时四方台等级
    private int tmpFourSpavilionLv = -1;
    // DiscLabel
    private UILabel DiscLabel = null;
    // 列表
    private List<UILabel> tmpLabelList = new List<UILabel>();
    /// <summary>
    /// Text keys indexed by the role's guild position in QueryIsCanGetMaterial. The guard there
    /// only lets positions 0, 1 and 2 through, which keeps the index inside these three entries.
    /// </summary>
    private static readonly string[] positionNames = { "UIGuildBuild067", "UIGuildBuild068", "UIGuildBuild069" };

    // 妖魔池
    // 当前妖魔池
    private int curDevilDemonPoolLv = -1;
    // 临时妖魔池
    private int tmpDevilDemonPoollv = -1;
    // 可领取的奖和被杀者最高级别的标示
    private int isCanGetAward = -1;
    // 当前妖魔池的等级
    private int bossLv = -1;
    // 当前等级首杀奖
    private string firstRankAward = string.Empty;
    // 当前等级最高级别的奖
    private List<PackItemInfo> firstRankDataList = new List<PackItemInfo>();
    // 首杀奖和当前等级的奖励
    private List<PackItemInfo> devilAwardList = new List<PackItemInfo>();
    // 首次击杀奖励
    private UIGrid killAwardUIGrid = null;
    // 妖魔池中的奖励
    private UIGrid devilDemonUIGrid = null;
    // 领取奖励按钮
    private UIButton getAwardBtn = null;
    // 消耗资源量
    private UILabel consumeLbl = null;
    // 召唤按钮
    private UIButton callBtn = null;

    // CD状态下
    private long callBossTime = -1;
    // 倒计时Lbl
    private UILabel countDownLbl = null;
    // 妖魔名称
    private UILabel bossName = null;
    // 模型背景
    private UITexture m_bossBg = null;
    // 剩余次数
    private int remainTimes = -1;
    // 捐献数量
    private long useCount = -1;
    // 存储等级数据
    private Guild_building_devil_configDataVo devilDemonInfo = null;
    // 剩余次数Lbl
    private UILabel remainTimesLbl = null;
    // 用于读取等级对应的首杀奖励
    private Guild_build_commonDataVo[] commonDataArr = null;
    // 当前妖魔池等级
    private UILabel curTimes = null;

    // 妖魔模型
    private GameObject model = null;

    //uguildbuildmanager类
    private GuildTradeCfgManager guildTradeCfgManager = new GuildTradeCfgManager();
    /// <summary>
    /// These managers are filled in OnConfigLoaded from the assets requested in OnCreate, so their
    /// lookups (mine output per level, library tech entries, trade hiring rows) depend on those
    /// loads having finished.
    /// </summary>
    private GuildMineCfgManager guildMineCfgManager = new GuildMineCfgManager();
    private GuildLibCfgManager guildLibCfgManager = new GuildLibCfgManager();

    /// <summary>
    ///  must fill it, the base class function.
    /// </summary>
    public override void OnStart()
    {
        // 议事厅父节点
        this.HallParent = this.GetChild("Containers/RightPart/HallParent").transform;
        // 矿坑父节点
        this.MineHoleParent = this.GetChild("Containers/RightPart/MineHoleParent").transform;
        // 商行父节点
        this.TradePlaceParent = this.GetChild("Containers/RightPart/TradePlaceParent").transform;
        // 四方台父节点
        this.FourSpavilionParent = this.GetChild("Containers/RightPart/FourSpavilionParent").transform;
        // 藏书阁父节点
        this.LibrarySpavilionParent = this.GetChild("Containers/RightPart/LibrarySpavilionParent").transform;
        // 妖魔池父节点
        this.DevilDemonPoolParent = this.GetChild("Containers/RightPart/DevilDemonParent").transform;

        // OnClick compares the sender with each of these buttons. The arrows are also shown or
        // hidden directly by the level-browsing code.
        this.mCloseBtn = this.GetChild<UIButton>("UIFrame/CloseBtn");
        this.mLeftBtn = this.GetChild<UIButton>("UIFrame/LeftBtn");
        this.mRightBtn = this.GetChild<UIButton>("UIFrame/RightBtn");

        // 个人建设或帮会建设输入提交
        this.mlblInputNum = this.GetChild<UILabel>("Containers/MidPart/Input/Number");
        this.mSureBtn = this.GetChild<UIButton>("Containers/MidPart/Input/sure");
        this.mbtnPlus = this.GetChild<UIButton>("Containers/MidPart/Input/Plus");
        this.mbtnMinus = this.GetChild<UIButton>("Containers/MidPart/Input/Minus");
        this.mbtnPlus2 = this.GetChild<UIButton>("Containers/MidPart/Input/Plus2");
        this.mbtnMinus2 = this.GetChild<UIButton>("Containers/MidPart/Input/Minus2");

        // 共建进度条
        this.m_Progress = this.GetChild<UISlider>("Containers/MidPart/Progress");

        // 标题名字
        this.mTitle = this.GetChild<UILabel>("Containers/MidPart/LabelName");
        // 标题图片
        this.mGuildAchitectureSprite = this.GetChild<UITexture>("Containers/MidPart/Sprite");
        // 标题等级
        this.mLvLabel = this.GetChild<UILabel>("Containers/MidPart/LabelLv");

        // 个人建设物资数量
        this.mMyBuildMaterial = this.GetChild<UILabel>("Containers/MidPart/Input/MySelfParent/LabelMyNumb");
        // 帮会建设物资数量
        this.mGuildBuildMaterial = this.GetChild<UILabel>("Containers/MidPart/Input/GuildParent/LabelGuildNumb");

        // 建筑列表
        this.mGuildAchitectureUIGrid = this.GetChild<UIGrid>("ScrollView/Grid");
        // Each custom grid gets an item renderer through BindCustomCallBack before StartCustom.
        // Later ClearCustomGrid / AddCustomData / UpdateCustomView calls render every entry
        // through that renderer; here that is OnUpdateUIGridItem for the building list.
        if (this.mGuildAchitectureUIGrid != null)
        {
            this.mGuildAchitectureUIGrid.enabled = true;
            this.mGuildAchitectureUIGrid.BindCustomCallBack(this.OnUpdateUIGridItem);
            this.mGuildAchitectureUIGrid.SelectItem = OnSelectGridItem;
            this.mGuildAchitectureUIGrid.StartCustom();
        }
        //帮会商行单选按钮
        this.m_singleSelectionButton = this.GetChild<SingleSelectionButton>("Containers/RightPart/TradePlaceParent/tab");
        // The tab control starts on tab 0. OnSelectEvent shows the Request list for tab 0 and the
        // Send list for any other tab. The touch handler is attached only after Active(0).
        if (m_singleSelectionButton != null)
        {
            m_singleSelectionButton.Init(true);
            m_singleSelectionButton.Active(0);
            this.m_singleSelectionButton.touchEvent = new TouchEvent(OnSelectEvent);
        }
        this.send = this.GetChild("Containers/RightPart/TradePlaceParent/Send");
        this.request = this.GetChild("Containers/RightPart/TradePlaceParent/Request");
        this.countDown = this.GetChild<UILabel>("Containers/RightPart/TradePlaceParent/CountDown");
        // The deadline label starts hidden; no path in the panel ever shows it.
        if (this.countDown != null)
            this.countDown.gameObject.SetActive(false);

        this.requestLabel = this.GetChild<UILabel>("Containers/RightPart/TradePlaceParent/tab/tab1/Label");
        this.refTimesLabel = this.GetChild<UILabel>("Containers/RightPart/TradePlaceParent/time/Label");
        this.mTradePlaceSendUIGrid = this.GetChild<UIGrid>("Containers/RightPart/TradePlaceParent/Send/ScrollView/Grid");
        // The Send grid lists the open purchase requests returned by the trade query. Its entries
        // are GuildBuildPanel.TradePlaceData and are rendered by OnUpdateTradePlaceSend.
        if (mTradePlaceSendUIGrid != null)
        {
            this.mTradePlaceSendUIGrid.enabled = true;
            this.mTradePlaceSendUIGrid.BindCustomCallBack(this.OnUpdateTradePlaceSend);
            this.mTradePlaceSendUIGrid.SelectItem = OnSelectTradePlaceSend;
            this.mTradePlaceSendUIGrid.StartCustom();
        }

        // The Request grid lists the hiring rows from the trade config. Clicks on the item1..item3
        // children of a row go to OnSelectSubUIGridItem through fnonClickSubItem.
        this.mTradePlaceRequestUIGrid = this.GetChild<UIGrid>("Containers/RightPart/TradePlaceParent/Request/ScrollView/Grid");
        if (this.mTradePlaceRequestUIGrid != null)
        {
            this.mTradePlaceRequestUIGrid.enabled = true;
            this.mTradePlaceRequestUIGrid.BindCustomCallBack(this.OnUpdateTradePlaceRequest);
            this.mTradePlaceRequestUIGrid.fnonClickSubItem = this.OnSelectSubUIGridItem;
            this.mTradePlaceRequestUIGrid.SelectItem = OnSelectTradePlaceRequest;
            this.mTradePlaceRequestUIGrid.StartCustom();
        }
        // The select frame is one shared sprite. It is re-parented under whichever building row is
        // selected, in OnSelectGridItem and in OnShow.
        this.m_selectFrame = this.GetChild<UISprite>("ScrollView/Grid/SelectFrame");

        //帮会藏书阁
        this.mLibrarySpavilionUIGrid = this.GetChild<UIGrid>("Containers/RightPart/LibrarySpavilionParent/LibrarySpavilion/ScrollView/Grid");
        // The library grid shows one row per tech entry. Rows come from the tech query and reset
        // replies.
        if (this.mLibrarySpavilionUIGrid != null)
        {
            this.mLibrarySpavilionUIGrid.enabled = true;
            this.mLibrarySpavilionUIGrid.BindCustomCallBack(this.OnUpdateLibrarySpavilioin);
            this.mLibrarySpavilionUIGrid.SelectItem = OnSelectLibrarySpavilion;
            this.mLibrarySpavilionUIGrid.StartCustom();
        }

        // UpgradeSkill parses this label's text to get the guild donation value, so the label
        // doubles as the stored donation amount.
        this.guildDonateValue = this.GetChild<UILabel>("Containers/RightPart/LibrarySpavilionParent/LibrarySpavilion/Bottom/GuildDonateValue");
        this.panel = this.GetChild<UIPanel>("Containers/RightPart/FourSpavilionParent/Panel");
        // DiscLabel is only a template. OnShowFourSpavilionRightPart clones it once per level
        // under panel.
        this.DiscLabel = this.GetChild<UILabel>("Containers/RightPart/FourSpavilionParent/Panel/DiscLabel");

        //矿坑
        this.curLv = this.GetChild<UILabel>("Containers/RightPart/MineHoleParent/currentLv");
        this.nextLv = this.GetChild<UILabel>("Containers/RightPart/MineHoleParent/nextLv");
        this.getBtn = this.GetChild<UISprite>("Containers/RightPart/MineHoleParent/sure");
        this._yestodayLbl = this.GetChild<UILabel>("Containers/RightPart/MineHoleParent/yestodayLabel");
        this._canGetLbl = this.GetChild<UILabel>("Containers/RightPart/MineHoleParent/CanGetNum");
        this._getAwardLbl = this.GetChild<UILabel>("Containers/RightPart/MineHoleParent/CanGetNumDesc");

        //昨日收益列表
        this._yestodayRevenueUIGrid = this.GetChild<UIGrid>("Containers/RightPart/MineHoleParent/YestodayRevenue/ScorllView/grid");
        if (this._yestodayRevenueUIGrid != null)
        {
            this._yestodayRevenueUIGrid.enabled = true;
            this._yestodayRevenueUIGrid.BindCustomCallBack(this.OnUpdateYestodayRevenueUIGrid);
            this._yestodayRevenueUIGrid.StartCustom();
        }
        // The claimable-rewards grid. It is filled by GetAwardNumUIGridData from the query reply
        // and by GetServerMsgRefreshMineHole after a claim.
        this._getAwardUIGrid = this.GetChild<UIGrid>("Containers/RightPart/MineHoleParent/GetAward/ScorllView/grid");
        if (this._getAwardUIGrid != null)
        {
            this._getAwardUIGrid.enabled = true;
            this._getAwardUIGrid.BindCustomCallBack(this.OnUpdateGetAwardNumUIGrid);
            this._getAwardUIGrid.StartCustom();
        }

        //妖魔池
        this.m_bossBg = this.GetChild<UITexture>("Containers/MidPart/bossBg");
        // The demon-pool grids show the first-kill rewards and the pool rewards for the level
        // being viewed.
        this.killAwardUIGrid = this.GetChild<UIGrid>("Containers/RightPart/DevilDemonParent/KillAwardScrollView/Grid");
        if (this.killAwardUIGrid != null)
        {
            this.killAwardUIGrid.enabled = true;
            this.killAwardUIGrid.BindCustomCallBack(this.OnUpdateKillAwardUIGrid);
            this.killAwardUIGrid.StartCustom();
        }
        this.devilDemonUIGrid = this.GetChild<UIGrid>("Containers/RightPart/DevilDemonParent/DevilDemonAwardScrollView/Grid");
        if (this.devilDemonUIGrid != null)
        {
            this.devilDemonUIGrid.enabled = true;
            this.devilDemonUIGrid.BindCustomCallBack(this.OnUpdateDevilDemonUIGrid);
            this.devilDemonUIGrid.StartCustom();
        }

        // The pool's claim and summon buttons are enabled and disabled by greying their Label
        // child and switching their BoxCollider.
        this.getAwardBtn = this.GetChild<UIButton>("Containers/RightPart/DevilDemonParent/GetAwardBtn");
        this.consumeLbl = this.GetChild<UILabel>("Containers/RightPart/DevilDemonParent/consumLbl");

        this.callBtn = this.GetChild<UIButton>("Containers/RightPart/DevilDemonParent/CallBtn");
        this.countDownLbl = this.GetChild<UILabel>("Containers/RightPart/DevilDemonParent/CountDown");
        this.bossName = this.GetChild<UILabel>("Containers/RightPart/DevilDemonParent/InfoParent/name");
        this.remainTimesLbl = this.GetChild<UILabel>("Containers/RightPart/DevilDemonParent/InfoParent/Times");
        this.curTimes = this.GetChild<UILabel>("Containers/RightPart/DevilDemonParent/InfoParent/times");

        // The personal toggle starts on and the guild toggle off. Donations therefore draw on
        // personal material until the guild toggle is turned on; the change is handled by the
        // delegates added in SetToggleState.
        this.mMyMaterial = this.GetChild<UIToggle>("Containers/MidPart/Input/MySelfParent/MyToggle");
        if (mMyMaterial != null)
        {
            mMyMaterial.value = true;
            GuildPosition = (int)GuildMemberPosition.PERSON;
        }

        this.mGuildMaterial = this.GetChild<UIToggle>("Containers/MidPart/Input/GuildParent/GuildToggle");
        if (mGuildMaterial != null)
        {
            mGuildMaterial.value = false;
        }
    }

    /// <summary>
    /// 获取昨日收益列表
    /// </summary>
    /// <param name="data"></param>
    private void GetYestodayRevenueData(string data)
    {
        // Parses an "id:count,id:count" string into the yesterday list. An empty string returns
        // before Clear, so the old list stays; in that case QueryIsCanGetMaterial clears the grid
        // itself.
        if (string.IsNullOrEmpty(data)) return;
        this._yestodayRevenueList.Clear();
        // Splitting on both separators flattens the pairs. "1001:2,1002:0,1003:5" becomes six
        // tokens, giving len / 2 = 3 pairs. The 1002 pair is skipped because its count is 0, and a
        // trailing odd token is dropped by the integer division.
        string[] strs = data.Split(new char[] { ':', ',' });
        if (strs.Length > 0)
        {
            //得到两两组合例如1 2, 3 4,然后分别用对应的id和数量构造一个PackItemInfo放入物品列表
            int len = strs.Length;
            for (int i = 0; i < len / 2; i++)
            {
                PackItemInfo itemInfo = new PackItemInfo();
                string itemId = strs[i * 2];
                int itemNum = UtilTools.IntParse(strs[i * 2 + 1]);
                if (itemNum == 0) continue;
                // ShowTip builds the display item. An entry is kept only if the item resolves to
                // an icon path, so ids that have no item data are left out of the grid.
                itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    this._yestodayRevenueList.Add(itemInfo);
                }
            }
        }
        // The grid is rebuilt only when at least one entry survived. If every pair was skipped,
        // the grid is not touched.
        if (this._yestodayRevenueList != null && this._yestodayRevenueList.Count > 0)
        {
            this.AddYestodayRevenueUIGridData();
        }
    }


    /// <summary>
    /// 获取可领取量
    /// </summary>
    /// <param name="data"></param>
    private void GetAwardNumUIGridData(string data)
    {
        // Same parsing as GetYestodayRevenueData, applied to the claimable-amount string from the
        // mine query. Pairs with count 0, and items without an icon path, are left out.
        if (string.IsNullOrEmpty(data)) return;
        this._getAwardList.Clear();
        string[] strs = data.Split(new char[] { ':', ',' });
        if (strs.Length > 0)
        {
            //得到两两组合例如1 2, 3 4,然后分别用对应的id和数量构造一个PackItemInfo放入物品列表
            int len = strs.Length;
            for (int i = 0; i < len / 2; i++)
            {
                PackItemInfo itemInfo = new PackItemInfo();
                string itemId = strs[i * 2];
                int itemNum = UtilTools.IntParse(strs[i * 2 + 1]);
                if (itemNum == 0) continue;
                itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    this._getAwardList.Add(itemInfo);
                }
            }
        }
        if (this._getAwardList != null && this._getAwardList.Count > 0)
        {
            this.AddAwardNumUIGridData();
        }
    }

    /// <summary>
    /// 昨日收益列表增加数据
    /// </summary>
    private void AddYestodayRevenueUIGridData()
    {
        // Rebuilds the whole grid from the list: clear, add every entry in order, then redraw
        // once.
        if (this._yestodayRevenueUIGrid != null)
        {
            this._yestodayRevenueUIGrid.ClearCustomGrid();
            for (int i = 0; i < this._yestodayRevenueList.Count; i++)
            {
                this._yestodayRevenueUIGrid.AddCustomData(this._yestodayRevenueList[i]);
            }
            this._yestodayRevenueUIGrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// 矿坑可领取列表增加数据
    /// </summary>
    private void AddAwardNumUIGridData()
    {
        // Rebuilds the claimable grid from _getAwardList. Both the query reply and the claim reply
        // end here.
        if (this._getAwardUIGrid != null)
        {
            this._getAwardUIGrid.ClearCustomGrid();
            for (int i = 0; i < this._getAwardList.Count; i++)
            {
                this._getAwardUIGrid.AddCustomData(this._getAwardList[i]);
            }
            this._getAwardUIGrid.UpdateCustomView();
        }
    }

    /// <summary>
    /// 昨日收益列表回调
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateYestodayRevenueUIGrid(UIGridItem item)
    {
        // Renders one reward cell. The icon comes from the item id. The quality frame is "quality"
        // followed by the item's colour level, so colour level 3 gives "quality3". The stack count
        // is shown only above 1.
        if (item == null || item.mScripts == null || item.oData == null) return;
        UITexture texture = IView.GetChild<UITexture>("icon", item.gameObject);
        UISprite sprite = IView.GetChild<UISprite>("Quality", item.gameObject);
        UILabel lbl = IView.GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            if (texture != null)
            {
                string iconPath = UtilsProp.GetItemIconPath(packItemInfo.itemId);
                if (iconPath != null)
                {
                    UtilTools.SetMainTexture(texture, iconPath);
                }
            }
            if (sprite != null)
            {
                ItemInfo itemInfo = UtilsProp.GetItemInfo(packItemInfo.itemId);
                if (itemInfo != null)
                {
                    sprite.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                }
            }
            if (lbl != null)
            {
                int stackCount = packItemInfo.stackNumber;
                if (stackCount > 1)
                {
                    lbl.gameObject.SetActive(true);
                    lbl.text = stackCount.ToString();
                }
                else
                {
                    lbl.gameObject.SetActive(false);
                }
            }
        }
        // The click handler is assigned with =, not +=, so redrawing the same cell replaces the
        // handler instead of stacking another one.
        UIEventListener.Get(item.gameObject).onClick = OnShowYestodayRevenueInfo;
    }

    /// <summary>
    /// 显示物品信息
    /// </summary>
    /// <param name="go"></param>
    private void OnShowYestodayRevenueInfo(GameObject go)
    {
        // The click can land on a child of the cell. FindInParents walks up to the UIGridItem that
        // holds the PackItemInfo for the tooltip.
        UIGridItem parent = NGUITools.FindInParents<UIGridItem>(go);
        if (parent == null) return;
        PackItemInfo packItemInfo = parent.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
    }

    /// <summary>
    /// 更新可领取数量
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateGetAwardNumUIGrid(UIGridItem item)
    {
        // Same cell layout as the yesterday grid, but clicks open the tooltip through
        // OnShowCanGetAwardInfo.
        if (item == null || item.mScripts == null || item.oData == null) return;
        UITexture texture = IView.GetChild<UITexture>("icon", item.gameObject);
        UISprite sprite = IView.GetChild<UISprite>("Quality", item.gameObject);
        UILabel lbl = IView.GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            if (texture != null)
            {
                string iconPath = UtilsProp.GetItemIconPath(packItemInfo.itemId);
                if (iconPath != null)
                {
                    UtilTools.SetMainTexture(texture, iconPath);
                }
            }
            if (sprite != null)
            {
                ItemInfo itemInfo = UtilsProp.GetItemInfo(packItemInfo.itemId);
                if (itemInfo != null)
                {
                    sprite.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                }
            }
            if (lbl != null)
            {
                int stackCount = packItemInfo.stackNumber;
                if (stackCount > 1)
                {
                    lbl.gameObject.SetActive(true);
                    lbl.text = stackCount.ToString();
                }
                else
                {
                    lbl.gameObject.SetActive(false);
                }
            }
        }
        UIEventListener.Get(item.gameObject).onClick = OnShowCanGetAwardInfo;
    }

    /// <summary>
    /// 展示可领取物品信息
    /// </summary>
    /// <param name="go"></param>
    private void OnShowCanGetAwardInfo(GameObject go)
    {
        UIGridItem parent = NGUITools.FindInParents<UIGridItem>(go);
        if (parent == null) return;
        PackItemInfo packItemInfo = parent.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
    }

    /// <summary>
    /// 设置召唤按钮为不可用
    /// </summary>
    private void SetCallBtnStateDisable()
    {
        // Greys the summon button's label and turns off its collider, but only when the Label
        // child has a UILabel. The same three conditions (activity flag, cooldown running, no
        // summons left) call this after each pool refresh.
        if (this.callBtn != null)
        {
            UILabel lbl = this.callBtn.transform.FindChild("Label").GetComponent<UILabel>();
            if (lbl != null)
            {
                lbl.color = Color.gray;
                this.callBtn.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// 更新当前击杀奖
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateKillAwardUIGrid(UIGridItem item)
    {
        // First-kill reward cell: icon and quality frame only; this grid shows no stack count.
        if (item == null || item.mScripts == null || item.oData == null) return;
        UITexture texture = IView.GetChild<UITexture>("icon", item.gameObject);
        UISprite sprite = IView.GetChild<UISprite>("Quality", item.gameObject);
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (texture != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(packItemInfo.itemId);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(texture, iconPath);
            }
        }
        if (sprite != null)
        {
            ItemInfo itemInfo = UtilsProp.GetItemInfo(packItemInfo.itemId);
            if (itemInfo != null)
            {
                sprite.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
            }
        }
        UIEventListener.Get(item.gameObject).onClick = OnShowKillAwardInfo;
    }

    /// <summary>
    /// 显示首杀奖品信息
    /// </summary>
    /// <param name="go"></param>
    private void OnShowKillAwardInfo(GameObject go)
    {
        UIGridItem parent = NGUITools.FindInParents<UIGridItem>(go);
        if (parent == null) return;
        PackItemInfo packItemInfo = parent.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
    }

    /// <summary>
    /// 回调方法，做其他处理用
    /// </summary>
    /// <param name="iSelectIndex"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectDevilDemon(int iSelectIndex, bool active, bool select)
    {
    }

    /// <summary>
    /// 更新妖魔池中的奖励
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateDevilDemonUIGrid(UIGridItem item)
    {
        // Pool reward cell. It has the same layout as the mine cells and also sets the label's
        // mIntConvert flag when a stack count above 1 is shown.
        if (item == null || item.mScripts == null || item.oData == null) return;
        UITexture texture = IView.GetChild<UITexture>("icon", item.gameObject);
        UISprite sprite = IView.GetChild<UISprite>("Quality", item.gameObject);
        UILabel lbl = IView.GetChild<UILabel>("stackNumber", item.gameObject);
        PackItemInfo packItemInfo = item.oData as PackItemInfo;
        if (texture != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(packItemInfo.itemId);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(texture, iconPath);
            }
        }
        if (sprite != null)
        {
            ItemInfo itemInfo = UtilsProp.GetItemInfo(packItemInfo.itemId);
            if (itemInfo != null)
            {
                sprite.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
            }
        }
        if (lbl != null)
        {
            int stackCount = packItemInfo.stackNumber;
            if (stackCount > 1)
            {
                lbl.gameObject.SetActive(true);
                lbl.text = stackCount.ToString();
                lbl.mIntConvert = true;
            }
            else
            {
                lbl.gameObject.SetActive(false);
            }
        }
        UIEventListener.Get(item.gameObject).onClick = OnShowDevilAwardInfo;
    }

    /// <summary>
    /// 显示物品详细信息
    /// </summary>
    /// <param name="go"></param>
    private void OnShowDevilAwardInfo(GameObject go)
    {
        UIGridItem parent = NGUITools.FindInParents<UIGridItem>(go);
        if (parent == null) return;
        PackItemInfo packItemInfo = parent.oData as PackItemInfo;
        if (packItemInfo != null)
        {
            Instance.Get<ShowTip>().ShowItemTip(packItemInfo);
        }
    }

    /// <summary>
    /// 单选按钮控制界面内容，商行以及藏书阁
    /// </summary>
    /// <param name="index"></param>
    /// <param name="go"></param>
    private void OnSelectEvent(int index, GameObject go)
    {
        // Tab 0 shows the Request (hiring) list and hides Send. Any other tab shows Send and,
        // while the trade place is selected, asks the server for the current purchase list. The
        // reply comes back as OPERATE_BUILDING_TRADE_QUERY and is handled by
        // GetServerMsgRefreshTradePlace.
        if (index < 0) return;
        switch (index)
        {
            case 0:
                if (this.send != null)
                    this.send.gameObject.SetActive(false);
                if (this.request != null)
                    this.request.gameObject.SetActive(true);
                break;
            default:
                if (this.send != null)
                    this.send.gameObject.SetActive(true);
                if (this.request != null)
                    this.request.gameObject.SetActive(false);
                if (mSelectedUIGridItem == (int)GuildAchitectureType.TRADEPLACE)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_QUERY);
                }
                break;
        }
    }

    /// <summary>
    /// 更新建筑列表
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateUIGridItem(UIGridItem item)
    {
        // Renders one building row. The row's index and level select the config entry.
        // mScripts[0..2] are the icon, the name (a text key) and the level text, so level 3 shows
        // "Lv3". If no config entry exists, the row is left unchanged.
        if (item == null || item.mScripts == null || item.oData == null) return;
        StationContainer.GuildAchitecture json = item.oData as StationContainer.GuildAchitecture;
        if (json == null)
        {
            return;
        }
        GuildCfgManager.GuildBuildConfigInfo guildAchitectrueData = GuildCfgManager.GetGuildBuildConfigDataByIndex(json.index, json.lv);
        if (guildAchitectrueData != null)
        {
            UITexture texture = item.mScripts[0] as UITexture;
            if (texture != null)
            {
                UtilTools.SetMainTexture(texture, guildAchitectrueData.IconName);
            }
            UILabel label = item.mScripts[1] as UILabel;
            if (label != null)
            {
                label.text = TextManager.GetUIString(guildAchitectrueData.GuildAchitectureName);
            }
            UILabel lbl = item.mScripts[2] as UILabel;
            if (lbl != null)
            {
                lbl.text = UtilTools.StringBuilder("Lv", guildAchitectrueData.Level.ToString());
            }
        }
    }

    /// <summary>
    /// 左侧滚动条选中
    /// </summary>
    /// <param name="iSelectIndex"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        // Acts only on the event where the row becomes both active and selected, so the deselect
        // callbacks of the other rows are ignored.
        if (active == true && select == true)
        {
            //设置选中框父物体
            if (mGuildAchitectureUIGrid != null)
            {
                Transform selectedItem = mGuildAchitectureUIGrid.GetSelectedItem();
                if (selectedItem != null)
                {
                    this.m_selectFrame.transform.parent = selectedItem.transform;
                    this.m_selectFrame.transform.localPosition = Vector3.zero;
                    this.m_selectFrame.gameObject.SetActive(true);

                }

                // The selected row's data gives the zero-based building index. For the demon pool,
                // the info query is sent first. Its reply in GetDevilDemonInfo calls
                // OnShowRightPartParent again once bossLv and the cooldown are known.
                StationContainer.GuildAchitecture json = mGuildAchitectureUIGrid.GetSelected() as StationContainer.GuildAchitecture;
                if (json != null)
                {
                    mSelectedUIGridItem = json.index;
                    if (mSelectedUIGridItem + 1 == (int)BUILDING_TYPE.GUILD_BUILDING_DEMON_POOL)
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_DP_QUERY_INFO);
                    }
                    OnShowCurrentGuildArchitectureInfo(json.index, json.lv, json.exp);
                    OnShowRightPartParent(mSelectedUIGridItem);
                }
            }
        }
    }

    /// <summary>
    /// 藏书阁列表回调方法
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateLibrarySpavilioin(UIGridItem item)
    {
        // Renders one library tech row. mScripts holds 0 icon, 1 name, 2 level, 3 description, 4
        // donation cost, 5 upgrade button, 6 unlock-requirement label and 7 learned-state label.
        if (item == null || item.mScripts == null || item.oData == null) return;
        LibrarySpavilionData json = item.oData as LibrarySpavilionData;
        if (json == null)
        {
            return;
        }
        GuildLibCfgManager.LibrarySpavilionConfigInfo librarySpavilionData = guildLibCfgManager.GetLibrarySpavilionConfigInfoByID(json.ID, json.lv);
        if (librarySpavilionData != null)
        {
            UITexture texture = item.mScripts[0] as UITexture;
            if (texture != null)
            {
                UtilTools.SetMainTexture(texture, librarySpavilionData.IconName);
            }
            UILabel nameLabel = item.mScripts[1] as UILabel;
            UILabel lvLabel = item.mScripts[2] as UILabel;
            UILabel discLabel = item.mScripts[3] as UILabel;
            UILabel donateLabel = item.mScripts[4] as UILabel;
            UISprite upgradeBtn = item.mScripts[5] as UISprite;

            UILabel unLockLabel = item.mScripts[7] as UILabel;
            UILabel levelLabel = item.mScripts[6] as UILabel;

            //Level 为0的表格是未学习状态
            if (lvLabel != null && unLockLabel != null)
            {
                // A config level of 0 means the tech is not learned yet. The row is greyed and
                // shows the level it would reach, so level 0 shows "Lv1".
                if (librarySpavilionData.Level == 0)
                {
                    nameLabel.color = Color.gray;
                    lvLabel.color = Color.gray;
                    discLabel.color = Color.gray;
                    unLockLabel.text = TextManager.GetUIString("UIGuildBuild021");
                    int lv = librarySpavilionData.Level + 1;
                    lvLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
                }
                else
                {
                    nameLabel.color = Color.yellow;
                    lvLabel.color = Color.yellow;
                    lvLabel.text = UtilTools.StringBuilder("Lv", librarySpavilionData.Level.ToString());
                    discLabel.color = Color.yellow;
                    unLockLabel.text = TextManager.GetUIString("UIGuildBuild015");
                }
            }
            if (nameLabel != null)
            {
                nameLabel.text = TextManager.GetUIString(librarySpavilionData.Name);
            }
            if (discLabel != null)
            {
                discLabel.text = TextManager.GetUIString(librarySpavilionData.NextLevelDisc);
            }
            // Cost and button appear only once the library's own level reaches the tech's
            // unLockBuildingLevel. For example, with the library at level 2 and a tech needing 3,
            // the cost and button are hidden and a red requirement line shows 3 instead.
            if (curLibrarySpavilionLv >= librarySpavilionData.unLockBuildingLevel)
            {
                if (levelLabel != null)
                {
                    levelLabel.gameObject.SetActive(false);
                }

                if (donateLabel != null)
                {
                    donateLabel.gameObject.SetActive(true);
                    donateLabel.color = Color.white;
                    donateLabel.text = string.Format(TextManager.GetUIString("UIGuildBuild017"), librarySpavilionData.GuildDonate);
                    if (upgradeBtn != null)
                    {
                        upgradeBtn.gameObject.SetActive(true);
                        UIEventListener.Get(upgradeBtn.gameObject).onClick = this.UpgradeSkill;
                    }
                }
            }
            else
            {
                if (donateLabel != null)
                {
                    donateLabel.gameObject.SetActive(false);
                }
                if (upgradeBtn != null)
                {
                    upgradeBtn.gameObject.SetActive(false);
                }

                if (levelLabel != null)
                {
                    levelLabel.gameObject.SetActive(true);
                    levelLabel.text = string.Format(TextManager.GetUIString("UIGuildBuild018"), librarySpavilionData.unLockBuildingLevel);
                    levelLabel.color = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// 藏书阁提升技能
    /// </summary>
    /// <param name="go"></param>
    private void UpgradeSkill(GameObject go)
    {
        // Learns or raises a tech. The donation balance is parsed back from guildDonateValue's
        // text, and guildDonate stays -1 (so nothing is sent) when that label is missing.
        UIGridItem parent = NGUITools.FindInParents<UIGridItem>(go);
        if (parent == null) return;
        int guildDonate = -1;
        if (this.guildDonateValue != null)
        {
            guildDonate = UtilTools.IntParse(guildDonateValue.text.ToString());
        }
        if (guildDonate == -1) return;
        LibrarySpavilionData librarySpavilionData = parent.oData as LibrarySpavilionData;
        if (librarySpavilionData != null)
        {
            GuildLibCfgManager.LibrarySpavilionConfigInfo guiLdLibSpavilionInfo = guildLibCfgManager.GetLibrarySpavilionConfigInfoByID(librarySpavilionData.ID, librarySpavilionData.lv);
            if (guiLdLibSpavilionInfo != null)
            {
                // A balance below the config cost only shows a tip. For example, 80 against a cost
                // of 100 sends nothing.
                if (guildDonate < guiLdLibSpavilionInfo.GuildDonate)
                {
                    SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild056"), PromptType.Style.OK);
                    return;
                }
                if (mSelectedUIGridItem == (int)GuildAchitectureType.LIBRARYSPAVILION)
                {
                    // The request carries the tech ID. The reply (OPERATE_BUILDING_LEARN) is
                    // handled in GetServerMsgRefreshTechPoint, which updates that single row and
                    // the donation label.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_LEARN, librarySpavilionData.ID);
                }
            }
        }
    }

    /// <summary>
    /// 藏书阁回调
    /// </summary>
    /// <param name="iSelectIndex"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectLibrarySpavilion(int iSelectIndex, bool active, bool select)
    {

    }

    /// <summary>
    /// 回去界面的显示内容
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateTradePlaceSend(UIGridItem item)
    {
        // Renders one open purchase request. mScripts holds 0 quality, 1 icon, 2 item name, 3
        // requester, 4 progress bar, 5 button, 6 per-send info, 7 progress text and 8 button text.
        if (item == null || item.mScripts == null || item.oData == null) return;

        GuildBuildPanel.TradePlaceData json = item.oData as GuildBuildPanel.TradePlaceData;
        if (json == null)
        {
            return;
        }
        UISprite sprite = item.mScripts[0] as UISprite;
        if (sprite != null)
        {
            ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemID);
            if (itemInfo != null)
            {
                sprite.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
            }
        }

        UITexture texture = item.mScripts[1] as UITexture;
        if (texture != null)
        {
            string iconPath = UtilsProp.GetItemIconPath(json.itemID);
            if (iconPath != null)
            {
                UtilTools.SetMainTexture(texture, iconPath);
            }
        }

        UILabel nameLabel = item.mScripts[2] as UILabel;
        if (nameLabel != null)
        {
            nameLabel.text = TextManager.GetNameString(json.itemID);
        }

        UILabel demandLabel = item.mScripts[3] as UILabel;

        UISprite btn = item.mScripts[5] as UISprite;

        UILabel btnLabel = item.mScripts[8] as UILabel;
        if (demandLabel != null)
        {
            // The row's requester is compared with the role name captured in OnNameChanged. The
            // player's own request gets one button text and other players' requests get another.
            // Both use OnClickCancelOrSend, which repeats the same name check to decide between
            // cancelling and sending.
            if (json.demandName == this.Name)
            {
                if (btn != null && btnLabel != null)
                {
                    btnLabel.text = TextManager.GetUIString("UI10074");
                    UIEventListener.Get(btn.gameObject).onClick = OnClickCancelOrSend;
                    demandLabel.text = this.Name;
                }
            }
            else
            {
                if (btn != null && btnLabel != null)
                {
                    btnLabel.text = TextManager.GetUIString("UIGuildBuild012");
                    UIEventListener.Get(btn.gameObject).onClick = OnClickCancelOrSend;
                    demandLabel.text = json.demandName;
                }
            }
        }

        UISlider progress = item.mScripts[4] as UISlider;
        UILabel progressLabel = item.mScripts[7] as UILabel;
        // progressLabel is a Unity object, so its truth test is a null or destroyed check.
        if (progress != null && progressLabel)
        {
            progressLabel.text = UtilTools.StringBuilder(json.curNum, "/", json.maxNum);
            // A zero target would divide by zero, so the bar is set to 0. Otherwise, 30 of 120
            // gives 0.25.
            if (json.maxNum == 0)
            {
                progress.value = 0;
            }
            else
            {
                progress.value = json.curNum / (float)json.maxNum;
            }
        }

        UILabel otherInfoLabel = item.mScripts[6] as UILabel;
        if (otherInfoLabel != null)
        {
            // Other players' requests show "amount per send / count of that item in the bag", for
            // example "5/12". The player's own request hides this line.
            if (json.demandName == this.Name)
            {
                otherInfoLabel.gameObject.SetActive(false);


            }
            else
            {
                otherInfoLabel.gameObject.SetActive(true);
                otherInfoLabel.text = UtilTools.StringBuilder(json.sendNumPer, "/", PackageDataManager.Instance.GetItemCountByItemId(json.itemID));
            }
        }
    }
    
    /// <summary>
    /// 进商贸厅请求界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClickCancelOrSend(GameObject go)
    {
        // On the player's own request, a confirmation box opens with the server building number
        // (selected index + 1) as okParam for OnSureBtn. On another player's request, the item is
        // sent directly, with the requester's name converted to a wide string.
        UIGridItem parent = NGUITools.FindInParents<UIGridItem>(go);
        if (parent == null) return;
        GuildBuildPanel.TradePlaceData tradePlaceData = parent.oData as GuildBuildPanel.TradePlaceData;
        if (tradePlaceData != null)
        {
            if (tradePlaceData.demandName == this.Name)
            {
                if (this.mSelectedUIGridItem == (int)GuildAchitectureType.TRADEPLACE)
                {
                    int selectIndex = this.mSelectedUIGridItem + 1;
                    SystemPrompt.ShowMsgBox(TextManager.GetUIString(string.Empty), TextManager.GetString("UIGuildBuild073"), PromptType.Style.CANCEL, OnSureBtn, selectIndex);
                }
            }
            else
            {
                if (this.mSelectedUIGridItem == (int)GuildAchitectureType.TRADEPLACE)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_SEND, WideString.ToWideString(tradePlaceData.demandName), tradePlaceData.itemID);
                }
            }
        }
    }

    /// <summary>
    /// 取消警告提示回调方法
    /// </summary>
    /// <param name="data"></param>
    private void OnSureBtn(PromptType data)
    {
        // okParam holds the boxed building number set in OnClickCancelOrSend. The cancel is
        // followed by a query so the Send list is rebuilt from the server's new state.
        if (data != null && data.okParam != null)
        {
            int index = 0;
            index = (int)data.okParam;
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, index, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_CANCEL);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, index, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_QUERY);
        }
    }

    /// <summary>
    /// 发布界面点选回调方法
    /// </summary>
    /// <param name="iSelectIndex"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectTradePlaceSend(int iSelectIndex, bool active, bool select)
    {

    }

    /// <summary>
    /// 更新响应界面的内容
    /// </summary>
    /// <param name="item"></param>
    private void OnUpdateTradePlaceRequest(UIGridItem item)
    {
        // Renders one hiring row from the trade config. Rows with no item ids are left as they
        // are.
        if (item == null || item.mScripts == null || item.oData == null) return;

        GuildTradeCfgManager.TradePlaceData json = item.oData as GuildTradeCfgManager.TradePlaceData;
        if (json == null || json.itemIdList.Count == 0)
        {
            return;
        }

        UILabel levelLabel = item.mScripts[0] as UILabel;
        if (levelLabel != null)
        {
            // The row is unlocked once the trade place's current level reaches the row's UnLock
            // value. Otherwise the red text shows the level needed.
            if (this.curTradePlaceLv >= json.UnLock)
            {
                levelLabel.text = TextManager.GetUIString("UIGuildBuild019");
                levelLabel.color = Color.white;
            }
            else
            {
                levelLabel.text = string.Format(TextManager.GetUIString("UIGuildBuild020"), json.UnLock);
                levelLabel.color = Color.red;
            }
        }

        // Each of the three item slots takes four widgets: a root sprite, the quality background,
        // the icon and the name.
        UISprite sprite1 = item.mScripts[1] as UISprite;
        UISprite spriteBg1 = item.mScripts[2] as UISprite;
        UITexture texture1 = item.mScripts[3] as UITexture;
        UILabel nameLabel1 = item.mScripts[4] as UILabel;

        UISprite sprite2 = item.mScripts[5] as UISprite;
        UISprite spriteBg2 = item.mScripts[6] as UISprite;
        UITexture texture2 = item.mScripts[7] as UITexture;
        UILabel nameLabel2 = item.mScripts[8] as UILabel;

        UISprite sprite3 = item.mScripts[9] as UISprite;
        UISprite spriteBg3 = item.mScripts[10] as UISprite;
        UITexture texture3 = item.mScripts[11] as UITexture;
        UILabel nameLabel3 = item.mScripts[12] as UILabel;

        // The number of item ids decides how many slots show: 1 shows slot 1 and hides slots 2 and
        // 3, 2 shows slots 1 and 2 and hides slot 3, 3 shows all three. Any other count matches no
        // case and leaves the slots as they were.
        switch (json.itemIdList.Count)
        {
            case 1:
                {
                    if (sprite1 != null)
                    {
                        sprite1.gameObject.SetActive(true);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemIdList[0]);
                        if (itemInfo != null && spriteBg1 != null)
                        {
                            spriteBg1.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                        }

                        if (texture1 != null)
                        {
                            string iconPath = UtilsProp.GetItemIconPath(json.itemIdList[0]);
                            if (iconPath != null)
                            {
                                UtilTools.SetMainTexture(texture1, iconPath);
                            }
                        }

                        if (nameLabel1 != null)
                        {
                            nameLabel1.text = TextManager.GetNameString(json.itemIdList[0]);
                        }
                    }

                    if (sprite2 != null && sprite3 != null)
                    {
                        sprite2.gameObject.SetActive(false);
                        sprite3.gameObject.SetActive(false);
                    }
                }
                break;
            case 2:
                {
                    if (sprite1 != null)
                    {
                        sprite1.gameObject.SetActive(true);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemIdList[0]);
                        if (itemInfo != null && spriteBg1 != null)
                        {
                            spriteBg1.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                        }

                        if (texture1 != null)
                        {
                            string iconPath = UtilsProp.GetItemIconPath(json.itemIdList[0]);
                            if (iconPath != null)
                            {
                                UtilTools.SetMainTexture(texture1, iconPath);
                            }
                        }

                        if (nameLabel1 != null)
                        {
                            nameLabel1.text = TextManager.GetNameString(json.itemIdList[0]);
                        }
                    }


                    if (sprite2 != null)
                    {
                        sprite2.gameObject.SetActive(true);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemIdList[1]);
                        if (itemInfo != null && spriteBg2 != null)
                        {
                            spriteBg2.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                        }

                        if (texture2 != null)
                        {
                            string iconPath = UtilsProp.GetItemIconPath(json.itemIdList[1]);
                            if (iconPath != null)
                            {
                                UtilTools.SetMainTexture(texture2, iconPath);
                            }
                        }

                        if (nameLabel2 != null)
                        {
                            nameLabel2.text = TextManager.GetNameString(json.itemIdList[1]);
                        }
                    }

                    if (sprite3 != null)
                    {
                        sprite3.gameObject.SetActive(false);
                    }

                }
                break;

            case 3:
                {
                    if (sprite1 != null)
                    {
                        sprite1.gameObject.SetActive(true);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemIdList[0]);
                        if (itemInfo != null && spriteBg1 != null)
                        {
                            spriteBg1.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                        }

                        if (texture1 != null)
                        {
                            string iconPath = UtilsProp.GetItemIconPath(json.itemIdList[0]);
                            if (iconPath != null)
                            {
                                UtilTools.SetMainTexture(texture1, iconPath);
                            }
                        }

                        if (nameLabel1 != null)
                        {
                            nameLabel1.text = TextManager.GetNameString(json.itemIdList[0]);
                        }
                    }


                    if (sprite2 != null)
                    {
                        sprite2.gameObject.SetActive(true);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemIdList[1]);
                        if (itemInfo != null && spriteBg2 != null)
                        {
                            spriteBg2.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                        }

                        if (texture2 != null)
                        {
                            string iconPath = UtilsProp.GetItemIconPath(json.itemIdList[1]);
                            if (iconPath != null)
                            {
                                UtilTools.SetMainTexture(texture2, iconPath);
                            }
                        }

                        if (nameLabel2 != null)
                        {
                            nameLabel2.text = TextManager.GetNameString(json.itemIdList[1]);
                        }
                    }


                    if (sprite3 != null)
                    {
                        sprite3.gameObject.SetActive(true);
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(json.itemIdList[2]);
                        if (itemInfo != null && spriteBg3 != null)
                        {
                            spriteBg3.spriteName = UtilTools.StringBuilder("quality", itemInfo.iColorLevel);
                        }

                        if (texture3 != null)
                        {
                            string iconPath = UtilsProp.GetItemIconPath(json.itemIdList[2]);
                            if (iconPath != null)
                            {
                                UtilTools.SetMainTexture(texture3, iconPath);
                            }
                        }

                        if (nameLabel3 != null)
                        {
                            nameLabel3.text = TextManager.GetNameString(json.itemIdList[2]);
                        }
                    }

                }
                break;
        }
    }

    /// <summary>
    /// 雇佣界面筛选
    /// </summary>
    /// <param name="item"></param>
    /// <param name="subItem"></param>
    private void OnSelectSubUIGridItem(UIGridItem item, GameObject subItem)
    {
        // Handles a click on one of a hiring row's item slots. A locked row, or a positive
        // remainCoolTime, only shows a tip.
        if (item == null || subItem == null) return;
        GuildTradeCfgManager.TradePlaceData tradePlaceData = item.oData as GuildTradeCfgManager.TradePlaceData;
        if (tradePlaceData == null) return;

        if (this.curTradePlaceLv < tradePlaceData.UnLock)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild059"), PromptType.Style.OK);
            return;
        }
        if (this.remainCoolTime > 0)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuild060"), PromptType.Style.OK);
            return;
        }

        // The clicked child's name picks the item: "item1" maps to itemIdList[0], up to "item3".
        // That item id becomes okParam for OnSureRequest.
        if (subItem.name == "item1")
        {
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), string.Format(TextManager.GetUIString("UIGuildBuild051"), TextManager.GetNameString(tradePlaceData.itemIdList[0])), PromptType.Style.CANCEL, OnSureRequest, tradePlaceData.itemIdList[0]);
        }
        else if (subItem.name == "item2")
        {
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), string.Format(TextManager.GetUIString("UIGuildBuild051"), TextManager.GetNameString(tradePlaceData.itemIdList[1])), PromptType.Style.CANCEL, OnSureRequest, tradePlaceData.itemIdList[1]);
        }
        else if (subItem.name == "item3")
        {
            SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), string.Format(TextManager.GetUIString("UIGuildBuild051"), TextManager.GetNameString(tradePlaceData.itemIdList[2])), PromptType.Style.CANCEL, OnSureRequest, tradePlaceData.itemIdList[2]);
        }
    }

    /// <summary>
    /// 响应界面点选
    /// </summary>
    /// <param name="iSelectIndex"></param>
    /// <param name="active"></param>
    /// <param name="select"></param>
    private void OnSelectTradePlaceRequest(int iSelectIndex, bool active, bool select)
    {

    }

    /// <summary>
    /// 提示回调，确定雇佣
    /// </summary>
    /// <param name="data"></param>
    private void OnSureRequest(PromptType data)
    {
        // Confirmed hiring sends TRADE_WANT with the item id, then queries the trade list so the
        // new request shows up. It also switches the tab to 1 and sets the Send/Request visibility
        // directly.
        if (this.mSelectedUIGridItem == (int)GuildAchitectureType.TRADEPLACE)
        {
            string itemId = data.okParam as string;
            if (itemId != null)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_WANT, itemId);
                if (this.mSelectedUIGridItem == (int)GuildAchitectureType.TRADEPLACE)
                {
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_QUERY);
                }
                if (this.m_singleSelectionButton != null)
                {
                    m_singleSelectionButton.Active(1);
                }

                if (this.send != null && this.request != null)
                {
                    this.send.gameObject.SetActive(true);
                    this.request.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 接收服务器消息回调方法
    /// </summary>
    /// <param name="args"></param>
    private void OnRegistCallBack(VarList args)
    {
        // Position 2 of the reply holds the building number and position 3 the message code.
        // Payload reading starts at position 4, which is the index every handler receives. Codes
        // whose case only breaks are received and ignored here.
        int index = 3;
        GuildBuildMsgDefine.GuildBuildServerMsgToClient msg = (GuildBuildMsgDefine.GuildBuildServerMsgToClient)args.GetInt(index++);
        switch (msg)
        {
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_UPGRADE:
                GetServerMsgRefreshGuildAchitecture(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_QUERY_TECH:
                GetServerMsgRefreshLibrarySpavilion(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_LEARN:
                GetServerMsgRefreshTechPoint(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_RESET_TECH_POINT:
                ResetTechPoint(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_QUERY_MINE_INFO:
                GetServerMsgRefreshMineHole(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_TRADE_QUERY:
                GetServerMsgRefreshTradePlace(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_PLAYER_IS_CAN_GET_MATERIAL:
                QueryIsCanGetMaterial(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_QUERY_BOSS_COORD:
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_GET_AWARD:
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_SUMMON_BOSS:
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_QUERY_INFO:
                GetDevilDemonInfo(args, index);
                break;
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_HURT_RANK_INFO:
                break;									// 返回伤害排名
            case GuildBuildMsgDefine.GuildBuildServerMsgToClient.OPERATE_BUILDING_DP_BOSS_BE_KILL:
                break;									// boss被击杀消息
            default:
                break;
        }
    }

    /// <summary>
    /// 获取妖魔池数据
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetDevilDemonInfo(VarList args, int index)
    {
        // Demon-pool info reply, read in this order: claim flag, remaining summons, summon
        // cooldown, one more 64-bit value, boss level.
        if (args == null) return;
        this.isCanGetAward = args.GetInt(index++);
        this.remainTimes = args.GetInt(index++);
        // 召唤CD时间
        long callBossTimecd = args.GetInt64(index++);
        // The value is read and dropped only to move index past it, so that bossLv is read from
        // the next slot.
        args.GetInt64(index++);
        this.bossLv = args.GetInt(index++);
        // bossLv is stored before the page is redrawn, so GetDevilDemonPoolData picks its reward
        // branch from the new value. The redraw happens only if the pool is still the selected
        // building when the reply arrives.
        if (this.mSelectedUIGridItem + 1 == (int)BUILDING_TYPE.GUILD_BUILDING_DEMON_POOL)
        {
            OnShowRightPartParent(this.mSelectedUIGridItem);
        }
        if (this.getAwardBtn != null)
        {
            UILabel lbl = this.getAwardBtn.transform.FindChild("Label").GetComponent<UILabel>();
            if (lbl != null)
            {
                // The claim button is enabled only when the pool is built, the pool level equals
                // bossLv and the claim flag is 1. For example, pool 3, bossLv 3 and flag 1 enables
                // it, while bossLv 2 greys it out.
                if (this.curDevilDemonPoolLv == 0)
                {
                    lbl.color = Color.gray;
                    this.getAwardBtn.GetComponent<BoxCollider>().enabled = false;
                }
                else if (this.curDevilDemonPoolLv > 0)
                {
                    if (this.curDevilDemonPoolLv == this.bossLv)
                    {
                        if (this.isCanGetAward == 1)
                        {
                            lbl.color = Color.white;
                            this.getAwardBtn.GetComponent<BoxCollider>().enabled = true;
                        }
                        else
                        {
                            lbl.color = Color.grey;
                            this.getAwardBtn.GetComponent<BoxCollider>().enabled = false;
                        }
                    }
                    else
                    {
                        lbl.color = Color.grey;
                        this.getAwardBtn.GetComponent<BoxCollider>().enabled = false;
                    }
                }
            }
        }
        if (this.remainTimesLbl != null)
        {
            this.remainTimesLbl.text = this.remainTimes.ToString();
        }

        UILabel btnLbl = null;
        if (this.callBtn != null)
        {
            btnLbl = this.callBtn.transform.FindChild("Label").GetComponent<UILabel>();
        }

        // A pool at level 0 cannot summon. When the pool is built, a positive cooldown disables
        // the button and starts the "CallBossTimeCountDown" timer. A cooldown of 0 enables the
        // button and removes any leftover timer.
        if (this.curDevilDemonPoolLv == 0)
        {
            btnLbl.color = Color.gray;
            this.callBtn.GetComponent<BoxCollider>().enabled = false;
            this.countDownLbl.gameObject.SetActive(false);
        }
        else if (this.curDevilDemonPoolLv > 0)
        {
            this.callBossTime = callBossTimecd;
            if (this.callBossTime > 0)
            {
                btnLbl.color = Color.gray;
                this.callBtn.GetComponent<BoxCollider>().enabled = false;
                TimerManager.AddTimerCount("CallBossTimeCountDown", this.callBossTime, OnCallBossTimeCountDown);
            }
            else
            {
                btnLbl.color = Color.white;
                this.callBtn.GetComponent<BoxCollider>().enabled = true;
                if (this.countDownLbl != null)
                {
                    this.countDownLbl.gameObject.SetActive(false);
                }
                if (TimerManager.IsHaveTimer("CallBossTimeCountDown"))
                {
                    TimerManager.DestroyTimer("CallBossTimeCountDown");
                }
            }
        }

        // This runs last, so the activity flag, a running cooldown or zero remaining summons still
        // disables the button even after the branch above enabled it.
        if (GuildBuildLeftPanel.isShowActivity || this.callBossTime > 0 || this.remainTimes.Equals(0))
        {
            SetCallBtnStateDisable();
        }
    }

    /// <summary>
    /// 考验倒计时回调
    /// </summary>
    private void OnCallBossTimeCountDown(int count, params object[] args)
    {
        // Timer tick. While count is positive it shows the remaining time. At zero it re-enables
        // the summon button, hides the label and removes the timer so it stops calling back.
        if (count > 0)
        {
            this.countDownLbl.gameObject.SetActive(true);
            this.countDownLbl.text = UtilTools.TimeFormat(count);
        }
        else
        {
            if (this.callBtn != null)
            {
                UILabel lbl = this.callBtn.transform.FindChild("Label").GetComponent<UILabel>();
                if (lbl != null)
                {
                    lbl.color = Color.white;
                    this.callBtn.GetComponent<BoxCollider>().enabled = true;
                }
            }
            this.countDownLbl.gameObject.SetActive(false);
            TimerManager.DestroyTimer("CallBossTimeCountDown");
        }
    }

    /// <summary>
    /// 获得boss成功
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetBossSuccess(VarList args, int index)
    {
        if (args == null) return;
    }

    /// <summary>
    /// 被击杀
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetBossDeadMsg(VarList args, int index)
    {
        if (args == null) return;
    }

    // 接收服务器msg刷新议政厅
    private void GetServerMsgRefreshGuildAchitecture(VarList args, int index)
    {
        // Upgrade reply. The building number comes from position 2 of the reply, not from the
        // current selection, and is converted to zero-based. For example, server building 5
        // becomes 4, the library.
        if (args == null) return;

        int tmpIndex = args.GetInt(2);          // 第三个位置存放客户端下行的具体建筑类型
        int clientToServerIndex = tmpIndex - 1;             // 这边的index从1开始，要转换为0开始，为配置表服务

        // Read in this order: result, personal material, guild material, new level, new build
        // progress. All five are read before the result is checked.
        int result = args.GetInt(index++);                  // 操作结果
        this.curMyBuildMaterial = args.GetInt64(index++);      // 角色个人建筑资源
        this.curGuildBuildMaterail = args.GetInt64(index++);   // 角色帮会建筑资源
        this.newestAchitectrueLevel = args.GetInt(index++);    // 建筑最新等级
        long curAddNum = args.GetInt64(index++);               // 建设进度

        // Only a successful upgrade changes the panel. The building's current and browsed levels
        // are both set to the new level, its fixed entry in tmpGuildAchitecture is updated, and
        // only that list row is redrawn.
        if (result == (int)ReturnResult.SUCCESS)
        {
            if (clientToServerIndex == (int)GuildAchitectureType.LIBRARYSPAVILION)
            {
                curLibrarySpavilionLv = newestAchitectrueLevel;
                tmpLibrarySpavilionlv = curLibrarySpavilionLv;

                // The tech list is queried again because each row's lock state compares
                // curLibrarySpavilionLv with the tech's unLockBuildingLevel.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_QUERY_TECH);

                this.tmpGuildAchitecture[4].lv = newestAchitectrueLevel;
                this.tmpGuildAchitecture[4].exp = curAddNum;

                this.mGuildAchitectureUIGrid.UpdateCustomData(this.tmpGuildAchitecture[4]);
            }
            else if (clientToServerIndex == (int)GuildAchitectureType.FOURSPAVILION)
            {
                curFourSpavilionLv = newestAchitectrueLevel;
                tmpFourSpavilionLv = curFourSpavilionLv;
                // Turns the level labels up to the new level green.
                OnShowFourSpavilionRightPart();

                this.tmpGuildAchitecture[3].lv = newestAchitectrueLevel;
                this.tmpGuildAchitecture[3].exp = curAddNum;

                this.mGuildAchitectureUIGrid.UpdateCustomData(this.tmpGuildAchitecture[3]);
            }
            else if (clientToServerIndex == (int)GuildAchitectureType.MINEHOLE)
            {
                curMineHoleLv = newestAchitectrueLevel;
                tmpMineHoleLv = curMineHoleLv;
                // Asks the server again whether the mine output can be claimed; the request goes
                // out only while the mine is selected.
                SendMsgToQueryIsCanGetMaterial();

                this.tmpGuildAchitecture[1].lv = newestAchitectrueLevel;
                this.tmpGuildAchitecture[1].exp = curAddNum;
                this.mGuildAchitectureUIGrid.UpdateCustomData(this.tmpGuildAchitecture[1]);
            }
            else if (clientToServerIndex == (int)GuildAchitectureType.TRADEPLACE)
            {
                curTradePlaceLv = newestAchitectrueLevel;
                tmpTradePlace = curTradePlaceLv;
                // The hiring rows are rebuilt so their lock text reflects the new trade-place
                // level.
                GetTradePlaceConfigData();

                this.tmpGuildAchitecture[2].lv = newestAchitectrueLevel;
                this.tmpGuildAchitecture[2].exp = curAddNum;
                this.mGuildAchitectureUIGrid.UpdateCustomData(this.tmpGuildAchitecture[2]);
            }
            else if (clientToServerIndex == (int)GuildAchitectureType.HALL)
            {
                curHallLv = newestAchitectrueLevel;
                tmpHallLv = curHallLv;

                this.tmpGuildAchitecture[0].lv = newestAchitectrueLevel;
                this.tmpGuildAchitecture[0].exp = curAddNum;
                this.mGuildAchitectureUIGrid.UpdateCustomData(this.tmpGuildAchitecture[0]);
            }
            else if (clientToServerIndex == (int)GuildAchitectureType.DEVILDEMONPOOL)
            {
                curDevilDemonPoolLv = newestAchitectrueLevel;
                tmpDevilDemonPoollv = curDevilDemonPoolLv;
                // The pool's config is reloaded for the new level, and the pool info is queried
                // again so the buttons and rewards follow.
                this.devilDemonInfo = GuildDevilCfgManager.GetDevilDemonPoolData(this.curDevilDemonPoolLv);

                this.tmpGuildAchitecture[5].lv = newestAchitectrueLevel;
                this.tmpGuildAchitecture[5].exp = curAddNum;
                this.mGuildAchitectureUIGrid.UpdateCustomData(this.tmpGuildAchitecture[5]);
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_DP_QUERY_INFO);
            }

            // The middle section is redrawn for mSelectedUIGridItem, using the new level and
            // progress, and the material labels show the amounts from the reply.
            OnShowCurrentGuildArchitectureInfo(this.mSelectedUIGridItem, newestAchitectrueLevel, curAddNum);
            OnShowBuildMaterial(this.curMyBuildMaterial, this.curGuildBuildMaterail);
        }
    }

    /// <summary>
    /// 根据建筑的类型展示进行刷新
    /// </summary>
    /// <param name="index"></param>
    /// <param name="lv"></param>
    /// <param name="fCurProgress"></param>
    private void OnShowCurrentGuildArchitectureInfo(int index, int lv, float fCurProgress)
    {
        // Redraws the middle section from the config entry for the given building and level.
        GuildCfgManager.GuildBuildConfigInfo guildAchitectureInfo = GuildCfgManager.GetGuildBuildConfigDataByIndex(index, lv);
        if (guildAchitectureInfo != null)
        {
            Transform trans = this.m_Progress.transform.FindChild("Label");
            if (trans != null)
            {
                UILabel label = trans.GetComponent<UILabel>();
                if (label != null)
                {
                    // Progress text and bar are "progress/NeedExp" and their ratio. For example,
                    // 150/600 gives 0.25. A NeedExp of 0 sets the bar to 0 instead of dividing.
                    label.text = UtilTools.StringBuilder(fCurProgress, "/", guildAchitectureInfo.NeedExp);
                }
            }

            if (guildAchitectureInfo.NeedExp == 0)
            {
                m_Progress.value = 0;
            }
            else
            {
                m_Progress.value = fCurProgress / guildAchitectureInfo.NeedExp;
            }

            if (this.mTitle != null)
            {
                this.mTitle.text = TextManager.GetUIString(guildAchitectureInfo.GuildAchitectureName);
            }

            // The demon pool shows the boss backdrop, name and model in place of the building
            // picture. Name and model come from the first boss id in devilDemonInfo, and curTimes
            // shows the pool's actual level.
            if (index == (int)GuildAchitectureType.DEVILDEMONPOOL)
            {
                if (this.m_bossBg != null)
                {
                    this.m_bossBg.gameObject.SetActive(true);
                    this.mGuildAchitectureSprite.gameObject.SetActive(false);
                    string path = UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/yewaibossdi");
                    if (path != null)
                    {
                        UtilTools.SetMainTexture(this.m_bossBg, path);
                    }
                }

                if (this.devilDemonInfo != null && this.devilDemonInfo.bossIdList.Count > 0)
                {
                    if (this.bossName != null)
                    {
                        string bossNameText = TextManager.GetNameString(this.devilDemonInfo.bossIdList[0]);
                        if (!string.IsNullOrEmpty(bossNameText))
                        {
                            this.bossName.text = bossNameText;
                        }
                    }
                    if (this.curTimes != null)
                    {
                        this.curTimes.text = this.curDevilDemonPoolLv.ToString();
                    }
                    if (this.devilDemonInfo.bossIdList.Count > 0)
                    {
                        string objName = NPCManager.GetObjectResouce(this.devilDemonInfo.bossIdList[0]);
                        if (!string.IsNullOrEmpty(objName))
                        {
                            ResourceManager.LoadModel(UtilTools.StringBuilder(string.Empty, objName), objName, OnLoadBossModeComplete, true, objName, this.devilDemonInfo.Scale);
                        }
                    }
                }
            }
            else
            {
                // 隐藏妖魔池界面其余4个页签模型
                if (this.model != null)
                {
                    // Any other building destroys the loaded boss model, hides the backdrop and
                    // both arrows, and shows the building picture. TexturePath is a format string
                    // whose placeholder receives the language version.
                    CacheObjects.DestoryObject(this.model);
                    this.model = null;
                }

                if (this.m_bossBg != null)
                {
                    this.m_bossBg.gameObject.SetActive(false);
                }

                if (this.mLeftBtn != null && this.mRightBtn != null)
                {
                    this.mLeftBtn.gameObject.SetActive(false);
                    this.mRightBtn.gameObject.SetActive(false);
                }

                if (this.mGuildAchitectureSprite != null)
                {
                    this.mGuildAchitectureSprite.gameObject.SetActive(true);
                    UtilTools.SetMainTexture(this.mGuildAchitectureSprite, string.Format(guildAchitectureInfo.TexturePath, Language.LanguageVersion.ToString()));
                }
            }
            if (this.mLvLabel != null)
            {
                this.mLvLabel.text = UtilTools.StringBuilder("Lv", lv.ToString());
            }

            // Among the building cases, only the demon pool does extra work here: it sets the
            // arrows from the pool's current level.
            switch (index)
            {
                case (int)GuildAchitectureType.HALL:
                    break;
                case (int)GuildAchitectureType.MINEHOLE:
                    break;
                case (int)GuildAchitectureType.TRADEPLACE:
                    break;

                case (int)GuildAchitectureType.FOURSPAVILION:
                    break;

                case (int)GuildAchitectureType.LIBRARYSPAVILION:
                    break;

                case (int)GuildAchitectureType.DEVILDEMONPOOL:
                    this.SetArrowBtnState(this.curDevilDemonPoolLv);
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 获取服务器消息进行刷新藏书阁
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetServerMsgRefreshLibrarySpavilion(VarList args, int index)
    {
        // Tech-list reply. One leading value is skipped and the guild donation value is read next.
        if (args == null) return;
        //藏书阁列表，每次都刷新
        mLibrarySpavilionList.Clear();
        List<LibrarySpavilionData> tmpList = new List<LibrarySpavilionData>();
        index++;
        this.curQueryGuildDonate = args.GetInt(index++);
        if (this.curQueryGuildDonate != -1 && this.guildDonateValue != null)
        {
            this.guildDonateValue.text = curQueryGuildDonate.ToString();
        }
        // The loop reads exactly one (ID, level) pair per entry in the tech config dictionary, so
        // the reply must carry that many pairs.
        for (int i = 0; i < this.guildLibCfgManager.librarySpavilionConfigDataDic.Count; i++)
        {
            LibrarySpavilionData librarySpavilion = new LibrarySpavilionData();
            librarySpavilion.ID = args.GetString(index++);
            librarySpavilion.lv = args.GetInt(index++);

            tmpList.Add(librarySpavilion);
        }
        //排序藏书阁
        tmpList.Sort(this.SortLibrarySpavilionDataById);
        if (tmpList.Count > 0)
        {
            this.mLibrarySpavilionList.AddRange(tmpList);

            tmpList.Clear();
        }
        if (this.mLibrarySpavilionList != null)
        {
            GetLibrarySpavilionData(mLibrarySpavilionList);
        }
    }

    /// <summary>
    /// 藏书阁排序
    /// </summary>
    /// <param name="info1"></param>
    /// <param name="info2"></param>
    /// <returns></returns>
    private int SortLibrarySpavilionDataById(LibrarySpavilionData info1, LibrarySpavilionData info2)
    {
        // Compares the IDs as integers. A null on either side counts as equal.
        if (info1 != null && info2 != null)
        {
            int id1 = UtilTools.IntParse(info1.ID);
            int id2 = UtilTools.IntParse(info2.ID);
            if (id1 > id2)
            {
                return 1;
            }
            else if (id1 < id2)
            {
                return -1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 藏书阁列表刷新
    /// </summary>
    /// <param name="list"></param>
    private void GetLibrarySpavilionData(List<LibrarySpavilionData> list)
    {
        // An empty list leaves the grid unchanged. Otherwise the grid is cleared and refilled in
        // list order.
        if (list.Count == 0) return;
        this.mLibrarySpavilionUIGrid.ClearCustomGrid();
        for (int i = 0; i < list.Count; i++)
        {
            this.mLibrarySpavilionUIGrid.AddCustomData(list[i]);
        }
        this.mLibrarySpavilionUIGrid.UpdateCustomView();
    }

    /// <summary>
    /// 获取服务器消息进行刷新商贸厅
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetServerMsgRefreshTradePlace(VarList args, int index)
    {
        // Trade query reply: remaining time, entry count, then five values per entry (requester as
        // a wide string, item id, target amount, current amount, amount per send).
        if (args == null) return;
        mTradePlaceList.Clear();

        int remainTime = args.GetInt(index++);
        if (remainTime <= 0)
        {
            if (this.countDown != null)
            {
                this.countDown.gameObject.SetActive(false);
            }
        }
        else
        {
            this.countDown.gameObject.SetActive(false);
        }
        int sentListCount = args.GetInt(index++);
        if (sentListCount == 0)
        {
            if (this.mTradePlaceSendUIGrid != null)
            {
                this.mTradePlaceSendUIGrid.ClearCustomGrid();
            }
        }
        else if (sentListCount > 0)
        {
            // All five values are read before the empty-name or empty-item check, so a skipped
            // entry still uses up its slots and the next entry starts at the right position. A
            // skipped entry also clears the grid.
            for (int i = 0; i < sentListCount; i++)
            {
                GuildBuildPanel.TradePlaceData tradePlaceData = new GuildBuildPanel.TradePlaceData();
                this.demandName = args.GetWideStr(index++);//求购者名字
                string itemID = args.GetString(index++);
                int maxNum = args.GetInt(index++);
                int curNum = args.GetInt(index++);
                int sendNumPer = args.GetInt(index++);
                if (string.IsNullOrEmpty(this.demandName) || string.IsNullOrEmpty(itemID))
                {
                    if (this.mTradePlaceSendUIGrid != null)
                    {
                        this.mTradePlaceSendUIGrid.ClearCustomGrid();
                    }
                }
                else
                {
                    // After the loop, demandName holds the last entry's requester.
                    tradePlaceData.demandName = this.demandName;
                    tradePlaceData.itemID = itemID;
                    tradePlaceData.maxNum = maxNum;
                    tradePlaceData.curNum = curNum;
                    tradePlaceData.sendNumPer = sendNumPer;
                    mTradePlaceList.Add(tradePlaceData);
                }
            }
        }
        // The Send grid is replaced only when at least one entry was kept. A count of 0 has
        // already cleared it.
        if (this.mTradePlaceList.Count != 0)
        {
            GetTradePlaceSendData(this.mTradePlaceList);
        }

        RefTime();
    }

    /// <summary>
    /// 商贸厅左侧求购物品
    /// </summary>
    /// <param name="list"></param>
    private void GetTradePlaceSendData(List<object> list)
    {
        // Replaces the whole Send grid with the given list in one call.
        if (list == null) return;
        this.mTradePlaceSendUIGrid.UpdateCustomDataListAll(list);
    }

    /// <summary>
    /// 获取下一个刷新的时间点
    /// </summary>
    private void RefTime()
    {
        // Shows the next refresh hour. "TradePlaceRefreshTime" is split on commas, and the first
        // hour greater than the current local hour is used. For "0,12,20", hour 14 gives 20 and
        // hour 12 also gives 20. After the last listed hour, the text falls back to the first
        // value, 0. This assumes the hours are listed in ascending order.
        if (this.refTimesLabel == null) return;
        string[] time = GameConfigManager.GetConfigDataById("TradePlaceRefreshTime").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        int hour = GameDefine.GetLocalDataTime().Hour;
        for (int i = 0; i < time.Length; i++)
        {
            int mTime = UtilTools.IntParse(time[i]);
            if (mTime > hour)
            {
                this.refTimesLabel.text = TextManager.GetString("UIGuildBuild072", mTime.ToString());
                return;
            }
        }
        if (time.Length > 0)
        {
            this.refTimesLabel.text = TextManager.GetString("UIGuildBuild072", time[0]);
        }
    }

    /// <summary>
    /// 商行雇佣，公布求助，剩余倒计时
    /// </summary>
    /// <param name="count"></param>
    /// <param name="args"></param>
    private void TimeCountDown(int count, params object[] args)
    {
        if (count > 0)
        {
            if (this.countDown != null && this.requestLabel != null)
            {
                this.requestLabel.fontSize = 20;
                this.requestLabel.transform.localPosition = new Vector3(0, 9, 0);
                this.countDown.gameObject.SetActive(false);
            }
        }
        else
        {
            if (this.countDown != null && this.requestLabel != null)
            {
                this.requestLabel.fontSize = 24;
                this.requestLabel.transform.localPosition = new Vector3(0, -3, 0);
                this.countDown.gameObject.SetActive(false);
            }
        }
        this.remainCoolTime = count;
    }

    /// <summary>
    /// 获取服务器消息进行刷新学习技能
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetServerMsgRefreshTechPoint(VarList args, int index)
    {
        // Learn reply: one value is skipped, then the tech ID, its new level and the remaining
        // donation. Only the first row with that ID is updated in place and redrawn.
        if (args == null) return;
        index++;
        string techID = args.GetString(index++);
        int techLv = args.GetInt(index++);
        this.curLearnGuildDonate = args.GetInt(index++);
        if (this.curLearnGuildDonate != -1 && this.guildDonateValue != null)
        {
            this.guildDonateValue.text = curLearnGuildDonate.ToString();
        }
        //成功后获取slot刷新
        for (int i = 0; i < this.mLibrarySpavilionList.Count; i++)
        {
            if (techID == this.mLibrarySpavilionList[i].ID)
            {
                this.mLibrarySpavilionList[i].lv = techLv;
                this.mLibrarySpavilionUIGrid.UpdateCustomData(this.mLibrarySpavilionList[i]);
                break;
            }
        }
    }
    /// <summary>
    /// 重置技能点
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void ResetTechPoint(VarList args, int index)
    {
        // Reset reply. It has the same layout as the tech query without the donation value: one
        // value is skipped, then one (ID, level) pair for each config entry. The library list is
        // rebuilt sorted by ID.
        if (args == null) return;
        this.mLibrarySpavilionList.Clear();
        index++;
        List<LibrarySpavilionData> tmplist = new List<LibrarySpavilionData>();
        for (int i = 0; i < this.guildLibCfgManager.librarySpavilionConfigDataDic.Count; i++)
        {
            LibrarySpavilionData librarySpavilion = new LibrarySpavilionData();
            librarySpavilion.ID = args.GetString(index++);
            librarySpavilion.lv = args.GetInt(index++);
            tmplist.Add(librarySpavilion);
        }
        //排序藏书阁
        tmplist.Sort(this.SortLibrarySpavilionDataById);

        if (tmplist.Count > 0)
        {
            this.mLibrarySpavilionList.AddRange(tmplist);

            tmplist.Clear();
        }
        if (this.mLibrarySpavilionList.Count != 0)
        {
            GetLibrarySpavilionData(this.mLibrarySpavilionList);
        }
    }

    /// <summary>
    /// 获取服务器消息进行刷新矿坑
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void GetServerMsgRefreshMineHole(VarList args, int index)
    {
        // Claim reply: personal material, guild material, gained material, then the rewards
        // string. A gained amount other than -1 shows a tip with that amount.
        if (args == null) return;
        _getAwardList.Clear();
        this.curMyBuildMaterial = args.GetInt64(index++);
        this.curGuildBuildMaterail = args.GetInt64(index++);
        this.getMaterial = args.GetInt64(index++);
        string getAwardListStr = args.GetString(index++);    
        if (this.getMaterial != -1)
        {
            SystemText.ShowMsgTips(string.Format(TextManager.GetUIString("UIGuildBuild058"), this.getMaterial), PromptType.Style.OK);
        }
        if (!string.IsNullOrEmpty(getAwardListStr))
        {
            // The rewards string uses the same "id:count" pairs as the query reply. Each kept item
            // also gets its own tip with name and count before the grid is refreshed.
            string[] strs = getAwardListStr.Split(new char[] { ':', ',' });
            if (strs.Length > 0)
            {
                //得到两两组合例如1 2, 3 4,然后分别用对应的id和数量构造一个PackItemInfo放入物品列表
                int len = strs.Length;
                for (int i = 0; i < len / 2; i++)
                {
                    PackItemInfo itemInfo = new PackItemInfo();
                    string itemId = strs[i * 2];
                    int itemNum = UtilTools.IntParse(strs[i * 2 + 1]);
                    if (itemNum == 0) continue;
                    itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                    if (!string.IsNullOrEmpty(itemInfo.iconPath))
                    {
                        this._getAwardList.Add(itemInfo);
                    }
                }
            }
            if (this._getAwardList != null && this._getAwardList.Count > 0)
            {
                for (int i = 0; i < this._getAwardList.Count; i++)
                {
                    string getItemName = TextManager.GetNameString(this._getAwardList[i].itemId);
                    int itemNum = this._getAwardList[i].stackNumber;
                    SystemText.ShowMsgTips(string.Format(TextManager.GetUIString("UIGuildBuild071"), getItemName, itemNum), PromptType.Style.OK);
                }

                // 增加物品
                this.AddAwardNumUIGridData();
            }
        }

        // After a claim, the button is switched to the greyed-out sprite and text with its
        // collider off, whatever the reward was.
        if (this.getBtn != null)
        {
            UILabel lbl = this.getBtn.transform.FindChild("Label").GetComponent<UILabel>();
            if (lbl != null)
            {
                lbl.text = TextManager.GetUIString("UI110004");
            }

            this.getBtn.spriteName = "zuobianyeqian-hui";
            this.getBtn.GetComponent<BoxCollider>().enabled = false;
            this.getBtn.MakePixelPerfect();
        }

        // 刷新界面物资显示
        OnShowBuildMaterial(this.curMyBuildMaterial, this.curGuildBuildMaterail);
    }

    /// <summary>
    /// 发送请求判断是否可以领取
    /// </summary>
    private void SendMsgToQueryIsCanGetMaterial()
    {
        // Sends the claim-state query only while the mine is the selected building. The reply is
        // handled in QueryIsCanGetMaterial.
        if (mSelectedUIGridItem == (int)GuildAchitectureType.MINEHOLE)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_PLAYER_IS_CAN_GET_MATERIAL);
        }
    }

    /// <summary>
    /// 查询是否可以领取
    /// </summary>
    /// <param name="args"></param>
    /// <param name="index"></param>
    private void QueryIsCanGetMaterial(VarList args, int index)
    {
        // A flag of 0 disables the claim button and 1 enables it; any other value leaves the
        // button as it was.
        int isCanGetMaterialNum = args.GetInt(index++);
        if (isCanGetMaterialNum == 0)
        {
            if (this.getBtn != null)
            {
                UILabel lbl = this.getBtn.transform.FindChild("Label").GetComponent<UILabel>();
                if (lbl != null)
                {
                    lbl.text = TextManager.GetUIString("UI110004");
                }
                this.getBtn.spriteName = "zuobianyeqian-hui";
                this.getBtn.GetComponent<BoxCollider>().enabled = false;
                this.getBtn.MakePixelPerfect();
            }
        }
        else if (isCanGetMaterialNum == 1)
        {
            if (this.getBtn != null)
            {
                UILabel lbl = this.getBtn.transform.FindChild("Label").GetComponent<UILabel>();
                if (lbl != null)
                {
                    lbl.text = TextManager.GetUIString("UIGuildBuild011");
                }
                this.getBtn.spriteName = "zuobianyeqian-up";
                this.getBtn.GetComponent<BoxCollider>().enabled = true;
                this.getBtn.MakePixelPerfect();
            }
        }

        // The remaining fields are read whatever the flag was: personal amount and output, guild
        // amount and output, claim rate, yesterday's string, claimable string.
        this.personMaterialNum = args.GetInt(index++);
        this.personMaterialAdd = args.GetInt(index++);
        this.guildMaterialNum = args.GetInt(index++);
        this.guildMaterialAdd = args.GetInt(index++);

        //获取领取比例
        int rate = args.GetInt(index++);

        //获取昨日收益列表
        string yestodayRevenueStr = args.GetString(index++);

        //获取矿坑可领取的列表
        string getAwardListStr = args.GetString(index++);

        if (!string.IsNullOrEmpty(yestodayRevenueStr))
        {
            if (this._yestodayLbl != null)
            {
                this._yestodayLbl.gameObject.SetActive(true);
            }
            //得到数据列表构造自定义数据，并且刷新UIGrid
            GetYestodayRevenueData(yestodayRevenueStr);
        }
        else
        {
            if (this._yestodayLbl != null)
            {
                this._yestodayLbl.gameObject.SetActive(false);
            }
            if (this._yestodayRevenueUIGrid != null)
            {
                this._yestodayRevenueUIGrid.ClearCustomGrid();
            }
        }
        if (!string.IsNullOrEmpty(getAwardListStr))
        {
            if (this._canGetLbl != null)
            {
                this._canGetLbl.gameObject.SetActive(true);
            }
            if (this._getAwardLbl != null)
            {
                // The claim line is shown only for guild positions 0 to 2, which keeps
                // positionNames[position] in range. The rate is printed as a percentage, so 30
                // shows "30%".
                if (ObjectManager.mRole.miGuildPosition == (int)GuildMemberPosition.PERSON ||
                    ObjectManager.mRole.miGuildPosition == (int)GuildMemberPosition.GUILDMASTER ||
                    ObjectManager.mRole.miGuildPosition == 2)
                {
                    this._getAwardLbl.gameObject.SetActive(true);
                    this._getAwardLbl.text = string.Format(TextManager.GetUIString("UIGuildBuild065"), TextManager.GetUIString(positionNames[ObjectManager.mRole.miGuildPosition]), UtilTools.StringBuilder(rate, "%"));
                }
                else
                {
                    this._getAwardLbl.gameObject.SetActive(false);
                }
            }

            //得到领取总额
            GetAwardNumUIGridData(getAwardListStr);
        }
        else
        {
            if (this._canGetLbl != null)
            {
                this._canGetLbl.gameObject.SetActive(false);
            }
            if (this._getAwardLbl != null)
            {
                this._getAwardLbl.gameObject.SetActive(false);
            }
            if (this._getAwardUIGrid != null)
            {
                this._getAwardUIGrid.ClearCustomGrid();
            }
        }


        // The level texts are filled only after all four amounts have been received, that is, when
        // none of them is still -1.
        if (this.personMaterialNum != -1 && this.personMaterialAdd != -1 && this.guildMaterialNum != -1 && this.guildMaterialAdd != -1)
        {
            if (this.curLv != null)
            {
                this.curLv.text = string.Format(TextManager.GetUIString("UIGuildBuild049"), personMaterialNum, personMaterialAdd, guildMaterialNum, guildMaterialAdd);
            }
            if (this.nextLv != null)
            {
                // At the maximum level, the "next level" line repeats the maximum level's outputs,
                // because there is no higher entry to read. Below it, level + 1 is looked up, so
                // level 4 shows level 5's outputs.
                if (this.curMineHoleLv == GuildCfgManager.maxLevel)
                {
                    //取得等级最后一级所需要的行禽走兽数
                    this.nextLv.text = string.Format(TextManager.GetUIString("UIGuildBuild050"), this.guildMineCfgManager.GetMineHoleInfoByLv(GuildCfgManager.maxLevel).PersonalAddNum, this.guildMineCfgManager.GetMineHoleInfoByLv(GuildCfgManager.maxLevel).GuildAddNum);
                }
                else
                {
                    this.nextLv.text = string.Format(TextManager.GetUIString("UIGuildBuild050"), this.guildMineCfgManager.GetMineHoleInfoByLv(this.curMineHoleLv + 1).PersonalAddNum, this.guildMineCfgManager.GetMineHoleInfoByLv(this.curMineHoleLv + 1).GuildAddNum);
                }
            }
        }
    }

    /// <summary>
    /// 得到角色名字
    /// </summary>
    private void OnNameChanged(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        // Copies the role's wide-string "Name" into Name. The trade rows compare requesters with
        // this value.
        if (sceneObj == null || ObjectManager.mRole == null) return;
        sceneObj.QueryPropStringW("Name", ref this.Name);
    }

    /// <summary>
    ///  Show guild build panel
    /// </summary>
    public override void OnShow(object arge)
    {
        // arge must be an object[] holding [0] personal material as a boxed long, [1] guild
        // material as a boxed long, [2] the preselected building index as a boxed int (-1 for
        // none), and [3] the building list.
        base.OnShow(arge);
        object[] strs = (object[])arge;
        if (strs == null) return;

        this.commonDataArr = GuildDevilCfgManager.GetDevilCommonData();
        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "Name", OnNameChanged, true);
        }

        // Server replies for the guild buildings arrive through OnRegistCallBack from here on,
        // until OnDestroy unregisters it.
        CustomSystem.RegistCustomCallback(471, this.OnRegistCallBack);

        SetToggleState();
        this.curMyBuildMaterial = (long)strs[0];
        this.curGuildBuildMaterail = (long)strs[1];
        OnShowBuildMaterial(this.curMyBuildMaterial, this.curGuildBuildMaterail);

        // The list is read by position, so when it is not empty it must hold at least six entries
        // in GuildAchitectureType order.
        this.tmpGuildAchitecture = (List<StationContainer.GuildAchitecture>)strs[3];
        if (this.tmpGuildAchitecture.Count != 0)
        {
            this.curHallLv = this.tmpGuildAchitecture[0].lv;
            this.curMineHoleLv = this.tmpGuildAchitecture[1].lv;
            this.curTradePlaceLv = this.tmpGuildAchitecture[2].lv;
            this.curFourSpavilionLv = this.tmpGuildAchitecture[3].lv;
            this.curLibrarySpavilionLv = this.tmpGuildAchitecture[4].lv;
            this.curDevilDemonPoolLv = this.tmpGuildAchitecture[5].lv;
            this.devilDemonInfo = GuildDevilCfgManager.GetDevilDemonPoolData(this.curDevilDemonPoolLv);
            this.tmpDevilDemonPoollv = this.curDevilDemonPoolLv;

            this.mGuildAchitectureUIGrid.ClearCustomGrid();
            for (int i = 0, max = this.tmpGuildAchitecture.Count; i < max; i++)
            {
                this.mGuildAchitectureUIGrid.AddCustomData(this.tmpGuildAchitecture[i]);
            }
            this.mGuildAchitectureUIGrid.UpdateCustomView();
        }
        // A preselected index marks that row selected and moves the frame onto it. The matching
        // right-hand page is shown whenever a selection exists.
        this.index = (int)strs[2];
        if (this.index != -1)
        {
            mSelectedUIGridItem = index;
            if (this.mGuildAchitectureUIGrid != null)
            {
                this.mGuildAchitectureUIGrid.SetSelect(index);
                Transform selectedItem = this.mGuildAchitectureUIGrid.GetSelectedItem();
                if (selectedItem != null)
                {
                    this.m_selectFrame.transform.parent = selectedItem.transform;
                    this.m_selectFrame.transform.localPosition = Vector3.zero;
                    this.m_selectFrame.gameObject.SetActive(true);
                }
            }
        }
        if (this.mSelectedUIGridItem != -1)
        {
            OnShowRightPartParent(mSelectedUIGridItem);
        }
    }

    /// <summary>
    /// 根据点击的lv设置显示不同的界面
    /// </summary>
    private void OnShowRightPartParent(int index)
    {
        // Activates exactly one of the six right-hand pages and hides the other five; nothing
        // changes unless all six parents exist. The browsed level is reset to the current level,
        // and the page's data is requested or rebuilt.
        if (index == (int)GuildAchitectureType.HALL)
        {
            if (this.HallParent != null && this.MineHoleParent != null && this.TradePlaceParent != null && this.FourSpavilionParent != null && this.LibrarySpavilionParent != null && this.DevilDemonPoolParent != null)
            {
                this.HallParent.gameObject.SetActive(true);
                this.MineHoleParent.gameObject.SetActive(false);
                this.TradePlaceParent.gameObject.SetActive(false);
                this.FourSpavilionParent.gameObject.SetActive(false);
                this.LibrarySpavilionParent.gameObject.SetActive(false);
                this.DevilDemonPoolParent.gameObject.SetActive(false);

                this.tmpHallLv = this.curHallLv;
            }
        }
        else if (index == (int)GuildAchitectureType.MINEHOLE)
        {
            if (this.HallParent != null && this.MineHoleParent != null && this.TradePlaceParent != null && this.FourSpavilionParent != null && this.LibrarySpavilionParent != null && this.DevilDemonPoolParent != null)
            {
                this.HallParent.gameObject.SetActive(false);
                this.MineHoleParent.gameObject.SetActive(true);
                this.TradePlaceParent.gameObject.SetActive(false);
                this.FourSpavilionParent.gameObject.SetActive(false);
                this.LibrarySpavilionParent.gameObject.SetActive(false);
                this.DevilDemonPoolParent.gameObject.SetActive(false);

                this.tmpMineHoleLv = this.curMineHoleLv;
                SendMsgToQueryIsCanGetMaterial();
            }
        }
        else if (index == (int)GuildAchitectureType.TRADEPLACE)
        {
            if (this.HallParent != null && this.MineHoleParent != null && this.TradePlaceParent != null && this.FourSpavilionParent != null && this.LibrarySpavilionParent != null && this.DevilDemonPoolParent != null)
            {
                this.HallParent.gameObject.SetActive(false);
                this.MineHoleParent.gameObject.SetActive(false);
                this.TradePlaceParent.gameObject.SetActive(true);
                this.FourSpavilionParent.gameObject.SetActive(false);
                this.LibrarySpavilionParent.gameObject.SetActive(false);
                this.DevilDemonPoolParent.gameObject.SetActive(false);

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_TRADE_QUERY);

                this.tmpTradePlace = this.curTradePlaceLv;
                GetTradePlaceConfigData();
            }
        }
        else if (index == (int)GuildAchitectureType.FOURSPAVILION)
        {
            if (this.HallParent != null && this.MineHoleParent != null && this.TradePlaceParent != null && this.FourSpavilionParent != null && this.LibrarySpavilionParent != null && this.DevilDemonPoolParent != null)
            {
                this.HallParent.gameObject.SetActive(false);
                this.MineHoleParent.gameObject.SetActive(false);
                this.TradePlaceParent.gameObject.SetActive(false);
                this.FourSpavilionParent.gameObject.SetActive(true);
                this.LibrarySpavilionParent.gameObject.SetActive(false);
                this.DevilDemonPoolParent.gameObject.SetActive(false);

                this.tmpFourSpavilionLv = this.curFourSpavilionLv;
                OnShowFourSpavilionRightPart();
            }
        }
        else if (index == (int)GuildAchitectureType.LIBRARYSPAVILION)
        {
            if (this.HallParent != null && this.MineHoleParent != null && this.TradePlaceParent != null && this.FourSpavilionParent != null && this.LibrarySpavilionParent != null && this.DevilDemonPoolParent != null)
            {
                this.HallParent.gameObject.SetActive(false);
                this.MineHoleParent.gameObject.SetActive(false);
                this.TradePlaceParent.gameObject.SetActive(false);
                this.FourSpavilionParent.gameObject.SetActive(false);
                this.LibrarySpavilionParent.gameObject.SetActive(true);
                this.DevilDemonPoolParent.gameObject.SetActive(false);

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_QUERY_TECH);

                this.tmpLibrarySpavilionlv = this.curLibrarySpavilionLv;
            }
        }
        else if (index == (int)GuildAchitectureType.DEVILDEMONPOOL)
        {
            if (this.HallParent != null && this.MineHoleParent != null && this.TradePlaceParent != null && this.FourSpavilionParent != null && this.LibrarySpavilionParent != null && this.DevilDemonPoolParent != null)
            {
                this.HallParent.gameObject.SetActive(false);
                this.MineHoleParent.gameObject.SetActive(false);
                this.TradePlaceParent.gameObject.SetActive(false);
                this.FourSpavilionParent.gameObject.SetActive(false);
                this.LibrarySpavilionParent.gameObject.SetActive(false);
                this.DevilDemonPoolParent.gameObject.SetActive(true);

                // commonDataArr is indexed directly by the pool's current level to get that
                // level's first-kill reward string.
                if (this.commonDataArr != null && this.commonDataArr.Length > 0)
                {
                    this.firstRankAward = this.commonDataArr[this.curDevilDemonPoolLv].FirstRankAwardList;
                }

                if (!string.IsNullOrEmpty(this.firstRankAward))
                {
                    GetDevilDemonPoolData();
                }
            }
        }
    }

    /// <summary>
    /// 获得妖魔池数据
    /// </summary>
    private void GetDevilDemonPoolData()
    {
        // Rebuilds both pool reward grids. The first-kill list comes from firstRankAward. The pool
        // rewards come from the config of the level chosen below.
        firstRankDataList.Clear();
        devilAwardList.Clear();
        if (!string.IsNullOrEmpty(this.firstRankAward))
        {
            string[] strs = this.firstRankAward.Split(new char[] { ':', ',' });
            //得到两两组合例如1 2, 3 4,然后分别用对应的id和数量构造一个PackItemInfo放入物品列表
            for (int i = 0; i < strs.Length / 2; i++)
            {
                PackItemInfo itemInfo = new PackItemInfo();
                string itemId = strs[i * 2];
                int itemNum = UtilTools.IntParse(strs[i * 2 + 1]);
                if (itemNum == 0) continue;
                itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    this.firstRankDataList.Add(itemInfo);
                }
            }
            if (this.firstRankDataList != null && this.firstRankDataList.Count > 0)
            {
                this.OnUpdatekillAwardUIGrid();
            }
        }

        // An unbuilt pool (level 0) previews level 1's rewards and does not set the cost label.
        if (this.curDevilDemonPoolLv == 0)
        {
            Guild_building_devil_configDataVo devilInfo = GuildDevilCfgManager.GetDevilDemonPoolData(this.curDevilDemonPoolLv + 1);
            if (devilInfo != null)
            {
                for (int i = 0; i < devilInfo.devilAward.Count; i++)
                {
                    PackItemInfo itemInfo = new PackItemInfo();
                    string itemId = devilInfo.devilAward[i].itemID;
                    int itemNum = devilInfo.devilAward[i].num;
                    itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                    if (!string.IsNullOrEmpty(itemInfo.iconPath))
                    {
                        this.devilAwardList.Add(itemInfo);
                    }
                }
                if (this.devilAwardList != null && this.devilAwardList.Count > 0)
                {
                    this.OnUpdatedevilDemonUIGrid();
                }
            }
        }
        else if (this.curDevilDemonPoolLv > 0)
        {
            // For a built pool, bossLv 0 and bossLv above 0 both show the current level's rewards
            // and cost. While bossLv is still -1, before the info reply, neither branch runs.
            if (this.bossLv == 0)
            {
                Guild_building_devil_configDataVo devilInfo = GuildDevilCfgManager.GetDevilDemonPoolData(this.curDevilDemonPoolLv);

                if (devilInfo != null)
                {
                    if (devilInfo.devilAward.Count > 0)// 奖励列表为空不显示
                    {
                        for (int i = 0; i < devilInfo.devilAward.Count; i++)
                        {
                            PackItemInfo itemInfo = new PackItemInfo();
                            string itemId = devilInfo.devilAward[i].itemID;
                            int itemNum = devilInfo.devilAward[i].num;
                            itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                            if (!string.IsNullOrEmpty(itemInfo.iconPath))
                            {
                                this.devilAwardList.Add(itemInfo);
                            }
                        }
                        if (this.devilAwardList != null && this.devilAwardList.Count > 0)
                        {
                            this.OnUpdatedevilDemonUIGrid();
                        }
                    }
                    if (this.consumeLbl != null)
                    {
                        this.consumeLbl.text = devilInfo.NeedMaterial.ToString();
                    }
                }
            }
            else if (this.bossLv > 0)
            {
                Guild_building_devil_configDataVo devilInfo = GuildDevilCfgManager.GetDevilDemonPoolData(this.curDevilDemonPoolLv);
                if (devilInfo != null)
                {
                    if (devilInfo.devilAward.Count > 0)// 奖励列表为空不显示
                    {
                        for (int i = 0; i < devilInfo.devilAward.Count; i++)
                        {
                            PackItemInfo itemInfo = new PackItemInfo();
                            string itemId = devilInfo.devilAward[i].itemID;
                            int itemNum = devilInfo.devilAward[i].num;
                            itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                            if (!string.IsNullOrEmpty(itemInfo.iconPath))
                            {
                                this.devilAwardList.Add(itemInfo);
                            }
                        }
                        if (this.devilAwardList != null && this.devilAwardList.Count > 0)
                        {
                            this.OnUpdatedevilDemonUIGrid();
                        }
                    }
                    if (this.consumeLbl != null)
                    {
                        this.consumeLbl.text = devilInfo.NeedMaterial.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 刷新当前击杀奖
    /// </summary>
    private void OnUpdatekillAwardUIGrid()
    {
        // Rebuilds the first-kill grid from firstRankDataList.
        this.killAwardUIGrid.ClearCustomGrid();
        for (int i = 0; i < this.firstRankDataList.Count; i++)
        {
            this.killAwardUIGrid.AddCustomData(this.firstRankDataList[i]);
        }
        this.killAwardUIGrid.UpdateCustomView();
    }

    /// <summary>
    /// 刷新妖魔池中的奖励
    /// </summary>
    private void OnUpdatedevilDemonUIGrid()
    {
        // Rebuilds the pool reward grid from devilAwardList.
        this.devilDemonUIGrid.ClearCustomGrid();
        for (int i = 0; i < this.devilAwardList.Count; i++)
        {
            this.devilDemonUIGrid.AddCustomData(this.devilAwardList[i]);
        }
        this.devilDemonUIGrid.UpdateCustomView();
    }

    /// <summary>
    /// 显示中间模型
    /// </summary>
    private void OnLoadBossModeComplete(GameObject go, params object[] args)
    {
        // Called by LoadModel with args[0] as the asset name and args[1] as the scale passed after
        // it. A previous model is destroyed before the new one takes its place.
        if (args != null && args.Length > 0)
        {
            string objAssetName = args[0] as string;
            int scale = (int)args[1];
            if (go != null && !string.IsNullOrEmpty(objAssetName))
            {
                if (this.model != null)
                {
                    DestroyUtils.GameDestory(this.model);
                }

                this.model = go;
                this.model.name = objAssetName;
                // The prefab's own x scale is kept for the particle ratio below. Values under 0.01
                // are treated as 1, so a near-zero scale cannot inflate the ratio.
                float oldScaleValue = this.model.transform.localScale.x;
                if (oldScaleValue < 0.01f)
                {
                    oldScaleValue = 1;
                }
                this.model.transform.parent = this.m_bossBg.transform;
                Vector3 pos = Vector3.zero;
                pos.x = 0;
                pos.y = -126;
                pos.z = -151;
                this.model.transform.localPosition =  pos;
                // Placed under the backdrop at (0, -126, -151), scaled uniformly by the config
                // scale and turned 180 degrees about Y.
                this.model.transform.localScale = Vector3.one * scale;
                this.model.transform.localRotation = Quaternion.Euler(0, 180, 0);
                AnimationProxy animProxy = this.model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(animProxy, ActionName.AC_STAND, string.Empty, null);

                UtilTools.ChangeShader(this.model);
                Instance.Get<LightShaderConst>().SetLightConst(4);
                // The particle scale is the model's world x scale divided by the prefab scale. Abs
                // is needed because the 180-degree turn about Y alone negates m00. For example, a
                // world scale of 0.002 with prefab scale 1 gives 0.002.
                float vScale = Mathf.Abs(this.model.transform.localToWorldMatrix.m00) / oldScaleValue;
                NGUITools.AdjustParticlesToUI(this.model, vScale);

                // Child effects that finish loading later get the same particle scale and UI
                // render queue through their LoadModelComplete callback.
                ModelLoadEffect[] children = this.model.GetComponentsInChildren<ModelLoadEffect>(true);
                if (children != null && children.Length != 0)
                {
                    for (int i = 0; i < children.Length; i++)
                    {
                        children[i].LoadModelComplete = (GameObject effect) =>
                        {
                            if (effect)
                            {
                                NGUITools.AdjustParticlesToUI(effect, vScale);
                                UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                            }
                        };
                    }
                }

                UtilTools.SetLayer(this.model, LayerMask.NameToLayer("UIEffect"));
                UtilTools.SetModelEffectRenderQueneByUI(this.model, 1);
                this.model.SetActive(true);
                // Dragging on the backdrop rotates the model when the backdrop has a
                // SpinWithMouse.
                SpinWithMouse spin = this.m_bossBg.GetComponent<SpinWithMouse>();
                if (spin != null)
                {
                    spin.target = this.model.transform;
                }
            }
        }
    }

    /// <summary>
    /// 获取商行雇佣表格数据
    /// </summary>
    private void GetTradePlaceConfigData()
    {
        // The trade config is looked up by keys 1 to Count. For example, four entries are read as
        // levels 1 to 4. Missing keys are skipped, and the Request grid is rebuilt from the rest.
        this.mTradePlaceRequestList.Clear();
        for (int i = 1; i < this.guildTradeCfgManager.tradePlaceConfigDic.Count + 1; i++)
        {
            GuildTradeCfgManager.TradePlaceData tradePlaceData = this.guildTradeCfgManager.GetTradePlaceInfoByLv(i);
            if (tradePlaceData != null)
            {
                this.mTradePlaceRequestList.Add(tradePlaceData);
            }
        }
        GetTradeplaceRequestData(this.mTradePlaceRequestList);
    }

    public override void OnCreate(object arge)
    {
        // Requests the four config files. Each one arrives separately in OnConfigLoaded.
        string path = UtilTools.StringBuilder(ResourceDefine.XMLPath, "guild_building_trade_config");
        SetConfig(path);
        path = UtilTools.StringBuilder(ResourceDefine.XMLPath, "guild_building_mine_config");
        SetConfig(path);
        path = UtilTools.StringBuilder(ResourceDefine.XMLPath, "guild_building_tech_config");
        SetConfig(path);
        path = UtilTools.StringBuilder(ResourceDefine.XMLPath, "tech_point_config");
        SetConfig(path);
    }

    public override void OnConfigLoaded(VarStore store)
    {
        // store[0] is the requested path and store[1] the loaded asset. Both are taken out before
        // store.Collect().
        string url = store[0] as string;
        TextAsset configAsset = store[1] as TextAsset;
        store.Collect();
        if (configAsset != null)
        {
            // The path is matched by substring. None of the four names contains another, so each
            // asset reaches exactly one manager, and the tech and tech-point tables both go to the
            // library manager.
            if (url.Contains("guild_building_trade_config"))
            {
                this.guildTradeCfgManager.Init(configAsset.bytes);
            }
            else if (url.Contains("guild_building_mine_config"))
            {
                this.guildMineCfgManager.Init(configAsset.bytes);
            }
            else if (url.Contains("guild_building_tech_config"))
            {
                this.guildLibCfgManager.InitBuildingTech(configAsset.bytes);
            }
            else if (url.Contains("tech_point_config"))
            {
                this.guildLibCfgManager.InitTechPoint(configAsset.bytes);
            }
        }
    }

    /// <summary>
    /// 获取商贸厅响应发布数据
    /// </summary>
    /// <param name="list"></param>
    private void GetTradeplaceRequestData(List<GuildTradeCfgManager.TradePlaceData> list)
    {
        // Clears the Request grid and refills it in list order.
        if (list == null) return;
        this.mTradePlaceRequestUIGrid.ClearCustomGrid();
        for (int i = 0; i < list.Count; i++)
        {
            this.mTradePlaceRequestUIGrid.AddCustomData(list[i]);
        }
        this.mTradePlaceRequestUIGrid.UpdateCustomView();
    }

    /// <summary>
    /// 设置界面显示的两个个人物资和帮会物资
    /// </summary>
    /// <param name="myBuildMaterial"></param>
    /// <param name="guildBuildMaterail"></param>
    private void OnShowBuildMaterial(long myBuildMaterial, long guildBuildMaterail)
    {
        // Both material labels are written together, or neither if one is missing.
        if (this.mMyBuildMaterial != null && this.mGuildBuildMaterial != null)
        {
            this.mMyBuildMaterial.text = myBuildMaterial.ToString();
            this.mGuildBuildMaterial.text = guildBuildMaterail.ToString();
        }
    }

    /// <summary>
    /// 展示四方台列表
    /// </summary>
    private void OnShowFourSpavilionRightPart()
    {
        // On the first call, tmpLabelList is empty, so one grey label per level up to maxLevel is
        // cloned from DiscLabel. Each is named "DiscLabel" plus its level and stacked downward
        // from (-200, 227).
        if (tmpLabelList.Count != 0)
        {
            // On later calls the labels already exist, so only levels 1 to the current level are
            // turned green. For example, level 3 colours DiscLabel1 to DiscLabel3. Labels are
            // never turned back to grey here.
            for (int i = 0, max = this.curFourSpavilionLv; i < max; i++)
            {
                if (this.FourSpavilionParent != null)
                {
                    Transform trans = this.FourSpavilionParent.FindChild("Panel");
                    if (trans != null)
                    {
                        trans.FindChild(UtilTools.StringBuilder("DiscLabel", i + 1)).GetComponent<UILabel>().color = Color.green;
                    }
                }
            }
        }
        else
        {
            List<string> tmpStr = new List<string>();
            for (int i = 0; i < GuildCfgManager.maxLevel; i++)
            {
                tmpStr.Add(TextManager.GetUIString(UtilTools.StringBuilder("UIGuildBuildLv", (i + 1))));
            }
            Vector3 startPos = Vector3.zero;
            startPos.x = -200;
            startPos.y = 227;
            startPos.z = 0;
            for (int i = 0; i < tmpStr.Count; i++)
            {
                if (this.DiscLabel != null)
                {
                    UILabel label = UnityEngine.Object.Instantiate(this.DiscLabel) as UILabel;
                    if (label != null)
                    {
                        label.transform.parent = this.panel.transform;
                        label.transform.localScale = Vector3.one;
                        label.transform.localPosition = startPos + new Vector3(0, i * -LABELSPACE, 0);
                        label.text = tmpStr[i];
                        label.name = UtilTools.StringBuilder("DiscLabel", i + 1);
                        label.color = Color.gray;
                        tmpLabelList.Add(label);
                    }
                }
            }
            for (int i = 0, max = this.curFourSpavilionLv; i < max; i++)
            {
                if (this.FourSpavilionParent != null)
                {
                    Transform trans = this.FourSpavilionParent.FindChild("Panel");
                    if (trans != null)
                    {
                        trans.FindChild(UtilTools.StringBuilder("DiscLabel", i + 1)).GetComponent<UILabel>().color = Color.green;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 按钮点击事件
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        // Closing destroys this view and sends a bare building message with 0.
        if (sender == this.mCloseBtn.gameObject)
        {
            if (GUIManager.HasView<GuildBuildPanel>())
            {
                GUIManager.DestroyView<GuildBuildPanel>();
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, 0);
        }
        else if (sender == this.callBtn.gameObject)
        {
            // 只有指定职位可以召唤
            if (ObjectManager.mRole.miGuildPosition == (int)GuildMemberPosition.PERSON || ObjectManager.mRole.miGuildPosition == (int)GuildMemberPosition.GUILDMASTER)
            {
                // Summons at the smaller of the browsed and current pool level. For example,
                // browsed 2 with current 4 summons level 2. Only guild positions 0 and 1 may
                // summon; anyone else gets a tip.
                int callLv = this.tmpDevilDemonPoollv > this.curDevilDemonPoolLv ? this.curDevilDemonPoolLv : this.tmpDevilDemonPoollv;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_DP_SUMMON_BOSS, callLv);
            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuildLYC017"), PromptType.Style.OK);
            }
        }
        else if (sender == this.getAwardBtn.gameObject)
        {
            // The claim is sent, and the button is greyed out locally right away without waiting
            // for a reply.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_DP_GET_AWARD);
            UILabel lbl = this.getAwardBtn.transform.FindChild("Label").GetComponent<UILabel>();
            if (lbl != null)
            {
                lbl.color = Color.gray;
                this.getAwardBtn.GetComponent<BoxCollider>().enabled = false;
            }
            SystemText.ShowMsgTips(TextManager.GetUIString("UI19027"), PromptType.Style.OK);
        }
        else if (sender == this.mbtnPlus.gameObject)
        {
            // Each +/- button parses the current input (0 when it cannot be parsed), applies its
            // step, then caps the value. Plus buttons are capped by the material pool in
            // SetUseCountWithLimit; minus buttons are clamped at 0.
            this.useCount = UtilTools.LongParse(this.mlblInputNum.text.ToString(), 0);
            this.useCount++;
            this.SetUseCountWithLimit();
        }
        else if (sender == this.mbtnPlus2.gameObject)
        {
            this.useCount = UtilTools.LongParse(this.mlblInputNum.text.ToString(), 0);
            this.useCount = this.useCount + constMulUse;
            this.SetUseCountWithLimit();
        }
        else if (sender == this.mbtnMinus.gameObject)
        {
            this.useCount = UtilTools.LongParse(this.mlblInputNum.text.ToString(), 0);
            this.useCount--;
            if (this.useCount <= 0)
            {
                this.useCount = 0;
            }
            this.mlblInputNum.text = this.useCount.ToString();
        }
        else if (sender == this.mbtnMinus2.gameObject)
        {
            this.useCount = UtilTools.LongParse(this.mlblInputNum.text.ToString(), 0);
            this.useCount = this.useCount - constMulUse;
            if (this.useCount <= 0)
            {
                this.useCount = 0;
            }
            this.mlblInputNum.text = this.useCount.ToString();
        }
        else if (sender == this.mSureBtn.gameObject)
        {
            // Nothing is sent unless one of the two source toggles is on. The parsed count is
            // written back to the label, so stray input is normalised before sending.
            if (!this.mMyMaterial.value && !this.mGuildMaterial.value) return;
            if (string.IsNullOrEmpty(this.mlblInputNum.text))
            {
                this.useCount = 0;
            }
            else
            {
                this.useCount = UtilTools.LongParse(this.mlblInputNum.text.ToString(), 0);
                this.mlblInputNum.text = this.useCount.ToString();
            }
            if (this.useCount > 0)
            {
                // The upgrade request carries the material source (GuildPosition) and the count,
                // and is sent only for a positive count. The reply is handled in
                // GetServerMsgRefreshGuildAchitecture.
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_UPGRADE, GuildPosition, this.useCount);
            }
        }
        else if (sender == this.getBtn.gameObject)
        {
            // Claims the mine output. The result arrives as OPERATE_BUILDING_QUERY_MINE_INFO and
            // is handled by GetServerMsgRefreshMineHole.
            if (mSelectedUIGridItem == (int)GuildAchitectureType.MINEHOLE)
            {
                this.getBtn.GetComponent<BoxCollider>().enabled = true;
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_PLAYER_GET_MATERIAL);
            }
        }
        else if (sender == this.mLeftBtn.gameObject)
        {
            OnClickMinusLv();
        }
        else if (sender == this.mRightBtn.gameObject)
        {
            OnClickPlusLv();
        }
    }

    /// <summary>
    /// 根据物资来源限制捐献数量并显示
    /// </summary>
    private void SetUseCountWithLimit()
    {
        // Caps the input at the chosen pool's material. For example, with 25 personal material,
        // input 20 plus 10 becomes 25. If GuildPosition is NONE, the label is left unchanged.
        if (GuildPosition == (int)GuildMemberPosition.PERSON)
        {
            if (this.useCount >= this.curMyBuildMaterial)
            {
                this.useCount = this.curMyBuildMaterial;
            }
            this.mlblInputNum.text = this.useCount.ToString();
        }
        else if (GuildPosition == (int)GuildMemberPosition.GUILDMASTER)
        {
            if (this.useCount >= this.curGuildBuildMaterail)
            {
                this.useCount = this.curGuildBuildMaterail;
            }
            this.mlblInputNum.text = this.useCount.ToString();
        }
    }

    /// <summary>
    /// 确定重置技能点
    /// </summary>
    /// <param name="data"></param>
    private void OnSureResetTechPoint(PromptType data)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_BUILDING, mSelectedUIGridItem + 1, (int)GuildBuildMsgDefine.GuildBuildClientMsgToServer.OPERATE_BUILDING_RESET_TECH_POINT);
    }

    /// <summary>
    /// 查看上一级
    /// </summary>
    private void OnClickMinusLv()
    {
        // Passes the selected building's own browsed-level field by ref, so the Minus/Plus helpers
        // change that field directly. The pool has its own rules.
        switch (this.mSelectedUIGridItem)
        {
            case (int)GuildAchitectureType.HALL:
                this.MinusBuildingLv((int)GuildAchitectureType.HALL, ref this.tmpHallLv);
                break;
            case (int)GuildAchitectureType.MINEHOLE:
                this.MinusBuildingLv((int)GuildAchitectureType.MINEHOLE, ref this.tmpMineHoleLv);
                break;
            case (int)GuildAchitectureType.TRADEPLACE:
                this.MinusBuildingLv((int)GuildAchitectureType.TRADEPLACE, ref this.tmpTradePlace);
                break;
            case (int)GuildAchitectureType.FOURSPAVILION:
                this.MinusBuildingLv((int)GuildAchitectureType.FOURSPAVILION, ref this.tmpFourSpavilionLv);
                break;
            case (int)GuildAchitectureType.LIBRARYSPAVILION:
                this.MinusBuildingLv((int)GuildAchitectureType.LIBRARYSPAVILION, ref this.tmpLibrarySpavilionlv);
                break;
            case (int)GuildAchitectureType.DEVILDEMONPOOL:
                this.MinusDevilDemonPoolLv();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 查看下一级
    /// </summary>
    private void OnClickPlusLv()
    {
        switch (this.mSelectedUIGridItem)
        {
            case (int)GuildAchitectureType.HALL:
                this.PlusBuildingLv((int)GuildAchitectureType.HALL, ref this.tmpHallLv);
                break;
            case (int)GuildAchitectureType.MINEHOLE:
                this.PlusBuildingLv((int)GuildAchitectureType.MINEHOLE, ref this.tmpMineHoleLv);
                break;
            case (int)GuildAchitectureType.TRADEPLACE:
                this.PlusBuildingLv((int)GuildAchitectureType.TRADEPLACE, ref this.tmpTradePlace);
                break;
            case (int)GuildAchitectureType.FOURSPAVILION:
                this.PlusBuildingLv((int)GuildAchitectureType.FOURSPAVILION, ref this.tmpFourSpavilionLv);
                break;
            case (int)GuildAchitectureType.LIBRARYSPAVILION:
                this.PlusBuildingLv((int)GuildAchitectureType.LIBRARYSPAVILION, ref this.tmpLibrarySpavilionlv);
                break;
            case (int)GuildAchitectureType.DEVILDEMONPOOL:
                this.PlusDevilDemonPoolLv();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 普通建筑查看上一级
    /// </summary>
    private void MinusBuildingLv(int index, ref int tmpLv)
    {
        // A negative browsed level means the level is not known yet, so nothing happens. The level
        // goes down by one but not below 0, and the left arrow hides at 0.
        if (tmpLv < 0) return;
        if (tmpLv > 0)
        {
            tmpLv--;
        }
        if (tmpLv == 0)
        {
            this.mLeftBtn.gameObject.SetActive(false);
            this.mRightBtn.gameObject.SetActive(true);
        }
        else
        {
            this.mLeftBtn.gameObject.SetActive(true);
            this.mRightBtn.gameObject.SetActive(true);
        }
        OnClickChangeTextrueByLv(index, tmpLv);
    }

    /// <summary>
    /// 普通建筑查看下一级
    /// </summary>
    private void PlusBuildingLv(int index, ref int tmpLv)
    {
        // Moves the browsed level up by one. When it reaches maxLevel, the right arrow is hidden.
        // For example, with maxLevel 10, going from 9 to 10 hides it.
        if (tmpLv < 0) return;
        tmpLv++;
        if (tmpLv == GuildCfgManager.maxLevel)
        {
            this.mLeftBtn.gameObject.SetActive(true);
            this.mRightBtn.gameObject.SetActive(false);
        }
        else
        {
            this.mLeftBtn.gameObject.SetActive(true);
            this.mRightBtn.gameObject.SetActive(true);
        }
        OnClickChangeTextrueByLv(index, tmpLv);
    }

    /// <summary>
    /// 妖魔池查看上一级
    /// </summary>
    private void MinusDevilDemonPoolLv()
    {
        // At browsed level 0 this only re-shows the level 1 preview, with a cost of "0" and
        // summoning disabled. Otherwise the level goes down by one; at 0 both pool buttons are
        // disabled.
        if (this.tmpDevilDemonPoollv == -1) return;
        if (this.tmpDevilDemonPoollv == 0)
        {
            this.mLeftBtn.gameObject.SetActive(false);
            this.mRightBtn.gameObject.SetActive(true);
            if (this.curTimes != null)
            {
                this.curTimes.text = this.tmpDevilDemonPoollv.ToString();
            }
            this.SetButtonEnable(this.callBtn, false);
            this.ShowDevilDemonPoolLv(this.tmpDevilDemonPoollv + 1, false);
        }
        else if (this.tmpDevilDemonPoollv > 0)
        {
            this.tmpDevilDemonPoollv--;
            if (this.tmpDevilDemonPoollv == 0)
            {
                this.mLeftBtn.gameObject.SetActive(false);
                this.mRightBtn.gameObject.SetActive(true);
                this.SetButtonEnable(this.callBtn, false);
                this.SetButtonEnable(this.getAwardBtn, false);
            }
            else
            {
                this.mLeftBtn.gameObject.SetActive(true);
                this.mRightBtn.gameObject.SetActive(true);
                this.SetButtonEnable(this.callBtn, true);
                this.SetGetAwardBtnState(this.tmpDevilDemonPoollv);
            }
            if (this.curTimes != null)
            {
                this.curTimes.text = this.tmpDevilDemonPoollv.ToString();
            }
            this.ShowDevilDemonPoolLv(this.tmpDevilDemonPoollv, true);
        }

        // Re-applies the activity, cooldown and no-summons-left checks after the button was
        // enabled above.
        if (GuildBuildLeftPanel.isShowActivity || this.callBossTime > 0 || this.remainTimes.Equals(0))
        {
            SetCallBtnStateDisable();
        }
    }

    /// <summary>
    /// 妖魔池查看下一级
    /// </summary>
    private void PlusDevilDemonPoolLv()
    {
        // Browsing cannot go past the pool's current level. The level is raised and then lowered
        // again with a tip; for example, current 3 and browsed 3 stays at 3. An unbuilt pool also
        // only shows the tip.
        if (this.tmpDevilDemonPoollv == -1) return;
        if (this.tmpDevilDemonPoollv >= 0)
        {
            if (this.tmpDevilDemonPoollv == 0 && this.curDevilDemonPoolLv == 0)
            {
                this.mLeftBtn.gameObject.SetActive(false);
                this.mRightBtn.gameObject.SetActive(true);
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuildLYC009"), PromptType.Style.OK);
                return;
            }

            this.tmpDevilDemonPoollv++;
            if (this.tmpDevilDemonPoollv > this.curDevilDemonPoolLv)
            {
                this.mLeftBtn.gameObject.SetActive(true);
                this.mRightBtn.gameObject.SetActive(true);
                this.tmpDevilDemonPoollv--;
                SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildBuildLYC009"), PromptType.Style.OK);
                return;
            }

            if (this.tmpDevilDemonPoollv == GuildCfgManager.maxLevel)
            {
                this.mLeftBtn.gameObject.SetActive(true);
                this.mRightBtn.gameObject.SetActive(false);
            }
            else
            {
                this.mLeftBtn.gameObject.SetActive(true);
                this.mRightBtn.gameObject.SetActive(true);
            }
            if (this.curTimes != null)
            {
                this.curTimes.text = this.tmpDevilDemonPoollv.ToString();
            }
            this.SetButtonEnable(this.callBtn, true);
            this.SetGetAwardBtnState(this.tmpDevilDemonPoollv);
            this.ShowDevilDemonPoolLv(this.tmpDevilDemonPoollv, true);
        }

        if (GuildBuildLeftPanel.isShowActivity || this.callBossTime > 0 || this.remainTimes.Equals(0))
        {
            SetCallBtnStateDisable();
        }
    }

    /// <summary>
    /// 设置按钮文字颜色和是否可点击
    /// </summary>
    private void SetButtonEnable(UIButton btn, bool enable)
    {
        // Colour and collider change together: white and clickable, or grey and not clickable.
        // Nothing changes if the Label child has no UILabel.
        if (btn == null) return;
        UILabel lbl = btn.transform.FindChild("Label").GetComponent<UILabel>();
        if (lbl != null)
        {
            lbl.color = enable ? Color.white : Color.gray;
            btn.GetComponent<BoxCollider>().enabled = enable;
        }
    }

    /// <summary>
    /// 根据查看的等级设置领奖按钮
    /// </summary>
    private void SetGetAwardBtnState(int lv)
    {
        // The claim button is clickable only when the browsed level is the boss level and the
        // server's claim flag is 1.
        this.SetButtonEnable(this.getAwardBtn, lv == this.bossLv && this.isCanGetAward == 1);
    }

    /// <summary>
    /// 按等级刷新妖魔池的首杀奖、奖励、消耗和模型
    /// </summary>
    private void ShowDevilDemonPoolLv(int lv, bool showConsume)
    {
        // Redraws the pool page for the browsed level. commonDataArr is indexed by lv directly.
        // The reward grids are redrawn only when their new lists are not empty.
        if (this.devilAwardList.Count != 0)
        {
            this.devilAwardList.Clear();
        }
        if (this.firstRankDataList.Count != 0)
        {
            this.firstRankDataList.Clear();
        }

        string awardStr = this.commonDataArr[lv].FirstRankAwardList;
        if (!string.IsNullOrEmpty(awardStr))
        {
            string[] strs = awardStr.Split(new char[] { ':', ',' });
            for (int i = 0; i < strs.Length / 2; i++)
            {
                PackItemInfo itemInfo = new PackItemInfo();
                string itemId = strs[i * 2];
                int itemNum = UtilTools.IntParse(strs[i * 2 + 1]);
                if (itemNum == 0) continue;
                itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                if (!string.IsNullOrEmpty(itemInfo.iconPath))
                {
                    this.firstRankDataList.Add(itemInfo);
                }
            }
            if (this.firstRankDataList.Count > 0)
            {
                this.OnUpdatekillAwardUIGrid();
            }
        }

        Guild_building_devil_configDataVo devilInfo = GuildDevilCfgManager.GetDevilDemonPoolData(lv);
        if (devilInfo != null && devilInfo.bossIdList.Count > 0)
        {
            if (devilInfo.devilAward.Count > 0)
            {
                for (int i = 0; i < devilInfo.devilAward.Count; i++)
                {
                    PackItemInfo itemInfo = new PackItemInfo();
                    string itemId = devilInfo.devilAward[i].itemID;
                    int itemNum = devilInfo.devilAward[i].num;
                    itemInfo = Instance.Get<ShowTip>().GetItemInfo(itemId, itemNum);
                    if (!string.IsNullOrEmpty(itemInfo.iconPath))
                    {
                        this.devilAwardList.Add(itemInfo);
                    }
                }
                if (this.devilAwardList.Count > 0)
                {
                    this.OnUpdatedevilDemonUIGrid();
                }
            }
            // The cost shows the level's NeedMaterial, or "0" for the unbuilt-pool preview.
            if (this.consumeLbl != null)
            {
                this.consumeLbl.text = showConsume ? devilInfo.NeedMaterial.ToString() : "0";
            }
            if (this.bossName != null)
            {
                string bossNameText = TextManager.GetNameString(devilInfo.bossIdList[0]);
                if (!string.IsNullOrEmpty(bossNameText))
                {
                    this.bossName.text = bossNameText;
                }
            }
            string objName = NPCManager.GetObjectResouce(devilInfo.bossIdList[0]);
            if (!string.IsNullOrEmpty(objName))
            {
                ResourceManager.LoadModel(UtilTools.StringBuilder(string.Empty, objName), objName, OnLoadBossModeComplete, true, objName, devilInfo.Scale);
            }
        }
    }

    /// <summary>
    /// 根据等级切换建筑图片
    /// </summary>
    private void OnClickChangeTextrueByLv(int index, int lv)
    {
        // Swaps only the building picture for the browsed level. Progress, title and level text
        // stay as they are.
        GuildCfgManager.GuildBuildConfigInfo guildAchitectureInfo = GuildCfgManager.GetGuildBuildConfigDataByIndex(index, lv);
        if (guildAchitectureInfo != null && this.mGuildAchitectureSprite != null)
        {
            UtilTools.SetMainTexture(this.mGuildAchitectureSprite, string.Format(guildAchitectureInfo.TexturePath, Language.LanguageVersion.ToString()));
        }
    }

    /// <summary>
    /// 根据等级设置左右箭头按钮
    /// </summary>
    private void SetArrowBtnState(int curLv)
    {
        // Level 0 hides the left arrow, maxLevel hides the right arrow, and any other level shows
        // both.
        if (this.mLeftBtn == null || this.mRightBtn == null) return;
        if (curLv == 0)
        {
            this.mLeftBtn.gameObject.SetActive(false);
            this.mRightBtn.gameObject.SetActive(true);
        }
        else if (curLv == GuildCfgManager.maxLevel)
        {
            this.mLeftBtn.gameObject.SetActive(true);
            this.mRightBtn.gameObject.SetActive(false);
        }
        else
        {
            this.mLeftBtn.gameObject.SetActive(true);
            this.mRightBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 菜单Toggle事件绑定
    /// </summary>
    private void SetToggleState()
    {
        // 个人建设栏按钮绑定事件
        if (this.mMyMaterial != null)
        {
            // The handlers change GuildPosition only when their toggle turns on. Turning a toggle
            // off keeps the last source.
            EventDelegate.Add(this.mMyMaterial.onChange, delegate()
            {
                if (this.mMyMaterial == null) return;
                if (this.mMyMaterial.value)
                {
                    GuildPosition = (int)GuildMemberPosition.PERSON;
                }
            });
        }

        if (this.mGuildMaterial != null)
        {
            EventDelegate.Add(this.mGuildMaterial.onChange, delegate()
            {
                if (this.mGuildMaterial == null) return;
                if (this.mGuildMaterial.value)
                {
                    GuildPosition = (int)GuildMemberPosition.GUILDMASTER;
                }
            });
        }
    }

    /// <summary>
    /// 隐藏时回调
    /// </summary>
    public override void OnHide()
    {
        // Stops the name binding that OnShow set up.
        BindPropManager.UnBindProp(ObjectManager.mRole, "Name", OnNameChanged);
        base.OnHide();
    }

    /// <summary>
    ///  must fill it, the base class function.
    /// </summary>
    public override void OnDestroy()
    {
        // Unregisters the server reply handler and removes the summon timer, so neither can call
        // back into a destroyed panel. It then drops the widget references and clears the lists.
        CustomSystem.UnRegistCustomCallback(471, this.OnRegistCallBack);

        if (TimerManager.IsHaveTimer("CallBossTimeCountDown"))
        {
            TimerManager.DestroyTimer("CallBossTimeCountDown");
        }

        this.mCloseBtn = null;
        this.mLeftBtn = null;
        this.mRightBtn = null;
        this.mGuildAchitectureUIGrid = null;
        this.m_selectFrame = null;
        this.curLv = null;
        this.nextLv = null;
        this.getBtn = null;
        this._yestodayRevenueList.Clear();
        this._getAwardList.Clear();

        this.m_singleSelectionButton = null;
        this.mTradePlaceSendUIGrid = null;
        this.mTradePlaceRequestUIGrid = null;
        this.send = null;
        this.request = null;
        this.countDown = null;
        this.mTradePlaceRequestList.Clear();

        this.mLibrarySpavilionUIGrid = null;
        this.guildDonateValue = null;
        this.tmpLabelList.Clear();
        this.DiscLabel = null;

        this.mlblInputNum = null;
        this.mbtnPlus = null;
        this.mbtnMinus = null;
        this.mbtnPlus2 = null;
        this.mbtnMinus2 = null;
        this.mSureBtn = null;
        this.m_Progress = null;
        this.mMyMaterial = null;
        this.mGuildMaterial = null;
        this.mTitle = null;
        this.mLvLabel = null;
        this.mGuildAchitectureSprite = null;
        this.mMyBuildMaterial = null;
        this.mGuildBuildMaterial = null;

        this.killAwardUIGrid = null;
        this.devilDemonUIGrid = null;
        this.getAwardBtn = null;
        this.consumeLbl = null;
        this.callBtn = null;
        this.countDownLbl = null;
        this.bossName = null;
        this.remainTimesLbl = null;
        base.OnDestroy();
    }

    /// <summary>
    /// 藏书阁数据
    /// </summary>
    public class LibrarySpavilionData
    {
        /// <summary>
        /// ID is kept as a string for matching against reply IDs and is parsed to an integer only
        /// for sorting. lv is overwritten in place by learn replies.
        /// </summary>
        public string ID = string.Empty;
        public int lv = -1;
        public LibrarySpavilionData() { }
    }

    /// <summary>
    /// 商贸厅数据
    /// </summary>
    public class TradePlaceData
    {
        /// <summary>
        /// Built from each entry of the trade query reply. curNum / maxNum drives the row's
        /// progress bar.
        /// </summary>
        public string demandName = string.Empty; //需求方
        public string itemID = string.Empty;     //物品名
        public int maxNum = -1;                  //物品总需求量
        public int curNum = -1;                  //当前需求量
        public int sendNumPer = -1;              //每次发布量

        public TradePlaceData() { }
    }
}
