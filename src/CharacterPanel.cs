/*
 * Drives the character window: its tab, bag, appearance, rank and stats views, plus the many
 * widget references and cached values those views share. The constructor sets the base view's
 * display flags. ShowPageView does the showing. It registers this panel with the view, record,
 * package, custom-message and equipment-event systems, builds the equipment helper objects from
 * m_dicEquipBoxes, selects the requested tab, and sends the server requests whose replies come
 * back through the registered callbacks. OnHide undoes those registrations, unbinds the player
 * property handlers, and disposes the helpers. ShowPageView therefore has to run before OnHide for
 * the helpers and subscriptions to exist.
 */
using System;
using System.Collections.Generic;
using ustring = System.String;
using uvector2 = UnityEngine.Vector2;
using uvector3 = UnityEngine.Vector3;
using UnityEngine;
using xna = System.Xml;
using System.Xml;
using SysUtils;
using ZenvaLor;
using ZenvaLor.Interface;
public partial class CharacterPanel : IView,IDataView, IRecord
{
    /// <summary>
    /// The panel key is passed to the base constructor and used again in OnHide as the key for
    /// ModelDisplayAssembler.Destroy and SoulDescriptionTip.Clean. NameFlag is the same string.
    /// </summary>
    public const string m_panelKey = "CharacterPanel";
    public const string NameFlag = m_panelKey;
    public PackageItemData mCurrentPackageData;
    public IGameSceneObj mPlayer;
    /// <summary>
    /// These arrays are sized (int)CharacterTagType.Fashion + 1, so every tag value from 0 up to
    /// Fashion has its own slot. For example, if Fashion were 4, each array would hold 5 entries,
    /// indexed 0 to 4.
    /// </summary>
    UISprite[] mMainTagSprites = new UISprite[(int)CharacterTagType.Fashion + 1];
    UILabel[] mMainTagLabels = new UILabel[(int)CharacterTagType.Fashion + 1];
    /// <summary>
    /// NULL means no main tag is selected. OnHide resets the current tag to it, so the next show
    /// starts with no tag chosen.
    /// </summary>
    CharacterTagType mCurrentMainTag = CharacterTagType.NULL;
    CharacterTagType mPreMainTag = CharacterTagType.NULL;
    /// <summary>
    /// Holds the sub UI root for each main tag. ShowPageView toggles the Rank tab sprite only when
    /// mSubUI[Rank] is not null.
    /// </summary>
    GameObject[] mSubUI = new GameObject[(int)CharacterTagType.Fashion + 1];
    bool isFirstClick = true;
    private MagicWeaponPanel mFaBaoPanel;
    private GameObject mFaBaoObj;

    private List<GameObject> mAblity = new List<GameObject>();
    /// <summary>
    /// This view id is used for both ViewSystem.RegistViewCallback in ShowPageView and
    /// UnRegistViewCallback in OnHide, so the two calls pair up.
    /// </summary>
    private const int mRoleViewID = 1;
    UIButton mbtnClose;
    //背景部分
    UITexture tex_roleBg;
    GameObject m_rightBgObj;
    GameObject m_leftEquipObj;
    Transform mSwitchBtns;
    GameObject m_normalAppear;
    GameObject m_fashionAppear;
    GameObject m_soulAppear;
    CharacterSuitSwitch mCharacterSuitSwitch;
    private const int tagLength = 4;//是4
    private const int TAGNUMS = 6;

    /// <summary>
    /// Four pack tab sprites and labels, the same count as the entries in mPackTagName.
    /// </summary>
    UISprite[] mPackTagSprites = new UISprite[4];
    UILabel[] mPackTagLabels = new UILabel[4];
    UILabel[] mPackAmount = new UILabel[2];
    //文本信息
    UILabel mlblName;
    UINumLabel mlblLevel;
    UINumLabel mlblBattlePower;
    UISprite mspNation;
    UISprite mspClass;

    //装备
    RoleEquipmentDisplay m_roleEquipmentDisplay;
    SoulEffectControl m_soulEffectControl;
    Transform m_soulSpriteBtn;
    GameObject m_BtnAppearanceProp;
    Transform m_soulDescriptionPanel;
    StrenLvNumControl m_strenLvNumControl;
    Dictionary<Transform, int> m_dicEquipBoxes;

    const string DEFAULT_EFFECT_FASHIONID = "NORMAL";

    const string EQUIPTYPE_WEAPON = "Weapon";
    const string EQUIPTYPE_CLOTH = "Cloth";

