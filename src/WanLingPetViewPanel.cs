/*
 * Runs a full-screen pet collection screen with a list of tabs, where each tab selects a
 * configured group of three pets shown in either a normal mode or a rebirth mode (reLife). OnShow
 * fills petVoDic with one PetInfoVo per pet: config entries go in first, then PetDataManager's
 * server entries replace them by id. It then totals the bonuses across every tab, builds the three
 * PetShowClass model panels and calls RefreshInfo_Show, which resolves the current tab's three
 * pets and redraws the upgrade arrows, the step and star tier texts, the star row and both totals.
 * Tab clicks, the two mode buttons, the training-panel refresh and the property-change callback
 * all redraw through RefreshInfo_Show, and most of them also send a WANLING_INFO request whose
 * reply reaches ShowGiftBox and sets the three gift boxes. The static bReLifeTab flag is shared by
 * the panel and its nested PetShowClass instances.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using SysUtils;

/// <summary>
/// 玩灵图 View层
/// </summary>
class WanLingPetViewPanel : IView
{
    /// <summary>
    /// Fallback value that IntParse returns when a gift star threshold from WanLingStarsLv does not
    /// parse.
    /// </summary>
    private const int isNoValue = 0;

    private enum WanLingType
    {
        Noting = -1,
        TianGang_0 = 0,
        DiSha_1 = 1 ,
        ShenFa_2 =2,
        MoZong_3 = 3,
        XianSui_4 = 4,
        GuiMei_5 = 5,
        BeiDou_6 = 6,
        NanLi_7 = 7,
    }

    #region 变量 -------------------------------------------------------------------------------

    /// <summary>
    /// Parent nodes of the three half-body model panels, looked up in OnStart and handed to
    /// PetShowClass in NewThreePetShowInfo; a null node leaves that PetShowClass unbound.
    /// </summary>
    private GameObject modeFatherNode_0;
    private GameObject modeFatherNode_1;
    private GameObject modeFatherNode_2;
    
    // 关闭按钮
    UIButton btnClose;
    /// <summary>
    /// Four step-tier rows: index i shows tier i of iArrNoReLifeStepLv or iArrReLifeStepLv,
    /// depending on bReLifeTab.
    /// </summary>
    UILabel[] lbArr_StepUp_AddProps = new UILabel[4];
    UILabel[] lbArr_StepUp_Name = new UILabel[4];
    UILabel lbArr_StepUp_Title;
    /// <summary>
    /// Caption cache for the step rows; OnStart seeds it from the labels' original text, and each
    /// Show_oneTag_Step_UpInfo call overwrites it with the current mode's UI strings.
    /// </summary>
    string[] tempStepUpName = new string[4];

    /// <summary>
    /// Star-tier counterparts of the step rows, indexed against iArrNoReLifeStarLv or
    /// iArrReLifeStarLv in the same way.
    /// </summary>
    UILabel[] lbArr_StarUp_AddProp = new UILabel[4];
    UILabel[] lbArr_StarUp_Name = new UILabel[4];
    UILabel lbArr_StarUp_Title;
    string[] tempStarUpName = new string[4];

    /// <summary>
    /// Total labels: lb_all_star_add_prop receives the all-tab step and star tier totals, and
    /// lb_all_forever_add_prop receives the activated-pet totals.
    /// </summary>
    UILabel lb_all_star_add_prop;
    UILabel lb_all_forever_add_prop;

    /// <summary>
    /// Per-pet upgrade buttons; clicking index k opens PetTrainPanel after recording mPetShow_k as
    /// the clicked panel.
    /// </summary>
    UIButton[] m_btn_up = new UIButton[3];
    /// <summary>
    /// Placeholder sprites that take the button's place in normal mode when that pet is not
    /// activated.
    /// </summary>
    UISprite[] m_sp_weijihuo = new UISprite[3];
    /// <summary>
    /// Placeholder sprites that take the button's place in rebirth mode when that pet's reLifeLv is
    /// not 1.
    /// </summary>
    UISprite[] m_sp_weizhuanshen = new UISprite[3];

    /// <summary>
    /// Three gift boxes tied to starsLv[0], starsLv[1] and starsLv[2]; each giftback child is the
    /// claimable highlight that SetOneGiftBox and SetOneGiftBack toggle.
    /// </summary>
    UIButton upBtn_0;
    UISprite upBtn_0_back;
    UIButton upBtn_1;
    UISprite upBtn_1_back;
    UIButton upBtn_2;
    UISprite upBtn_2_back;

    /// <summary>
    /// Mode buttons: btnAfter switches to rebirth mode and btnBefore switches back; the active one
    /// carries the upName sprite.
    /// </summary>
    UIButton btnBefore;
    UIButton btnAfter;

    /// <summary>
    /// Pet id passed to OnShow, used only to choose the opening tab.
    /// </summary>
    string m_str_startClickId = string.Empty;

    //    当前选中的Tab IDX
    public int m_iCurTabIndex = -1;
    /// <summary>
    /// Every known pet keyed by petID; later writes for the same id replace the earlier entry.
    /// </summary>
    Dictionary<string, PetInfoVo> petVoDic = new Dictionary<string, PetInfoVo>();
    // 提供所有三阴三阳 所有阶的属性加和
    Dictionary<string, int> all_can_add_star_dic = new Dictionary<string, int>();
    // 提供所有三阴三阳 所有星的属性加和
    Dictionary<string, int> all_forever_prop_dic = new Dictionary<string, int>();

    // 3个model 提供给三阴三阳3个model
    PetShowClass mPetShow_0;
    PetShowClass mPetShow_1;
    PetShowClass mPetShow_2;

    // 三阴三阳 3人的petInfoVo
    PetInfoVo tempPetInfoVo_0;
    PetInfoVo tempPetInfoVo_1;
    PetInfoVo tempPetInfoVo_2;

    /// <summary>
    /// Property keys from PetWanLingAddPropType; Get_all_can_add_step_star_info reseeds the
    /// step/star totals with a zero entry for each of them.
    /// </summary>
    private string[] tempAddPropTypeArr;

    /// <summary>
    /// Config row for the current tab; when the lookup returns null, GetThreePetIds leaves petIDs
    /// as it was.
    /// </summary>
    WanLingTabPetIdInfo mWanLingIdsInfo = null;

    // 三阴三阳 3个id信息
    private string[] petIDs = new string[3] { string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// The open PetPanel; OnShow stops without it, and its CurOperatePet decides the opening mode.
    /// </summary>
    PetPanel petPanel = null;

    /// <summary>
    /// 转生后 4阶升阶属性值
    /// </summary>
    private int[] iArrReLifeStepLv = new int[] { -1, -1, -1, -1 };
    /// <summary>
    /// 转生后 4阶升星属性值
    /// </summary>
    private int[] iArrReLifeStarLv = new int[] { -1, -1, -1, -1 };
    /// <summary>
    /// 不转生 4阶升阶属性值
    /// </summary>
    private int[] iArrNoReLifeStepLv = new int[] { -1, -1, -1, -1 };
    /// <summary>
    /// 不转生 4阶升星属性值
    /// </summary>
    private int[] iArrNoReLifeStarLv = new int[] { -1, -1, -1, -1 };

    /// <summary>
    /// Sprites of the summed star row, filled by OnStart up to starsNum entries.
    /// </summary>
    List<UISprite> spStarList = new List<UISprite>();
    //属性星级表示最大值为18
    private const int starsNum = 18;
    /// <summary>
    /// Tab count from wanlingtuSumTags; it bounds the tab-name loop and both all-tab total loops.
    /// </summary>
    private int iTagSums;
    /// <summary>
    /// True while the rebirth mode is shown. It is static so PetShowClass can read it through the
    /// class name; OnShow resets it on every opening.
    /// </summary>
    public static bool bReLifeTab = false;
    /// <summary>
    /// Three star-sum thresholds from WanLingStarsLv, one per gift box, used as the tier when
    /// looking up a box's gift id.
    /// </summary>
    private int[] starsLv = new int[3];

    /// <summary>
    /// Property keys whose raw values are hundredths of a percent; their values are divided by 100
    /// and shown with a % sign.
    /// </summary>
    List<string> mPrecentPropList = new List<string>();

    /// <summary>
    /// Sprite names for the selected (upName) and unselected (downName) state of tabs and mode
    /// buttons.
    /// </summary>
    private string upName = "btn_queding_up";
    private string downName = "btn_queding_down";

    UIGrid mTabGrid;

    /// <summary>
    /// Panel whose upgrade button was clicked last, exposed through CickPetShowClass.
    /// </summary>
    PetShowClass clickPetShowClass;

    public PetShowClass CickPetShowClass
    {
        get { return clickPetShowClass; }
    }

    //协议回传七个全局变量 gift类型标记
    public int receiveFlag;
    /// <summary>
    /// Box states from the last prize-info reply received in rebirth mode.
    /// </summary>
    public int recGiftReLifeFlag_1;
    public int recGiftReLifeFlag_2;
    public int recGiftReLifeFlag_3;

    /// <summary>
    /// Box states from the last prize-info reply received in normal mode.
    /// </summary>
    public int recGiftNoReLifeFlag_1;
    public int recGiftNoReLifeFlag_2;
    public int recGiftNoReLifeFlag_3;

    #endregion -------------------------------------------------------------------------------

    /// <summary>
    /// Configured as a pop-up, full-screen view that hides the main view, with a 1280 x 720 mask
    /// and models placed at Z 1200.
    /// </summary>
    public WanLingPetViewPanel()
        : base("WanLingPetViewPanel")
    {
        this.isPop = true;
        this.bEarlyZ = true;
        Vector3 tMask = Vector3.zero;
        tMask.x = 1280f;
        tMask.y = 720f;
        this.maskSize = tMask;
        this.bAdaptUIZ = true;
        this.bFullScreenView = true;
        this.isHideMainView = true;
        this.MODEL_Z = 1200f;
    }

    #region 界面UI绑定
    /// <summary>
    /// Binds all child widgets once and reads the config entries. Each failed config read below
    /// ends the method, so entries after it are not read.
    /// </summary>
    public override void OnStart()
    {
        mTabGrid = GetChild<UIGrid>("wanlingPropView/tabGrid");

        upBtn_0 = GetChild<UIButton>("Award/upBtn");
        upBtn_0_back = GetChild<UISprite>("Award/upBtn/giftback");
        upBtn_1 = GetChild<UIButton>("Award/upBtn (1)");
        upBtn_1_back = GetChild<UISprite>("Award/upBtn (1)/giftback");
        upBtn_2 = GetChild<UIButton>("Award/upBtn (2)");
        upBtn_2_back = GetChild<UISprite>("Award/upBtn (2)/giftback");

        // Collects Star_0 to Star_17; the method returns at the first star sprite that is missing.
        for (int i = 0; i < starsNum; ++i)
        {
            UISprite starSprite = GetChild<UISprite>(UtilTools.StringBuilder("Award/Stars/Star_", i));

            if (starSprite == null)
            {
                return;
            }

            spStarList.Add(starSprite);
        }

        modeFatherNode_0 = GetChild("ModelInfo0");
        modeFatherNode_1 = GetChild("ModelInfo1");
        modeFatherNode_2 = GetChild("ModelInfo2");

        btnClose = GetChild<UIButton>("CloseBtn");

        lbArr_StepUp_Title = GetChild<UILabel>("StepUpInfo/name");
        lbArr_StepUp_AddProps[0] = GetChild<UILabel>("StepUpInfo/step_1_pow");
        lbArr_StepUp_AddProps[1] = GetChild<UILabel>("StepUpInfo/step_2_pow");
        lbArr_StepUp_AddProps[2] = GetChild<UILabel>("StepUpInfo/step_3_pow");
        lbArr_StepUp_AddProps[3] = GetChild<UILabel>("StepUpInfo/step_4_pow");
        lbArr_StepUp_Name[0] = GetChild<UILabel>("StepUpInfo/step_1");
        lbArr_StepUp_Name[1] = GetChild<UILabel>("StepUpInfo/step_2");
        lbArr_StepUp_Name[2] = GetChild<UILabel>("StepUpInfo/step_3");
        lbArr_StepUp_Name[3] = GetChild<UILabel>("StepUpInfo/step_4");

        // Seeds the caption cache from each label's original text through TextManager.
        for (int i = 0; i < tempStepUpName.Length; i++)
        {
            tempStepUpName[i] = TextManager.GetString(lbArr_StepUp_Name[i].originalText);
        }

        lbArr_StarUp_Title = GetChild<UILabel>("StarUpInfo/name");
        lbArr_StarUp_AddProp[0] = GetChild<UILabel>("StarUpInfo/step_1_pow");
        lbArr_StarUp_AddProp[1] = GetChild<UILabel>("StarUpInfo/step_2_pow");
        lbArr_StarUp_AddProp[2] = GetChild<UILabel>("StarUpInfo/step_3_pow");
        lbArr_StarUp_AddProp[3] = GetChild<UILabel>("StarUpInfo/step_4_pow");
        lbArr_StarUp_Name[0] = GetChild<UILabel>("StarUpInfo/step_1");
        lbArr_StarUp_Name[1] = GetChild<UILabel>("StarUpInfo/step_2");
        lbArr_StarUp_Name[2] = GetChild<UILabel>("StarUpInfo/step_3");
        lbArr_StarUp_Name[3] = GetChild<UILabel>("StarUpInfo/step_4");

        for (int i = 0; i < tempStarUpName.Length; i++)
        {
            tempStarUpName[i] = TextManager.GetString(lbArr_StarUp_Name[i].originalText);
        }

        m_btn_up[0] = GetChild<UIButton>("upBtn0");
        m_btn_up[1] = GetChild<UIButton>("upBtn1");
        m_btn_up[2] = GetChild<UIButton>("upBtn2");

        m_sp_weijihuo[0] = GetChild<UISprite>("weijihuo0");
        m_sp_weijihuo[1] = GetChild<UISprite>("weijihuo1");
        m_sp_weijihuo[2] = GetChild<UISprite>("weijihuo2");

        m_sp_weizhuanshen[0] = GetChild<UISprite>("weizhuanshen0");
        m_sp_weizhuanshen[1] = GetChild<UISprite>("weizhuanshen1");
        m_sp_weizhuanshen[2] = GetChild<UISprite>("weizhuanshen2");

        lb_all_forever_add_prop = GetChild<UILabel>("AddAllProp/stepValue");
        lb_all_star_add_prop = GetChild<UILabel>("AddAllProp/starValue");

        btnAfter = GetChild<UIButton>("Tabs/btnAfter");
        btnBefore = GetChild<UIButton>("Tabs/btnBefore");

        //玩灵总标签数读表
        string strSumTags = GameConfigManager.GetConfigDataById("wanlingtuSumTags");
        // With no tab count the view is destroyed; IntParse then yields 0, so the tab loop below
        // adds nothing.
        if (string.IsNullOrEmpty(strSumTags))
        {
            GUIManager.DestroyView<WanLingPetViewPanel>();
        }

        iTagSums = UtilTools.IntParse(strSumTags, 0);

        //玩灵图标签按钮初始化（iTagSums个灵兽）
        List<object> labelNameList = new List<object>();
        // Tab i is named by UI string uiWanling_i; names that come back empty are left out of the
        // list.
        for (int i = 0; i < iTagSums; i++)
        {
            string name = TextManager.GetUIString(UtilTools.StringBuilder("uiWanling_" + i));

            if (!string.IsNullOrEmpty(name))
            {
                labelNameList.Add(name);
            }
        }

        // The draw and select callbacks are bound and the grid started before the name list is
        // handed over.
        mTabGrid.BindCustomCallBack(UpdateGrid);
        mTabGrid.SelectItem = ClickGridItem;
        mTabGrid.StartCustom();
        mTabGrid.UpdateCustomDataList(labelNameList);

        // 礼包星级档位 读表
        string starsLvStr = GameConfigManager.GetConfigDataById("WanLingStarsLv");
        string[] starsLvStrArr = UtilTools.Split(starsLvStr, ',');

        // Exactly three thresholds are required, one per gift box; otherwise the method stops
        // here, leaving starsLv at zeros and skipping the property-type and percent reads.
        if (starsLvStrArr.Length != 3)
        {
            //策划表配错了
            return;
        }

        for (int i = 0; i < starsLvStrArr.Length; i++)
        {
            starsLv[i] = UtilTools.IntParse(starsLvStrArr[i], isNoValue);
        }

        string strAddPropType = GameConfigManager.GetConfigDataById("PetWanLingAddPropType");

        if (string.IsNullOrEmpty(strAddPropType))
        {
            return;
        }

        tempAddPropTypeArr = UtilTools.Split(strAddPropType, ',');

        // Gives each configured key a zero entry in both totals; duplicate keys in the list are
        // ignored by the ContainsKey checks.
        for (int i = 0; i < tempAddPropTypeArr.Length; i++)
        {
            if (!all_can_add_star_dic.ContainsKey(tempAddPropTypeArr[i]))
                all_can_add_star_dic.Add(tempAddPropTypeArr[i], 0);

            if (!all_forever_prop_dic.ContainsKey(tempAddPropTypeArr[i]))
                all_forever_prop_dic.Add(tempAddPropTypeArr[i], 0);
        }
        // 读预配的 百分比属性 key列表
        string strPreProp = GameConfigManager.GetConfigDataById("PetWanLingPrecentProp");

        if (string.IsNullOrEmpty(strPreProp))
        {
            return;
        }

        // Stores every percent key in order; duplicates are kept.
        string[] strPoreArr = UtilTools.Split(strPreProp, ',');
        for (int i = 0; i < strPoreArr.Length; i++)
        {
            mPrecentPropList.Add(strPoreArr[i]);
        }
    }

    /// <summary>
    /// Loads the four tier arrays: normal step, normal star, rebirth step and rebirth star. Any
    /// read that fails destroys the view; the remaining reads still run.
    /// </summary>
    private void SetArrStepLvAndStarLv()
    {
        if (!GetLvInfoByGameConfigXml("WanLingStepLv", ref iArrNoReLifeStepLv))
            GUIManager.DestroyView<WanLingPetViewPanel>();

        if (!GetLvInfoByGameConfigXml("WanLingStarLv", ref iArrNoReLifeStarLv))
            GUIManager.DestroyView<WanLingPetViewPanel>();

        if (!GetLvInfoByGameConfigXml("WanLingReLifeStepLv", ref iArrReLifeStepLv))
            GUIManager.DestroyView<WanLingPetViewPanel>();

        if (!GetLvInfoByGameConfigXml("WanLingReLifeStarLv", ref iArrReLifeStarLv))
            GUIManager.DestroyView<WanLingPetViewPanel>();
    }

    /// <summary>
    /// arge is the starting pet id string; null shows nothing. The call order matters: tier arrays
    /// come first, then pet data, then totals, then model panels, then the redraw, because each
    /// step reads what the previous one built.
    /// </summary>
    public override void OnShow(object arge)
    {
        if (arge == null)
        {
            return;
        }

        base.OnShow(arge);

        petPanel = GUIManager.GetView("PetPanel") as PetPanel;

        if (petPanel == null)
        {
            return;
        }
        
        // Subscribes to pet view changes; OnHide removes the same two handlers.
        var dataManager = Instance.Get<PetDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.AppendCalls(on_view_add);
            }

            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }
        }

        m_str_startClickId = arge as string;

        // Opens in rebirth mode when the pet being operated on has reLifeLv 1; only the matching
        // mode button is given the upName sprite here.
        bReLifeTab = petPanel.CurOperatePet.reLifeLv == 1;

        if (bReLifeTab)
            btnAfter.normalSprite = upName;
        else
            btnBefore.normalSprite = upName;

        // The config returns a 1-based tab number, so 1 is subtracted; for a pet in tab 3 this
        // gives index 2. A result below 0 falls back to the first tab.
        m_iCurTabIndex = PetConfigManager.GetWanLingIndexByPetId(m_str_startClickId, bReLifeTab) - 1;

        if (m_iCurTabIndex < 0)
            m_iCurTabIndex = 0;

        //根据规则表调整相应规则的4组阶星数值
        SetArrStepLvAndStarLv();

        //读表获得默认数据
        GetPetConfigData();
        //更新打开界面时的Server数据
        GetPetViewData();

        Get_all_can_add_step_star_info();
        Get_all_forever_addProp();

        //新建3个 半身model控件
        NewThreePetShowInfo();

        /*************显示界面的信息**************/
        RefreshInfo_Show();

        // Requests gift-box state for the current tab (1-based). The last argument here is the
        // pet's reLifeLv, whereas the other requests send a PositionType value.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, 
                               (int)PetCustomType.WANLING_INFO, 
                               m_iCurTabIndex + 1, 
                               petPanel.CurOperatePet.reLifeLv);

        // The prize-info and claim replies arrive in ShowGiftBox; OnHide unregisters it.
        CustomSystem.RegistCustomCallback((int)CustomCommandId.CLIENT_CMD_GET_PRIZE_INFO, ShowGiftBox);
    }

    /// <summary>
    /// Compares sender by identity against each bound widget; only the first match acts.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == null)
        {
            return;
        }

        // Restores PetPanel's models before this view is destroyed.
        if (sender == this.btnClose.gameObject)
        {
            petPanel.SetModelActive(true);
            GUIManager.DestroyView<WanLingPetViewPanel>();
        }
        else if (sender == this.m_btn_up[0].gameObject)
        {
            // Opens at most one PetTrainPanel; the chosen panel is recorded first so it can be
            // read through CickPetShowClass.
            if (GUIManager.HasView<PetTrainPanel>() == false)
            {
                clickPetShowClass = mPetShow_0;
                
                GUIManager.ShowView<PetTrainPanel>((int)PetTrainType.TYPE_2);
            }
        }
        else if (sender == this.m_btn_up[1].gameObject)
        {
            if (GUIManager.HasView<PetTrainPanel>() == false)
            {
                clickPetShowClass = mPetShow_1;
                
                GUIManager.ShowView<PetTrainPanel>((int)PetTrainType.TYPE_2);
            }
        }
        else if (sender == this.m_btn_up[2].gameObject)
        {
            if (GUIManager.HasView<PetTrainPanel>() == false)
            {
                clickPetShowClass = mPetShow_2;
              
                GUIManager.ShowView<PetTrainPanel>((int)PetTrainType.TYPE_2);
            }
        }
        else if (this.upBtn_0.gameObject == sender)
        {
            // 读表获得礼包信息 
            string giftId = PetConfigManager.GetWanLingGiftByTagIdexAndStars(
                m_iCurTabIndex + 1 /* 因为左标签从0开始，序号从1开始 */,
                starsLv[0] /* 当前星级 */,
                bReLifeTab /* reLife */);

            // The gift id comes from the 1-based tab number, the box's threshold and the mode;
            // without a gift the click does nothing.
            if (string.IsNullOrEmpty(giftId))
            {
                return;
            }

            // The award panel opens only when none is already shown, and receiveFlag records which
            // box it belongs to.
            if (GUIManager.HasView<WanLingAwardPanel>() == false)
            {
                receiveFlag = (int)EGiftType.eGiftT_First;
                GUIManager.ShowView<WanLingAwardPanel>(giftId);
            }
        }
        else if (this.upBtn_1.gameObject == sender)
        {
            // 读表获得礼包信息 
            string giftId = PetConfigManager.GetWanLingGiftByTagIdexAndStars(
                m_iCurTabIndex + 1 /* 因为左标签从0开始，序号从1开始 */,
                starsLv[1] /* 当前星级 */,
                bReLifeTab /* reLife */);

            if (string.IsNullOrEmpty(giftId))
            {
                return;
            }

            if (GUIManager.HasView<WanLingAwardPanel>() == false)
            {
                receiveFlag = (int)EGiftType.eGiftT_Second;
                GUIManager.ShowView<WanLingAwardPanel>(giftId);
            }
        }
        else if (this.upBtn_2.gameObject == sender)
        {
            // 读表获得礼包信息 
            string giftId = PetConfigManager.GetWanLingGiftByTagIdexAndStars(
                m_iCurTabIndex + 1 /* 因为左标签从0开始，序号从1开始 */,
                starsLv[2] /* 当前星级 */,
                bReLifeTab /* reLife */);

            if (string.IsNullOrEmpty(giftId))
            {
                return;
            }

            if (GUIManager.HasView<WanLingAwardPanel>() == false)
            {
                receiveFlag = (int)EGiftType.eGiftT_Third;
                GUIManager.ShowView<WanLingAwardPanel>(giftId);

            }
        }
        else if (btnAfter.gameObject == sender)
        {
            // 如果已经显示转生界面
            if (bReLifeTab)
            {
                return;
            }
            
            // Switching to rebirth mode redraws the current tab and asks for its gift state with
            // TRANSFER; a click while already in that mode does nothing.
            bReLifeTab = true;

            btnAfter.normalSprite = upName;
            btnBefore.normalSprite = downName;

            RefreshInfo_Show();

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,
                                   (int)PetCustomType.WANLING_INFO, 
                                   m_iCurTabIndex + 1,
                                   bReLifeTab ? (int)PositionType.TRANSFER : (int)PositionType.NORMAL);
        }
        else if (btnBefore.gameObject == sender)
        {
            // Mirror of btnAfter: it returns to normal mode and requests with NORMAL, or does
            // nothing if normal mode is already shown.
            if (!bReLifeTab)
            {
                return;
            }

            bReLifeTab = false;

            btnAfter.normalSprite = downName;
            btnBefore.normalSprite = upName;

            RefreshInfo_Show();

            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,
                                   (int)PetCustomType.WANLING_INFO, 
                                   m_iCurTabIndex + 1,
                                   bReLifeTab ? (int)PositionType.TRANSFER : (int)PositionType.NORMAL);
        }
    }

    /// <summary>
    /// Removes the handlers added in OnShow, so pet changes stop reaching this view while it is
    /// hidden.
    /// </summary>
    public override void OnHide()
    {
        var dataManager = Instance.Get<PetDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.RemoveCalls(on_view_add);
            }

            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
        }
        CustomSystem.UnRegistCustomCallback((int)CustomCommandId.CLIENT_CMD_GET_PRIZE_INFO, ShowGiftBox);
    }

    /// <summary>
    /// 刷新标签按钮的文字
    /// </summary>
    /// <param name="item"></param>
    private void UpdateGrid(UIGridItem item)
    {
        // Each tab item carries its label in mScripts[0] and its name string in oData.
        if (item == null || item.mScripts == null)
        {
            return;
        }

        UILabel nameLabel = item.mScripts[0] as UILabel;
        if (nameLabel != null)
        {
            nameLabel.text = item.oData as string;
        }
    }

    /// <summary>
    /// 点击左侧标签切换
    /// </summary>
    private void ClickGridItem(int selectedItem, bool active, bool select)
    {
        // Reselecting the current tab does nothing. Otherwise the previous item's sprite is reset,
        // the new one highlighted, the view redrawn and gift state requested; for example, moving
        // from tab 2 to tab 4 resets item 2, highlights item 4 and sends tab number 5.
        if (m_iCurTabIndex == selectedItem)
        {
            return;
        }

        // Skips the reset when nothing was selected yet (-1).
        if (m_iCurTabIndex != -1)
        {
            UIGridItem lastItem = mTabGrid.GetCustomGridItem(m_iCurTabIndex);
            SetGridBtnSp(ref lastItem, downName);
        }

        m_iCurTabIndex = selectedItem;

        // A negative selection only clears the current index and draws nothing.
        if (m_iCurTabIndex < 0)
        {
            return;
        }

        UIGridItem curItem = mTabGrid.GetSelectedGridItem();
        SetGridBtnSp(ref curItem, upName);

        RefreshInfo_Show();

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,
                               (int)PetCustomType.WANLING_INFO,
                               m_iCurTabIndex + 1,
                               bReLifeTab ? (int)PositionType.TRANSFER : (int)PositionType.NORMAL);
    }

    /// <summary>
    /// Sets the button sprite held in mScripts[1]; items with fewer than two scripts are left
    /// unchanged.
    /// </summary>
    private void SetGridBtnSp(ref UIGridItem item, string spName)
    {
        if (item != null && item.mScripts.Length > 1)
        {
            UISprite btnSprite = item.mScripts[1] as UISprite;
            if (btnSprite != null)
            {
                btnSprite.spriteName = spName;
            }
        }
    }

    #endregion 界面UI绑定

    #region 刷新界面UI--修改礼包界面
    /// <summary>
    /// 修改礼包界面（改盒子状态）
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="back"></param>
    /// <param name="giftType"></param>
    private void SetOneGiftBox(ref UIButton btn, ref UISprite back, int giftType)
    {
        // Fourth shows the claimable highlight, while Fifth and NoneTook hide it; any other value
        // leaves the highlight as it was.
        if (giftType == (int)EGiftType.eGiftT_Fourth)
        {
            //开可领取状态
            back.gameObject.SetActive(true);
        }
        else if (giftType == (int)EGiftType.eGiftT_Fifth)
        {
            //关不可领取状态
            back.gameObject.SetActive(false);
        }
        else if (giftType == (int)EGiftType.eGiftT_NoneTook)
        {
            //关闭领取状态
            back.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// idx is one of the First, Second or Third gift types and hides that box's highlight; any
    /// other value changes nothing.
    /// </summary>
    public void SetOneGiftBack(int idx)
    {
        if (idx == (int)EGiftType.eGiftT_First)
        {
            upBtn_0_back.gameObject.SetActive(false);
        }
        else if (idx == (int)EGiftType.eGiftT_Second)
        {
            upBtn_1_back.gameObject.SetActive(false);
        }
        else if (idx == (int)EGiftType.eGiftT_Third)
        {
            upBtn_2_back.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the highest threshold that the current tab's star sum has reached, or -1 when
    /// starsLv is not three long or none is reached.
    /// </summary>
    private int GetGiftStarsLv(bool bReLife)
    {
        if (starsLv.Length != 3)
        {
            //策划表配错了
            return -1;
        }

        // The sum is -1 when any of the tab's three pets is missing, and then no threshold
        // matches.
        int curStarNums = Get_now_StarNums(bReLife);

        // Scans from the last threshold down; with thresholds {6, 12, 18}, a sum of 13 returns 12
        // and a sum of 5 returns -1.
        for (int i = starsLv.Length - 1; i >= 0; i--)
        {
            if (curStarNums >= starsLv[i])
            {
                return starsLv[i];
            }
        }

        return -1;
    }

    /// <summary>
    /// Reads positional integers from the reply; the integer at index 2 selects which kind of reply
    /// this is.
    /// </summary>
    private void ShowGiftBox(SysUtils.VarList args)
    {

        int protocolId = args.GetInt(2);
        switch (protocolId)
        {
            case (int)CustomCommandId.CLIENT_CMD_GET_PRIZE_INFO_SIZE:
                int first = args.GetInt(4);
                int second = args.GetInt(6);
                int third = args.GetInt(8);

                //不转生下的标示
                if (!bReLifeTab)
                {
                    // The three box states sit at indices 4, 6 and 8 and are stored in the flag
                    // set of the mode that is shown when the reply arrives.
                    this.recGiftNoReLifeFlag_1 = first;
                    this.recGiftNoReLifeFlag_2 = second;
                    this.recGiftNoReLifeFlag_3 = third;
                }
                else //转生下的标示
                {
                    this.recGiftReLifeFlag_1 = first;
                    this.recGiftReLifeFlag_2 = second;
                    this.recGiftReLifeFlag_3 = third;
                }

                // Updates each box's highlight from its state.
                SetOneGiftBox(ref upBtn_0, ref upBtn_0_back, first);
                SetOneGiftBox(ref upBtn_1, ref upBtn_1_back, second);
                SetOneGiftBox(ref upBtn_2, ref upBtn_2_back, third);

                break;
            //领取礼包后回成功协议
            case (int)CustomCommandId.CLIENT_CMD_PLAYER_RECEIVE_PRIZE:
                // A claim reply carries the threshold at index 3 and the result at index 4; on
                // success the award panel for that threshold opens.
                int index = args.GetInt(3);
                int ack = args.GetInt(4);
                // A missing gift id returns from the whole handler, and a failed claim only leaves
                // the switch.
                if (ack == (int)EAck.eEA_Succeed)
                {
                    string giftId = PetConfigManager.GetWanLingGiftByTagIdexAndStars(
                        m_iCurTabIndex + 1 /* 因为左标签从0开始，序号从1开始 */,
                        index /* 当前星级 */,
                        bReLifeTab/* reLife */);

                    if (string.IsNullOrEmpty(giftId))
                    {
                        return;
                    }

                    if (GUIManager.HasView<WanLingAwardPanel>() == false)
                    {
                        GUIManager.ShowView<WanLingAwardPanel>(giftId);
                    }
                }
                break;
            default:
                break;
        }
    }
    #endregion 刷新界面UI

    #region 读表 生成id info
    /// <summary>
    /// 根据表信息得到阶或星信息
    /// </summary>
    /// <param name="key"></param>
    /// <param name="iArr"></param>
    /// <returns></returns>
    private bool GetLvInfoByGameConfigXml(string key, ref int[] iArr)
    {
        // Parses a comma-separated config list into iArr in order; for example, "1,2,3,4" fills
        // {1,2,3,4}. It returns false on a missing entry, an empty item or a parsed value of -1.
        string stepLvStr = GameConfigManager.GetConfigDataById(key);
        if (string.IsNullOrEmpty(stepLvStr))
        {
            return false;
        }

        // Slots beyond the list's length keep their previous values, and values written before a
        // failure stay in place.
        string[] stepLvStrArr = UtilTools.Split(stepLvStr, ',');
        for (int i = 0; i < stepLvStrArr.Length; i++)
        {
            if (string.IsNullOrEmpty(stepLvStrArr[i]))
            {
                return false;
            }

            // A non-numeric item becomes 0 and is accepted.
            iArr[i] = UtilTools.IntParse(stepLvStrArr[i], 0);

            if (iArr[i] == -1)
            {
                // 配表错误
                return false;
            }
        }

        // Reached only when every item parsed to a value other than -1.
        return true;
    }

    /// <summary>
    /// 点击tab切换
    /// </summary>
    /// <param name="index"></param>
    /// <param name="go"></param>
    private void onClickTabEvent(int index, GameObject go)
    {
        // Same tab switch as ClickGridItem, but without updating grid sprites.
        if (m_iCurTabIndex == index)
        {
            return; 
        }

        m_iCurTabIndex = index;

        if (m_iCurTabIndex < 0)
        {
            return;
        }

        RefreshInfo_Show();

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,
                               (int)PetCustomType.WANLING_INFO,
                               m_iCurTabIndex + 1, 
                               bReLifeTab ? (int)PositionType.TRANSFER : (int)PositionType.NORMAL);
    }

    /// <summary>
    /// The order is fixed: the config row, then ids, then PetInfoVo objects, then every widget. A
    /// tab with no config row keeps the previous tab's ids and pets.
    /// </summary>
    private void RefreshInfo_Show()
    {
        //根据index获得wanling 3人信息
        GetWanLingInfoByTabIndex(bReLifeTab);
        //设置三人petId
        GetThreePetIds();
        //通过id获得PetInfoVo信息
        GetThreePetInfoVo();
        // The arrows and the model panels draw only when all three pets resolved; the tier texts,
        // stars and totals draw regardless.
        ShowPetUpArrow();

        ShowThreePetInfo();
        Show_oneTag_Step_UpInfo();
        Show_oneTag_Star_UpInfo();
        //展示星级图标
        Show_StarsList(bReLifeTab);

        Show_all_can_add_step_propValue();
        Show_all_can_add_forever_propValue();
    }

    /// <summary>
    /// Recomputes both totals before the redraw, so changes made in the training panel show up, and
    /// then requests gift state again.
    /// </summary>
    public void UpdateInfoFormPetTrainPanel()
    {
        Get_all_can_add_step_star_info();
        Get_all_forever_addProp();

        RefreshInfo_Show();

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,
                               (int)PetCustomType.WANLING_INFO, 
                               m_iCurTabIndex + 1, 
                               bReLifeTab ? (int)PositionType.TRANSFER : (int)PositionType.NORMAL);
    }

    /// <summary>
    /// 生成3个 半身model 展示对象
    /// </summary>
    private void NewThreePetShowInfo()
    {
        // Creates three fresh display panels on each OnShow, one per model node.
        mPetShow_0 = new PetShowClass(modeFatherNode_0);
        mPetShow_1 = new PetShowClass(modeFatherNode_1);
        mPetShow_2 = new PetShowClass(modeFatherNode_2);
    }

    private void GetWanLingInfoByTabIndex(bool bReLife)
    {
        // Config tab numbers are 1-based, hence the + 1.
        mWanLingIdsInfo = PetConfigManager.GetWanLingIdInfoByIndex(m_iCurTabIndex + 1, bReLife);
    }

    private void GetWanLingInfoByTabIndex(out WanLingTabPetIdInfo wanLingIdInfo, int idx, bool bReLife)
    {
        wanLingIdInfo = PetConfigManager.GetWanLingIdInfoByIndex(idx + 1, bReLife);
    }

    private void GetThreePetIds()
    {
        // With no row, petIDs is left as it was.
        if (mWanLingIdsInfo == null)
        {// 表里 带的是idx+1
            return;
        }

        // PetOrder gives each of the three pets its slot in petIDs.
        petIDs[(int)PetOrder.FIRST_PET_ORDER] = mWanLingIdsInfo.petId_1;
        petIDs[(int)PetOrder.SECOND_PET_ORDER] = mWanLingIdsInfo.petId_2;
        petIDs[(int)PetOrder.THIRD_PET_ORDER] = mWanLingIdsInfo.petId_3;
    }

    private void GetThreePetIds(ref string[] petIdArr, ref WanLingTabPetIdInfo wanLingIdInfo)
    {
        if (wanLingIdInfo == null)
        {// 表里 带的是idx+1
            return;
        }

        petIdArr[(int)PetOrder.FIRST_PET_ORDER] = wanLingIdInfo.petId_1;
        petIdArr[(int)PetOrder.SECOND_PET_ORDER] = wanLingIdInfo.petId_2;
        petIdArr[(int)PetOrder.THIRD_PET_ORDER] = wanLingIdInfo.petId_3;
    }

    /// <summary>
    /// 根据ID 获得详细信息
    /// </summary>
    private void GetThreePetInfoVo()
    {
        // Ids that are not in petVoDic give null, which makes the arrow and model drawing skip the
        // whole tab.
        tempPetInfoVo_0 = GetPetVoByPetID(petIDs[(int)PetOrder.FIRST_PET_ORDER]);
        tempPetInfoVo_1 = GetPetVoByPetID(petIDs[(int)PetOrder.SECOND_PET_ORDER]);
        tempPetInfoVo_2 = GetPetVoByPetID(petIDs[(int)PetOrder.THIRD_PET_ORDER]);
    }

    private void GetThreePetInfoVo(ref PetInfoVo[] arrInfoVo, ref string[] petIdArr)
    {
        arrInfoVo[(int)PetOrder.FIRST_PET_ORDER] = GetPetVoByPetID(petIdArr[(int)PetOrder.FIRST_PET_ORDER]);
        arrInfoVo[(int)PetOrder.SECOND_PET_ORDER] = GetPetVoByPetID(petIdArr[(int)PetOrder.SECOND_PET_ORDER]);
        arrInfoVo[(int)PetOrder.THIRD_PET_ORDER] = GetPetVoByPetID(petIdArr[(int)PetOrder.THIRD_PET_ORDER]);
    }

    #endregion

    #region 刷新界面components
    private void ShowPetUpArrow()
    {
        // Requires all three pets; otherwise the arrows and placeholders stay as they were.
        if (tempPetInfoVo_0 == null || tempPetInfoVo_1 == null || tempPetInfoVo_2 == null)
        {
            return;
        }

        // Normal mode hides every not-reborn sprite and then shows the button or the not-activated
        // sprite per pet, based on isActivated.
        if (!bReLifeTab)
        {
            for (int i = 0; i < m_sp_weizhuanshen.Length; i++)
            {
                m_sp_weizhuanshen[i].gameObject.SetActive(false);
            }

            SetUpArrow_WeiJiHuo(ref m_btn_up[0], ref m_sp_weijihuo[0], tempPetInfoVo_0.isActivated);
            SetUpArrow_WeiJiHuo(ref m_btn_up[1], ref m_sp_weijihuo[1], tempPetInfoVo_1.isActivated);
            SetUpArrow_WeiJiHuo(ref m_btn_up[2], ref m_sp_weijihuo[2], tempPetInfoVo_2.isActivated);

        }
        else
        {
            // Rebirth mode hides every not-activated sprite and uses reLifeLv == 1 to decide
            // between the button and the not-reborn sprite.
            for (int i = 0; i < m_sp_weijihuo.Length; i++)
            {
                m_sp_weijihuo[i].gameObject.SetActive(false);
            }

            SetUpArrow_WeiJiHuo(ref m_btn_up[0], ref m_sp_weizhuanshen[0], tempPetInfoVo_0.reLifeLv == 1);
            SetUpArrow_WeiJiHuo(ref m_btn_up[1], ref m_sp_weizhuanshen[1], tempPetInfoVo_1.reLifeLv == 1);
            SetUpArrow_WeiJiHuo(ref m_btn_up[2], ref m_sp_weizhuanshen[2], tempPetInfoVo_2.reLifeLv == 1);
        }
    }

    /// <summary>
    /// Exactly one of the two is visible: the button when fbl is true, the sprite when it is false.
    /// </summary>
    private void SetUpArrow_WeiJiHuo(ref UIButton fbtn, ref UISprite fSp, bool fbl)
    {
        fbtn.gameObject.SetActive(fbl);
        fSp.gameObject.SetActive(!fbl);
    }

    private void ShowThreePetInfo()
    {
        if (mPetShow_0 == null || mPetShow_1 == null || mPetShow_2 == null)
        {
            return;
        }

        if (tempPetInfoVo_0 == null || tempPetInfoVo_1 == null || tempPetInfoVo_2 == null)
        {
            return;
        }

        mPetShow_0.ShowAllInfoByPetInfoVo(tempPetInfoVo_0, bReLifeTab);
        mPetShow_1.ShowAllInfoByPetInfoVo(tempPetInfoVo_1, bReLifeTab);
        mPetShow_2.ShowAllInfoByPetInfoVo(tempPetInfoVo_2, bReLifeTab);
    }

    /// <summary>
    /// 显示当前tag下 4个升阶档位的属性加成
    /// 已达到的显示绿字，未达到的显示灰字
    /// </summary>
    private void Show_oneTag_Step_UpInfo()
    {
        // Draws the four step tiers of the current tab. Each row shows a property from its tier's
        // pack that earlier rows did not show; when a pack has several new keys, the last one
        // written wins.
        List<string> firstAllPropArr = new List<string>();
        firstAllPropArr.Clear();

        // The array is replaced below by a reference to the mode's field array, not a copy.
        int[] stepLvArr = new int[] { -1, -1, -1, -1 };

        if (bReLifeTab)
        {
            if (lbArr_StepUp_Title != null)
                lbArr_StepUp_Title.text = TextManager.GetUIString("UIPet00025");
            tempStepUpName[0] = TextManager.GetUIString("UIPet00027");
            tempStepUpName[1] = TextManager.GetUIString("UIPet00028");
            tempStepUpName[2] = TextManager.GetUIString("UIPet00029");
            tempStepUpName[3] = TextManager.GetUIString("UIPet00030");

            stepLvArr = iArrReLifeStepLv;
        }
        else
        {
            if (lbArr_StepUp_Title != null)
                lbArr_StepUp_Title.text = TextManager.GetUIString("UIPet00001");
            tempStepUpName[0] = TextManager.GetUIString("UIPet00002");
            tempStepUpName[1] = TextManager.GetUIString("UIPet00003");
            tempStepUpName[2] = TextManager.GetUIString("UIPet00004");
            tempStepUpName[3] = TextManager.GetUIString("UIPet00005");

            stepLvArr = iArrNoReLifeStepLv;
        }

        #region 刷新战魂信息
        // Each row starts empty so that a pack with no new keys shows only its caption.
        for (int i = 0; i < tempStepUpName.Length; i++)
        {
            lbArr_StepUp_AddProps[i].text = string.Empty;
            lbArr_StepUp_Name[i].text = tempStepUpName[i];

            PropPack firstPack = new PropPack();

            // Looks up the pack for this tab number and tier level in the current mode.
            string packKey = PetConfigManager.GetWanLing_step_PackId_By_Index_and_Lv(m_iCurTabIndex + 1 /*左侧标签index + 1*/, stepLvArr[i], bReLifeTab);
            PetConfigManager.GetWanLingPackageByPackId(packKey, ref firstPack);

            foreach (string key in firstPack.Keys)
            {
                // firstAllPropArr holds the keys of earlier tiers, so a key shown once is not
                // repeated lower down.
                if (!firstAllPropArr.Contains(key))
                {
                    if (!mPrecentPropList.Contains(key))
                    {
                        lbArr_StepUp_AddProps[i].text = UtilTools.StringBuilder("<",
                            TextManager.GetUIString(key),
                                    TextManager.GetUIString("UI210026"),
                                       firstPack.GetPropValue(key), ">");
                    }
                    else
                    {// 2500 = 25.00% 
                        // Percent keys hold hundredths: 2500 / 100 gives 25, shown as 25%.
                        float fValue = (float)firstPack.GetPropValue(key);
                        fValue /= 100.0f;

                        lbArr_StepUp_AddProps[i].text = UtilTools.StringBuilder("<",
                            TextManager.GetUIString(key),
                                    TextManager.GetUIString("UI210026"),
                                       fValue, "%", ">");
                    }
                }
            }

            // A tier is green once the tab's reached tier is at least this tier's level. With
            // tiers {1,2,3,4} and a reached tier of 2, rows 1 and 2 are green and the rest grey; a
            // missing pet gives -1, so every row with a level of 0 or more is grey.
            if (Get_now_stepLv(m_iCurTabIndex, bReLifeTab) >= stepLvArr[i])
            {// 变绿
                lbArr_StepUp_AddProps[i].text = LabelTool.GreenString(lbArr_StepUp_AddProps[i].text);
                // The caption is passed through GetUIString once more before it is coloured.
                lbArr_StepUp_Name[i].text = LabelTool.GreenString(TextManager.GetUIString(lbArr_StepUp_Name[i].text));
            }
            else
            {// 变灰
                lbArr_StepUp_AddProps[i].text = LabelTool.GreyString(lbArr_StepUp_AddProps[i].text);
                lbArr_StepUp_Name[i].text = LabelTool.GreyString(TextManager.GetUIString(lbArr_StepUp_Name[i].text));
            }

            // Records this tier's keys only after the row is drawn, so the check above compares
            // against earlier tiers only.
            foreach (string key in firstPack.Keys)
            { firstAllPropArr.Add(key); }
        }
        #endregion
    }

    /// <summary>
    /// 显示当前tag下 4个升星档位的属性加成
    /// </summary>
    private void Show_oneTag_Star_UpInfo()
    {
        // Star-tier counterpart of Show_oneTag_Step_UpInfo, using the star arrays, star packs and
        // Get_now_starLv.
        List<string> firstAllPropArr = new List<string>();
        firstAllPropArr.Clear();

        int[] starLvArr = new int[] { -1, -1, -1, -1 };

        if (bReLifeTab)
        {
            if (lbArr_StarUp_Title != null)
                lbArr_StarUp_Title.text = TextManager.GetUIString("UIPet00026");
            tempStarUpName[0] = TextManager.GetUIString("UIPet00031");
            tempStarUpName[1] = TextManager.GetUIString("UIPet00032");
            tempStarUpName[2] = TextManager.GetUIString("UIPet00033");
            tempStarUpName[3] = TextManager.GetUIString("UIPet00034");

            starLvArr = iArrReLifeStarLv;
        }
        else
        {
            if (lbArr_StarUp_Title != null)
                lbArr_StarUp_Title.text = TextManager.GetUIString("UIPet00006");
            tempStarUpName[0] = TextManager.GetUIString("UIPet00007");
            tempStarUpName[1] = TextManager.GetUIString("UIPet00008");
            tempStarUpName[2] = TextManager.GetUIString("UIPet00009");
            tempStarUpName[3] = TextManager.GetUIString("UIPet00010");

            starLvArr = iArrNoReLifeStarLv;
        }

        for (int i = 0; i < tempStarUpName.Length; i++)
        {

            lbArr_StarUp_AddProp[i].text = string.Empty;
            lbArr_StarUp_Name[i].text = tempStarUpName[i];

            PropPack firstPack = new PropPack();

            string packKey = PetConfigManager.GetWanLing_star_PackId_By_Index_and_Lv(m_iCurTabIndex + 1,
                                                                    starLvArr[i], bReLifeTab);
            PetConfigManager.GetWanLingPackageByPackId(packKey, ref firstPack);
            foreach (string key in firstPack.Keys)
            {
                if (!firstAllPropArr.Contains(key))
                {
                    if (!mPrecentPropList.Contains(key))
                    {
                        lbArr_StarUp_AddProp[i].text = UtilTools.StringBuilder("<",
                            TextManager.GetUIString(key),
                                    TextManager.GetUIString("UI210026"),
                                       firstPack.GetPropValue(key), ">");
                    }
                    else
                    {// 2500 = 25.00% 
                        float fValue = (float)firstPack.GetPropValue(key);
                        fValue /= 100.0f;

                        lbArr_StarUp_AddProp[i].text = UtilTools.StringBuilder("<",
                            TextManager.GetUIString(key),
                                    TextManager.GetUIString("UI210026"),
                                       fValue, "%", ">");
                    }
                }
            }

            // Captures both texts before colouring, so the colour wraps the plain text.
            string t_1 = lbArr_StarUp_AddProp[i].text;
            string t_2 = lbArr_StarUp_Name[i].text;

            // Uses the same at-least test against the tab's reached star tier; -1 for a missing
            // pet greys every row.
            if (Get_now_starLv(m_iCurTabIndex, bReLifeTab) >= starLvArr[i])
            {
                // 变绿
                lbArr_StarUp_AddProp[i].text = LabelTool.GreenString(t_1);
                lbArr_StarUp_Name[i].text = LabelTool.GreenString(TextManager.GetUIString(t_2));
            }
            else
            {
                lbArr_StarUp_AddProp[i].text = LabelTool.GreyString(t_1);
                lbArr_StarUp_Name[i].text = LabelTool.GreyString(TextManager.GetUIString(t_2));
            }

            // As in the step version, keys are recorded only after the row is drawn.
            foreach (string key in firstPack.Keys)
            {
                firstAllPropArr.Add(key);
            }
        }
    }

    private void Show_all_can_add_step_propValue()
    {
        // Writes the all-tab step and star totals, one green line per non-zero key, in the
        // dictionary's enumeration order.
        lb_all_star_add_prop.text = string.Empty;
        foreach (KeyValuePair<string, int> all_can_add_prop in all_can_add_star_dic)
        {
            if (all_can_add_prop.Value != 0)
            {
                if (!mPrecentPropList.Contains(all_can_add_prop.Key))
                {
                    lb_all_star_add_prop.text +=
                        LabelTool.GreenString(UtilTools.StringBuilder(TextManager.GetUIString(all_can_add_prop.Key),
                                              TextManager.GetUIString("UI210026"),
                                              all_can_add_prop.Value, "\n"));
                }
                else
                {
                    // Percent totals are divided by 100 and passed through GetFloatOneLast; a
                    // total of 1250 becomes 12.5 before that call.
                    float fArg = all_can_add_prop.Value;
                    fArg /= 100.0f;
                    fArg = UtilTools.GetFloatOneLast(fArg);
                    lb_all_star_add_prop.text +=
                        LabelTool.GreenString(UtilTools.StringBuilder(TextManager.GetUIString(all_can_add_prop.Key),
                                              TextManager.GetUIString("UI210026"), fArg, "%", "\n"));
                }
            }
        }
    }

    /// <summary>
    /// 根据当前tag下3只宠物的星数之和显示星级图标，共18个
    /// </summary>
    /// <param name="bReLife"></param>
    private void Show_StarsList(bool bReLife)
    {
        // Draws nothing if any star sprite is missing.
        for (int i = 0; i < spStarList.Count; ++i)
        {
            if (spStarList[i] == null)
            {
                return;
            }
        }

        // Uses the current tab's star sum for the mode, which is -1 when a pet is missing.
        int curStarNums = Get_now_StarNums(bReLife);
        if (!bReLife)
        {
            // Normal mode leaves the drawing to PetTool.ShowStars with a maximum of 18.
            PetTool.ShowStars(curStarNums, starsNum, ref spStarList);
        }
        else
        {
            //已激活星数显示红色
            for (int i = 0; i < curStarNums; ++i)
            {
                // Rebirth mode colours the first curStarNums stars red; with a sum of 7, stars 0
                // to 6 are red.
                spStarList[i].spriteName = PetTool.STAR_SPRITE_HONG_NAME;
                spStarList[i].MakePixelPerfect();
            }

            //未激活数显示暗色
            for (int i = Mathf.Max(curStarNums, 0); i < starsNum; ++i)
            {
                // The rest are drawn empty; Max clamps a sum of -1 to 0, so a missing pet leaves
                // all 18 stars empty.
                spStarList[i].spriteName = PetTool.STAR_EMPTY_SPRITE_NAME;
                spStarList[i].MakePixelPerfect();
            }
        }
    }


    /// <summary>
    /// 统计所有标签下 不转生与转生的升阶升星属性加成
    /// </summary>
    private void Get_all_can_add_step_star_info()
    {
        // Rebuilds the step and star totals from zero for each configured key, adding the pack of
        // every tab's reached tier in both modes.
        all_can_add_star_dic.Clear();
        // 循环添加所有属性
        for (int i = 0; i < tempAddPropTypeArr.Length; i++)
        {
            all_can_add_star_dic.Add(tempAddPropTypeArr[i], 0);
        }

        // Normal mode: each tab adds its reached step-tier pack and its reached star-tier pack; a
        // tab with -1 (missing pet or no tier met) adds nothing.
        for (int tagIdx = 0; tagIdx < iTagSums; tagIdx++)
        {
            int nStepLv = Get_now_stepLv(tagIdx, false);

            if (nStepLv != -1)
            {
                PropPack firstPack = new PropPack();
                string packKey = PetConfigManager.GetWanLing_step_PackId_By_Index_and_Lv(tagIdx + 1, nStepLv, false);
                PetConfigManager.GetWanLingPackageByPackId(packKey, ref firstPack);

                foreach (string key in firstPack.Keys)
                {
                    // Zero values are skipped, and values are truncated to int when added; keys
                    // outside the configured list get new entries.
                    float nNum = firstPack.GetPropValue(key);
                    if (nNum == 0)
                    { continue; }
                    if (!all_can_add_star_dic.ContainsKey(key))
                    {
                        all_can_add_star_dic.Add(key, (int)nNum);
                    }
                    else
                    {
                        all_can_add_star_dic[key] += (int)nNum;
                    }
                }
            }

            // The same is repeated for the star tier; only the highest tier reached contributes,
            // not every lower tier.
            int nStarLv = Get_now_starLv(tagIdx, false);

            if (nStarLv != -1)
            {
                PropPack firstPack = new PropPack();
                string packKey = PetConfigManager.GetWanLing_star_PackId_By_Index_and_Lv(tagIdx + 1, nStarLv, false);
                PetConfigManager.GetWanLingPackageByPackId(packKey, ref firstPack);
                foreach (string key in firstPack.Keys)
                {
                    float nNum = firstPack.GetPropValue(key);
                    if (nNum == 0)
                    {
                        continue;
                    }
                    if (!all_can_add_star_dic.ContainsKey(key))
                    {
                        all_can_add_star_dic.Add(key, (int)nNum);
                    }
                    else
                    {
                        all_can_add_star_dic[key] += (int)nNum;
                    }
                }
            }
        }

        // Rebirth mode is totalled into the same dictionary, so a key present in both modes sums
        // both.
        for (int tagIdx = 0; tagIdx < iTagSums; tagIdx++)
        {
            int nStepLv = Get_now_stepLv(tagIdx, true);

            if (nStepLv != -1)
            {
                PropPack firstPack = new PropPack();
                string packKey = PetConfigManager.GetWanLing_step_PackId_By_Index_and_Lv(tagIdx + 1, nStepLv, true);
                PetConfigManager.GetWanLingPackageByPackId(packKey, ref firstPack);
                foreach (string key in firstPack.Keys)
                {
                    float nNum = firstPack.GetPropValue(key);
                    if (nNum == 0)
                    {
                        continue;
                    }
                    if (!all_can_add_star_dic.ContainsKey(key))
                    {
                        all_can_add_star_dic.Add(key, (int)nNum);
                    }
                    else
                    {
                        all_can_add_star_dic[key] += (int)nNum;
                    }
                }
            }

            int nStarLv = Get_now_starLv(tagIdx, true);

            if (nStarLv != -1)
            {
                PropPack firstPack = new PropPack();
                string packKey = PetConfigManager.GetWanLing_star_PackId_By_Index_and_Lv(tagIdx + 1, nStarLv, true);
                PetConfigManager.GetWanLingPackageByPackId(packKey, ref firstPack);
                foreach (string key in firstPack.Keys)
                {
                    float nNum = firstPack.GetPropValue(key);
                    if (nNum == 0)
                    {
                        continue;
                    }
                    if (!all_can_add_star_dic.ContainsKey(key))
                    {
                        all_can_add_star_dic.Add(key, (int)nNum);
                    }
                    else
                    {
                        all_can_add_star_dic[key] += (int)nNum;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 统计可以永久添加的属性
    /// </summary>
    private void Get_all_forever_addProp()
    {
        // Rebuilds the totals of activated pets: each activated pet in petVoDic adds its own pack
        // from GetAddPackageByPetInfo.
        all_forever_prop_dic.Clear();
        foreach (PetInfoVo curVo in petVoDic.Values)
        {
            // Pets that are not activated, and null entries, contribute nothing.
            if (curVo != null && curVo.isActivated == true)
            {
                PropPack firstPack = new PropPack();
                // Unlike the tier totals, zero values are stored here too; the display below hides
                // them.
                PetConfigManager.GetAddPackageByPetInfo(curVo, ref firstPack);

                foreach (string key in firstPack.Keys)
                {
                    float nNum = firstPack.GetPropValue(key);
                    if (!all_forever_prop_dic.ContainsKey(key))
                    {
                        all_forever_prop_dic.Add(key, (int)nNum);
                    }
                    else
                    {
                        all_forever_prop_dic[key] += (int)nNum;
                    }
                }
            }
        }
    }

    private void Show_all_can_add_forever_propValue()
    {
        // Lists each non-zero total as a green line with its raw value; percent keys are not
        // converted here.
        lb_all_forever_add_prop.text = string.Empty;
        foreach (KeyValuePair<string, int> allforeverpropvalue in all_forever_prop_dic)
        {
            if (allforeverpropvalue.Value != 0)
            {
                lb_all_forever_add_prop.text +=
                    LabelTool.GreenString(UtilTools.StringBuilder(TextManager.GetUIString(allforeverpropvalue.Key),
                                          TextManager.GetUIString("UI210026"),
                                          allforeverpropvalue.Value, "\n"));
            }
        }
    }
    #endregion

    #region 计算品相值
    /// <summary>
    /// 通过索引值获得tag下3宠物信息，供计算
    /// </summary>
    /// <param name="tagIdx"></param>
    /// <param name="arrInfoVo"></param>
    /// <param name="bReLife"></param>
    private void Get_tagIdx_infoVo(int tagIdx, ref PetInfoVo[] arrInfoVo, bool bReLife)
    {
        // Resolves any tab's three pets into arrInfoVo without touching the shared current-tab
        // fields.
        WanLingTabPetIdInfo wanLingIdInfo;

        GetWanLingInfoByTabIndex(out wanLingIdInfo, tagIdx, bReLife);
        // Starts from empty ids, which are kept when the tab has no config row.
        string[] petIdArr = new string[] { string.Empty, string.Empty, string.Empty };

        GetThreePetIds(ref petIdArr, ref wanLingIdInfo);

        GetThreePetInfoVo(ref arrInfoVo, ref petIdArr);
    }

    /// <summary>
    /// 拿到三阳/三阴对应的阶等级
    /// </summary>
    /// <param name="tagIdx"></param>
    /// <param name="bReLife"></param>
    /// <returns></returns>
    private int Get_now_stepLv(int tagIdx, bool bReLife)
    {
        // Returns the highest step tier that all three pets of tab tagIdx reach in the given mode,
        // or -1 when a pet is missing or no tier is met.
        PetInfoVo[] arrInfoVo = new PetInfoVo[3];
        Get_tagIdx_infoVo(tagIdx, ref arrInfoVo, bReLife);

        // Any unresolved pet makes the whole tab count as unreached.
        foreach (PetInfoVo petInfoVo in arrInfoVo)
        {
            if (petInfoVo == null)
            {
                return -1;
            }
        }

        int nMyStepLv_first = 0;
        int nMyStepLv_second = 0;
        int nMyStepLv_third = 0;

        // Gets each pet's level for the mode before comparing against the tiers.
        SetReLife_StepLv(ref arrInfoVo[(int)PetOrder.FIRST_PET_ORDER], ref nMyStepLv_first, bReLife);
        SetReLife_StepLv(ref arrInfoVo[(int)PetOrder.SECOND_PET_ORDER], ref nMyStepLv_second, bReLife);
        SetReLife_StepLv(ref arrInfoVo[(int)PetOrder.THIRD_PET_ORDER], ref nMyStepLv_third, bReLife);

        int[] arrInfoVoLv = new int[3] { nMyStepLv_first, nMyStepLv_second, nMyStepLv_third };

        // Each mode is compared against its own tier array.
        if (bReLife)
        {
            return Return_Lv(ref arrInfoVoLv, ref iArrReLifeStepLv);
        }

        return Return_Lv(ref arrInfoVoLv, ref iArrNoReLifeStepLv);
    }

    /// <summary>
    /// 拿到三阳/三阴对应的星等级
    /// </summary>
    /// <param name="tagIdx"></param>
    /// <param name="bReLife"></param>
    /// <returns></returns>
    private int Get_now_starLv(int tagIdx, bool bReLife)
    {
        // Star counterpart of Get_now_stepLv, using SetReLife_StarLv and the star tier arrays.
        PetInfoVo[] arrInfoVo = new PetInfoVo[3];
        Get_tagIdx_infoVo(tagIdx, ref arrInfoVo, bReLife);

        foreach (PetInfoVo petInfoVo in arrInfoVo)
        {
            if (petInfoVo == null)
            {
                return -1;
            }
        }

        int nMyStarLv_first = 0;
        int nMyStarLv_second = 0;
        int nMyStarLv_third = 0;

        SetReLife_StarLv(ref arrInfoVo[(int)PetOrder.FIRST_PET_ORDER], ref nMyStarLv_first, bReLife);
        SetReLife_StarLv(ref arrInfoVo[(int)PetOrder.SECOND_PET_ORDER], ref nMyStarLv_second, bReLife);
        SetReLife_StarLv(ref arrInfoVo[(int)PetOrder.THIRD_PET_ORDER], ref nMyStarLv_third, bReLife);

        int[] arrInfoVoLv = new int[3] { nMyStarLv_first, nMyStarLv_second, nMyStarLv_third };

        if (bReLife)
        {
            return Return_Lv(ref arrInfoVoLv, ref iArrReLifeStarLv);
        }

        return Return_Lv(ref arrInfoVoLv, ref iArrNoReLifeStarLv);
    }

    private int Get_now_StarNums(bool bReLife)
    {
        // Sums the three pets' star levels for the mode on the current tab, or returns -1 when a
        // pet is missing.
        PetInfoVo[] arrInfoVo = new PetInfoVo[3];
        Get_tagIdx_infoVo(m_iCurTabIndex, ref arrInfoVo, bReLife);

        foreach (PetInfoVo petInfoVo in arrInfoVo)
        {
            if (petInfoVo == null)
            {
                return -1;
            }
        }

        int nMyStarLv_first = 0;
        int nMyStarLv_second = 0;
        int nMyStarLv_third = 0;

        SetReLife_StarLv(ref arrInfoVo[(int)PetOrder.FIRST_PET_ORDER], ref nMyStarLv_first, bReLife);
        SetReLife_StarLv(ref arrInfoVo[(int)PetOrder.SECOND_PET_ORDER], ref nMyStarLv_second, bReLife);
        SetReLife_StarLv(ref arrInfoVo[(int)PetOrder.THIRD_PET_ORDER], ref nMyStarLv_third, bReLife);

        // For example, levels 3, 4 and 5 give 12.
        return (nMyStarLv_first + nMyStarLv_second + nMyStarLv_third);
    }

    private int Return_Lv(ref int[] arrInfoVoLv, ref int[] arrLv)
    {
        // Scans tiers from the last index down and returns the first one that all three pets meet.
        // With tiers {1,3,5,7} and levels {6,5,8}, 7 fails for two pets and 5 is returned.
        for (int i = arrLv.Length - 1; i >= 0; i--)
        {
            if (arrInfoVoLv[(int)PetOrder.FIRST_PET_ORDER] >= arrLv[i]
                && arrInfoVoLv[(int)PetOrder.SECOND_PET_ORDER] >= arrLv[i]
                && arrInfoVoLv[(int)PetOrder.THIRD_PET_ORDER] >= arrLv[i])
            {
                return arrLv[i];
            }
        }

        // No tier is met by all three pets.
        return -1;
    }

    /// <summary>
    /// 不转生取阶等级（已转生且转生阶更高时取转生阶），转生取品质
    /// </summary>
    private void SetReLife_StepLv(ref PetInfoVo petVo, ref int myStepLv, bool bReLife)
    {
        // Normal mode: a reborn pet whose reBirthStepLv is at least its stepLevel uses the rebirth
        // level; for example, stepLevel 3 with reBirthStepLv 4 gives 4.
        if (!bReLife)
        {
            myStepLv = petVo.stepLevel;

            if (petVo.reLifeLv != (int)EPetReLifeType.NoRelife
                && petVo.reBirthStepLv >= petVo.stepLevel)
            {
                myStepLv = petVo.reBirthStepLv;
            }
        }
        else
        {
            // Rebirth mode uses the pet's quality value instead.
            myStepLv = petVo.mPetQuailty;
        }
    }

    /// <summary>
    /// 不转生取星等级，转生取红星等级
    /// </summary>
    private void SetReLife_StarLv(ref PetInfoVo petVo, ref int myStarLv, bool bReLife)
    {
        // Rebirth mode counts red stars; normal mode counts ordinary stars.
        if (bReLife)
        {
            myStarLv = petVo.reRedStarLv;
        }
        else
        {
            myStarLv = petVo.starLevel;
        }
    }
    #endregion

    /// <summary>
    /// Shows or hides all three model parents; nothing happens until all three panels exist.
    /// </summary>
    public void SetTreeModelVisable(bool bl)
    {
        if (mPetShow_0 == null || mPetShow_1 == null || mPetShow_2 == null)
        {
            return;
        }

        mPetShow_0.SetModelAble(bl);
        mPetShow_1.SetModelAble(bl);
        mPetShow_2.SetModelAble(bl);
    }

    /// <summary>
    /// Destroys the three display panels, which also removes their idle timers, then drops widget
    /// references and empties the data dictionaries.
    /// </summary>
    public override void OnDestroy()
    {
        upBtn_0 = null;
        upBtn_0_back = null;
        upBtn_1 = null;
        upBtn_1_back = null;
        upBtn_2 = null;
        upBtn_2_back = null;

        if (mPetShow_0 != null)
        {
            mPetShow_0.OnDestroy();
            mPetShow_0 = null;
        }

        if (mPetShow_1 != null)
        {
            mPetShow_1.OnDestroy();
            mPetShow_1 = null;
        }
        if (mPetShow_2 != null)
        {
            mPetShow_2.OnDestroy();
            mPetShow_2 = null;
        }

        modeFatherNode_0 = null;
        modeFatherNode_1 = null;
        modeFatherNode_2 = null;

        btnClose = null;

        for (int i = 0; i < lbArr_StarUp_AddProp.Length; ++i )
        {
            lbArr_StarUp_AddProp[i] = null;
        }

        lbArr_StarUp_Title = null;
        lbArr_StepUp_Title = null;
        lb_all_star_add_prop = null;
        lb_all_forever_add_prop = null;

        // Clearing petVoDic means a later OnShow rebuilds it from config and server data.
        if (petVoDic != null)
        {
            petVoDic.Clear();
        }
        if (all_can_add_star_dic != null)
        {
            all_can_add_star_dic.Clear();
        }
        if (all_forever_prop_dic != null)
        {
            all_forever_prop_dic.Clear();
        }
        tempPetInfoVo_0 = null;
        tempPetInfoVo_1 = null;
        tempPetInfoVo_2 = null;

        mWanLingIdsInfo = null;

        btnAfter = null;
        btnBefore = null;
    }

    #region server数据初始化/刷新
    private void GetPetConfigData()
    {
        // Builds a baseline PetInfoVo from every configured pet, so pets the server has not sent
        // still resolve.
        PetBaseInfo[] baseInfoArray = PetConfigManager.GetPetBaseList();
        if (baseInfoArray == null)
        {
            return;
        }


        // Config entries go in first; GetPetViewData replaces them with server entries by id.
        for (int i = 0; i < baseInfoArray.Length; ++i)
        {
            PetInfoVo petVo = new PetInfoVo(baseInfoArray[i]);
            CheckPetVo(petVo);
        }
    }

    // 获取Pet数据
    private void GetPetViewData()
    {
        // Server entries from PetDataManager replace the config baseline by id.
        var dataManager = Instance.Get<PetDataManager>();
        if (dataManager != null)
        {
            foreach (var petEntry in dataManager.petVoDic)
            {
                CheckPetVo(petEntry.Value);
            }
        }
    }

    /// <summary>
    /// 添加或覆盖宠物信息
    /// </summary>
    /// <param name="petVo"></param>
    private void CheckPetVo(PetInfoVo petVo)
    {
        // Adds the pet or replaces the entry with the same petID.
        if (!petVoDic.ContainsKey(petVo.petID))
            petVoDic.Add(petVo.petID, petVo);
        else
            petVoDic[petVo.petID] = petVo;
    }

    private bool CheckNeedRefresh(PetInfoVo petVo)
    {
        // Adding a pet that was not known returns false.
        if (!petVoDic.ContainsKey(petVo.petID))
        {
            petVoDic.Add(petVo.petID, petVo);
            return false;
        }
        else
        {
            // Replaces an existing entry.
            petVoDic[petVo.petID] = petVo;
        }
        {
            // Reached only after a replacement, so a pet that was already known always returns
            // true.
            return true;
        }

    }
    private PetInfoVo GetPetVoByPetID(string petID)
    {
        // Returns null for unknown ids, which callers check before use.
        if (petVoDic.ContainsKey(petID))
        {
            return petVoDic[petID];
        }
        return null;
    }
    #endregion

    #region 宠物等级改变回调函数
    public void on_view_add(params object[] args)
    {
        // Registered and removed together with the change handler, but returns immediately.
        return;
    }

    public void on_view_object_property_change(params object[] args)
    {
        // args[0] is the view kind and args[1] the object id, both unboxed as int.
        int nViewID = (int)args[0];
        int nViewObjID = (int)args[1];

        // Pet view: reloads the changed pet from the client view object.
        if (nViewID.Equals((int)ZenvaLor.ViewKind.Pet))
        {
            ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(nViewID, nViewObjID);
            if (viewObj != null)
            {
                string strConfigID = string.Empty;
                // The view object's Config string is the pet id used as the key of petVoDic.
                viewObj.QueryPropString("Config", ref strConfigID);
                // Vo 是旧的 需要刷新
                PetInfoVo petInfo = GetPetVoByPetID(strConfigID);

                // Only pets that are not reborn are refreshed from here.
                if (petInfo.reLifeLv == (int)EPetReLifeType.NoRelife)//未进行转身
                {
                    // Copies the view object's properties into the stored PetInfoVo.
                    PetInfoVo.Clone(viewObj, ref petInfo);

                    // When the pet was already known, gift state is requested again, the totals
                    // are recomputed and the view redrawn.
                    if (CheckNeedRefresh(petInfo))
                    {
                        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET,
                                               (int)PetCustomType.WANLING_INFO, 
                                               m_iCurTabIndex + 1, 
                                               bReLifeTab ? (int)PositionType.TRANSFER : (int)PositionType.NORMAL);

                        Get_all_can_add_step_star_info();
                        Get_all_forever_addProp();

                        RefreshInfo_Show();
                    }
                }
            }
        }
        else if (nViewID.Equals((int)ZenvaLor.ViewKind.PetSkill))
        {
            // Skill view: finds the owning pet and redraws, without sending a request.
            ZenvaLor.Interface.IGameViewObj petSkillObj = Instance.Get<Game>().mGameClient.GetViewObj(nViewID, nViewObjID);
            if (petSkillObj != null)
            {
                // Reads object 1 of the same view, and maps its Config id to a pet through
                // GetSkillBelongPet.
                ZenvaLor.Interface.IGameViewObj petObj = Instance.Get<Game>().mGameClient.GetViewObj(nViewID, 1);
                if (petObj != null)
                {
                    string strConfigID = string.Empty;
                    petObj.QueryPropString("Config", ref strConfigID);
                    string petID = Instance.Get<PetDataManager>().GetSkillBelongPet(strConfigID);
                    // Vo 是旧的 需要刷新
                    PetInfoVo petInfo = GetPetVoByPetID(petID);
                    // Redraws only for a known, non-reborn pet; CheckNeedRefresh also re-stores
                    // the same entry.
                    if (petInfo != null && petInfo.reLifeLv == (int)EPetReLifeType.NoRelife && CheckNeedRefresh(petInfo))
                    {
                        Get_all_can_add_step_star_info();
                        Get_all_forever_addProp();

                        RefreshInfo_Show();
                    }
                }
            }
        }
    }
    #endregion

    #region 内部类 -> 表现类 设置一个 petShowClass
    /// <summary>
    /// 一个半身model展示类，显示宠物的类型、阶级、星级、名字和模型
    /// </summary>
    internal class PetShowClass
    {
        #region 变量
        /// <summary>
        /// Panel root passed to the constructor; every widget below is looked up under it.
        /// </summary>
        GameObject go_father_node;

        UISprite m_spPetTypeSprite;
        UILabel m_lb_petName;
        /// <summary>
        /// Step icon for the normal display; m_PetStepsLbl replaces it in rebirth mode.
        /// </summary>
        UISprite m_sp_petStepsSprite;       // 数字阶级图标
        UILabel m_PetStepsLbl;

        UISprite m_sp_pet_back_quality;

        /// <summary>
        /// The loaded model instance; its name is set to the model name so repeated loads can be
        /// detected.
        /// </summary>
        GameObject model;
        GameObject modelParent;   // model 的 parent GO
        UISprite m_sp_LeftArrow;
        UISprite m_sp_RightArrow;
        // 模型拖拽用的UITexture
        UITexture mModelTexture;

        /// <summary>
        /// Pet last shown, also read by the load callback to choose the model scale.
        /// </summary>
        PetInfoVo tempPetInfoVo;
        //回调函数
        public OnModelLoaded onModelLoaded;
        /// <summary>
        /// Name of this panel's repeating idle timer; it becomes "PetIdleTimer" plus the pet name
        /// for each pet shown.
        /// </summary>
        private string PetIdleTimer = "PetIdleTimer";
        /// <summary>
        /// Interval passed to TimerManager.AddTimerRepeat for the idle action.
        /// </summary>
        private int idleInterval = 10;

        /// <summary>
        /// The six star sprites of this pet.
        /// </summary>
        List<UISprite> m_starsList = new List<UISprite>();

        /// <summary>
        /// Position and scale for the model parent from WanLingPos_Scale; both stay Vector3.zero
        /// when that entry is missing or short, and are applied on load either way.
        /// </summary>
        private Vector3 modelPos = Vector3.zero;
        private Vector3 modelScale = Vector3.zero;

        #endregion 变量

        /// <summary>
        /// 参数为父节点
        /// </summary>
        /// <param name="go"></param>
        public PetShowClass(GameObject go)
        {
            // A null parent leaves every widget field unset.
            if (go == null)
            {
                return;
            }

            this.go_father_node = go;

            this.OnStart();
        }

        public GameObject Model
        {
            get { return model; }
        }

        public PetInfoVo TempPetInfoVo
        {
            get { return tempPetInfoVo; }
        }
        #region 生命周期函数
        /// <summary>
        /// 类似Start初始化
        /// </summary>
        void OnStart()
        {
            m_spPetTypeSprite = GetChild<UISprite>("PetTypeSprite", this.go_father_node);
            m_sp_petStepsSprite = GetChild<UISprite>("PetStepsSprite", this.go_father_node);
            m_PetStepsLbl = GetChild<UILabel>("PetStepsLbl", this.go_father_node);
            m_lb_petName = GetChild<UILabel>("petName", this.go_father_node);

            // Binds Star_0 to Star_5; null results are still added, and ShowStars then draws
            // nothing.
            UISprite s_sp_tempStar = GetChild<UISprite>("Stars/Star_0", this.go_father_node);
            m_starsList.Add(s_sp_tempStar);
            s_sp_tempStar = GetChild<UISprite>("Stars/Star_1", this.go_father_node);
            m_starsList.Add(s_sp_tempStar);
            s_sp_tempStar = GetChild<UISprite>("Stars/Star_2", this.go_father_node);
            m_starsList.Add(s_sp_tempStar);
            s_sp_tempStar = GetChild<UISprite>("Stars/Star_3", this.go_father_node);
            m_starsList.Add(s_sp_tempStar);
            s_sp_tempStar = GetChild<UISprite>("Stars/Star_4", this.go_father_node);
            m_starsList.Add(s_sp_tempStar);
            s_sp_tempStar = GetChild<UISprite>("Stars/Star_5", this.go_father_node);
            m_starsList.Add(s_sp_tempStar);

            m_sp_pet_back_quality = GetChild<UISprite>("petBack", this.go_father_node);

            m_sp_LeftArrow = GetChild<UISprite>("CircleArrow/LeftArrow", this.go_father_node);
            m_sp_RightArrow = GetChild<UISprite>("CircleArrow/RightArrow", this.go_father_node);

            modelParent = GetChild("Model", this.go_father_node).gameObject;


            // The texture the model is dragged on; its SpinWithMouse is wired up after each load.
            mModelTexture = IView.GetChild<UITexture>("Model/ModelTexture", this.go_father_node);

            //读取玩灵图中model节点的位置和大小
            string scaleStr = GameConfigManager.GetConfigDataById("WanLingPos_Scale");

            if (string.IsNullOrEmpty(scaleStr))
            {
                return;
            }

            // Needs at least six numbers: the first three are the position and the next three the
            // scale, so "0,-1,0,1,1,1" places the parent at (0,-1,0) with unit scale.
            string[] scaleArr = UtilTools.Split(scaleStr, ',');
            if (scaleArr.Length < 6)
            {
                return;
            }

            modelPos.x = UtilTools.FloatParse(scaleArr[0], 0.0f);
            modelPos.y = UtilTools.FloatParse(scaleArr[1], 0.0f);
            modelPos.z = UtilTools.FloatParse(scaleArr[2], 0.0f);

            modelScale.x = UtilTools.FloatParse(scaleArr[3], 0.0f);
            modelScale.y = UtilTools.FloatParse(scaleArr[4], 0.0f);
            modelScale.z = UtilTools.FloatParse(scaleArr[5], 0.0f);
        }

        /// <summary>
        /// 刷新界面的宠物信息
        /// </summary>
        /// <param name="curOperatePet"></param>
        /// <param name="bReLife"></param>
        
        public void ShowAllInfoByPetInfoVo(PetInfoVo curOperatePet, bool bReLife)
        {
            // Redraws type, step, stars, name, background and model for one pet; null does
            // nothing.
            if (curOperatePet == null)
            {
                return;
            }

            // Stored first, because the asynchronous load callback reads it.
            tempPetInfoVo = curOperatePet;

            ShowPetType(curOperatePet.petType);

            // The same normal-mode rule as SetReLife_StepLv: a reborn pet shows its rebirth step
            // level when that level is at least stepLevel.
            int nStepLv = curOperatePet.stepLevel;

            if (curOperatePet.reLifeLv != (int)EPetReLifeType.NoRelife
                    && curOperatePet.reBirthStepLv >= curOperatePet.stepLevel)
            {
                nStepLv = curOperatePet.reBirthStepLv;
            }

            ShowPetSteps(curOperatePet, nStepLv);

            //设置星星的显示
            ShowStars(curOperatePet);
            //设置宠物的名字
            ShowPetName(curOperatePet);
            //设置宠物背景的颜色
            ShowBackQuity(curOperatePet.activeItem);

            //设置宠物模型
            string idleTimerName = UtilTools.StringBuilder("PetIdleTimer", curOperatePet.petName);
            // When a different pet is shown, the previous pet's idle timer is removed before the
            // name changes; the new timer starts once its model's actions are ready.
            if (idleTimerName != PetIdleTimer && TimerManager.IsHaveTimer(PetIdleTimer))
            {
                TimerManager.DestroyTimer(PetIdleTimer);
            }
            PetIdleTimer = idleTimerName;

            // Loads the model last, after the displayed pet is known.
            LoadPetModel(curOperatePet);
        }

        /// <summary>
        /// 设置宠物的星级图标
        /// </summary>
        /// <param name="petInfo"></param>
        public void ShowStars(PetInfoVo petInfo)
        {
            // Draws nothing if any star sprite is missing.
            for (int i = 0; i < m_starsList.Count; ++i)
            {
                if (m_starsList[i] == null)
                {
                    return;
                }
            }

            // Normal mode passes starLevel and maxStarLevel to PetTool.ShowStars.
            if (!bReLifeTab)
            {
                PetTool.ShowStars(petInfo.starLevel, petInfo.maxStarLevel, ref m_starsList);
            }
            else
            {
                //显示超限星
                if (petInfo.starLevel > petInfo.reRedStarLv)
                {
                    // Rebirth mode: stars from reRedStarLv up to starLevel - 1 are drawn as
                    // ordinary stars. With starLevel 5 and reRedStarLv 3, stars 3 and 4 are
                    // ordinary.
                    for (int i = petInfo.reRedStarLv; i < petInfo.starLevel; ++i)
                    {
                        m_starsList[i].spriteName = PetTool.STAR_SPRITE_NAME;
                        m_starsList[i].MakePixelPerfect();
                    }
                }
                
                //显示红星
                for (int i = 0; i < petInfo.reRedStarLv; ++i)
                {
                    // Then stars 0 to reRedStarLv - 1 are drawn red; in the example, 0 to 2.
                    m_starsList[i].spriteName = PetTool.STAR_SPRITE_HONG_NAME;
                    m_starsList[i].MakePixelPerfect();
                }

                //未激活部分显示暗色
                for (int i = petInfo.starLevel; i < m_starsList.Count; ++i)
                {
                    // Finally, stars from starLevel on are drawn empty, after the red ones; with
                    // starLevel 2 and reRedStarLv 4, stars 0 and 1 stay red and 2 to 5 are empty.
                    m_starsList[i].spriteName = PetTool.STAR_EMPTY_SPRITE_NAME;
                    m_starsList[i].MakePixelPerfect();
                }
            }
        }
        #endregion 生命周期函数

        #region 初始化宠物信息
        /// <summary>
        /// 设置宠物类型
        /// </summary>
        /// <param name="iPetType"></param>
        public void ShowPetType(int iPetType)
        {
            // Sprite name comes from the pet type, sized to the sprite.
            m_spPetTypeSprite.spriteName = PetTool.GetPetTypeSpriteName(iPetType);
            m_spPetTypeSprite.MakePixelPerfect();
        }

        public void ShowPetName(PetInfoVo petInfo)
        {
            // A reborn pet in rebirth mode gets the quality text for its growth range as a prefix,
            // coloured by that range; otherwise the name is coloured by the activation item's
            // colour level.
            if (petInfo.reLifeLv == (int)EPetReLifeType.Relife && WanLingPetViewPanel.bReLifeTab)
            {
                //转生宠物显示转生品相相对应名字
                PetGrowupRangeInfo rangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(petInfo.mGroupValue);
                // When no range or item is found, the label keeps its previous text.
                if (rangeInfo != null)
                {
                    int lv = UtilTools.IntParse(rangeInfo.lv, 0);
                    string petName = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_", lv));

                    petName = UtilTools.StringBuilder(petName, petInfo.petName);
                    m_lb_petName.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)rangeInfo.colorValue, petName);
                }
            }
            else
            {
                //普通宠物显示激活物品的品阶颜色
                ItemInfo itemInfo = ItemManager.GetItemInfo(petInfo.activeItem);
                if (itemInfo != null)
                {
                    m_lb_petName.text = LabelTool.Quality(TextManager.GetNameString(petInfo.petName), itemInfo.iColorLevel);
                }
            }
        }

        /// <summary>
        /// 设置宠物进阶
        /// 数字1-4
        /// </summary>
        /// <param name="petInfo"></param>
        /// <param name="iStepLv"></param>
        public void ShowPetSteps(PetInfoVo petInfo, int iStepLv)
        {
            // Rebirth display of a reborn pet: the icon is hidden and the label shows the range's
            // quality text without its last character; otherwise the icon shows iStepLv.
            if (petInfo.reLifeLv == (int)EPetReLifeType.Relife && WanLingPetViewPanel.bReLifeTab)
            {
                //如果是转生宠物「显示转生的」阶级
                PetGrowupRangeInfo rangeInfo = PetConfigManager.GetReLifeRangeInfoByGrowValue(petInfo.mGroupValue);
                if (rangeInfo != null)
                {
                    int lv = UtilTools.IntParse(rangeInfo.lv, 0);

                    m_sp_petStepsSprite.gameObject.SetActive(false);
                    m_PetStepsLbl.gameObject.SetActive(true);
                    string petLVName = TextManager.GetUIString(UtilTools.StringBuilder("uiReLife_quailty_", lv));
                    // Drops the final character of the quality text before colouring.
                    petLVName = petLVName.Substring(0, petLVName.Length - 1);
                    m_PetStepsLbl.text = LabelTool.SetPetReLifeColor((LabelTool.PetReLifeColorType)rangeInfo.colorValue, petLVName);
                }
            }
            else
            {
                //如果不是转生宠物「显示正常」阶级
                m_sp_petStepsSprite.gameObject.SetActive(true);
                m_PetStepsLbl.gameObject.SetActive(false);
                m_sp_petStepsSprite.spriteName = PetTool.GetPetStepsSpriteName(iStepLv);
                m_sp_petStepsSprite.MakePixelPerfect();
            }
        }

        //设定品阶背景颜色
        private void ShowBackQuity(string activeItem)
        {
            // Picks the background from the activation item's colour level, so level 3 gives
            // "backPro3"; for an unknown item the background stays unchanged.
            ItemInfo itemInfo = ItemManager.GetItemInfo(activeItem);
            if (itemInfo != null)
            {
                m_sp_pet_back_quality.spriteName = UtilTools.StringBuilder("backPro", itemInfo.iColorLevel.ToString());
                return;
            }
        }

        public void OnHide()
        {

        }

        public void OnDestroy()
        {
            // Removes the idle timer before dropping references, so IdleAction is not left
            // repeating.
            if (TimerManager.IsHaveTimer(PetIdleTimer))
            {
                TimerManager.DestroyTimer(PetIdleTimer);
            }
            go_father_node = null;


            m_spPetTypeSprite = null;
            m_lb_petName = null;
            m_sp_petStepsSprite = null;
            // Empties the star list and drops it, so later star calls on this panel cannot use it.
            if (m_starsList != null)
            {
                for (int i = 0; i < m_starsList.Count; ++i)
                {
                    m_starsList[i] = null;
                }
                m_starsList.Clear();
                m_starsList = null;
            }

            m_sp_pet_back_quality = null;
            model = null;
            modelParent = null;

            m_sp_LeftArrow = null;
            m_sp_RightArrow = null;

            mModelTexture = null;
        }
        #endregion 初始化宠物信息

        /// <summary>
        /// 显示宠物模型
        /// </summary>
        #region modelLoad

        /// <summary>
        /// 恢复model的位置和比例大小
        /// </summary>
        public void ResetModelData()
        {
            // Expects a loaded model: replays the standing action, then reparents it and restores
            // position and uniform scale from the star config for the pet's current star level.
            AnimationProxy ani = model.GetComponent<AnimationProxy>();
            Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND1, string.Empty);

            if (tempPetInfoVo != null)
            {
                PetStarUp stepInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(
                    tempPetInfoVo.petID, tempPetInfoVo.starLevel);

                if (stepInfo != null)
                {
                    Vector3 pos = model.transform.localPosition;

                    // The position is written back through a copy, because localPosition is a
                    // struct value.
                    model.transform.parent = modelParent.transform;
                    model.transform.localScale = Vector3.one * stepInfo.scale;
                    pos.x = stepInfo.posX;
                    pos.y = stepInfo.posY;
                    pos.z = stepInfo.posZ;
                    model.transform.localPosition = pos; 
                }
            }
        }

        /// <param name="bl"></param>
        public void SetModelAble(bool bl)
        {
            // Safe to call before OnStart found a model parent: it does nothing then.
            if (modelParent == null)
            {
                return;
            }
            this.modelParent.SetActive(bl);
        }

        /// <summary>
        /// 设置宠物模型
        /// </summary>
        /// <param name="petInfo"></param>
        void LoadPetModel(PetInfoVo petInfo)
        {
            // Chooses the model for this pet and star level and starts an asynchronous load; the
            // star info and model name travel as callback arguments.
            if (petInfo == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(petInfo.petID) == false)
            {
                string strModelName = string.Empty;
                // Star config supplies both model names and their placement; without it only a
                // warning is logged.
                PetStarUp stepInfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfo.petID, petInfo.starLevel);

                if (stepInfo != null)
                {
                    // The red model is used only for a reborn pet shown in rebirth mode.
                    if (petInfo.reLifeLv == (int)EPetReLifeType.Relife && WanLingPetViewPanel.bReLifeTab)
                    {
                        strModelName = stepInfo.redmodel;
                    }
                    else
                    {
                        strModelName = stepInfo.model;
                    }

                    // 已加载同一个模型则不再加载
                    if (model != null && (model.name == strModelName))
                    {
                        // The model with that name is already loaded, so nothing more happens.
                        return;
                    }

                    // The last flag and the two extra arguments reach OnLoadLimitPetModeComplete
                    // as args[0] and args[1].
                    ResourceManager.LoadModel(UtilTools.StringBuilder(ResourceDefine.PetModelPath, strModelName),
                                                                                strModelName,
                                                                                OnLoadLimitPetModeComplete, true, stepInfo, strModelName);
                }
                else
                {
                    LogSystem.LogWarning("can not find WanLingPetPos info !!!");
                    return;
                }
            }
            else
            {
                LogSystem.LogWarning("can not receve server petID !!!");
            }
        }

        /// <summary>
        /// 资源加载完回调
        /// args 为 PetStarUp 信息和模型名
        /// </summary>
        /// <param name="go"></param>
        /// <param name="args"></param>
        void OnLoadLimitPetModeComplete(GameObject go, params object[] args)
        {
            // args[0] is the star info and args[1] the model name, as passed by LoadPetModel;
            // anything else is ignored.
            if (args != null && args.Length >= 2)
            {
                PetStarUp stepInfo = args[0] as PetStarUp;
                string modelName = args[1] as string;

                if (go != null && stepInfo != null && !string.IsNullOrEmpty(modelName))
                {
                    // 销毁旧的model
                    if (model != null)
                    {
                        // Only one model per panel: the previous one is destroyed before the new
                        // one is stored.
                        DestroyUtils.GameDestory(model);
                    }

                    // Naming the instance lets LoadPetModel detect the same model on a later call.
                    model = go;
                    model.name = modelName;

                    // Records the model's original X scale, treating values below 0.01 as 1 so the
                    // particle ratio below stays finite.
                    float initScale = model.transform.localScale.x;
                    if (initScale < 0.01f)
                    {
                        initScale = 1;
                    }

                    // The parent gets the config position and scale, then the model is placed
                    // inside it using the star config's local position.
                    modelParent.transform.localPosition = modelPos;
                    modelParent.transform.localScale = modelScale;
                    model.transform.parent = modelParent.transform;

                    Vector3 pos = Vector3.zero;
                    pos.x = stepInfo.posX;
                    pos.y = stepInfo.posY;
                    pos.z = stepInfo.posZ;
                    model.transform.localPosition = pos;
                    // Reads the pet stored by ShowAllInfoByPetInfoVo; reborn pets in rebirth mode
                    // use redscale, all others use scale.
                    if (tempPetInfoVo.reLifeLv == (int)EPetReLifeType.Relife && WanLingPetViewPanel.bReLifeTab)
                    {
                        model.transform.localScale = Vector3.one * stepInfo.redscale;
                    }
                    else
                    {
                        model.transform.localScale = Vector3.one * stepInfo.scale;
                    }
                    // Turns the model only around Y, by the configured angle.
                    model.transform.localRotation = Quaternion.Euler(0f, stepInfo.rotate, 0f);

                    // Starts the standing action right after placement.
                    AnimationProxy ani = model.GetComponent<AnimationProxy>();
                    Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND, string.Empty);

                    // Changes the shader and sets the light constant to 4 for UI display.
                    UtilTools.ChangeShader(model);
                    Instance.Get<LightShaderConst>().SetLightConst(4);

                    // Ratio of the model's final world X scale to its original scale, used to
                    // resize particles; an original scale of 1 and a world m00 of 0.5 give 0.5.
                    float scaleFactor = Mathf.Abs(model.transform.localToWorldMatrix.m00) / initScale;
                    NGUITools.AdjustParticlesToUI(model, scaleFactor);

                    // Child effects that finish loading later get the same particle scaling and
                    // render queue through their LoadModelComplete callback.
                    ModelLoadEffect[] childEffect = model.GetComponentsInChildren<ModelLoadEffect>(true);
                    if (childEffect != null && childEffect.Length > 0)
                    {
                        for (int i = 0; i < childEffect.Length; i++)
                        {
                            childEffect[i].LoadModelComplete = (effect) =>
                            {
                                if (effect)
                                {
                                    NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                                    UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                                }
                            };
                        }
                    }

                    // Moves the model to the UIEffect layer and sets its render queue before
                    // showing it.
                    UtilTools.SetLayer(model, LayerMask.NameToLayer("UIEffect"));
                    UtilTools.SetModelEffectRenderQueneByUI(model, 1);
                    model.SetActive(true);

                    // 给模型面板 添加拖拽的回调
                    SpinWithMouse swith = mModelTexture.GetComponent<SpinWithMouse>();
                    // Drag rotation targets the new model, and drag and press update the arrow
                    // sprites.
                    if (swith != null)
                    {
                        swith.target = model.transform;

                        swith.onDrag = OnModelDrag;
                        swith.onPress = OnModelPress;
                    }

                    // Removes any timer left from an earlier load; a new one is added in
                    // OnActionReadyPlay.
                    if (TimerManager.IsHaveTimer(PetIdleTimer))
                    {
                        TimerManager.DestroyTimer(PetIdleTimer);
                    }

                    //注册自己的idle
                    AnimationProxy ap = model.GetComponent<AnimationProxy>();
                    // The idle timer starts only once the model's action config has loaded.
                    ap.SetConfigLoadedDelegate(OnActionConfigReady);

                    // Notifies whoever set onModelLoaded that the model is in place.
                    if (onModelLoaded != null)
                    {
                        onModelLoaded();
                    }
                }
            }
        }

        private void OnActionConfigReady(AnimationProxy ani)
        {
            // Plays the idle clip and hands over to OnActionReadyPlay once it is ready.
            Instance.Get<ActionControl>().PlayAnimationClip(ani, ActionName.AC_STAND1, string.Empty, -1f, -1f, OnActionReadyPlay);
        }

        private void OnActionReadyPlay(string strAnimationName, AnimationProxy aProxy)
        {
            // Sets the clip to play once, turns the Animation component off and on, and enables
            // automatic play.
            AnimationState animState = aProxy[ActionName.AC_STAND1];
            animState.wrapMode = WrapMode.Once;

            aProxy.mAnimation.enabled = false;
            aProxy.mAnimation.enabled = true;
            aProxy.mAnimation.playAutomatically = true;

            // Plays the idle action right away, then repeats it every idleInterval under this
            // panel's timer name.
            IdleAction();

            TimerManager.AddTimerRepeat(PetIdleTimer, idleInterval, IdleAction);
        }

        /// <summary>
        /// 每个model播放自己的idle动作
        /// </summary>
        private void IdleAction()
        {
            // Does nothing after the model is cleared; otherwise it plays AC_STAND1 followed by
            // AC_STAND.
            if (model != null)
            {
                AnimationProxy ani = model.GetComponent<AnimationProxy>();
                Instance.Get<ActionControl>().DoAction(ani, ActionName.AC_STAND1, ActionName.AC_STAND);
            }
        }

        // 拖拽模型旋转时改变左右箭头状态
        void OnModelDrag(Vector2 delta)
        {
            // Dragging left shows the left arrow pressed and dragging right shows the right arrow
            // pressed; a drag with zero X movement keeps the current sprites.
            if (delta.x < 0)
            {
                m_sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_DOWN_NAME;
                m_sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
            }
            else if (delta.x > 0)
            {
                m_sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
                m_sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_DOWN_NAME;
            }

            m_sp_LeftArrow.MakePixelPerfect();
            m_sp_RightArrow.MakePixelPerfect();
        }

        // 松开时恢复左右箭头状态
        void OnModelPress(bool isDown)
        {
            // On release both arrows return to their up state; on press the sprites stay as they
            // are and are only resized.
            if (!isDown)
            {
                m_sp_LeftArrow.spriteName = PetTool.LEFT_ARROW_Up_NAME;
                m_sp_RightArrow.spriteName = PetTool.RIGHT_ARROW_Up_NAME;
            }
            m_sp_LeftArrow.MakePixelPerfect();
            m_sp_RightArrow.MakePixelPerfect();
        }

        #endregion

        #region 基础回调函数
        /// <summary>
        /// Signature of the onModelLoaded notification raised after each model load.
        /// </summary>
        public delegate void OnModelLoaded();
        #endregion
    }
    #endregion 内部类

}
