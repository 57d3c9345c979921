/*
 * Shows every configured mount in a scrollable grid, merges in the server's per-ride objects, and
 * drives the detail area, the 3D model and the ride commands for whichever mount is selected.
 * OnShow creates a RideView, which registers for the ride game view, caches each server object as
 * a RemoteRideVo keyed by its Config string, and calls back into RefreshMountData on every add,
 * remove or property change. RefreshMountData(bool) rebuilds the grid with owned rides first,
 * sorted by fight value from high to low, and the unowned ones after them. Picking a grid item
 * resets to the first tab and runs OnSetCurrent, which feeds the three tab sub-panels, sets the
 * buttons and labels and loads the model. Server replies arrive through the custom message
 * callback registered in OnShow. OnHide removes every registration and destroys the RideView, so
 * the ride cache exists only between OnShow and OnHide.
 */
using UnityEngine;
using System.Collections.Generic;
using SysUtils;
using System;

public class MountsPanel : IView
{
    /// <summary>
    /// Number of right-hand tabs; it sizes the four tab arrays and bounds the CurrentTabIndex
    /// setter to 0..2.
    /// </summary>
    private const int TOTALCOUNT = 3;
    /// <summary>
    /// Ride id that gets special handling: its injection state and remaining time drive the infuse
    /// button, and activating it can need the king office.
    /// </summary>
    private static readonly string ancestorDragonMount = "Ride2210001";
    #region Ride ClientMessage
    //坐骑
    public enum CSRideMsg
    {
        CS_RIDE_ACTIVATE = 0, //激活（VarList中RideConfig）
        CS_RIDE_REST = 1,//休息（VarList中RideIndex）
        CS_RIDE_FREE = 2,//未装备坐骑，传回原始状态
        CS_RIDE_UPGRADE_LEVEL = 3,//升级（VarList中RideIndex）
        CS_RIDE_UPGRADE_STEP = 4,//进阶（VarList中RideIndex）
        CS_RIDE_REDUCE = 5,//坐骑退化（VarList中RideIndex）
        CS_RIDE_UP_ONCE = 6,//坐骑培养(VarList中RideIndex、TypeConsume)
        CS_RIDE_STAR = 7,//坐骑打星(VarList中RideIndex、TypeConsume)
        CS_RIDE_QUALITY = 8, //坐骑升品(VarList中RideIndex、UpQualityType)
        CS_RIDE_SKILL = 9,//坐骑技能（VarList中RideIndex，2:坐骑技能重制；19:坐骑技能升级）
        CS_RIDE_INJECTION = 10, // 坐骑神力灌输，VarList中4RideIndex
        CS_RIDE_QUERY_INJECTION = 11, // 查询神力灌输剩余时间，用于暂离
    }

    public enum UpQualityType
    {
        SC_QUALITY_ITEM = 0, //道具升品（VarList中RideIndex，ItemPos）
        SC_QUALITY_RIDE = 1, //坐骑升品（VarList中RideIndex）
    }

    /// <summary>
    /// Reply types read from index 2 of the reply VarList; from 5 on the numbering differs from
    /// CSRideMsg (STAR is 5 here but 7 there), so a reply type is not the request code.
    /// </summary>
    public enum SCRideMsg
    {
        SC_RIDE_ACTIVATE = 0,
        SC_RIDE_REST = 1,
        SC_RIDE_FREE = 2,
        SC_RIDE_UPGRADE_LEVEL = 3,
        SC_RIDE_UPGRADE_STEP = 4,
        SC_RIDE_STAR = 5,
        SC_RIDE_QUALITY = 6,
        SC_RIDE_GET_SKILL = 7,
        SC_RIDE_INJECTION = 8, //坐骑神力灌输，VarList中4RideIndex
    }

    enum ActivedState : byte
    {
        PermanentActived = 0,   //永久激活
        TemporaryActived = 1,   //临时激活
    }

    /// <summary>
    /// Result codes read from index 4 of the reply VarList; each reply type in
    /// OnRideMessageCallback reacts to only some of them and ignores the rest.
    /// </summary>
    enum RideOptResult
    {
        RideOpt_Failed = 0,
        RideOpt_Success = 1,
        RideOpt_RideContainerFull = 2,
        RideOpt_RideContainerEmpty = 3,
        RideOpt_RideStateNoActived = 4,    //设置休息时，没有这个magic，会返回这个状态
        RideOpt_RideAlreadyExist = 5,
        RideOpt_LawlessInScene = 6,
        RideOpt_NeedToRideStep = 7,
        RideOpt_Not_King = 8, //只有盟主可以操作
        RideOpt_RideInjection_Fail = 11, //已经有坐骑在灌输神力
    }
    #endregion
    #region RideView
    /// <summary>
    /// Links the game-view callbacks for the ride view to the panel and keeps the cache of server
    /// ride data that the panel reads through GetNoRemoteRideById. The constructor registers the
    /// callback, and Destory must run to unregister it, which OnHide does.
    /// </summary>
    private class RideView : IDataView
    {
        /// <summary>
        /// Game view id used both to register the callback and to look up the view and its objects.
        /// </summary>
        private const int VIEWRIDEID = 11;
        MountsPanel mPanel;
        /// <summary>
        /// One entry per ride the server currently holds, keyed by the Config property; the panel
        /// treats presence in this dictionary as owning the ride.
        /// </summary>
        Dictionary<string, MountsPanel.RemoteRideVo> mRemoteRides;
        /// <summary>
        /// Configured ride definitions; property changes and removals refresh the panel only for
        /// rides whose id appears here.
        /// </summary>
        LocalRideVo[] mLocalRides;
        public RideView(MountsPanel panel, UIGrid grid, LocalRideVo[] localData)
        {
            mPanel = panel;
            mLocalRides = localData;
            mRemoteRides = new Dictionary<string, RemoteRideVo>();
            ViewSystem.RegistViewCallback(VIEWRIDEID, this);
        }

        /// <summary>
        /// Initial sync of everything already in the view. Object slots are 1-based, so a capacity
        /// of 4 reads slots 1 to 4; empty slots come back null and are skipped. Each object read is
        /// pushed to the panel one at a time through RefreshMountData(vo).
        /// </summary>
        public void QueryData()
        {
            ZenvaLor.Interface.IGameView view = Instance.Get<Game>().mGameClient.GetView(VIEWRIDEID);
            if (view != null)
            {
                int capacity = view.GetCapacity();
                int index = -1;
                for (int i = 0; i < capacity; i++)
                {
                    index = i + 1;
                    ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(VIEWRIDEID, index);
                    if (viewObj != null)
                    {
                        MountsPanel.RemoteRideVo vo = OnReadProperty(viewObj, index);
                        mPanel.RefreshMountData(vo);
                    }
                }
            }
        }

        /// <summary>
        /// Empties and drops the cache and unregisters the view callback; after this
        /// GetNoRemoteRideById can no longer be called, which is why OnHide clears its reference
        /// right away.
        /// </summary>
        public void Destory()
        {
            mRemoteRides.Clear();
            mRemoteRides = null;
            mLocalRides = null;
            ViewSystem.UnRegistViewCallback(VIEWRIDEID, this);
        }

        /// <summary>
        /// Read-only lookup that returns null when the ride is not owned and never creates an
        /// entry; the panel uses that null as its not-owned marker.
        /// </summary>
        public MountsPanel.RemoteRideVo GetNoRemoteRideById(string rideId)
        {
            if (mRemoteRides.ContainsKey(rideId))
            {
                return mRemoteRides[rideId];
            }
            return null;
        }

        /// <summary>
        /// Get-or-create: an existing entry is returned as is, so each property read updates the
        /// same object that panel fields such as mCurRemoteRideVo may already hold.
        /// </summary>
        private MountsPanel.RemoteRideVo GetRemoteRideById(string rideId)
        {
            MountsPanel.RemoteRideVo vo = GetNoRemoteRideById(rideId);
            if (vo != null)
                return vo;
            vo = new MountsPanel.RemoteRideVo();
            vo.rideId = rideId;
            mRemoteRides.Add(vo.rideId, vo);
            return vo;
        }

        /// <summary>
        /// Reads one server object into its cached entry. Config is read first because it is the
        /// key; without it nothing is read and null is returned. Every other property is written
        /// straight into the entry's fields by ref.
        /// </summary>
        private MountsPanel.RemoteRideVo OnReadProperty(ZenvaLor.Interface.IGameViewObj viewObj, int index)
        {
            if (viewObj != null)
            {
                string config = string.Empty;
                if (viewObj.QueryPropString("Config", ref config))
                {
                    MountsPanel.RemoteRideVo vo = GetRemoteRideById(config);
                    // The slot index is stored so the rest and activate commands can send it back
                    // to the server.
                    vo.index = index;
                    viewObj.QueryPropString("Script", ref vo.script);
                    viewObj.QueryPropInt("RideActived", ref vo.rideActived);
                    viewObj.QueryPropInt("RideLevel", ref vo.level);
                    viewObj.QueryPropInt("RideStep", ref vo.stepLevel);
                    viewObj.QueryPropInt("RideQuality", ref vo.qualityLevel);
                    viewObj.QueryPropInt("RideStar", ref vo.starLvel);
                    viewObj.QueryPropInt("SurfaceIndex", ref vo.SurfaceIndex);
                    viewObj.QueryPropInt("RideExp", ref vo.RideExp);
                    viewObj.QueryPropInt("CanRideBattle", ref vo.RideBattle);
                    viewObj.QueryPropInt("CanChangeSurface", ref vo.ChangeSurface);
                    viewObj.QueryPropInt("CanRideSkill", ref vo.RideSkill);
                    viewObj.QueryPropString("ActiveSkill", ref vo.ActiveSkill);
                    viewObj.QueryPropString("PassiveSkill", ref vo.PassiveSkill);
                    viewObj.QueryPropInt("RideInjectionTime", ref vo.experienceTime);
                    viewObj.QueryPropInt("RideInjectionState", ref vo.ancestorDragonActivedState);
                    return vo;
                }
            }
            return null;
        }