    //-----------动态加载3D模型部分-------------
    GameObject mModelParent;
    SpinWithMouse mSpinWithMouse;

    //-----------切换光影效果部分--------------
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    //称号
    public DesignationCtrl m_designationCtrl;
    GameObject m_designationPutOnBtn;
    GameObject m_chooseTitle;
    GameObject m_chooseFatherPoint;
    GameObject m_chooseNone;
    GameObject m_chooseRank;
    GameObject m_chooseDesignation;
    GameObject m_TitleHelpBtn;
    /// <summary>
    /// Upper bound for selfRankIndex. While it is still 0, every rank clamps to 0.
    /// </summary>
    private int rankMaxCount;

    //战斗属性
    UISprite mspHPBar;
    UILabel mlblHPValue;
    UISprite mspEXPBar;
    UILabel mlblEXPValue;

    UILabel mlblSTR;//力量的值
    UILabel mlblINT;//智力的值
    UILabel mlblAGL;//敏捷的值
    UILabel mlblSTA;//体力的值

    UILabel mlblATK;//攻击力
    UILabel mlblDEF;//防御力
    UILabel mlblHIT;//命中
    UILabel mlblDODGE;//闪避
    UILabel mlblCRT;//暴击
    UILabel mlblCRTR;//会心
    UILabel mlblRA;//破击
    UILabel mlblRECOVER;//治疗效率加成
    UILabel mlblADD;//增伤
    UILabel mlblREDUCE;//减伤
    UILabel mlbExtraCritDamageRate;
    UILabel mlbDecCritDamageRate;
    UILabel mlbAddDamageRate;
    UILabel mlbDecDamageRate;
    UILabel mlblRDIZZINESS;//眩晕抗性
    UILabel mlblRSILENT;//沉默抗性
    UILabel mlblRRETARD;//减速抗性
    UILabel mlblRRESTRICTION;//禁疗抗性
    UILabel mlblTDIZZINESS;//眩晕减免
    UILabel mlblTSILENT;//沉默减免
    UILabel mlblTRETARD;//减速减免
    UILabel mlblTRESTRICTION;//禁疗减免
    UILabel mlbVertigoHit;
    UILabel mlbSilentHit;
    UILabel mlbDecSpeedHit;
    UILabel mlbRestrictHit;
    UILabel mlbBanRestroeHPHit;
    UILabel mlbResistBanRestroeHP;
    UILabel mlbDecBanRestroeHP;

    UIScrollBar mScrollBar;
    UIScrollView mPropScrollView;

    UIInput mInputPlayerSign;

    //封禄
    UIButton mBtnFengYin;
    UILabel mlblFengYin;
    GameObject mObjFengYin;
    /// <summary>
    /// Set to true once OnRegisLevelChange has received the level lock reply.
    /// </summary>
    bool isRecivedFengYin = false;
    /// <summary>
    /// These three values are filled by OnRegisLevelChange. M_time is a timestamp that
    /// CalculateCountDown compares with GameDefine.GetUTCTime.
    /// </summary>
    int M_currentMaxLevel = 0;
    long M_time = 0;
    int M_hasPeopleNum = 0;

    //------------技能效果ui--------------
    GameObject mAblityTip;
    UILabel mAblityTiptxt;
    UISprite mAblityTipbg;


    UIButton mStrengthAblity;
    private UIButton mBtnClearUp;
    private bool b_packRefreshLock = false;

    private UILabel mLblGold;
    private UILabel mLblIngot;
    private long mGold;
    private long mIngot;
    UIPanel mPackContainer;
    UISprite PartItemPoint;
    UIGrid mPackGrid;

    private Dictionary<eEquipClass, UIButton> m_DicEquipClass = new Dictionary<eEquipClass, UIButton>();

    //pos
    float yHeight = 50.3f;//50.3
    Vector3 sixPos = Vector3.zero;
    Vector3 thirdPos = Vector3.zero;
    Vector3 forthPos = Vector3.zero;
    Vector3 fifthPos = Vector3.zero;
    private int mCurrentPackTag = 0;//背包的大标签    
    private int[] mPackTagName = new int[] { 17, 18, 19, 20 };

    /// <summary>
    /// Five lists of second-level bag data, one more than the four pack tabs.
    /// </summary>
    List<object>[] mLAPackItemInfo = new List<object>[] { new List<object>(), new List<object>(), new List<object>(), new List<object>(), new List<object>() }; //二级背包数据

    private string[] m_currentPuton = new string[2] { string.Empty, string.Empty };

    private int mUnlockCost = 10;

    RoleInfo mRoleInfo = new RoleInfo();

    GameObject clothObj;
    GameObject rankObj;
    GameObject designationObj;

    private UIButton m_BtnSaveAppearance;
    private UIButton m_BtnRestoreAppearance;

    GameObject equipObjs;
    GameObject m_clothLock;
    GameObject m_clothAblityObj;
    UILabel[] m_clothAbilty = new UILabel[6];
    Vector3 m_ablityDefaultPos;

    private List<object> m_bagWeaponList = new List<object>();
    private List<object> m_bagClothList = new List<object>();
    private UIGrid m_bagWeaponGrid;
    private UIGrid m_bagClothGrid;

    private List<CharacterappearanceDataVo> m_dicWeaponList = new List<CharacterappearanceDataVo>();
    private List<CharacterappearanceDataVo> m_dicClothList = new List<CharacterappearanceDataVo>();
    GameObject m_ClothWbtn;
    GameObject m_ClothCbtn;
    GameObject closeDic;
    private UIGrid m_dicWeaponGrid;
    private UIGrid m_dicClothGrid;

    private GameObject m_dicEquipW;
    private GameObject m_dicEquipC;
    private GameObject lockWeapon;
    private GameObject lockCloth;
    private int lockerState = 1;

    private string[] m_dicSelectStr = new string[2] { string.Empty, string.Empty };
    private CharacterappearanceDataVo[] m_dicSelectAppearanceData = new CharacterappearanceDataVo[2];
    private string[] m_currentLock = new string[2] { string.Empty, string.Empty };
    private string[] m_normalFashion = new string[2] { string.Empty, string.Empty };
    /// <summary>
    /// Index 0 is empty, so no color tag is added. Indices 1 to 4 are NGUI bracketed hex color
    /// tags; for example, colorLv[2] prefixes text with "[26C9FF]".
    /// </summary>
    private string[] colorLv = new string[] { string.Empty, "[80FF00]", "[26C9FF]", "[FF26FF]", "[FFC926]" };

    bool m_bEquipFashion = false;

    GameObject m_clothRed;
    GameObject m_designRed;
    //军衔
    UILabel mSelfRankName;
    UILabel mSelfContrib;
    UISlider mBar;
    UIButton mUpRankBtn;
    UIButton mRankLeftBtn;
    UIButton mRankRightBtn;
    UILabel mRankHp;
    UILabel mRankDefense;
    UILabel mRankAttack;
    UIButton helpBtn;
    UISprite mRankSprite;
    UIGridItem[] rankItems = new UIGridItem[2];
    bool mbOpenRankView;     //军衔背包是否开启
    string mRankItemID;       //将要使用那个军衔道具id 
    int rankIndex;
    //军衔背包称号展示数据
    UILabel mSelfRankHp;
    UILabel mSelfRankDefense;
    UILabel mSelfRankAttack;
    bool itweening = false;
    UIGridItem currentObj;
    UIGridItem perviousObj;
    UIGridItem temp;
    UIGridItem mSelfRankItem;
    UISprite rankRed;
    //重组、拆分
    bool mbAssembleIng;
    GameObject moFBX;
    //封禄赏
    UISprite fengLuRed;
    UIButton fengLuBtn;

    //军级赏
    UIButton amryLifeBtn;
    GameObject amryLifeClickFront;

    /// <summary>
    /// 未解锁
    /// </summary>
    UITexture oldRank_pic_1;
    UITexture oldRank_pic_2;
    UITexture oldRank_pic_3;
    //[footsoldier_beijing, subaltern_beijing, captain_beijing]; 
    bool old_armyLife_pic_is_Gray;


    /// <summary>
    /// 解锁
    /// </summary>
    UITexture newRank_pic_1;
    UITexture newRank_pic_2;
    UITexture newRank_pic_3;
    //[footsoldier_beijing_heise, subaltern_beijing_heise, captain_beijing_heise];
    UILabel lbArmyLifeTips;
    UISprite spTipsBack;


    bool new_armyLife_pic_is_Gray;

    bool openOldPic;
    bool openNewPic;

    bool openJunLvShengYa;
    int nowArmyLifeLv = 0;
    private string armyLifeStartLv = string.Empty;
    private string armyLifeEndLv = string.Empty;

    private int _ywTsNo;
    private int _ywTsTimes;
    private int _yzTsNo;
    private int _yzTsTimes;
    private int _lgTsNo;
    private int _lgTsTimes;