        #region IRideView
        /// <summary>
        /// An added object is refreshed without checking mLocalRides, unlike the change and remove
        /// handlers; RefreshMountData itself ignores ride ids that have no local definition.
        /// </summary>
        public void on_view_add(int view_id, int obj_index)
        {
            ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                MountsPanel.RemoteRideVo vo = OnReadProperty(viewObj, obj_index);
                mPanel.RefreshMountData(vo);
            }
        }
        public void on_view_remove(int view_id, int obj_index)
        {
            ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                string config = string.Empty;
                if (viewObj.QueryPropString("Config", ref config))
                {
                    // The properties are read once more, then the entry is dropped from the
                    // cache before the grid refresh, so the ride shows as not owned.
                    MountsPanel.RemoteRideVo vo = OnReadProperty(viewObj, obj_index);
                    if (mRemoteRides.ContainsKey(config))
                    {
                        mRemoteRides.Remove(config);
                    }
                    // The match is by ride id and the loop does not break, so each matching local
                    // entry triggers one refresh.
                    for (int i = 0; i < mLocalRides.Length; i++)
                    {
                        if (mLocalRides[i].id == vo.rideId)
                        {
                            mPanel.RefreshMountData(vo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All properties are read again whatever the changed name is, so any single change
        /// refreshes the whole cached entry and, for a ride with a local definition, its grid item.
        /// </summary>
        public void on_view_object_property_change(int view_id, int obj_index, string name)
        {
            ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(view_id, obj_index);
            if (viewObj != null)
            {
                MountsPanel.RemoteRideVo vo = OnReadProperty(viewObj, obj_index);
                for (int i = 0; i < mLocalRides.Length; i++)
                {
                    if (mLocalRides[i].id == vo.rideId)
                    {
                        mPanel.RefreshMountData(vo);
                    }
                }
            }
        }
        /// <summary>
        /// The remaining view callbacks do nothing; the panel reacts only to objects being added,
        /// removed or changed.
        /// </summary>
        public void on_view_object_property(int view_id, int obj_index, int count) { }
        public void on_create_view(int view_id, int capacity) { }
        public void on_delete_view(int view_id) { }
        public void on_view_property(int view_id, int count) { }
        #endregion
    } 
    #endregion

    #region Ride RemoteRideVo
    /// <summary>
    /// Server-side state of one owned ride, filled by RideView.OnReadProperty. The int flags are
    /// turned into bools by comparing with 1, so any other value, including 0, reads as false.
    /// </summary>
    public class RemoteRideVo
    {
        public string rideId;   //坐骑数据ID
        public string script;
        public int rideActived; //坐骑激活标志
        /// <summary>
        /// 1-based slot of the object in the ride view; the rest and activate commands send it.
        /// </summary>
        public int index;
        public int level;   //坐骑等级
        public int stepLevel;   //坐骑阶数
        public int qualityLevel; //坐骑品阶
        public int starLvel;// 星级（0~5）
        public int SurfaceIndex; //外观模型ID
        public int RideExp;       //坐骑经验
        public int RideBattle;    //可跑骑标志
        public int ChangeSurface; //可切换外观标志
        public int RideSkill;     //可释放坐骑技能标志
        public string ActiveSkill;    //战骑技能
        public string PassiveSkill;   //坐骑被动技能
        public int experienceTime; // 剩余时间，单位秒
        public int ancestorDragonActivedState;// 灌输状态 0 没灌输，1灌输

        public RemoteRideVo()
        {
        }

        /// <summary>
        /// OnSetCurrent uses this to choose between showing the activate and degenerate buttons and
        /// showing the rest button.
        /// </summary>
        public bool actived
        {
            get { return rideActived == 1; }
        }

        public bool bCanRideBattle
        {
            get { return RideBattle == 1; }
        }

        public bool bCanChangeSurface
        {
            get { return ChangeSurface == 1; }
        }

        public bool bCanRideSkill
        {
            get { return RideSkill == 1; }
        }
    }
    #endregion

    /// <summary>
    /// Entry for the ride with the special id, taken from its latest refresh; OnSetCurrent reads
    /// its remaining injection time from here.
    /// </summary>
    private RemoteRideVo ancestorDragonData;
    private UILabel experienceTime; // 剩余时间，单位小时
    private UIButton infuseSoulBtn;
    private UIButton mbtnRest;
    private UIButton mbtnActivate;
    private UIButton mbtnBlood;
    private UnityEngine.GameObject mclosedBtn;
    private UILabel mlabOpenBattle;
    private UILabel mlabOpenSkill;
    private UILabel mlabMax;

    UIGrid mGrid;
    UIScrollView mScrollView;
    private RideView rideview;
    private UITexture mGround;
    private GameObject model;
    private GameObject modelParent;
    private UITexture mModelTexture;   // Model旋转指引
    UIGridItem mLastGridItem;
    private Vector3 tempOneUpBtnVec = Vector3.zero;
    private Vector3 tempTenUpBtnVec = Vector3.zero;
    /// <summary>
    /// Server data for the selected ride, or null when that ride is not owned; most button handlers
    /// and OnSetCurrent branch on this null.
    /// </summary>
    RemoteRideVo mCurRemoteRideVo;
    private UISprite mountStepsSprite;
    private UINumLabel fightValueLabel;
    private UILabel activateCondition;
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    private UILabel levelLabel;
    private UISprite succeedSprite;
    private UILabel rideGetLabel;
    private GameObject buyMountBtn;
    private UITexture shuiMoShang;
    private UITexture shuiMoXia;
    private UIButton mTuiHuaBtn;

    #region ridelabel
    /// <summary>
    /// Tab slots in fixed order: 0 info, 1 train, 2 skill. ShowPackTag, OnTabChange and OnClick all
    /// rely on the same index meaning.
    /// </summary>
    private GameObject[] mSubUI = new GameObject[TOTALCOUNT];
    private GameObject[] mSubButton = new GameObject[TOTALCOUNT];
    private UISprite[] mMainTagSprites = new UISprite[TOTALCOUNT];
    private UILabel[] mMainTagLabels = new UILabel[TOTALCOUNT];
    #endregion

    /// <summary>
    /// Starts at -1 so the first assignment of 0 counts as a change and runs OnTabChange.
    /// </summary>
    private int currenttabindex = -1; //当前签页号码
    private LocalRideVo curRideVo;
    /// <summary>
    /// Out-of-range values and the current value are ignored. From tab 1, setting 1 or 3 does
    /// nothing, and setting 2 switches tabs and runs OnTabChange.
    /// </summary>
    public int CurrentTabIndex
    {
        set
        {
            if ((0 <= (value) && (value) < TOTALCOUNT) && currenttabindex != value)
            {
                currenttabindex = (value);
                OnTabChange();
            }
        }
        get { return currenttabindex; }
    }

    /// <summary>
    /// Grid index last acted on; OnGridSelected skips a repeated pick of the same index, and
    /// RefreshMountData(vo) refreshes the detail area only while the grid selection still equals
    /// it.
    /// </summary>
    private int lastSelectedIndex = -1;
    /// <summary>
    /// Minimum seconds between accepted clicks, passed to ButtonCoolTimerManager.Click for the
    /// debounced buttons.
    /// </summary>
    private float buttonClickInterval = 0.5f;

    /// <summary>
    /// Sets up the base view as a full-screen panel with a 1280 by 720 mask that hides the main
    /// view.
    /// </summary>
    public MountsPanel() :
        base("MountsPanel")
    {
        isHideMainView = true;
        bEarlyZ = true;
        Vector3 pos = Vector3.zero;
        pos.x = 1280;
        pos.y = 720;
        maskSize = pos;
        bAdaptUIZ = true;
        bFullScreenView = true;
        isHideMainView = true;
    }

    private Vector3 oriFightPos;
    private UILabel MoveSpeed;

    /// <summary>
    /// Config paths requested in OnCreate; OnConfigLoaded compares the loaded path with these
    /// strings to decide which manager parses the bytes.
    /// </summary>
    private string strVipRule = ResourceDefine.XMLPath + "vip_rule";
    private string strVipRight = ResourceDefine.XMLPath + "vip_right";
    /// <summary>
    /// Holds the parsed VIP rights that GetMountShopItem uses for purchase limits; OnHide clears
    /// it.
    /// </summary>
    private VIPRightDataManager mVIPRightDataManager = new VIPRightDataManager();
    /// <summary>
    /// The three tab sub-panels are created lazily on the first OnSetCurrent and released in
    /// OnDestroy.
    /// </summary>
    private HorseInfoPanel mHorseInfo;
    private HorseTrainPanel mTrainInfo;
    private HorseSkillPanel mSkillInfo;

    /// <summary>
    /// The store holds the requested path at 0 and the text asset at 1, and is collected once both
    /// are read. A missing asset stops here, and a path matching neither VIP file is ignored.
    /// </summary>
    public override void OnConfigLoaded(VarStore store)
    {
        string path = store[0] as string;
        TextAsset textFile = store[1] as TextAsset;
        store.Collect();
        if (textFile == null)
        {
            return;
        }
        if (path.Equals(strVipRule))
        {
            VIPRuleDataManager.ParseVIPRule(textFile.bytes);
        }
        else if (path.Equals(strVipRight))
        {
            mVIPRightDataManager.ParseVIPRightData(textFile.bytes);
        }
    }

    /// <summary>
    /// The material for the background requested in OnCreate is applied only when both the
    /// background widget and the material exist.
    /// </summary>
    public override void OnTextureLoaded(VarStore store)
    {
        Material mat = store[1] as Material;
        store.Collect();
        if (mGround != null && mat != null)
        {
            mGround.material = mat;
        }
    }

    /// <summary>
    /// Only requests assets; they come back later through OnTextureLoaded and OnConfigLoaded.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetTexture(ResourceDefine.UITexPath + "BackGrounds/petBackground");
        SetConfig(strVipRule);
        SetConfig(strVipRight);
    }

    /// <summary>
    /// Binds the child widgets by path. The grid gets OnGridChange as its per-item renderer and
    /// OnGridSelected as its selection handler before StartCustom is called.
    /// </summary>
    public override void OnStart()
    {
        modelParent = GetChild("MainPart/Model");
        mModelTexture = GetChild<UITexture>("MainPart/ModelTexture");
        infuseSoulBtn = GetChild<UIButton>("MainPart/InfuseSoulBtn");
        experienceTime = GetChild<UILabel>("MainPart/ExperienceTime");
        mbtnRest = GetChild<UIButton>("MainPart/RestBtn");
        mbtnActivate = GetChild<UIButton>("MainPart/ActivateBtn");
        mbtnBlood = GetChild<UIButton>("MainPart/BloodBtn");
        mTuiHuaBtn = GetChild<UIButton>("MainPart/DegenerateBtn");
        mclosedBtn = GetChild("CloseButton");
        mlabOpenBattle = GetChild<UILabel>("MainPart/MountInfo/battleinfo");
        mlabOpenSkill = GetChild<UILabel>("MainPart/MountInfo/skillinfo");
        mlabMax = GetChild<UILabel>("MainPart/MountInfo/maxinfo");
        mScrollView = GetChild<UIScrollView>("LeftPart/Tab");
        mGround = GetChild<UITexture>("Background");
        mountStepsSprite = GetChild<UISprite>("MainPart/MountStepsSprite");
        fightValueLabel = GetChild<UINumLabel>("MainPart/FightValue/FightValueLabel");
        sp_LeftArrow = GetChild<UISprite>("MainPart/CircleArrow/LeftArrow");
        sp_RightArrow = GetChild<UISprite>("MainPart/CircleArrow/RightArrow");
        activateCondition = GetChild<UILabel>("MainPart/ActiveCondition");

        #region ridelabel
        mSubUI[0] = GetChild("NewRightPart/SubUI/HorseInfoPanel");
        mSubButton[0] = GetChild("NewRightPart/Tabs/TabInfo");
        mMainTagSprites[0] = GetChild<UISprite>("NewRightPart/Tabs/TabInfo");
        mMainTagLabels[0] = GetChild<UILabel>("NewRightPart/Tabs/TabInfo/Label");
        mSubUI[1] = GetChild("NewRightPart/SubUI/TrainPanel");
        mSubButton[1] = GetChild("NewRightPart/Tabs/TabTrain");
        mMainTagSprites[1] = GetChild<UISprite>("NewRightPart/Tabs/TabTrain");
        mMainTagLabels[1] = GetChild<UILabel>("NewRightPart/Tabs/TabTrain/Label");
        mSubUI[2] = GetChild("NewRightPart/SubUI/SkillPanel");
        mSubButton[2] = GetChild("NewRightPart/Tabs/TabSkill");
        mMainTagSprites[2] = GetChild<UISprite>("NewRightPart/Tabs/TabSkill");
        mMainTagLabels[2] = GetChild<UILabel>("NewRightPart/Tabs/TabSkill/Label");
        #endregion

        levelLabel = GetChild<UILabel>("RightPart/SkillLevelLabel");
        succeedSprite = GetChild<UISprite>("SucceedSprite");
        // Hidden until ShowSucceedSprite plays a success banner.
        succeedSprite.gameObject.SetActive(false);
        rideGetLabel = GetChild<UILabel>("RightPart/NotHasRidePart/HowGet/InfoLabel");
        buyMountBtn = GetChild("MainPart/BuyItemBtn");
        MoveSpeed = GetChild<UILabel>("MainPart/MoveSpeed");
        mGrid = GetChild<UIGrid>("LeftPart/Tab/UIGrid");
        mGrid.enabled = true;
        mGrid.BindCustomCallBack(OnGridChange);
        mGrid.SelectItem = OnGridSelected;
        mGrid.StartCustom();

        shuiMoShang = GetChild<UITexture>("MoshuiPanel/BackWnd2");
        UtilTools.SetMainTexture(shuiMoShang, ResourceDefine.UITexPath + "BackGrounds/shuimobianshang");
        shuiMoXia = GetChild<UITexture>("MoshuiPanel/BackWnd3");
        UtilTools.SetMainTexture(shuiMoXia, ResourceDefine.UITexPath + "BackGrounds/shuimobianxia");

        tempOneUpBtnVec.x = 195.81f;
        tempOneUpBtnVec.y = -357.5f;
        tempTenUpBtnVec.x = 124.5f;
        tempTenUpBtnVec.y = -357.5f;
    }

    /// <summary>
    /// Shows the chosen tab, then pushes the current ride into that tab's sub-panel. Before the
    /// first OnSetCurrent the panels are null, so a tab change then only switches the visuals.
    /// </summary>
    void OnTabChange()
    {
        ShowPackTag(CurrentTabIndex);
        switch (CurrentTabIndex)
        {
            case 0:
                if (mHorseInfo != null)
                {
                    mHorseInfo.OnSetCurrent(curRideVo,mCurRemoteRideVo);
                }
                break;
            case 1:
                if (mTrainInfo != null)
                {
                    mTrainInfo.OnSetCurrent(curRideVo,mCurRemoteRideVo,true);
                }
                break;
            case 2:
                if (mSkillInfo != null)
                {
                    mSkillInfo.OnSetCurrent(curRideVo,mCurRemoteRideVo);
                }
                break;
        }
    }

    /// <summary>
    /// Exactly one tab gets the pressed sprite, a white label and an active sub-UI; the others get
    /// the raised sprite, the RGB 105/144/166 label color and a hidden sub-UI. A tag outside 0..2
    /// leaves every sub-UI hidden.
    /// </summary>
    private void ShowPackTag(int tag)
    {
        for (int i = 0; i < mMainTagSprites.Length; i++)
        {
            if (i == tag)
            {
                mMainTagSprites[tag].spriteName = "yijiyeqianbtn-down";
                mMainTagLabels[tag].color = Color.white;
                mSubUI[tag].SetActive(true);
            }
            else
            {
                mMainTagSprites[i].spriteName = "yijiyeqianbtn-up";
                mMainTagLabels[i].color = new Color(105f / 255f, 144f / 255f, 166f / 255f, 1f);
                mSubUI[i].SetActive(false);
            }
        }
    }
    #region MountGrid
    /// <summary>
    /// Deselect events are ignored. The previous item's mask (script slot 3) is hidden and the new
    /// one shown, and the ride's UI sound plays even on a repeated pick. Only a new index switches
    /// to tab 0 and calls OnSetCurrent with sameride false, so the sub-panels run Init for the new
    /// ride.
    /// </summary>
    void OnGridSelected(int iSelect, bool active, bool selected)
    {
        if (!active || !selected)
            return;
        if (mLastGridItem != null)
        {
            mLastGridItem.mScripts[3].gameObject.SetActive(false);
        }
        mLastGridItem = mGrid.GetSelectedGridItem();
        if (mLastGridItem == null)
        {
            return;
        }
        LocalRideVo vo = mGrid.GetSelected() as LocalRideVo;
        mLastGridItem = mGrid.GetSelectedGridItem();
        UISprite sprite = mLastGridItem.mScripts[3] as UISprite;
        sprite.gameObject.SetActive(true);
        SoundControl.PlayUIAudio(vo.uiMusicIndex);
        int index = mLastGridItem.GetIndex();
        if (index == lastSelectedIndex)
            return;
        lastSelectedIndex = index;
        // The tab is set to 0 before OnSetCurrent so that its per-tab switch feeds the info panel;
        // if tab 0 is already current, the setter does nothing.
        CurrentTabIndex = 0;
        OnSetCurrent(vo, false, false); 
    }

    /// <summary>
    /// Script slot 6 holds the reminder sprite. Status 2, used for unowned rides, always hides it.
    /// Otherwise it shows when the owned ride can be advanced according to CheckCanStepUp; if no
    /// server data is found, the sprite is left as it was.
    /// </summary>
    private void CheckRedPoint(UIGridItem item,int status)
    {
        LocalRideVo vo = item.oData as LocalRideVo;
        RemoteRideVo mRemoteRideVo = rideview.GetNoRemoteRideById(vo.id);
        UISprite mStarRemind = item.mScripts[6] as UISprite;
        if (status == 2)
        {
            mStarRemind.gameObject.SetActive(false);
        }
        else if (mRemoteRideVo != null)
        {
            bool suc = false;
            if (!CheckCanStepUp(vo))
            {
                suc = false;
            }
            else
            {
                suc = true;
            }
            mStarRemind.gameObject.SetActive(suc);
        }
    }

    /// <summary>
    /// Renders one grid item from the script slots in order: 0 name, 1 icon, 2 state, 3 selection
    /// mask, 4 quality background, 5 level, 7 quality number. The state sprite is horsestate2 for
    /// an active ride, horsestate1 for an owned one and horsestate0 for an unowned one, and the
    /// level row is hidden for unowned rides.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null)
            return;
        UILabel nameLabel = item.mScripts[0] as UILabel;
        UITexture iconTexture = item.mScripts[1] as UITexture;
        UISprite sp_State = item.mScripts[2] as UISprite;
        UISprite sp_Mask = item.mScripts[3] as UISprite;
        UISprite sp_BG = item.mScripts[4] as UISprite;
        UINumLabel levelLabel = item.mScripts[5] as UINumLabel;
        UILabel labNum = item.mScripts[7] as UILabel;
        LocalRideVo vo = item.oData as LocalRideVo;
        RemoteRideVo remoteRideVo = rideview.GetNoRemoteRideById(vo.id);

        nameLabel.text = LabelTool.Quality(TextManager.GetNameString(vo.name), vo.ColorLevel);
        if (remoteRideVo != null)
        {
            if (remoteRideVo.actived)
            {
                sp_State.spriteName = "horsestate2";
            }
            else
            {
                sp_State.spriteName = "horsestate1";
            }
            levelLabel.transform.parent.gameObject.SetActive(true);
            levelLabel.WriteConstomNumText(remoteRideVo.level.ToString(), "lv", string.Empty);
            labNum.text = TextManager.GetString("UIMount0059", "ui_DataNums_" + remoteRideVo.qualityLevel);
            CheckRedPoint(item,1);
        }
        else
        {
            sp_State.spriteName = "horsestate0";
            levelLabel.transform.parent.gameObject.SetActive(false);
            labNum.text = string.Empty;
            CheckRedPoint(item,2);
        }

        // The mask follows the grid's selected data, so items drawn again keep the selection
        // highlight on the right entry.
        sp_Mask.gameObject.SetActive(item.oData == mGrid.GetSelected());
        sp_BG.spriteName = "quality" + vo.ColorLevel;

        string imagePath = ResourceDefine.IconItemPath + vo.photo;
        UtilTools.SetMainTexture(iconTexture, imagePath);
    }
    #endregion

    /// <summary>
    /// Order matters here. The RideView is created and filled before RefreshMountData(true), so the
    /// first sort already sees the owned rides, and SetSelect(0) then picks the top item. The blood
    /// button also needs Config.functionBtn_MountBoold on overseas builds.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ZuoqiPeiyang))
        {
        }
        // Base position of the fight-value group, taken on each show; OnSetCurrent offsets the
        // group from it.
        oriFightPos = fightValueLabel.transform.parent.localPosition;
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        // Ride replies from the server arrive here while the panel is shown; OnHide unregisters
        // the same id.
        CustomSystem.RegistCustomCallback(421, OnRideMessageCallback);
        rideview = new MountsPanel.RideView(this, mGrid, MountManager.GetLocalRides());
        rideview.QueryData();
        RefreshMountData(true);
        mGrid.SetSelect(0);
        if (Language.IS_Voerseas)
        {
            if (Config.functionBtn_MountBoold)
            {
                if (MountsBloodPanel.CanOpenBloodPanel())
                {
                    mbtnBlood.gameObject.SetActive(true);
                }
                else
                {
                    mbtnBlood.gameObject.SetActive(false);
                }
            }
            else
            {
                mbtnBlood.gameObject.SetActive(false);
            }
        }
        else
        {
            if (MountsBloodPanel.CanOpenBloodPanel())
            {
                mbtnBlood.gameObject.SetActive(true);
            }
            else
            {
                mbtnBlood.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Any add, remove or change in pack data re-runs the current ride's refresh; the view id,
    /// object index and property name are not looked at.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {
        switch (updataType)
        {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                OnPackChange();
                break;
        }
    }

    /// <summary>
    /// Undoes what OnShow registered and resets the light constant that the model loader sets. The
    /// grid is cleared and the RideView is destroyed, so the next OnShow starts from an empty
    /// cache.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        Instance.Get<LightShaderConst>().SetLightConst(-1);
        if (mGround != null)
        {
            CacheObjects.PopCache(mGround.material);
        }
        VIPRuleDataManager.ClearVIPRule();
        mVIPRightDataManager.ClearVIPRightData();
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        CustomSystem.UnRegistCustomCallback(421, OnRideMessageCallback);
        mGrid.ClearCustomGrid();
        rideview.Destory();
        rideview = null;
    }
    /// <summary>
    /// Dispatches on the clicked object. Rest, activate, degenerate and buy are debounced: a false
    /// return from ButtonCoolTimerManager.Click drops the click. Tab buttons switch tabs, and any
    /// other sender goes to the sub-panel of the current tab.
    /// </summary>
    public override void OnClick(UnityEngine.GameObject sender, object param)
    {
        if (sender == mbtnRest.gameObject)
        {
            if(!Instance.Get<ButtonCoolTimerManager>().Click(mbtnRest.gameObject,buttonClickInterval))
                return;
            OnClickBtnRestHandler();
        }
        else if (sender.Equals(infuseSoulBtn.gameObject))
        {
            // The infuse panel opens only once; it gets the server data when the ride is owned and
            // the local definition otherwise.
            if (!GUIManager.HasView<InfuseSoulPanel>())
            {
                if (mCurRemoteRideVo == null)
                {
                    GUIManager.ShowView<InfuseSoulPanel>(curRideVo);
                }
                else
                {
                    GUIManager.ShowView<InfuseSoulPanel>(mCurRemoteRideVo);
                }
            }
        }
        else if (sender == mclosedBtn)
        {
            GUIManager.DestroyView<MountsPanel>();
        }
        else if (sender == mbtnBlood.gameObject)
        {
            if (MountsBloodPanel.CanOpenBloodPanel())
            {
                GUIManager.ShowView<MountsBloodPanel>();
            }
            else
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIBlood0042"), PromptType.Style.OK);
            }
        }
        else if (sender == mbtnActivate.gameObject)
        {
            if(!Instance.Get<ButtonCoolTimerManager>().Click(mbtnActivate.gameObject,buttonClickInterval))
                return;
            if (ObjectManager.mRole != null && curRideVo != null && mCurRemoteRideVo != null)
            {
                // While the special ride's injection state is 1, activating it requires the role
                // to hold the king office; anyone else gets a tip and no request is sent.
                if (curRideVo.id.Equals(ancestorDragonMount) && mCurRemoteRideVo.ancestorDragonActivedState.Equals(1))
                {
                    if (ObjectManager.mRole.mOfficial != NationData.ENationOfficialType.NATION_OFFICIAL_king)
                    {
                        SystemText.ShowMsgTips(TextManager.GetUIString("UIMount0065"), PromptType.Style.OK);
                        return;
                    }
                }
            }
            OnClickBtnActivateHandler();
        }
        else if (sender == mTuiHuaBtn.gameObject)
        {
            if(!Instance.Get<ButtonCoolTimerManager>().Click(mTuiHuaBtn.gameObject,buttonClickInterval))
                return;
            // Degenerate: level 1 is refused with a tip; quality above 1 shows an OK-only prompt
            // (an open prompt is destroyed first so only one shows); otherwise TuiHuaRidePanel
            // opens with the level, the step and the ride data.
            if (mCurRemoteRideVo != null)
            {
                if (mCurRemoteRideVo.level == 1)
                {
                    SystemText.ShowNoneSystemText(TextManager.GetString("ui_ride_back_limitLv"));
                }
                else
                {
                    if(mCurRemoteRideVo.qualityLevel > 1)
                    {
                        string tip = string.Empty; 
                        tip = TextManager.GetUIString("UIMount0052");
                        PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                        data.layer = 3;
                        data.title = TextManager.GetUIString("UI50022");
                        data.content = tip;
                        data.style = PromptType.Style.OK;
                        data.callback_ok = null;
                        if (GUIManager.HasView<SystemPrompt>())
                        {
                            GUIManager.DestroyView<SystemPrompt>();
                        }
                        GUIManager.ShowView<SystemPrompt>(data);
                    }
                    else
                    {
                        TuiHuaNeedInfo info = new TuiHuaNeedInfo(
                            mCurRemoteRideVo.level,
                            mCurRemoteRideVo.stepLevel);
                        if (!GUIManager.HasView<TuiHuaRidePanel>())
                        {
                            GUIManager.ShowView<TuiHuaRidePanel>(new object[] { info, mCurRemoteRideVo });
                        }
                    }
                }
            }
        }
        else if (sender == buyMountBtn)
        {
            if(!Instance.Get<ButtonCoolTimerManager>().Click(buyMountBtn , buttonClickInterval))
                return;
            // The create callback is registered before the shop is shown so that it opens on its
            // ride page.
            GUIManager.CallCreateViewFunc<ShopUIPanel>(OnCallCreateViewFunc);
            if (!GUIManager.HasView<ShopUIPanel>())
            {
                GUIManager.ShowView<ShopUIPanel>();
            }
        }
        #region new added.
        else if (sender == mSubButton[0])
        {
            CurrentTabIndex = 0;
        }
        else if (sender == mSubButton[1])
        {
            CurrentTabIndex = 1;
        }
        else if (sender == mSubButton[2])
        {
            CurrentTabIndex = 2;
        }

        else if (CurrentTabIndex == 0)
        {
            mHorseInfo.OnClick(sender);
        }
        else if (CurrentTabIndex == 1)
        {
            mTrainInfo.OnClick(sender);
        }
        else if (CurrentTabIndex == 2)
        {
            mSkillInfo.OnClick(sender);
        }
        #endregion
    }

    void OnCallCreateViewFunc(IView pView, params object[] args)
    {
        ShopUIPanel panel = pView as ShopUIPanel;
        if (panel != null)
        {
            panel.OpneRidePanel();
        }
    }

    /// <summary>
    /// Looks through the platform's type-4 shop items for one whose ConfigID equals the mount item
    /// id. It fills price, purchase limit and icon data on the first match and returns it, or
    /// returns null when there is no role, no record manager or no match. OnSetCurrent uses the
    /// result only to decide whether the buy button shows.
    /// </summary>
    ShopItemInfo GetMountShopItem(string mountItemID)
    {
        CRoleObject role = ObjectManager.mRole;
        if (role == null)
            return null;
        System.Collections.Generic.List<ShopItemInfo> shopItemList = PaymentManager.Platform.GetShopItemByType(4);
        for (int notBuyShopItemCount = 0; notBuyShopItemCount < shopItemList.Count; notBuyShopItemCount++)
        {
            ShopItemInfo info = shopItemList[notBuyShopItemCount];
            int buyCount = 0;
            if (!info.ConfigID.Equals(mountItemID))
            {
                continue;
            }

            // 计算价格。
            string rule = info.Rule;
            // Rule is a comma list of prices indexed by the purchase count, clamped to the last
            // entry; with buyCount 0, as set above, the first price is used.
            string[] rules = rule.Split(',');
            int priceLen = rules.Length;
            if (priceLen > 0)
            {
                ShopItemRecord records = Instance.Get<ShopItemRecord>();
                if (records == null)
                {
                    return null;
                }
                if (records.QueryMemByName(info.ID) != null)
                {
                    if (buyCount > 0)
                    {
                        if (buyCount < priceLen)
                        {
                            info.PriceRule = rules[buyCount];
                        }
                        else
                        {
                            int temp = priceLen - 1;
                            info.PriceRule = rules[temp];
                        }
                    }
                    else
                    {
                        info.PriceRule = rules[0];
                    }
                }
                else
                {
                    info.PriceRule = rules[0];
                }

            }
            else
            {
                info.PriceRule = "0";
            }

            //计算可购买数量。
            string vipRule = info.CanBuyNumVipKey;
            int canBuyNum = 0;
            List<VIPRightInfo> vipRightInfo = mVIPRightDataManager.mVIPRightData;
            if (vipRightInfo != null)
            {
                for (int count = vipRightInfo.Count, i = 0; i < count; ++i)
                {
                    VIPRightInfo v = vipRightInfo[i];
                    if (v != null && v.ID == vipRule)
                    {
                        string[] temp = v.ValueArray.Split(',');
                        int tempLength = temp.Length;
                        int lastIdx = tempLength - 1;
                        if (role.VipLevel > 0)
                        {
                            if (lastIdx - 1 >= role.VipLevel)
                            {
                                canBuyNum = UtilTools.IntParse(temp[role.VipLevel], 0) - buyCount;
                            }
                            else
                            {
                                canBuyNum = UtilTools.IntParse(temp[lastIdx], 0) - buyCount;
                            }
                            // The key field is overwritten with the computed count, so from here
                            // on this ShopItemInfo carries a number where the key was.
                            info.CanBuyNumVipKey = canBuyNum.ToString();
                        }
                        else
                        {
                            canBuyNum = UtilTools.IntParse(temp[0], 0) - buyCount;
                            info.CanBuyNumVipKey = canBuyNum.ToString();
                        }
                    }
                }
            }
            else
            {
                info.CanBuyNumVipKey = "0";
            }

            // Item details are filled only when the item config is known; otherwise the info is
            // still returned without icon or quality.
            ItemInfo itemInfo = UtilsProp.GetItemInfo(info.ConfigID);
            if (itemInfo != null)
            {
                info.itemId = info.ConfigID;
                info.quality = itemInfo.iColorLevel;
                info.iconPath = UtilsProp.GetItemIconPath(itemInfo);
            }

            return info;
        }
        return null;
    }

    /// <summary>
    /// Refreshes the selected ride with sameride true, so no sub-panel is re-initialised, and
    /// bagchange true, so the train tab is left alone.
    /// </summary>
    public void OnPackChange()
    {
        if (curRideVo != null)
        {
            OnSetCurrent(curRideVo, true,true);
        }
    }

    /// <summary>
    /// Sends the rest command for the selected ride's view slot; with no server data only an alert
    /// is shown.
    /// </summary>
    private void OnClickBtnRestHandler()
    {
        if (mCurRemoteRideVo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, (int)CSRideMsg.CS_RIDE_REST, mCurRemoteRideVo.index);
        }
        else
        {
            Alert(TextManager.GetUIString("UIMount0012"));
        }
    }