    //时装幻化
    private UIGrid m_GridPhantomWeapon;
    private UIGrid m_GridPhantomCloth;
    private UIGrid m_GridPhantomUnlock;
    private UIGrid m_GridPhantomProp;
    private UIGrid m_GridPhantomChoose;
    private UIGrid m_GridPhantomRecharge;
    private GameObject m_helpBtn;
    private GameObject m_ClothDicBtn;
    private GameObject m_ObjAppearanceChanged;
    private GameObject m_BtnOpenPhantomWnd;
    private UIButton m_TabPhantomWeapon;
    private UIButton m_TabPhantomCloth;
    private GameObject m_ObjEffectChooseWnd;
    private GameObject m_BtnEffectChoose;
    private GameObject m_BtnEffectClose;
    private GameObject m_BtnOpenEffectUnlock;
    private UILabel m_LblEffectName;
    private UILabel m_LblEffectUnlock;
    private GameObject m_BtnCloseCombineUnlock;
    private GameObject m_BtnCombineUnlock;
    private GameObject m_BtnRecharge;
    private GameObject m_BtnRechargeConfirm;
    private GameObject m_BtnCloseRecharge;
    private GameObject m_BtnCloseCombine;
    private UILabel m_LblWeaponPhantomLeftTime;
    private UILabel m_LblClothPhantomLeftTime;
    private UILabel m_LblPhantomLeftTimeW;
    private UILabel m_LblPhantomLeftTimeC;
    private UILabel m_LblAddPhantomTime;
    private GameObject m_ObjWPhantomInvalidTip;
    private GameObject m_ObjCPhantomInvalidTip;
    private GameObject m_RechargeItemSelect;
    private GameObject m_PhantomUnlockItemSelect;
    private GameObject m_PhantamChooseSelect;
    private long m_lPhantomWeaponFinishTime;
    private long m_lPhantomClothFinishTime;
    private bool m_IsWeaponPhantomValid;
    private bool m_IsClothPhantomValid;
    private Action m_ReqFashionDataCallback;
    private FashionInfo m_TempFashionInfoData = new FashionInfo();
    private List<stAssemble> m_TaskWaitAssemble = new List<stAssemble>();
    private Dictionary<eFashionWndType, GameObject> m_DicFashionWnd = new Dictionary<eFashionWndType, GameObject>();
    private List<stFashionPhantomNode> m_ListWeaponCombineData = new List<stFashionPhantomNode>();
    private List<stFashionPhantomNode> m_ListClothCombineData = new List<stFashionPhantomNode>();

    /// <summary>
    /// Only configures base view flags: blur, no effect, hide the main view, early Z, adapted UI
    /// depth, and a 1010 by 470 mask. mbHideDestroy is false.
    /// </summary>
    public CharacterPanel()
        : base(m_panelKey)
    {
        bBlur = true;
        isEffect = false;
        isHideMainView = true;
        bEarlyZ = true;
        maskSize = new Vector2() { x = 1010, y = 470 };
        mbHideDestroy = false;
        bAdaptUIZ = true;

    }

    public UIGrid PackGrid
    {
        get { return mPackGrid; }
    }

    /// <summary>
    /// Clamps the role's army rank into the range 0 to rankMaxCount, and returns 0 when there is no
    /// role object. With rankMaxCount 10, a rank of 12 gives 10, a rank of -3 gives 0, and a rank
    /// of 5 stays 5.
    /// </summary>
    private int selfRankIndex
    {
        get
        {
            if (ObjectManager.mRole == null)
            {
                return 0;
            }
            int rank = ObjectManager.mRole.mArmyRank;
            if (rank < 0)
            {
                rank = 0;
            }
            if (rank > rankMaxCount)
            {
                rank = rankMaxCount;
            }
            return rank;
        }
    }

    /// <summary>
    /// 切换页面
    /// </summary>
    public override void OnShow(object args)
    {
        // args must be a boxed int. Any other boxed type throws InvalidCastException when unboxed,
        // and null throws NullReferenceException.
        int iPageIndex = (int)args;
        ShowPageView(iPageIndex);
    }
    /// <summary>
    /// Clears any pending fashion data callback before showing the first page (index 0).
    /// ShowPageView calls base.OnShow again itself.
    /// </summary>
    public override void OnShow()
    {
        m_ReqFashionDataCallback = null;
        base.OnShow();
        ShowPageView(0);
    }