    /// <summary>
    /// Sends the activate command with the selected ride's view slot; an unowned ride only gets an
    /// alert.
    /// </summary>
    private void OnClickBtnActivateHandler()
    {
        if (mCurRemoteRideVo != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RIDE, (int)CSRideMsg.CS_RIDE_ACTIVATE, mCurRemoteRideVo.index);
        }
        else
        {
            Alert(TextManager.GetUIString("UIMount0013"));
        }
    }

    /// <summary>
    /// 判断坐骑是否可以进阶
    /// </summary>
    /// <param name="rideVo"></param>
    /// <returns></returns>
    private bool CheckCanStepUp(LocalRideVo rideVo)
    {
        //是否可以升级
        bool suc = false;
        // The step is compared with the limitStep allowed at the current level. Below the limit,
        // an owned ride needs enough of the next step's consume item. At the limit, it needs the
        // next level's item and a role level of at least the next ride level. For example, at
        // level 3 with limitStep 2 and step 2, the level path applies and the role must be level 4
        // or higher.
        RemoteRideVo mRemoteRideVo = rideview.GetNoRemoteRideById(rideVo.id);
        //进阶级别
        int step = 0;
        //等阶级别
        int level = 0;
        if (mRemoteRideVo != null)
        {
            level = mRemoteRideVo.level;
            step = mRemoteRideVo.stepLevel;
        }
        else
        {
            level = rideVo.defaultLevel;
            step = rideVo.defaultStep;
        }
        //当前等阶能进阶到的最大进阶级别
        RideLevelInfo levelVo = MountManager.GetRideLevelInfoByLevel(level);
        int maxStep = levelVo.limitStep;
        //当前进阶级别已经达到该等阶能进阶到的最大等级
        if (maxStep > step)
        {
            if (mRemoteRideVo != null)
            {
                RideStepInfo stepVo = MountManager.GetRideStepInfoByStep(mRemoteRideVo.stepLevel + 1);
                //下一阶进阶需求的道具
                if (stepVo != null)
                {
                    int propNum = PackageDataManager.Instance.GetItemCountByItemId(stepVo.consumeItem);
                    //消耗道具数量
                    int consumeNum = stepVo.needNum;
                    if (consumeNum > propNum)
                    {
                        suc = false;
                    }
                    else
                    {
                        suc = true;
                    }
                }
            }
            else
            {
                suc = false;
            }
        }
        else
        {
            RideLevelInfo nextLevelVo = MountManager.GetRideLevelInfoByLevel(mRemoteRideVo.level + 1);
            if (nextLevelVo != null)
            {
                //下一阶道具
                int propNum = PackageDataManager.Instance.GetItemCountByItemId(nextLevelVo.consumeItem);
                //消耗道具数量
                int consumeNum = nextLevelVo.needNum;
                if (consumeNum > propNum)
                {
                    suc = false;
                }
                else
                {
                    //主角当前级别
                    CGameObject role = ObjectManager.mRole;
                    if (role != null)
                    {
                        int roleLevel = role.mLevel;
                        if (roleLevel < (mRemoteRideVo.level + 1))
                        {
                            suc = false;
                        }
                        else
                        {
                            suc = true;
                        }
                    }
                }
            }
        }
        return suc;
    }

    /// <summary>
    /// Appends every local ride in config order, unsorted, and only while the panel is shown.
    /// </summary>
    private void OnLoadLocalData()
    {
        if (!IsShow())
            return;
        LocalRideVo[] localRideArr = MountManager.GetLocalRides();
        for (int index = 0; index < localRideArr.Length; ++index)
        {
            mGrid.AddCustomData(localRideArr[index]);
        }
        mGrid.UpdateCustomView();
        mScrollView.ResetPosition();
    }

    #region MountListData
    /// <summary>
    /// Builds the grid order as owned rides sorted by SortCompare, then unowned rides in config
    /// order: owned A (fight 500) and B (800) plus unowned C give B, A, C. With init, the items are
    /// first added to the empty grid. Otherwise the previous selection is restored after the list
    /// update.
    /// </summary>
    public void RefreshMountData(bool init = false)
    {
        object lastSelected = mGrid.GetSelected();
        List<RemoteRideVo> remoteList = new List<RemoteRideVo>();
        List<LocalRideVo> localList = new List<LocalRideVo>();
        LocalRideVo[] localArr = MountManager.GetLocalRides();
        foreach (LocalRideVo l in localArr)
        {
            RemoteRideVo r = rideview.GetNoRemoteRideById(l.id);
            if (r != null)
            {
                remoteList.Add(r);
            }
            else
            {
                localList.Add(l);
            }
        }
        // 已激活的坐骑按战力由高到低排列
        remoteList.Sort(SortCompare);

        List<object> rideList = new List<object>();
        for (int index = 0; index < remoteList.Count; ++index)
        {
            // Grid data are always the local definitions, even for owned rides; OnGridChange looks
            // up ownership again through the cache.
            rideList.Add(MountManager.GetLocalRideById(remoteList[index].rideId));
        }
        for (int index = 0; index < localList.Count; ++index)
        {
            rideList.Add(localList[index]);
        }

        if (init)
        {
            for (int index = 0; index < rideList.Count; ++index)
            {
                mGrid.AddCustomData(rideList[index]);
            }
        }

        mGrid.UpdateCustomDataList(rideList);
        if (lastSelected != null && !init)
            mGrid.SetSelect(lastSelected);
    }
    #endregion

    /// <summary>
    /// Single-ride refresh from the view callbacks. It updates that ride's grid item and re-runs
    /// OnSetCurrent with sameride true only when this ride is the selected one and the selection
    /// index still equals lastSelectedIndex. Ride ids with no local definition are ignored apart
    /// from the special-ride cache.
    /// </summary>
    public void RefreshMountData(RemoteRideVo vo)
    {
        if (vo.rideId.Equals(ancestorDragonMount))
        {
            ancestorDragonData = vo;
        }
        LocalRideVo info = MountManager.GetLocalRideById(vo.rideId);
        if (info != null)
        {
            mGrid.UpdateCustomData(info);
            LocalRideVo selectedVo = mGrid.GetSelected() as LocalRideVo;
            if (mGrid.GetSelectedIndex() == lastSelectedIndex)
            {
                // The double negation is a reference-equality test: the refreshed ride must be the
                // selected object itself.
                if (selectedVo != null && !(selectedVo != info))
                {
                    OnSetCurrent(info, true, false);
                }
            }
        }
    }

    private void SetInfuseSoulBtnState(bool isShow)
    {
        if (infuseSoulBtn != null)
        {
            infuseSoulBtn.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Main refresh of the detail area. With sameride false every sub-panel runs Init for the new
    /// ride; with true they keep their state. Only the current tab's panel gets OnSetCurrent, and
    /// the train tab is skipped when bagchange is set. It then fills the level, step, fight value
    /// and quality labels, sets the buttons and loads the model.
    /// </summary>
    void OnSetCurrent(LocalRideVo rideVo, bool sameride,bool bagchange)
    {
        mCurRemoteRideVo = rideview.GetNoRemoteRideById(rideVo.id);
        curRideVo = rideVo;

        for (int i = 0; i < TOTALCOUNT; i++)
        {
            if (i == 0)
            {
                if (mHorseInfo == null)
                {
                    mHorseInfo = new HorseInfoPanel(mSubUI[0]);
                }
                if (!sameride)
                {
                    mHorseInfo.Init(rideVo,mCurRemoteRideVo);
                }
            }
            else if (i == 1)
            {
                if (mTrainInfo == null)
                {
                    mTrainInfo = new HorseTrainPanel(mSubUI[1],this);
                }
                if (!sameride)
                {
                    mTrainInfo.Init(rideVo,mCurRemoteRideVo);
                }
            }
            else if (i == 2)
            {
                if (mSkillInfo == null)
                {
                    mSkillInfo = new HorseSkillPanel(mSubUI[2]);
                }
                if (!sameride)
                {
                    mSkillInfo.Init(rideVo,mCurRemoteRideVo);
                }
            }
            if (i == CurrentTabIndex)
            {
                switch (CurrentTabIndex)
                {
                    case 0:
                        mHorseInfo.OnSetCurrent(rideVo, mCurRemoteRideVo);
                        break;
                    case 1:
                        if (!bagchange)
                        {
                            mTrainInfo.OnSetCurrent(rideVo, mCurRemoteRideVo, sameride);
                        }
                        break;
                    case 2:
                        mSkillInfo.OnSetCurrent(rideVo, mCurRemoteRideVo);
                        break;
                }
            }
        }

        /**************右侧上方相关：坐骑名，模型，等级，阶级***************/
        int fightValue = 0;
        int level = 0;
        int stepLevel = 0;
        // PropPack is filled by ref from the ride's config at the given level and step, and the
        // fight value is then derived from it.
        PropPack propVo = new PropPack();
        if (mCurRemoteRideVo != null)
        {
            level = mCurRemoteRideVo.level;
            stepLevel = mCurRemoteRideVo.stepLevel;
        }
        else
        {
            level = rideVo.defaultLevel;
            stepLevel = rideVo.defaultStep;
        }
        bool bTrain = true;
        if (mCurRemoteRideVo != null)
        {
            // Owned ride: activate and degenerate show only while it is not active, rest only
            // while it is active, and buy is never shown.
            mbtnActivate.gameObject.SetActive(!mCurRemoteRideVo.actived);
            mTuiHuaBtn.gameObject.SetActive(!mCurRemoteRideVo.actived);
            mbtnRest.gameObject.SetActive(mCurRemoteRideVo.actived);
            buyMountBtn.SetActive(false);
            level = mCurRemoteRideVo.level;
            stepLevel = mCurRemoteRideVo.stepLevel;
            MountManager.GetMountPropPack(rideVo.id, level, stepLevel, ref propVo);
            MountManager.GetFightValueByMountInfo(propVo, ref fightValue);
            propVo = new PropPack();
            if (bTrain)
            {
                MountManager.GetMountPropPack(rideVo.id, level + 1, stepLevel, ref propVo);
            }
            else
            {
                MountManager.GetMountPropPack(rideVo.id, level, stepLevel + 1, ref propVo);
            }
            // Special ride, owned: injection state 0 clears the time and hides infuse. Otherwise
            // the remaining seconds are shown as hours rounded up (5400 s is 1.5 h, shown as 2)
            // and infuse is shown, but it is hidden again whenever the rest button is visible.
            if (curRideVo.id.Equals(ancestorDragonMount))
            {
                if (mCurRemoteRideVo.ancestorDragonActivedState.Equals(0))
                {
                    experienceTime.text = string.Empty;
                    SetInfuseSoulBtnState(false);
                }
                else
                {
                    if (ancestorDragonData != null)
                    {
                        experienceTime.text = string.Format(TextManager.GetUIString("UIMount0061"), Mathf.CeilToInt(ancestorDragonData.experienceTime / 3600f));
                    }
                    SetInfuseSoulBtnState(true);
                }
                if (mbtnRest.gameObject.activeInHierarchy)
                {
                    SetInfuseSoulBtnState(false);
                }
            }
            else
            {
                SetInfuseSoulBtnState(false);
                experienceTime.text = string.Empty;
            }
        }
        else
        {
            // Unowned ride: the special ride offers infuse instead of buy. Other rides show buy
            // only when the bag has none of the use item and the shop has a matching offer, and
            // they show their default level and step stats.
            if (curRideVo.id.Equals(ancestorDragonMount))
            {
                SetInfuseSoulBtnState(true);
                buyMountBtn.SetActive(false);
            }
            else
            {
                SetInfuseSoulBtnState(false);
                if (PackageDataManager.Instance.GetItemCountByItemId(rideVo.useItem) > 0)
                {
                    buyMountBtn.SetActive(false);
                }
                else
                {
                    ShopItemInfo info = GetMountShopItem(rideVo.useItem);
                    if (info != null)
                    {
                        buyMountBtn.SetActive(true);
                    }
                    else
                    {
                        buyMountBtn.SetActive(false);
                    }
                }
            }
            experienceTime.text = string.Empty;
            mbtnActivate.gameObject.SetActive(false);
            mTuiHuaBtn.gameObject.SetActive(false);
            mbtnRest.gameObject.SetActive(false);

            rideGetLabel.text = TextManager.GetString(rideVo.getLinkDes);


            level = rideVo.defaultLevel;
            stepLevel = rideVo.defaultStep;
            MountManager.GetMountPropPack(rideVo.id, level, stepLevel, ref propVo);

            MountManager.GetFightValueByMountInfo(propVo, ref fightValue);
        }
        levelLabel.text = TextManager.GetUIString("UIMount0002") + level;
        mountStepsSprite.spriteName = PetTool.GetPetStepsSpriteName(stepLevel);
        mountStepsSprite.MakePixelPerfect();

        // The group is shifted left by a quarter of the label width from its base position, so a
        // longer number stays roughly centred; a width of 200 moves it 50 units.
        fightValueLabel.WriteConstomNumText(fightValue.ToString(), "zdl", string.Empty);
        Vector3 widthValue = Vector3.zero;
        widthValue.x = fightValueLabel.width / 4;
        fightValueLabel.transform.parent.localPosition = oriFightPos - widthValue;

        // The quality thresholds come from GetRideQualityLevel with kind 0 for battle, 1 for skill
        // and 2 for max, as the Open*Succeed methods use them. A label is grey only when the ride
        // is owned and below the threshold, and yellow otherwise, unowned rides included.
        RideMaxInfo rideMaxVo = MountManager.GetRideMaxQualityLevel(rideVo.id);
        int battleOpenQualityLevel = MountManager.GetRideQualityLevel(rideVo.id, rideMaxVo.MaxQulityLevel, 0);
        bool hasBattle = false;
        if (battleOpenQualityLevel > 0)
        {
            string opent = string.Empty;
            if (mCurRemoteRideVo != null && mCurRemoteRideVo.qualityLevel < battleOpenQualityLevel)
            {
                opent = LabelTool.GreyString(TextManager.GetString("UIMount0053", "ui_DataNums_" + battleOpenQualityLevel));
            }
            else
            {
                opent = LabelTool.YellowString(TextManager.GetString("UIMount0053", "ui_DataNums_" + battleOpenQualityLevel));
            }
            mlabOpenBattle.text = opent;
            hasBattle = true;
        }
        else
        {
            mlabOpenBattle.text = string.Empty;
        }

        int skillOpenQualityLevel = MountManager.GetRideQualityLevel(rideVo.id, rideMaxVo.MaxQulityLevel, 1);
        if (skillOpenQualityLevel > 0)
        {
            string opent = string.Empty;
            // The skill text gets a leading dash only when the battle label is shown, so the
            // labels read as one sequence; UpdatePosion moves them to match.
            string f = hasBattle ? "-" : string.Empty;
            if (mCurRemoteRideVo != null && mCurRemoteRideVo.qualityLevel < skillOpenQualityLevel)
            {
                opent = LabelTool.GreyString(f + TextManager.GetString("UIMount0054", "ui_DataNums_" + skillOpenQualityLevel));
            }
            else
            {
                opent = LabelTool.YellowString(f + TextManager.GetString("UIMount0054", "ui_DataNums_" + skillOpenQualityLevel));
            }
            mlabOpenSkill.text = opent;
        }
        else
        {
            mlabOpenSkill.text = string.Empty;
        }

        if (rideMaxVo.MaxQulityLevel > 0)
        {
            string maxstr = string.Empty;
            if (mCurRemoteRideVo != null && mCurRemoteRideVo.qualityLevel < rideMaxVo.MaxQulityLevel)
            {
                maxstr = LabelTool.GreyString("-" + TextManager.GetString("UIMount0055", "ui_DataNums_" + rideMaxVo.MaxQulityLevel));
            }
            else
            {
                maxstr = LabelTool.YellowString("-" + TextManager.GetString("UIMount0055", "ui_DataNums_" + rideMaxVo.MaxQulityLevel));
            }
            mlabMax.text = maxstr;
        }
        else
        {
            mlabMax.text = string.Empty;
        }
        UpdatePosion(hasBattle);

        // Condition 0 means there is none; any other value picks a text key with a two-digit
        // suffix, so 7 looks up UiRidecondition_07.
        if (rideVo.activateCondition == 0)
        {
            activateCondition.text = string.Empty;
        }
        else
        {
            activateCondition.text = string.Format(TextManager.GetUIString("UIMount0007"), TextManager.GetUIString(string.Format("UiRidecondition_{0:D2}", rideVo.activateCondition)));
        }
        MoveSpeed.text = string.Format(TextManager.GetUIString("UIMount0008"), rideVo.speedAdd);

        // The owned ride's surface index is clamped to the last model entry: with 3 models, an
        // index of 5 becomes 2.
        int chageIndex = 0;
        if (mCurRemoteRideVo != null)
        {
            chageIndex = mCurRemoteRideVo.SurfaceIndex;
        }
        if (chageIndex > rideVo.model.Count - 1)
        {
            chageIndex = rideVo.model.Count - 1;
        }
        // OnLoadRideModeComplete names the model after its model id, so an unchanged model is not
        // loaded again.
        if (model != null && model.name == rideVo.model[chageIndex])
        {
            return;
        }
        if (model != null)
        {
            DestroyUtils.GameDestory(model);
        }
        MODEL_Z = rideVo.posZ * -2;
        ResourceManager.LoadModel(ResourceDefine.OtherPath + rideVo.model[chageIndex], rideVo.model[chageIndex], OnLoadRideModeComplete, true, rideVo,chageIndex);
    }

    /// <summary>
    /// Two fixed layouts: with the battle label shown, skill sits at 0 and max at 104; without it,
    /// skill moves to -45 and max to 52.
    /// </summary>
    private void UpdatePosion(bool bhasbattle)
    {
        if (bhasbattle)
        {
            mlabOpenSkill.transform.localPosition = Vector3.zero;
            mlabMax.transform.localPosition = new Vector3(104f, 0f, 0f);
        }
        else
        {
            mlabOpenSkill.transform.localPosition = new Vector3(-45f, 0f, 0f);
            mlabMax.transform.localPosition = new Vector3(52f, 0f, 0f);
        }
    }

    /// <summary>
    /// Plays the bling and banner only when the current quality equals the battle unlock level
    /// exactly, so later quality-ups past it stay quiet; it needs both a selected ride and its
    /// server data.
    /// </summary>
    public void OpenBattleSucceed()
    {
        RideMaxInfo rideMaxVo = MountManager.GetRideMaxQualityLevel(curRideVo.id);
        int battleOpenQualityLevel = MountManager.GetRideQualityLevel(curRideVo.id, rideMaxVo.MaxQulityLevel, 0);
        if (mCurRemoteRideVo.qualityLevel == battleOpenQualityLevel)
        {
            LabelBlingEffect lbe = mlabOpenBattle.GetComponent<LabelBlingEffect>();
            lbe.ResetToBeginning();
            lbe.PlayEffect();
            ShowSucceedSprite("kaiqiqizhan");
        }
    }
    /// <summary>
    /// Same as the battle check but for the skill unlock level (kind 1), with its own banner.
    /// </summary>
    public void OpenSkillSucceed()
    {
        RideMaxInfo rideMaxVo = MountManager.GetRideMaxQualityLevel(curRideVo.id);
        int skillOpenQualityLevel = MountManager.GetRideQualityLevel(curRideVo.id, rideMaxVo.MaxQulityLevel, 1);
        if (mCurRemoteRideVo.qualityLevel == skillOpenQualityLevel)
        {
            LabelBlingEffect lbe = mlabOpenSkill.GetComponent<LabelBlingEffect>();
            lbe.ResetToBeginning();
            lbe.PlayEffect();
            ShowSucceedSprite("kaiqijineng");
        }
    }
    /// <summary>
    /// Same check for kind 2 with the max label; no banner is shown.
    /// </summary>
    public void OpenMaxSucceed()
    {
        RideMaxInfo rideMaxVo = MountManager.GetRideMaxQualityLevel(curRideVo.id);
        int maxOpenQualityLevel = MountManager.GetRideQualityLevel(curRideVo.id, rideMaxVo.MaxQulityLevel, 2);
        if (mCurRemoteRideVo.qualityLevel == maxOpenQualityLevel)
        {
            LabelBlingEffect lbe = mlabMax.GetComponent<LabelBlingEffect>();
            lbe.ResetToBeginning();
            lbe.PlayEffect();
        }
    }

    /// <summary>
    /// Preview shows the last model entry; otherwise the owned ride's current surface. It does
    /// nothing for unowned rides, and the same name check as OnSetCurrent avoids reloading the same
    /// model.
    /// </summary>
    public void ShowModel(bool ispreview)
    {
        if (curRideVo == null || mCurRemoteRideVo == null)
            return;

        int modelIdx = ispreview ? (curRideVo.model.Count - 1) : mCurRemoteRideVo.SurfaceIndex;
        if (model != null && model.name == curRideVo.model[modelIdx])
        {
            return;
        }

        if (model != null)
        {
            DestroyUtils.GameDestory(model);
        }
        MODEL_Z = curRideVo.posZ * -2;
        ResourceManager.LoadModel(ResourceDefine.OtherPath + curRideVo.model[modelIdx], curRideVo.model[modelIdx], OnLoadRideModeComplete, true, curRideVo, modelIdx);
    }

    /// <summary>
    /// args[0] is the local ride and args[1] the model index, as both load calls pass them. The
    /// model is placed from the ride's position, scale and yaw and starts the idle action. An
    /// original x scale below 0.01 counts as 1 in the particle scale factor; a world m00 of 0.5
    /// over 1 gives 0.5. Child effects that finish loading later get the same scaling and render
    /// queue through their callback, and SpinWithMouse on the model texture rotates the model and
    /// drives the arrow sprites.
    /// </summary>
    private void OnLoadRideModeComplete(GameObject go, params object[] args)
    {
        if (args != null && args.Length >= 1)
        {
            LocalRideVo vo = args[0] as LocalRideVo;
            int chageIndex = (int)args[1];
            if (null != vo && go != null)
            {
                float posX = vo.posX;
                float posY = vo.posY;
                float posZ = vo.posZ;
                float rotate = vo.rotate;
                model = go;
                model.name = vo.model[chageIndex];
                float scal = model.transform.localScale.x;
                if (scal < 0.01f)
                {
                    scal = 1;
                }
                model.transform.parent = modelParent.transform;
                Vector3 pos = Vector3.zero;
                pos.x = posX;
                pos.y = posY;
                pos.z = posZ;
                model.transform.localPosition = pos;
                model.transform.localScale = Vector3.one * vo.scale;
                model.transform.localRotation = Quaternion.Euler(0, rotate, 0);
                AnimationProxy pAnimationProxy = model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(pAnimationProxy, ActionName.AC_RIDER_IDLE, string.Empty, null);
                UtilTools.ChangeShader(model);
                Instance.Get<LightShaderConst>().SetLightConst(4);
                float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / scal;
                NGUITools.AdjustParticlesToUI(model, scaleFactor);
                ModelLoadEffect[] pl_effectArr = model.GetComponentsInChildren<ModelLoadEffect>(true);

                if (pl_effectArr != null && pl_effectArr.Length > 0)
                {
                    for (int index = 0; index < pl_effectArr.Length; ++index)
                    {
                        pl_effectArr[index].LoadModelComplete = (effect) =>
                        {
                            if (effect)
                            {
                                NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                            }
                        };
                    }
                }
                UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
                UtilTools.SetModelEffectRenderQueneByUI(model, 1);
                GameObjectUtils.SetActive(model, true);
                SpinWithMouse spin = mModelTexture.GetComponent<SpinWithMouse>();
                if (spin != null)
                {
                    spin.target = model.transform;
                    spin.onDrag = OnModelDrag;
                    spin.onPress = OnModelPress;
                }
            }
        }
    }

    /// <summary>
    /// A left drag presses the left arrow and a right drag the right one; a drag with zero x
    /// movement leaves both sprites unchanged.
    /// </summary>
    void OnModelDrag(Vector2 delta)
    {
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// Releasing the press resets both arrows to the raised sprite.
    /// </summary>
    void OnModelPress(bool isDown)
    {
        if (!isDown)
        {
            sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
            sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
        }
        sp_LeftArrow.MakePixelPerfect();
        sp_RightArrow.MakePixelPerfect();
    }

    /// <summary>
    /// Takes a pooled prompt, makes sure the SystemText view exists, then passes the data through
    /// CallViewFunc to OnCallText, which needs exactly one argument.
    /// </summary>
    public static void Alert(string content)
    {
        PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);

        data.top = false;
        data.title = TextManager.GetUIString("UI50022");
        data.content = content;
        data.style = PromptType.Style.OK;
        if (!GUIManager.HasView<SystemText>())
        {
            GUIManager.ShowView<SystemText>();
        }
        GUIManager.CallViewFunc<SystemText>(OnCallText, data);
    }

    static void OnCallText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
            return;
        PromptType data = args[0] as PromptType;
        if (data == null)
            return;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(data);
        }

    }

    #region ClientRideMsgDeal
    /// <summary>
    /// The reply type is read from index 2 and the result from index 4; combinations not listed
    /// stay silent. Level and step success call the info panel's bling, so they need OnSetCurrent
    /// to have created it, and quality success sets a flag on the train panel for that panel to act
    /// on.
    /// </summary>
    private void OnRideMessageCallback(SysUtils.VarList args)
    {
        int type = args.GetInt(2);
        int result = args.GetInt(4);
        if (type == (int)SCRideMsg.SC_RIDE_ACTIVATE)
        {
            if (result == (int)RideOptResult.RideOpt_Failed)
            {
                Alert(TextManager.GetUIString("UIMount0024"));
            }
            else if (result == (int)RideOptResult.RideOpt_Success)
            {
                Alert(TextManager.GetSysString("sys_ride_01"));
            }
            else if (result == (int)RideOptResult.RideOpt_Not_King)
            {
                Alert(TextManager.GetSysString("sys_ride_03"));
            }
            else if (result.Equals((int)RideOptResult.RideOpt_RideInjection_Fail))
            {
                Alert(TextManager.GetSysString("sys_ride_04"));
            }
        }
        else if (type == (int)SCRideMsg.SC_RIDE_REST)
        {
            if (result != (int)RideOptResult.RideOpt_Failed)
            {
                Alert(TextManager.GetSysString("sys_ride_02"));
            }
        }
        else if (type == (int)SCRideMsg.SC_RIDE_UPGRADE_LEVEL)
        {
            if (result == (int)RideOptResult.RideOpt_Failed)
            {
                Alert(TextManager.GetUIString("UIMount0025"));
            }
            else if (result == (int)RideOptResult.RideOpt_Success)
            {
                ShowSucceedSprite("gongxishengjichenggong");
                mHorseInfo.BlingEffect();
                PlayLevelUpEffect();
            }
        }
        else if (type == (int)SCRideMsg.SC_RIDE_UPGRADE_STEP)
        {
            if (result == (int)RideOptResult.RideOpt_Failed)
            {
                Alert(TextManager.GetUIString("UIMount0026"));
            }
            else if (result == (int)RideOptResult.RideOpt_Success)
            {
                ShowSucceedSprite("gongxijinjiechenggong");
                mHorseInfo.BlingEffect();
                PlayLevelUpEffect();
            }
        }
        else if (type == (int)SCRideMsg.SC_RIDE_STAR)
        {
            if (result == (int)RideOptResult.RideOpt_Failed)
            {
                Alert(TextManager.GetUIString("UIMount0041"));
            }
            else if (result == (int)RideOptResult.RideOpt_Success)
            {
                ShowSucceedSprite("shengxingchenggong");
            }
        }
        else if (type == (int)SCRideMsg.SC_RIDE_QUALITY)
        {
            if (result == (int)RideOptResult.RideOpt_Failed)
            {
                Alert(TextManager.GetUIString("UIMount0042"));
            }
            else if (result == (int)RideOptResult.RideOpt_Success)
            {
                ShowSucceedSprite("shengpinchenggong");
                mTrainInfo.bUpQualitySccueed = true;
            }
        }
        else if (type == (int)SCRideMsg.SC_RIDE_GET_SKILL)
        {
            // Skill replies compare with the raw values 0 and 1, the same numbers as Failed and
            // Success.
            if (result == 0)
            {
                Alert(TextManager.GetUIString("UIMount0042"));
            }
            else if (result == 1)
            {
                ShowSucceedSprite("gongxichongzhijinengchenggong");
            }
        }
    }
    #endregion

    #region VisualEffect 
    /// <summary>
    /// Resets alpha to 1 so a repeated call restarts visibly, puts the sprite at z = posZ * 2 of
    /// the selected ride, scales it from 0 to 1.5 over 0.2 s, and then fades it through
    /// ShowSucceedSpriteEnd. After the fade the sprite stays active at alpha 0.
    /// </summary>
    void ShowSucceedSprite(string spriteName)
    {
        succeedSprite.spriteName = spriteName;
        succeedSprite.MakePixelPerfect();
        succeedSprite.alpha = 1f;
        succeedSprite.gameObject.SetActive(true);

        Vector3 oriPos = succeedSprite.transform.localPosition;
        oriPos.z = curRideVo.posZ * 2;
        succeedSprite.transform.localPosition = oriPos;

        CTweenScale scale = TweenerManager.Instance.BeginScale(succeedSprite.gameObject, 0.2f, Vector3.one * 1.5f, string.Empty, 0f);
        scale.from = Vector3.zero;
        scale.to = Vector3.one * 1.5f;
        scale.PlayForward();
        scale.callback = ShowSucceedSpriteEnd;

    }
    private void ShowSucceedSpriteEnd()
    {
        CTweenAlpha alpha = TweenerManager.Instance.BeginAlpha(succeedSprite.gameObject, 1, 0, string.Empty, 0);
        alpha.PlayForward();
        alpha.callback = null;
    }

    /// <summary>
    /// Loads the effect asynchronously and parents it to the model texture at x = y = 0 and the
    /// model's z doubled, at scale 100. Every renderer gets render queue 3100, and the asset is
    /// unloaded once instantiated. It reads the model's position, so a model must be loaded when
    /// the asset arrives.
    /// </summary>
    void PlayLevelUpEffect()
    {
        ResourceManager.LoadAsset(ResourceDefine.UIEffectPath + "pet_down_1", (store) =>
        {
            UnityEngine.Object effectAsset = store[0] as UnityEngine.Object;
            GameObject effectObj = UnityEngine.Object.Instantiate(effectAsset) as GameObject;
            effectObj.transform.parent = mModelTexture.transform;

            Vector3 p = model.transform.localPosition;
            p.x = 0;
            p.y = 0;
            p.z = p.z * 2;
            effectObj.transform.localPosition = p;
            effectObj.transform.localScale = Vector3.one * 100;
            Renderer[] rendererArr = effectObj.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < rendererArr.Length; i++)
            {
                rendererArr[i].material.renderQueue = 3100;
            }
            ResourceManager.UnloadAsset(store);
        }, null);
    }
    #endregion

    /// <summary>
    /// Opens the item tip only when none is open and the item config exists.
    /// </summary>
    void ShowItemInfo(string itemID)
    {
        if (!GUIManager.HasView<ItemTipPanel>())
        {
            PackItemInfo info = new PackItemInfo();
            ItemInfo pInfo = ItemManager.GetItemInfo(itemID);
            if (pInfo != null)
            {
                info.itemId = itemID;
                info.iconPath = ResourceDefine.IconItemPath + pInfo.strPhoto;
                info.quality = pInfo.iColorLevel;
                GUIManager.ShowView<ItemTipPanel>(info);
            }
        }
    }

    /// <summary>
    /// Level and step handed to TuiHuaRidePanel as the first element of its argument array, with
    /// the ride data as the second.
    /// </summary>
    public class TuiHuaNeedInfo
    {
        public int mLv;
        public int mStepLv;
        public TuiHuaNeedInfo(int lv, int stepLv)
        {
            mLv = lv;
            mStepLv = stepLv;
        }
    }

    /// <summary>
    /// Fight values are computed from each ride's props at its level and step, and compared in
    /// reverse order to sort from high to low: vo1 at 500 and vo2 at 800 give 800.CompareTo(500) =
    /// 1, so vo1 comes after vo2.
    /// </summary>
    public static int SortCompare(RemoteRideVo vo1, RemoteRideVo vo2)
    {
        int value = 0;
        int fightValue = 0;
        PropPack propVo = null;
        MountManager.GetMountPropPack(vo1.rideId, vo1.level, vo1.stepLevel, ref propVo);
        MountManager.GetFightValueByMountInfo(propVo, ref fightValue);

        int fightValue1 = 0;
        PropPack propVo1 = null;
        MountManager.GetMountPropPack(vo2.rideId, vo2.level, vo2.stepLevel, ref propVo1);
        MountManager.GetFightValueByMountInfo(propVo1, ref fightValue1);

        value = fightValue1.CompareTo(fightValue);
        return value;
    }

    /// <summary>
    /// Destroys the loaded model and the sub-panels and clears widget references before the base
    /// teardown; the registrations and the RideView are released in OnHide instead.
    /// </summary>
    public override void OnDestroy()
    {
        experienceTime = null;
        infuseSoulBtn = null;
        mbtnRest = null;
        mbtnActivate = null;
        mbtnBlood = null;
        mTuiHuaBtn = null;
        mclosedBtn = null;
        mGrid = null;
        mScrollView = null;
        mGround = null;
        if (model != null)
        {
            DestroyUtils.GameDestory(model);
        }
        model = null;
        modelParent = null;
        mModelTexture = null;
        mountStepsSprite = null;
        fightValueLabel = null;
        activateCondition = null;
        sp_LeftArrow = null;
        sp_RightArrow = null;
        levelLabel = null;
        succeedSprite = null;
        rideGetLabel = null;
        buyMountBtn = null;
        shuiMoShang = null;
        shuiMoXia = null;
        if (mHorseInfo != null)
        {
            mHorseInfo.OnDestroy();
            mHorseInfo = null;
        }
        if (mTrainInfo != null)
        {
            mTrainInfo.OnDestroy();
            mTrainInfo = null;
        }
        if (mSkillInfo != null)
        {
            mSkillInfo.OnDestroy();
            mSkillInfo = null;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Always shows the degenerate button. When isAct is set, level 1 disables it and greys the
    /// button and its first child sprite, and any other level enables it in white.
    /// </summary>
    private void SetTuiHuaBtn(bool isAct, int lv)
    {
        if (!isAct)
        {
            mTuiHuaBtn.gameObject.SetActive(true);
        }
        else
        {
            mTuiHuaBtn.gameObject.SetActive(true);
            UISprite spr = mTuiHuaBtn.gameObject.GetComponent<UISprite>();
            Transform child = mTuiHuaBtn.gameObject.transform.GetChild(0);

            if (lv == 1)
            {
                mTuiHuaBtn.isEnabled = false;
                mTuiHuaBtn.disabledColor = ColorDefine.Grey;
                if (spr != null)
                {
                    spr.color = ColorDefine.Grey;
                }
                if (child != null)
                {
                    UISprite childSpr = child.GetComponent<UISprite>();
                    if (childSpr != null)
                    {
                        childSpr.color = ColorDefine.Grey;
                    }
                }
            }
            else
            {
                mTuiHuaBtn.isEnabled = true;
                if (spr != null)
                {
                    spr.color = ColorDefine.White;
                }
                if (child != null)
                {
                    UISprite childSpr = child.GetComponent<UISprite>();
                    if (childSpr != null)
                    {
                       childSpr.color = ColorDefine.White;
                    }
                }
            }
        }
    }
}