    public void ShowPageView(int iPageIndex)
    {
        // A Fashion request is dropped when the fashion tab sprite is not active in the hierarchy.
        // In that case nothing is registered and no request is sent.
        if (iPageIndex == (int)CharacterTagType.Fashion)
        {
            if (!mMainTagSprites[(int)CharacterTagType.Fashion].gameObject.activeInHierarchy)
            {
                return;
            }
        }
        // Clears the assembling flag so a new model assembly can start on this show.
        mbAssembleIng = false;
        // The current player is fetched again on every show. The record row count and the fengyin
        // level query below read from it.
        mPlayer = Instance.Get<Game>().mGameClient.GetCurrentPlayer();
        ViewSystem.RegistViewCallback(mRoleViewID, this);
        // OnHide removes this with a new delegate of the same method on the same instance. In C#,
        // such a delegate compares equal to the one added here.
        PackageDataManager.Instance.AddPackDataUpdataCallBack(new PackageDataManager.PackDataUpdataCallBack(OnPackDataUpdataCallBack));

        // Both the panel and PackageDataManager are reset to pack tag 0, so the bag always opens
        // on its first tab. A missing package view only logs a warning, and setup continues.
        mCurrentPackTag = 0;
        PackageDataManager.Instance.mCurrentPackTag = 0;
        mCurrentPackageData = PackageDataManager.Instance.GetPackageItemData(GetPackTagName(mCurrentPackTag));
        if (mCurrentPackageData == null || mCurrentPackageData.mPackView == null)
        {
            LogSystem.LogWarning("CharacterPanel mPackView is null! mCurrentPackTag:" + mCurrentPackTag);
        }

        RecordSystem.RegistRecordCallback("capital_rec", this);

        // Rows that already exist in capital_rec are replayed through on_record_add_row, from row
        // 0 across nCount rows. The panel then sees them just as it would see newly added rows.
        // Nothing is replayed for an empty record.
        int nCount = mPlayer.GetRecordRows("capital_rec");
        if (nCount > 0)
            on_record_add_row("capital_rec", 0, nCount);

        //初始化数据到界面上
        BindAttribution();

        FreshPackData();
        FreshLeftUI();
        SetSwitchBtns();
        // m_dicEquipBoxes maps each equipment box transform to an int slot key. The three helpers
        // built next all use that same key.
        m_roleEquipmentDisplay = new RoleEquipmentDisplay(m_dicEquipBoxes);

        Dictionary<int, GameObject> dic = new Dictionary<int, GameObject>();
        // Boxes without an Effect/SoulRing child are skipped. Because Dictionary.Add throws
        // ArgumentException on a repeated key, two boxes sharing an int slot would stop the show
        // here.
        foreach (Transform transform in m_dicEquipBoxes.Keys)
        {
            Transform idxTrans = transform.FindChild("Effect/SoulRing");
            if (idxTrans != null)
            {
                dic.Add(m_dicEquipBoxes[transform], idxTrans.gameObject);
            }
        }
        m_soulEffectControl = new SoulEffectControl(dic,true);

        Dictionary<int, UILabel> dicStrLv = new Dictionary<int, UILabel>();
        foreach (Transform transform in m_dicEquipBoxes.Keys)
        {
            Transform idxTrans = transform.FindChild("StrLv/Label");
            if (idxTrans != null)
            {
                // The StrLv container (the label's parent) is switched on before its label is
                // handed to the strength level control. Otherwise the level number would stay
                // hidden.
                idxTrans.parent.gameObject.SetActive(true);
                UILabel label = idxTrans.GetComponent<UILabel>();
                dicStrLv.Add(m_dicEquipBoxes[transform], label);
            }
        }
        m_strenLvNumControl = new StrenLvNumControl(dicStrLv,m_dicEquipBoxes,true,false);

        //package event
        base.OnShow();
        // These += subscriptions are matched by -= in OnHide. A second show without a hide in
        // between would attach each handler twice.
        Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment += OnRoleEquipInfoAdd;
        Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment += OnRoleEquipInfoRemove;

        // The requested tab is selected only after data binding, the bag, the left UI and the
        // helpers are all in place.
        ClickMainTag((CharacterTagType)iPageIndex);
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_CONTAINER, OnPackCallback);

        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_PUBLIC_OFFICE, OnRankCallBack);
        // rankIndex is one above the clamped own rank and is passed to CS_new_ArmyLifeInfo. For
        // example, own rank 3 gives rankIndex 4.
        rankIndex = selfRankIndex + 1;


        CS_old_ArmyLifeInfo();
        CS_new_ArmyLifeInfo(rankIndex);
        SetFengLvBtn();
        SetArmyLifeBtn();

        // The reply handler is registered before the request below is sent, so the answer cannot
        // arrive with no handler attached.
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_COSTOMMSG_FACADE, OnEnterFashinonTab);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACADE, new object[] { (int)CS_FACADE.CS_FACADE_APPEARANCE_CHANGE_INFO_REQ });
		// 幻化状态查询
		RequestPhantomStatus();
        // The level lock header is used both to register the handler and to send a request with no
        // arguments. The reply reaches OnRegisLevelChange.
        CustomSystem.RegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_LEVEL_LOCK, OnRegisLevelChange);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEVEL_LOCK);

        // If the red-tip manager has no tippers, the rank and cloth red dots are not refreshed.
        // The design red dot, Authority tab visibility, strength button, magic-weapon setup and
        // IfRankOpen are still refreshed on this show.
        RedTipManager globalTipCtrl = Instance.Get<RedTipManager>();
        // idx counts the tippers matched so far. The loop stops once both a rank tipper and a
        // cloth tipper have been handled, even if more tippers follow.
        int idx = 0;
        for (int i = 0; globalTipCtrl.list_Tippers != null && i < globalTipCtrl.list_Tippers.Count; ++i)
        {
            RedPointTipper tipper = globalTipCtrl.list_Tippers[i];
            if (tipper is RankPointTipper)
            {
                idx++;
                RankRedPrompt(tipper.ShowRed);
                RankRedPrompt(tipper.ShowRed);
            }
            else if (tipper is ClothPointTipper)
            {
                idx++;
                setClothRed(tipper.ShowRed);
            }
            
            if (idx == 2)
                break;
        }
        
        setDesignRed(Instance.Get<DesignationPointTipper>().CheckNewDesign());

        // The Rank tab sprite is shown or hidden according to whether the JunjieYindao function is
        // unlocked. This happens only when the rank sub UI exists.
        if (mSubUI[(int)CharacterTagType.Rank] != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.JunjieYindao))
            {
                mMainTagSprites[(int)CharacterTagType.Rank].gameObject.SetActive(true);
            }
            else
            {
                mMainTagSprites[(int)CharacterTagType.Rank].gameObject.SetActive(false);
            }
        }

        // The strength button is visible only while the ShiLiYanZheng function is unlocked.
        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShiLiYanZheng)) {
            mStrengthAblity.gameObject.SetActive(true);
        }
        else {
            mStrengthAblity.gameObject.SetActive(false);
        }
        SetFabaoEqu();
        IfRankOpen();
        
    }



    /// <summary>
    /// Values are read starting at index 2, so entries 0 and 1 are skipped. count++ then reads
    /// index 2 as the max level, index 3 as the people count, and index 4 as the 64-bit time.
    /// </summary>
    public void OnRegisLevelChange(SysUtils.VarList args) {
        int count = 2;
        M_currentMaxLevel = args.GetInt(count++);
        M_hasPeopleNum = args.GetInt(count++);
        M_time = args.GetInt64(count++);
        isRecivedFengYin = true;
        SetFeiYinLevel();
    }

    /// <summary>
    /// Refreshes mRoleInfo.level from the player's Level property first. If either the max level or
    /// the role level is 0, both the button and its object are hidden. Otherwise only the button is
    /// shown, and mObjFengYin keeps whatever state it had.
    /// </summary>
    private void SetFeiYinLevel() {
        mPlayer.QueryPropInt("Level", ref mRoleInfo.level);
        if (M_currentMaxLevel == 0 || mRoleInfo.level == 0) {
            mBtnFengYin.gameObject.SetActive(false);
            mObjFengYin.gameObject.SetActive(false);
        } else {
            mBtnFengYin.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Takes the difference between M_time and the current UTC time and narrows the long result to
    /// int. It goes negative once M_time has passed.
    /// </summary>
    private int CalculateCountDown() {
        long time = M_time - GameDefine.GetUTCTime();
        return (int)time;
    }
    /// <summary>
    /// Reverses ShowPageView: it drops the model, unregisters every callback that ShowPageView
    /// added, unbinds the role properties, and disposes the equipment helpers.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        if (tex_roleBg != null)
        {
            // The role background material is handed back to CacheObjects, but only when the
            // texture reference exists.
            CacheObjects.PopCache(tex_roleBg.material);
        }
        if (moFBX != null) {
            AssemblerControl.DestoryAssembleModel(moFBX);
        }
		AssemblerControl.LoadFashionPhantomEffect(mModelParent, "");
        LightShaderConst lConst = Instance.Get<LightShaderConst>();
        lConst.SetLightConst(-1);

        // Clearing the model reference and the assembling flag lets the next show assemble a new
        // model from scratch.
        moFBX = null;
        mbAssembleIng = false;
        RecordSystem.UnRegistRecordCallback("capital_rec", this);
        ViewSystem.UnRegistViewCallback(mRoleViewID, this);
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(new PackageDataManager.PackDataUpdataCallBack(OnPackDataUpdataCallBack));
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_CONTAINER, OnPackCallback);
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_PUBLIC_OFFICE, OnRankCallBack);
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_COSTOMMSG_FACADE, OnEnterFashinonTab);
        CustomSystem.UnRegistCustomCallback((int)CustomHeader.CLIENT_CUSTOMMSG_LEVEL_LOCK, OnRegisLevelChange);
        Instance.Get<RoleEquipmentInfo>().m_OnAddEquipment -= OnRoleEquipInfoAdd;
        Instance.Get<RoleEquipmentInfo>().m_OnRemoveEquipment -= OnRoleEquipInfoRemove;
        mObjFengYin.SetActive(false);
        // Resetting the tag to NULL means the tab selection on the next show is not compared
        // against a tag from this session.
        mCurrentMainTag = CharacterTagType.NULL;
        // Unbinding only happens while a role object exists. MinAttack and MaxAttack share
        // OnATKChanged, HP and MaxHP share OnHPChanged, and PlayerExp and PlayerUpgradeExp share
        // OnExpChanged, so each property name is unbound on its own.
        CGameObject player = ObjectManager.mRole;
        if (player != null)
        {
            BindPropManager.UnBindProp(player, "Name", new BindCallBackDelelage(OnNameChanged));
            BindPropManager.UnBindProp(player, "Level", new BindCallBackDelelage(OnLevelChanged));
            BindPropManager.UnBindProp(player, "BattleAbility", new BindCallBackDelelage(OnBattleAbilityChanged));
            BindPropManager.UnBindProp(player, "Nation", new BindCallBackDelelage(OnNationChanged));
            BindPropManager.UnBindProp(player, "Str", new BindCallBackDelelage(OnSTRChanged));
            BindPropManager.UnBindProp(player, "Ing", new BindCallBackDelelage(OnINTChanged));
            BindPropManager.UnBindProp(player, "Dex", new BindCallBackDelelage(OnAGLChanged));
            BindPropManager.UnBindProp(player, "Sta", new BindCallBackDelelage(OnSTAChanged));
            BindPropManager.UnBindProp(player, "MinAttack", new BindCallBackDelelage(OnATKChanged));
            BindPropManager.UnBindProp(player, "MaxAttack", new BindCallBackDelelage(OnATKChanged));
            BindPropManager.UnBindProp(player, "Defend", new BindCallBackDelelage(OnDEFChanged));
            BindPropManager.UnBindProp(player, "Hit", new BindCallBackDelelage(OnHitChanged));
            BindPropManager.UnBindProp(player, "Miss", new BindCallBackDelelage(OnDODGEChanged));
            BindPropManager.UnBindProp(player, "Crit", new BindCallBackDelelage(OnCritChanged));
            BindPropManager.UnBindProp(player, "Toug", new BindCallBackDelelage(OnCRITRChanged));
            BindPropManager.UnBindProp(player, "HP", new BindCallBackDelelage(OnHPChanged));
            BindPropManager.UnBindProp(player, "MaxHP", new BindCallBackDelelage(OnHPChanged));
            BindPropManager.UnBindProp(player, "PlayerExp", new BindCallBackDelelage(OnExpChanged));
            BindPropManager.UnBindProp(player, "PlayerUpgradeExp", new BindCallBackDelelage(OnExpChanged));

            BindPropManager.UnBindProp(player, EQUIPTYPE_WEAPON, new BindCallBackDelelage(OnWeaponChanged));
            BindPropManager.UnBindProp(player, "Wing", new BindCallBackDelelage(UpdateDefualtView));
            BindPropManager.UnBindProp(player, EQUIPTYPE_CLOTH, new BindCallBackDelelage(OnClothChanged));
            BindPropManager.UnBindProp(player, "BreakDefendRate", new BindCallBackDelelage(OnRAChanged));
            BindPropManager.UnBindProp(player, "HealRate", new BindCallBackDelelage(OnRECOVERChanged));
            BindPropManager.UnBindProp(player, "AddHurtRate", new BindCallBackDelelage(OnADDChanged));
            BindPropManager.UnBindProp(player, "DecHurtRate", new BindCallBackDelelage(OnREDUCEChanged));
            BindPropManager.UnBindProp(player, "ResistVertigo", new BindCallBackDelelage(OnRDIZZINESSChanged));
            BindPropManager.UnBindProp(player, "ResistSilent", new BindCallBackDelelage(OnRSILENTChanged));
            BindPropManager.UnBindProp(player, "ResistDecSpeed", new BindCallBackDelelage(OnRRETARDChanged));
            BindPropManager.UnBindProp(player, "ResistRestrict", new BindCallBackDelelage(OnRRESTRICTIONChanged));
            BindPropManager.UnBindProp(player, "DecVertigo", new BindCallBackDelelage(OnTDIZZINESSChanged));
            BindPropManager.UnBindProp(player, "DecSilent", new BindCallBackDelelage(OnTSILENTChanged));
            BindPropManager.UnBindProp(player, "DecDecSpeed", new BindCallBackDelelage(OnTRETARDChanged));
            BindPropManager.UnBindProp(player, "DecRestrict", new BindCallBackDelelage(OnTRESTRICTIONChanged));
            BindPropManager.UnBindProp(player, "PublicOfficeCurrentLevel", new BindCallBackDelelage(RankNameChange));
            BindPropManager.UnBindProp(player, "PlayerSign", OnPlayerSignChanged);

            BindPropManager.UnBindProp(player, "ExtraCritDamage", ExtraCritDamageRateChange);
            BindPropManager.UnBindProp(player, "DecCritDamage", DecCritDamageRateChange);
            BindPropManager.UnBindProp(player, "AddDamageRate", AddDamageRateChange);
            BindPropManager.UnBindProp(player, "DecDamageRate", DecDamageRateChange);

            BindPropManager.UnBindProp(player, "VertigoHit", VertigoHitChange);
            BindPropManager.UnBindProp(player, "SilentHit", SilentHitChange);
            BindPropManager.UnBindProp(player, "DecSpeedHit", DecSpeedHitChange);
            BindPropManager.UnBindProp(player, "RestrictHit", RestrictHitChange);
            BindPropManager.UnBindProp(player, "BanRestroeHPHit", BanRestroeHPHitChange);
            BindPropManager.UnBindProp(player, "ResistBanRestroeHP", ResistBanRestroeHPChange);
            BindPropManager.UnBindProp(player, "DecBanRestroeHP", DecBanRestroeHPChange);
            BindPropManager.UnBindProp(player, "Appearance", OnPropAppearanceChanged);
            BindPropManager.UnBindProp(player, "ClothPhantomEffect", OnPropClothPhantomEffectChanged);

            MoneyData moneyData = Instance.Get<MoneyData>();
            // The army contribution money callback is removed inside the same role check as the
            // property unbinds.
            moneyData.UnRegistCallback(OnUpdateArmyContrib);
        }
        ClearSwitchBtns();
        ModelDisplayAssembler.Destroy(m_panelKey);
        SoulDescriptionTip.Clean(m_panelKey);
        // Each helper built in ShowPageView is disposed and set to null. A later hide then skips
        // it instead of disposing it twice.
        if (m_roleEquipmentDisplay != null)
        {
            m_roleEquipmentDisplay.Dispose();
            m_roleEquipmentDisplay = null;
        }
        if (m_soulEffectControl != null) {
            m_soulEffectControl.Dispose();
            m_soulEffectControl = null;
        }
        if (m_strenLvNumControl != null) {
            m_strenLvNumControl.Dispose();
            m_strenLvNumControl = null;
        }
        Transform transform = mSwitchBtns.FindChild("Sprite");
        if (transform == null) return;
        // If the Sprite child under the switch buttons is active, its scale is reset to one before
        // it is hidden. The next show then does not start from a leftover scale.
        if (transform.gameObject.activeSelf)
        {
            transform.transform.localScale = Vector3.one;
            transform.gameObject.SetActive(false);

        }

        // The designation controller is cleared and its reference dropped, so that controller is
        // not reused on a later show.
        if (this.m_designationCtrl != null)
        {
            m_designationCtrl.ClearAll();
            m_designationCtrl = null;
        }

        base.OnHide();
    }
}
