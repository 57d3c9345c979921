/*
 * Drives the full-screen wing view: it shows the current wing's stars, fight value and activation
 * cost, a rotatable 3D role model wearing the wing, a chooser grid of wing models, and eight rune
 * slots, and it hands the right-hand content to IWingPanelTab executors. OnStart caches child
 * objects by hierarchy path, and the order in which it fills its lists sets the indices that the
 * tab, slot and star code rely on. OnShow resolves curWing, subscribes to WingDataManager
 * delegates, package updates, wing-system custom messages and role property bindings, selects the
 * first tab and draws everything. OnHide removes those subscriptions, destroys the model and
 * disposes the executors. Top tabs map to sub-tab indices, and those indices are also the keys of
 * the lazily created executors. Data-change callbacks use a position argument to choose between
 * redrawing the wing surface and redrawing a single rune slot.
 */
using ZenvaLor.Interface;
using LibLoader;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// 翅膀界面
/// </summary>
public class WingPanel : IView
{

    #region 属性
    /// <summary>
    /// 星级列表
    /// </summary>
    private List<UISprite> starsList = new List<UISprite>();
    /// <summary>
    /// 战力展示
    /// </summary>
    private UINumLabel fightValueLabel;
    /// <summary>
    /// 战斗信息组件
    /// </summary>
    private GameObject fightValuePart;
    /// <summary>
    /// 激活组件
    /// </summary>
    private GameObject activePart;

    /// <summary>
    /// Clicking this button sends a HIDE_WING request. The hideWingSprite icon does not change
    /// here; it follows the role's hide-wing property through OnWingModelStatusChanged.
    /// </summary>
    private GameObject hideWingBtn;

    /// <summary>
    /// 隐藏翅膀图标
    /// </summary>
    private GameObject hideWingSprite;


    /// <summary>
    /// 关闭按钮
    /// </summary>
    private GameObject closeBtn;
    /// <summary>
    /// 激活按钮
    /// </summary>
    private GameObject activateBtn;
    /// <summary>
    /// 强化按钮
    /// </summary>
    private GameObject strengthenBtn;
    /// <summary>
    /// 帮助按钮
    /// </summary>
    private GameObject helpBtn;

    /// <summary>
    /// 翅膀选择面板
    /// </summary>
    private GameObject wingChoosePanel;
    /// <summary>
    /// 显示 翅膀选择按钮
    /// </summary>
    private GameObject m_BtnShowWingChoosePanel;

    /// <summary>
    /// Background of the chooser panel; clicking it closes the chooser without selecting anything.
    /// </summary>
    private GameObject m_BgWingChoosePanel;


    /// <summary>
    /// Grid whose items carry a WingModelData in oData. ShowWingChoosePanel fills it,
    /// UpdateGridWingModelInfo draws each item, and OnSelectWingModelInfo handles clicks.
    /// </summary>
    private UIGrid m_gridWingInfo;

    /// <summary>
    /// One chooser entry. NORMAL entries are the current wing's star-milestone models, with
    /// nWingType 0 and nStar 5 or 10. FLY_UP entries carry a fly-up wing type and nStar 0. bIsHave
    /// decides the grey tint and whether selecting the entry sends a request.
    /// </summary>
    private class WingModelData
    {
        public WingModelType eModelType;
        public int nWingType;
        public string strWingModel;
        public int nScale;
        public int nStar;
        public bool bIsHave;

        /// <summary>
        /// Note the parameter order: star comes before scale, so callers pass (type, wingType,
        /// model, star, scale, isHave).
        /// </summary>
        public WingModelData(WingModelType modelType, int wingType, string model, int star, int scale,bool isHave)
        {
            eModelType = modelType;
            nWingType = wingType;
            strWingModel = model;
            nScale = scale;
            nStar = star;
            bIsHave = isHave;
        }
    }
    /// <summary>
    /// 变身翅膀模型类型
    /// </summary>
    private enum WingModelType
    {
        /// <summary>
        /// The enum value is sent to the server as an int in WING_MODEL_CHANGE, so renumbering
        /// these members changes the message content.
        /// </summary>
        NORMAL = 0,
        FLY_UP,//升阶
    }

    /// <summary>
    /// 界面红点类型
    /// </summary>
    public enum WingRedEnumType
    {
        /// <summary>
        /// SetRedPoint uses these values to pick which of the three red-point sprites to toggle.
        /// </summary>
        CanActivate = 0,
        CanStrength = 1,
        CanBreak = 2,
    }

    /// <summary>
    /// Serves both as the scale string passed to AssemWingModel and as the exact uniform localScale
    /// that GetAdjustModelScale expects before it resizes a model; changing it affects both.
    /// </summary>
    private const int WING_MODEL_SCALE = 100;
    /// <summary>
    /// Target displayed width that a model's bounds width at scale 100 is fitted to.
    /// </summary>
    private const int WING_MODEL_WIDTH = 60;

    /// <summary>
    /// Grid custom callback, run per item when the grid view updates. It starts an asynchronous
    /// load of the item's wing model under the child "model", with OnLoadWingModelComplete as the
    /// callback. It then tints the sprite in mScripts[0] white when the entry is owned and grey
    /// when it is not. Items with no scripts or no data are left untouched.
    /// </summary>
    private void UpdateGridWingModelInfo(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }

        WingModelData data = item.oData as WingModelData;
        WingFlyUpDataMgr.AssemWingModel(data.strWingModel, item.transform.FindChild("model"), WING_MODEL_SCALE.ToString(), string.Empty, OnLoadWingModelComplete, true);

        UISprite file = item.mScripts[0] as UISprite;
        if (data.bIsHave)
        {
            file.color = Color.white;
        }
        else
        {
            file.color = Color.grey;
        }
    }

    /// <summary>
    /// Receives the loaded wing object in args[0], fits its size to the chooser slot, and starts
    /// its "idle" action through ActionControl.
    /// </summary>
    private void OnLoadWingModelComplete(object[] args)
    {
        if (args.Length < 0)
        {
            return;
        }
        GameObject wingObject = args[0] as GameObject;
        MeshFilter[] meshFilter = wingObject.GetComponentsInChildren<MeshFilter>();
        SkinnedMeshRenderer[] skil = wingObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Resizing only happens when the model has exactly one SkinnedMeshRenderer. Models with
        // none or with several keep the scale they were loaded with.
        if (skil != null && skil.Length == 1)
        {
            Vector3 modelScale = wingObject.transform.localScale;
            Vector3 modelSize = skil[0].bounds.size;
            wingObject.transform.localScale = GetAdjustModelScale(skil[0].bounds.size, modelScale);
        }

        if (wingObject != null)
        {
            Instance.Get<ActionControl>().DoAction(wingObject.GetComponent<AnimationProxy>(), "idle", string.Empty);
        }

    }

    /// <summary>
    /// Returns a uniform scale that fits the model's bounds width to WING_MODEL_WIDTH.
    /// </summary>
    private Vector3 GetAdjustModelScale(Vector3 size, Vector3 scale)
    {
        // Resizing only happens when all three axes are exactly WING_MODEL_SCALE. Any other scale
        // is returned unchanged, so a model that is not at the default loaded scale is left alone.
        if (scale.x != WING_MODEL_SCALE
            || scale.y != WING_MODEL_SCALE
            || scale.z != WING_MODEL_SCALE)
        {
            return scale;
        }

        Vector3 result = Vector3.zero;

        // The bounds width at scale 100 is mapped to WING_MODEL_WIDTH. For example, a bounds x of
        // 0.6 gives x = 60 and per = 60 / 60 = 1, so the scale stays 100. A bounds x of 1.2
        // gives a scale of 50. The result is uniform on all three axes.
        float x = size.x * WING_MODEL_SCALE;
        float per = WING_MODEL_WIDTH / x;
        result.x = per * WING_MODEL_SCALE;
        result.z = result.y = result.x;
        return result;


    }


    /// <summary>
    /// Runs only for events where the item is both active and selected. An unowned entry shows a
    /// tip and keeps the chooser open. An owned entry sends WING_MODEL_CHANGE with its model type,
    /// plus its star for NORMAL entries or its wing type for FLY_UP entries. For example, picking
    /// the owned 10-star entry sends (0, 10).
    /// </summary>
    private void OnSelectWingModelInfo(int iSelect, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }

        // Reads the entry from the grid's current selection rather than from iSelect.
        UIGridItem selectedItem = m_gridWingInfo.GetSelectedGridItem();

        WingModelData data = selectedItem.oData as WingModelData;

        if (data != null)
        {
            if (!data.bIsHave)
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UIWing0081"), PromptType.Style.OK);
                return;
            }
            if (data.eModelType == WingModelType.NORMAL)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingS2CMessage.WING_MODEL_CHANGE, (int)data.eModelType, data.nStar);
            }
            else if (data.eModelType == WingModelType.FLY_UP)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingS2CMessage.WING_MODEL_CHANGE, (int)data.eModelType, data.nWingType);
            }


        }

    
        // The chooser closes once a request has been sent. A model change reported through the
        // role's "WingModel" property binding later reaches OnWingModelPropChanged, which
        // reassembles the role model.
        ShowWingChoosePanel(false);


    }
    /// <summary>
    /// 左侧Tab列表
    /// </summary>
    private List<UISprite> tabBtnList = new List<UISprite>();
    /// <summary>
    /// 右侧Tab列表
    /// </summary>
    private List<UISprite> subTabBtnList = new List<UISprite>();
    /// <summary>
    /// Tab容器
    /// </summary>
    private GameObject tabParent;
    /// <summary>
    /// 右侧Tab容器
    /// </summary>
    private GameObject subTabParent;
    /// <summary>
    /// 各Tab界面组件
    /// </summary>
    private GameObject propObj;
    /// <summary>
    /// Roots handed to the executors for sub-tab 1 (breakObj), sub-tab 3 (bagObj) and sub-tab 2
    /// (runeInfoObj).
    /// </summary>
    private GameObject breakObj;
    private GameObject bagObj;
    private GameObject runeInfoObj;
    /// <summary>
    /// 模型容器
    /// </summary>
    private GameObject mModelParent;
    /// <summary>
    /// 翅膀基础信息
    /// </summary>
    private GameObject wingPart;
    /// <summary>
    /// 紫装基础信息
    /// </summary>
    private GameObject runePart;

    /// <summary>
    /// Background texture of the rune part, loaded in OnShow.
    /// </summary>
    private UITexture runePartBg;
    /// <summary>
    /// 紫装阵位列表
    /// </summary>
    private List<Transform> slotTrans = new List<Transform>();

    /// <summary>
    /// Root of the sub-tab 4 executor, which is reached only through top tab 2.
    /// </summary>
    private GameObject m_WingFlyUpExecutor;

    /// <summary>
    /// Help button inside the fly-up content; it opens HelpPanel with "WingFlyUpHelp".
    /// </summary>
    private GameObject m_BtnWingflyUpHelp;

    /// <summary>
    /// Parent of the slot items. A clicked object whose direct parent is this transform is treated
    /// as a slot, and its position in slotTrans gives the slot index.
    /// </summary>
    private Transform slotTransParent;

    /// <summary>
    /// Rotates the assembled role model. OnAssemblerComplete sets its target, and its drag and
    /// press events drive the arrow sprites.
    /// </summary>
    private SpinWithMouse mSpinWithMouse;
    /// <summary>
    /// 翅膀面板背景
    /// </summary>
    private UITexture bgTex;

    /// <summary>
    /// Cover texture over the activation area, loaded once in OnStart.
    /// </summary>
    private UITexture coverTex;

    /// <summary>
    /// Arrow sprites whose images swap with the drag direction in OnModelDrag and reset on release
    /// in OnModelPress.
    /// </summary>
    private UISprite sp_LeftArrow;
    private UISprite sp_RightArrow;
    /// <summary>
    /// 预览按钮
    /// </summary>
    private GameObject previewBtn;
    /// <summary>
    /// 激活材料名称
    /// </summary>
    private UILabel activeItem1Name;
    /// <summary>
    /// 激活材料图标
    /// </summary>
    private UITexture activeItem1Icon;
    /// <summary>
    /// 激活材料品阶
    /// </summary>
    private UISprite activeItem1Quality;
    /// <summary>
    /// 激活所需材料数量
    /// </summary>
    private UILabel activeItem1Count;

    /// <summary>
    /// Executors keyed by sub-tab index 0–4. Each is created on the first visit to its sub-tab and
    /// kept until OnHide disposes all of them. ShowSubTabClickEffect calls JustHide on every
    /// executor except the selected one.
    /// </summary>
    private Dictionary<int, IWingPanelTab> tabExecutors = new Dictionary<int, IWingPanelTab>();
    /// <summary>
    /// 翅膀红点
    /// </summary>
    private UISprite redPoint_CanActivate;
    /// <summary>
    /// 时装红点
    /// </summary>
    private UISprite redPoint_CanStrength;
    /// <summary>
    /// 点化红点
    /// </summary>
    private UISprite redPoint_CanBreak;

    /// <summary>
    /// Loaded slot effects keyed by slot index into slotTrans, not by rune position. After the
    /// first load, ShowRuneSlotEffect and HideRuneSlotEffect toggle the stored object instead of
    /// loading it again.
    /// </summary>
    private Dictionary<int, GameObject> runeEffectDic = new Dictionary<int, GameObject>();
    #endregion

    #region 构造函数
    /// <summary>
    /// Registers the view under "WingPanel" and sets it up as a full-screen view that hides the
    /// main view, with a 1010 by 470 mask size.
    /// </summary>
    public WingPanel()
        : base("WingPanel")
    {
        bEarlyZ = true;
        
        Vector3 vec = Vector3.zero;
        vec.x = 1010f;
        vec.y = 470f;
        maskSize = vec;
        isHideMainView = true;
        bAdaptUIZ = true;

        bFullScreenView = true;
    }
    #endregion
    #region 方法

    /// <summary>
    /// True while an assembly request is pending. AssembleModel ignores calls while it is set, and
    /// it is cleared when assembly completes or in OnHide, so a hide during loading does not block
    /// the next show.
    /// </summary>
    private bool mbAssembleIng = false;
    /// <summary>
    /// Assembled role model owned by this panel. It is released before each reassembly and
    /// destroyed in OnHide.
    /// </summary>
    private GameObject moFBX;
    /// <summary>
    /// Frame background, hidden while top tab 2 is selected and shown for the other tabs.
    /// </summary>
    private GameObject m_ObjBack;
    /// <summary>
    /// 翅膀信息
    /// </summary>
    private WingInfoVo curWing;
    /// <summary>
    /// 战斗力标签初始位置
    /// </summary>
    private Vector3 oriFightPos;
    /// <summary>
    /// 纵向Tab选择标记
    /// </summary>
    private int curSelectTab;
    /// <summary>
    /// 横向Tab选择标记
    /// </summary>
    private int curSelectSubTab;

    /// <summary>
    /// Last wing model name applied. OnWingModelChanged compares against it to skip needless
    /// reassembly, and AssembleModel overwrites it with the role's wing model property through
    /// GetModelRes.
    /// </summary>
    private string wingModelName;

    /// <summary>
    /// Filled from the role's fight-value property in OnFightValueChanged.
    /// </summary>
    private int fightValue;

    /// <summary>
    /// Star level last drawn. DisPlayWingSurface plays the star effect when curWing differs from
    /// it, and ShowShineStarEffect uses it as an index into starsList.
    /// </summary>
    private int oldStar;
    #endregion

    #region UI事件
    /// <summary>
    /// Caches child objects by hierarchy path; the paths must match the prefab. The grid's item
    /// callback and selection handler are bound before StartCustom. The lists are filled in a fixed
    /// order, and that order defines the indices used by the tab, sub-tab, star and slot code.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        fightValueLabel = GetChild<UINumLabel>("LeftPart/RoleInfo/FightValue/FightValueLabel");
        fightValuePart = GetChild("LeftPart/RoleInfo/FightValue");

        wingChoosePanel = GetChild("LeftPart/RoleInfo/ChooseWingPanel");
        m_BgWingChoosePanel = GetChild("LeftPart/RoleInfo/ChooseWingPanel/bg1");
        m_gridWingInfo = GetChild<UIGrid>("LeftPart/RoleInfo/ChooseWingPanel/ScrollViewWing/UIGrid");
        m_gridWingInfo.BindCustomCallBack(UpdateGridWingModelInfo);
        m_gridWingInfo.SelectItem = OnSelectWingModelInfo;

        m_gridWingInfo.StartCustom();

        hideWingBtn = GetChild("LeftPart/RoleInfo/ChooseWingPanel/HideWing");
        hideWingSprite  = GetChild("LeftPart/RoleInfo/ChooseWingPanel/HideWing/Sprite");

        m_BtnShowWingChoosePanel = GetChild("LeftPart/RoleInfo/BtnChooseWing");

        activePart = GetChild("LeftPart/RoleInfo/OverPanel/ActivePart");
        closeBtn = this.GetChild("UIFrame/CloseButton");
        activateBtn = this.GetChild("LeftPart/RoleInfo/OverPanel/ActivedBtn");
        strengthenBtn = this.GetChild("LeftPart/RoleInfo/OverPanel/StrengthenBtn");
        helpBtn = this.GetChild("LeftPart/RoleInfo/HelpBtn");
        tabParent = this.GetChild("Tabs");
        propObj = this.GetChild("Containers/PropExecutor");
        breakObj = this.GetChild("Containers/BreakExecutor");
        bagObj = this.GetChild("Containers/RuneBagExecutor");
        runeInfoObj = this.GetChild("Containers/RunePropExecutor");
        m_objRuMing = GetChild("Containers/RunePropExecutor/RuMingProp");
        m_objTweenPosition = GetChild("Containers/RunePropExecutor/RuMingProp/Table/TPRoot");

        m_btnRuMingSuit = GetChild("Containers/RunePropExecutor/btnRuMingSuit");
        //翅膀进阶
        m_WingFlyUpExecutor = GetChild("Containers/WingFlyUpExecutor");
        m_BtnWingflyUpHelp = GetChild("Containers/WingFlyUpExecutor/HelpBtn");

        // starsList[i] is Star_i, giving ten entries that WingTool.ShowStars draws and
        // ShowShineStarEffect indexes.
        UISprite tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_0");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_1");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_2");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_3");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_4");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_5");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_6");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_7");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_8");
        starsList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("LeftPart/RoleInfo/Stars/Star_9");
        starsList.Add(tmpSprite);

        // The order here defines the tabIndex values used by OnClickTab: 0 WingTab, 1 RuneTab, 2
        // FlyUpTab.
        tmpSprite = GetChild<UISprite>("Tabs/WingTab");
        tabBtnList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("Tabs/RuneTab");
        tabBtnList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("Tabs/FlyUpTab");
        tabBtnList.Add(tmpSprite);


        // The order here makes each sub-tab button's index equal to its executor key: 0 Prop, 1
        // Break, 2 RuneProp, 3 Bag.
        tmpSprite = GetChild<UISprite>("SubTabs/PropTab");
        subTabBtnList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("SubTabs/BreakTab");
        subTabBtnList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("SubTabs/RunePropTab");
        subTabBtnList.Add(tmpSprite);
        tmpSprite = GetChild<UISprite>("SubTabs/BagTab");
        subTabBtnList.Add(tmpSprite);

        subTabParent = this.GetChild("SubTabs");
        mModelParent = this.GetChild("LeftPart/RoleInfo/Model");

        // Model rotation is only wired when the ModelTexture child has a SpinWithMouse component;
        // without it the model cannot be dragged.
        Transform mat = mModelParent.transform.FindChild("ModelTexture");
        mSpinWithMouse = mat.GetComponent<SpinWithMouse>();
        if (mSpinWithMouse != null)
        {
            mSpinWithMouse.onDrag = OnModelDrag;
            mSpinWithMouse.onPress = OnModelPress;
        }

        sp_LeftArrow = this.GetChild("LeftPart/RoleInfo/CircleArrow/LeftButton").GetComponent<UISprite>();
        sp_RightArrow = this.GetChild("LeftPart/RoleInfo/CircleArrow/RightButton").GetComponent<UISprite>();

        wingPart = GetChild("LeftPart/RoleInfo");
        runePart = GetChild("LeftPart/RuneInfo");
        runePartBg = GetChild<UITexture>("LeftPart/RuneInfo/RuneBg");

        bgTex = GetChild<UITexture>("LeftPart/RoleInfo/BackLeftBack");
        if(bgTex != null)
        {
            UtilTools.SetMainTexture(bgTex, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/chibangditu"));
        }

        coverTex = GetChild<UITexture>("LeftPart/RoleInfo/OverPanel/OverSprite");
        if (coverTex != null)
        {
            UtilTools.SetMainTexture(coverTex, UtilTools.StringBuilder(ResourceDefine.UITexPath, "BackGrounds/ditu1"));
        }

        // slotTrans[i] is SlotItem(i+1). The matching rune position is WingTool.runeSlotStartPos +
        // i.
        Transform parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem1").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem2").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem3").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem4").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem5").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem6").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem7").transform;
        slotTrans.Add(parTrans);
        parTrans = GetChild("LeftPart/RuneInfo/SlotItems/SlotItem8").transform;
        slotTrans.Add(parTrans);
        slotTransParent = GetChild("LeftPart/RuneInfo/SlotItems").transform;
        previewBtn = GetChild("LeftPart/RuneInfo/PreviewBtn");

        // Activation material display under StarSlot1. OnClick treats the parent of the name label
        // as a clickable target that opens the item's info.
        activeItem1Name = GetChild<UILabel>("LeftPart/RoleInfo/OverPanel/ActivePart/StarSlot1/ItemName");
        activeItem1Icon = GetChild<UITexture>("LeftPart/RoleInfo/OverPanel/ActivePart/StarSlot1/icon");
        activeItem1Quality = GetChild<UISprite>("LeftPart/RoleInfo/OverPanel/ActivePart/StarSlot1/Quality");
        activeItem1Count = GetChild<UILabel>("LeftPart/RoleInfo/OverPanel/ActivePart/StarSlot1/stackNumber");

        // 界面红点
        redPoint_CanActivate = GetChild<UISprite>("LeftPart/RoleInfo/OverPanel/ActivedBtn/redpoint");
        redPoint_CanStrength = GetChild<UISprite>("LeftPart/RoleInfo/OverPanel/StrengthenBtn/redpoint");
        redPoint_CanBreak = GetChild<UISprite>("SubTabs/BreakTab/redpoint");
        // Captured once, so OnFightValueChanged always offsets from the original spot rather than
        // adding offsets on each update.
        oriFightPos = fightValuePart.transform.localPosition;
        m_ObjBack = this.GetChild("UIFrame/BackPic");
    }

    /// <summary>
    /// Order matters here. Data subscriptions are added first, then curWing is resolved, and only
    /// when a wing is found are the message callback, role bindings, tabs and displays set up. If
    /// no wing can be resolved the method returns early, but the WingDataManager and package
    /// subscriptions added before that point stay until OnHide removes them.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        WingDataManager wingDataMgr = Instance.Get<WingDataManager>();
        if (wingDataMgr != null)
        {
            if (wingDataMgr.onViewAddDelegate != null)
            {
                wingDataMgr.onViewAddDelegate.AppendCalls(on_view_add);
            }

            if (wingDataMgr.onViewRemoveDelegate != null)
            {
                wingDataMgr.onViewRemoveDelegate.AppendCalls(on_view_remove);
            }

            if (wingDataMgr.onViewChangeDelegate != null)
            {
                wingDataMgr.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }

            if (wingDataMgr.onRecordAddDelegate != null)
            {
                wingDataMgr.onRecordAddDelegate.AppendCalls(on_record_add);
            }

            if (wingDataMgr.onRecordRemoveDelegate != null)
            {
                wingDataMgr.onRecordRemoveDelegate.AppendCalls(on_record_remove);
            }

            if (wingDataMgr.onRecordChangeDelegate != null)
            {
                wingDataMgr.onRecordChangeDelegate.AppendCalls(on_record_object_property_change);
            }

            if (wingDataMgr.onStrengthLevelChanged != null)
            {
                wingDataMgr.onStrengthLevelChanged.AppendCalls(OnStrengthLevelChanged);
            }
        }
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);


        // An empty current wing ID means nothing is equipped, so a WingInfoVo built from the
        // default config wing is shown instead. A missing default wing logs a warning and stops
        // setup.
        if (string.IsNullOrEmpty(Instance.Get<WingDataManager>().curWingID))
        {
            WingConfigInfo defaultWing = WingConfigManager.GetDefaultWing();
            if (defaultWing != null)
            {
                curWing = new WingInfoVo(defaultWing);
            }
            else
            {
                LogSystem.LogWarning("Config error:Cant get default wing!");
                return;
            }
        }
        else
        {
            curWing = Instance.Get<WingDataManager>().GetCurEquipWing();
        }

        if (curWing == null)
        {
            return;
        }

        // An unactivated wing keeps only the first top tab and the first sub-tab visible.
        if (!curWing.isActivated)
        {
            HideOtherTab();
        }
        CustomSystem.RegistCustomCallback((ushort)CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, OnWingMessageCallback);

        CRoleObject roleObj = ObjectManager.mRole;
        if (roleObj != null)
        {
            // 监测翅膀隐藏状态
            BindPropManager.BindProp(roleObj, WingTool.HIDE_WING_PROP, OnWingModelStatusChanged);
            BindPropManager.BindProp(roleObj, WingTool.WING_FIGHT_VALUE, OnFightValueChanged);
            BindPropManager.BindProp(roleObj, "WingModel", OnWingModelPropChanged);
        }

        // Selects top tab 0, which maps to sub-tab 0 and creates the WingPropExecutor on first
        // use.
        OnClickTab(0);
        OnClickTab(0);

        // Syncing oldStar before drawing stops the star burst effect from playing just because the
        // panel opened.
        oldStar = curWing.starLevel;
        DisPlayWingSurface();
        DisplayRuneSlot();
        DisplayRuneLevel();
        // Assembles the role model only if the configured wing model differs from wingModelName.
        OnWingModelChanged();
        Vector3 vEffPos = Vector3.zero;
        vEffPos.x = 175;
        vEffPos.y = 178;
        // Places the rune-part star effect at the fixed local position (175, 178).
        UtilTools.InstantiateUIEffect(runePart.transform, "cbfuwen_xing_UI", vEffPos, Vector3.zero, 2, null);
        UtilTools.SetMainTexture(runePartBg, UtilTools.StringBuilder(ResourceDefine.UIBGTexPath, "fuwenbeijing"));

        InitRedPoint();

        //发送当前翅膀时装板
        WingFlyUpDataMgr.ReqCurFightWingType();
        m_ObjBack.SetActive(true);
    

        // Moves the suit panel to y 200 and then deactivates it, so the first toggle in OnClick
        // starts from that position.
        TweenInOut(m_objTweenPosition, false, delegate (){ m_objRuMing.SetActive(false); });

        // Starts with the chooser closed and its grid data cleared.
        ShowWingChoosePanel(false);
    }


    /// <summary>
    /// Dispatch order matters. Named buttons are checked first, then objects whose parent is the
    /// tab bar, the sub-tab bar or the slot container. Anything else goes to the executor of the
    /// current sub-tab, if one exists, so buttons inside executor content reach their executor.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender.Equals(closeBtn))
        {
            GUIManager.DestroyView<WingPanel>();
        }
        else if (sender.Equals(activateBtn))
        {
            // Activation compares the owned count of the patch item with patckNum parsed as an
            // int. For example, owning 5 of 5 sends ACTIVATE_WING with the config ID, while owning
            // 3 of 5 opens the acquisition link at the button and shows a failure text.
            int myWingItemCount = PackageDataManager.Instance.GetItemCountByItemId(curWing.patchID);
            int needCount = UtilTools.IntParse(curWing.patckNum);
            if (myWingItemCount >= needCount)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, (int)WingS2CMessage.ACTIVATE_WING, curWing.configID);
            }
            else
            {
                WingTool.PopLinkPanel(curWing.patchID, activateBtn.transform.position);

                SystemText.ShowNoneSystemText(TextManager.GetString("sys_info_wing_gain_failed"));
            }
        }
        else if (sender.Equals(strengthenBtn))
        {
            OpenStrengthPanel();
        }
        else if (sender.Equals(helpBtn))
        {
            GUIManager.ShowView<HelpPanel>("WingPanel");
        }
        else if (sender.Equals(m_BtnWingflyUpHelp))
        {
            GUIManager.ShowView<HelpPanel>("WingFlyUpHelp");
        }
        else if (sender.Equals(hideWingBtn))
        {
            //request hide model wing
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM,(int)WingS2CMessage.HIDE_WING);
        }
        else if (sender.Equals(previewBtn))
        {
            if (!GUIManager.HasView<TotalRunePanel>())
            {
                GUIManager.ShowView<TotalRunePanel>();
            }
        }

        else if (sender.Equals(activeItem1Name.transform.parent.gameObject))
        {
            WingTool.ShowItemInfo(curWing.patchID);
        }
        else if (sender.transform.parent.gameObject.Equals(tabParent))
        {
            UISprite tabSprite = sender.GetComponent<UISprite>();
            int clickIndex = tabBtnList.IndexOf(tabSprite);
            if (clickIndex != -1)
            {
                OnClickTab(clickIndex);
            }
        }
        else if (sender.transform.parent.gameObject.Equals(subTabParent))
        {
            UISprite detailSprite = sender.GetComponent<UISprite>();
            int clickIndex = subTabBtnList.IndexOf(detailSprite);
            if (clickIndex != -1)
            {
                OnClickSubTab(clickIndex);
            }
        }
        else if (sender.transform.parent.Equals(slotTransParent))
        {
            int clickIndex = slotTrans.IndexOf(sender.transform);
            if (clickIndex != -1)
            {
                OnClickSlot(clickIndex);
            }
        }
        else if (sender == m_btnRuMingSuit)
        {
            // When the suit panel is visible, it tweens to y -500 and is then deactivated. When
            // hidden, its labels are refilled, it is activated, and it tweens to y 200.
            if (m_objRuMing.activeInHierarchy)
            {
                TweenInOut(m_objTweenPosition, true, delegate (){ m_objRuMing.SetActive(false); });
            }
            else
            {
                DisplayRumingSuit();
                m_objRuMing.SetActive(true);
                TweenInOut(m_objTweenPosition, false, delegate (){ });
            }
        }
        else if (sender == m_BtnShowWingChoosePanel)
        {
            ShowWingChoosePanel(true);
        }
        else if (sender == m_BgWingChoosePanel)
        {
            ShowWingChoosePanel(false);
        }
        else
        {
            // Unmatched clicks are forwarded only when an executor exists for the current sub-tab.
            if (tabExecutors.ContainsKey(curSelectSubTab))
            {
                tabExecutors[curSelectSubTab].OnClick(sender, param);
            }
        }
    }
    

    /// <summary>
    /// Showing rebuilds the grid from GetWingModelData each time, so ownership reflects the current
    /// star level and fly-up state. Hiding clears the grid data only when the panel is actually
    /// visible.
    /// </summary>
    private void ShowWingChoosePanel(bool bShow)
    {
        if (bShow)
        {
            wingChoosePanel.SetActive(true);

            List<WingModelData> vecWingModel = GetWingModelData();
            m_gridWingInfo.ClearCustomData();

            for (int i = 0; i < vecWingModel.Count; ++i)
            {
                m_gridWingInfo.AddCustomData(vecWingModel[i]);
            }// end for
            m_gridWingInfo.UpdateCustomView();

        }
        else 
        {
            if (wingChoosePanel.activeInHierarchy)
            {
                m_gridWingInfo.ClearCustomData();
                wingChoosePanel.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Builds the chooser entries in a fixed order: the current wing's 5-star model, its 10-star
    /// model, then one entry per fly-up data item. A star entry is owned when starLevel has reached
    /// that star, and a fly-up entry is owned when its wing type is active. For example, at star
    /// level 7 the 5-star entry is owned and the 10-star entry is grey.
    /// </summary>
    private List<WingModelData> GetWingModelData()
    {
        List<WingModelData> vecWingModel = new List<WingModelData>();
        bool bIsHave = false;

        string strWingModelPath = WingConfigManager.GetWingModelByStar(curWing.configID, 5);
        if (curWing.starLevel >= 5)
        {
            bIsHave = true;
        }
        else
        {
            bIsHave = false;
        }

        WingModelData wingModel = new WingModelData(WingModelType.NORMAL, 0, strWingModelPath, 5, 1, bIsHave);
        vecWingModel.Add(wingModel);


        strWingModelPath = WingConfigManager.GetWingModelByStar(curWing.configID, 10);

        if(curWing.starLevel >= 10)
        {
            bIsHave = true;
        }
        else
        {
            bIsHave = false;
        }

        wingModel = new WingModelData(WingModelType.NORMAL, 0, strWingModelPath, 10, 1,bIsHave);
        vecWingModel.Add(wingModel);


        List<WingflyupDataVo> vecWingFsyUpData = new List<WingflyupDataVo>();
        WingFlyUpDataMgr.GetAllWingFlyUpData(ref vecWingFsyUpData);
        WingflyupDataVo wingFlyupVo = null;

        for (int i = 0; i < vecWingFsyUpData.Count; ++i)
        {
            wingFlyupVo = vecWingFsyUpData[i];

            bIsHave = Instance.Get<WingFlyUpDataMgr>().IsActive(wingFlyupVo.WingType);
            wingModel = new WingModelData(WingModelType.FLY_UP, wingFlyupVo.WingType, wingFlyupVo.WingModel, 0, 1,bIsHave);
            vecWingModel.Add(wingModel);

        }// ednd for 

        return vecWingModel;

    }


    /// <summary>
    /// 显示当前升阶翅膀时装板
    /// </summary>
    private void DisplayRumingSuit()
    {
        // Fills the suit property panel. Labels Prop1 to Prop16 are collected until the first
        // missing one. HasNoneProp is shown when there are no properties, and suit names 1 to 6
        // turn green up to hasSet. For example, hasSet 3 makes the first three names green and the
        // rest grey.
        PropPack prop = null;
        int hasSet = 0;
        WingConfigManager.GetRuneRumingSuitProp(ref prop,ref hasSet);

        List<UILabel> propLabelList = new List<UILabel>();
        for (int i = 1; i <= 16; i++)
        {
            GameObject subProp = IView.GetChild("Prop/RuneProp/Prop" + i, m_objTweenPosition);
            if (subProp != null)
            {
                propLabelList.Add(subProp.GetComponent<UILabel>());
            }
            else
            {
                break;
            }
        }

        GameObject labelNoProp = IView.GetChild("Prop/RuneProp/HasNoneProp", m_objTweenPosition);

        if (prop == null || prop.Keys.Count == 0)
        {
            labelNoProp.SetActive(true);
        }
        else
        {
            labelNoProp.SetActive(false);
        }

        WingTool.DisplayProps(prop, ref propLabelList);

        for (int i = 1; i <= 6; i++)
        {
            UILabel label = IView.GetChild("Prop/RuneSuitProp/SuitPropParent/SuitName" + i, m_objTweenPosition).GetComponent<UILabel>();
            if (hasSet >= i)
            {
                label.color = Color.green;
            }
            else
            {
                label.color = Color.grey;
            }
        }
    }



    /// <summary>
    /// 战魄时装板弹进或弹出
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="tweenIn"></param>
    public void TweenInOut(GameObject gameObject, bool tweenIn, EventDelegate.Callback del = null)
    {
        // Tweens the object's position over 0.4 seconds to x 0, z 0, and y -500 when tweenIn is
        // true or y 200 otherwise. The given delegate is attached as the tween's callback.
        Vector3 position = Vector3.zero;

        if (tweenIn)
        {
            position.y = -500;
        }
        else
        {
            position.y = 200;
        }
        CTweenPosition tween = TweenerManager.Instance.BeginPosition(gameObject,0.4f,position);
        tween.callback = del;
    }
    /// <summary>
    /// Undoes OnShow. It resets the light constant set for the model, destroys the model, and
    /// clears the assembling flag. It also removes every data, package, message and property
    /// subscription, releases cached references, and disposes the executors so the next visit
    /// creates new ones.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        Instance.Get<LightShaderConst>().SetLightConst();
        if (moFBX != null)
        {
            DestroyUtils.GameDestory(moFBX);
        }
        moFBX = null;
        mbAssembleIng = false;
        WingDataManager wingDataMgr = Instance.Get<WingDataManager>();
        if (wingDataMgr != null)
        {
            if (wingDataMgr.onViewAddDelegate != null)
            {
                wingDataMgr.onViewAddDelegate.RemoveCalls(on_view_add);
            }

            if (wingDataMgr.onViewRemoveDelegate != null)
            {
                wingDataMgr.onViewRemoveDelegate.RemoveCalls(on_view_remove);
            }
            if (wingDataMgr.onViewChangeDelegate != null)
            {
                wingDataMgr.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }

            if (wingDataMgr.onRecordAddDelegate != null)
            {
                wingDataMgr.onRecordAddDelegate.RemoveCalls(on_record_add);
            }

            if (wingDataMgr.onRecordRemoveDelegate != null)
            {
                wingDataMgr.onRecordRemoveDelegate.RemoveCalls(on_record_remove);
            }

            if (wingDataMgr.onRecordChangeDelegate != null)
            {
                wingDataMgr.onRecordChangeDelegate.RemoveCalls(on_record_object_property_change);
            }

            if (wingDataMgr.onStrengthLevelChanged != null)
            {
                wingDataMgr.onStrengthLevelChanged.RemoveCalls(OnStrengthLevelChanged);
            }
        }

        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        CustomSystem.UnRegistCustomCallback((ushort)CustomHeader.CLIENT_CUSTOMMSG_WING_SYSTEM, OnWingMessageCallback);

        CRoleObject roleObj = ObjectManager.mRole;
        if (roleObj != null)
        {
            BindPropManager.UnBindProp(roleObj, WingTool.HIDE_WING_PROP, OnWingModelStatusChanged);
            BindPropManager.UnBindProp(roleObj, WingTool.WING_FIGHT_VALUE, OnFightValueChanged);
            BindPropManager.UnBindProp(roleObj, "WingModel", OnWingModelPropChanged);
        }

        for (int i = 0; i < this.starsList.Count; i++)
        {
            this.starsList[i] = null;
        }
        this.starsList.Clear();
        this.fightValueLabel = null;
        this.fightValuePart = null;
        this.activePart = null;
        
        this.hideWingBtn = null;
        this.hideWingSprite = null;
        this.closeBtn = null;
        this.activateBtn = null;
        this.strengthenBtn = null;
        this.helpBtn = null;
        
        this.activeItem1Name = null;
        this.activeItem1Icon = null;
        this.activeItem1Quality = null;
        this.activeItem1Count = null;
        for (int i = 0; i < this.tabBtnList.Count; i++)
        {
            this.tabBtnList[i] = null;
        }
        this.tabParent = null;
        this.propObj = null;
        // Each executor is disposed before the dictionary is cleared, because OnClickTab and
        // OnClickSubTab recreate missing entries on demand.
        foreach (KeyValuePair<int, IWingPanelTab> i in tabExecutors)
        {
            i.Value.Dispose();
        }
        this.tabExecutors.Clear();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion

   /// <summary>
   /// Exposes the container that the assembled role model is parented under.
   /// </summary>
   public GameObject GetModelParentObj() {
       return mModelParent;
   }

    /// <summary>
    /// 打开升级面板
    /// </summary>
    private void OpenStrengthPanel()
    {
        if (!GUIManager.HasView<WingStrengthenPanel>())
        {
            GUIManager.ShowView<WingStrengthenPanel>(curWing);
        }

        if (moFBX != null)
        {
            GameObjectUtils.SetActive(moFBX, false);
        }
    }

    /// <summary>
    /// 显示3D模型
    /// </summary>
    public void ShowModel()
    {
        if (moFBX != null)
        {
            GameObjectUtils.SetActive(moFBX, true);
        }
    }

    #region 重新组装角色外观
    /// <summary>
    /// 重新组装角色外观
    /// </summary>
    private void AssembleModel()
    {

        // Only one assembly can be pending. A request made during loading is dropped, and
        // OnAssemblerComplete reassembles if the weapon or cloth changed meanwhile.
        if (mbAssembleIng) return;

        //及时释放上一个组装的模型
        if (moFBX != null)
        {
            // The previous model is released before a new one is requested, so only one role model
            // exists under the container.
            AssemblerControl.DestoryAssembleModel(moFBX);
            moFBX = null;
        }

        mbAssembleIng = true;
        // The role's base model, weapon, cloth and wing model property are read from the role data
        // object. Through GetModelRes the wing property also overwrites wingModelName.
        IGameSceneObj dataObj = ObjectManager.mRole.mDataObject;
        string strMesRes = ObjectManager.mRole.mstrModel;
        string strWeapon = string.Empty;
        string strWing = string.Empty;
        string strCloth = string.Empty;
        GetModelRes(dataObj, strMesRes,ref strWeapon, ref strWing, ref strCloth,ref wingModelName);

        AssemblerControl.AssembleRole arole = new AssemblerControl.AssembleRole();
        arole.strModel = strMesRes;
        arole.weaponId = strWeapon;
        arole.clothId = strCloth;
        arole.wingModel = wingModelName;
        arole.callFunc = new System.Action<AssemblerControl.AssembleRole>(OnAssemblerComplete);
        arole.parent = mModelParent.transform;
        AssemblerControl.AssembleRoleModel(arole);
    }

    /// <summary>
    /// Copies the Weapon, Cloth and wing model properties into the ref arguments. It returns false
    /// and leaves them unchanged when the data object is null or the model resource is empty. The
    /// strEquiptWing argument is not written.
    /// </summary>
    private bool GetModelRes(IGameSceneObj dataObj, string strRes, ref string strWeaponModel, ref string strEquiptWing, ref string strEquimtCloth,ref string wingModelStr)
    {
        if (dataObj == null || string.IsNullOrEmpty(strRes))
        {
            return false;
        }

        dataObj.QueryPropString("Weapon", ref strWeaponModel);

        dataObj.QueryPropString("Cloth", ref strEquimtCloth);

        string modelStr = string.Empty;
        dataObj.QueryPropString(WingTool.WING_MODEL_PROP, ref modelStr);
        wingModelStr = modelStr;

        return true;
    }

    /// <summary>
    /// Stores the assembled model, then checks that the weapon and cloth still match the request.
    /// If either changed, it starts a new assembly, and because moFBX was just set that assembly
    /// destroys this result first. Otherwise the model is parented, scaled, posed, lit and layered
    /// for UI display.
    /// </summary>
    private void OnAssemblerComplete(AssemblerControl.AssembleRole assemb)
    {
        if (!assemb.isFinished)
        {
            return;
        }

        moFBX = assemb.fbxObj;
        mbAssembleIng = false;
        string weaponId = string.Empty;
        string wing = string.Empty;
        string cloth = string.Empty;
        string wingModel = string.Empty;
        IGameSceneObj dataObj = ObjectManager.mRole.mDataObject;
        string strMesRes = ObjectManager.mRole.mstrModel;
        GetModelRes(dataObj, strMesRes, ref weaponId, ref wing, ref cloth,ref wingModel);

        if (weaponId != assemb.weaponId || cloth != assemb.clothId)
        {
            AssembleModel();
            return;
        }
        
        
        Transform parent = assemb.parent;
        Vector3 modelScale = assemb.fbxObj.transform.localScale;
        float scaleX = modelScale.x;
        // A near-zero x scale is treated as 1 so that the particle scale factor below does not
        // divide by almost nothing.
        if (scaleX < 0.01f)
        {
            scaleX = 1f;
        }

        assemb.fbxObj.transform.parent = parent;
        assemb.fbxObj.name = "Role";
        ModelInfo modelInfo = RoleConfigManager.GetModelInfo(assemb.strModel);
        // The base multiplier is 120. When model info exists it becomes 115 for iSex 1 and 121
        // otherwise. For example, a loaded localScale of 1 becomes 115.
        int modelScaleByJson = 120; //设置装备缩放
        if (modelInfo != null)
        {
            if (modelInfo.iSex == 1)
            {
                modelScaleByJson = 115;
            }
            else
            {
                modelScaleByJson = 121;
            }
        } 

        assemb.fbxObj.transform.localScale = modelScale * modelScaleByJson;
        // The model sits 15 units up and is turned 180 degrees around y.
        UnityEngine.Vector3 vecModelPos = Vector3.zero;
        vecModelPos.y = 15;
        UnityEngine.Vector3 vecModelRot = Vector3.zero;
        vecModelRot.y = 180;
        if (null != mSpinWithMouse)
        {
            mSpinWithMouse.target = moFBX.transform;
            mSpinWithMouse.speed = 1;
        }
        UtilTools.ChangeShader(assemb.fbxObj);
        // The GUI light constant set here stays until OnHide resets it.
        Instance.Get<LightShaderConst>().SetLightConst((int)ELightShaderConst.GUI_1);

        //角度信息可以通过配置数据传入
        assemb.fbxObj.transform.localRotation = Quaternion.Euler(vecModelRot);
        assemb.fbxObj.transform.localPosition = vecModelPos;
        AnimationProxy com = assemb.fbxObj.gameObject.GetComponent<AnimationProxy>();
        assemb.fbxObj.AddComponent<ModelIdleLoop>();
        Instance.Get<ActionControl>().DoAction(com, ActionName.AC_STAND3);
        UtilTools.SetLayer(assemb.fbxObj, LayerMask.NameToLayer("UIEffect"));
        UtilTools.SetModelEffectRenderQueneByUI(assemb.fbxObj, 1);
        // Ratio of the model's final world x scale to its loaded local x scale. For example, a
        // world m00 of 1.15 with a loaded scale of 1 gives 1.15, which is then applied to its
        // particles.
        float scaleFactor = Mathf.Abs(assemb.fbxObj.transform.localToWorldMatrix.m00) / scaleX;
        NGUITools.AdjustParticlesToUI(assemb.fbxObj, scaleFactor);
        // Effects that finish loading after assembly get the same particle scaling and render
        // queue through their LoadModelComplete hooks.
        ModelLoadEffect[] loadEffects = assemb.fbxObj.GetComponentsInChildren<ModelLoadEffect>(true);
        if (loadEffects != null && loadEffects.Length != 0)
        {
            for (int l = 0; l < loadEffects.Length;++l)
            {
                loadEffects[l].LoadModelComplete =
                    (GameObject effect) =>
                    {
                        if (effect)
                        {
                            NGUITools.AdjustParticlesToUI(effect, scaleFactor);
                            UtilTools.SetModelEffectRenderQueneByUI(effect, 1);
                        }
                    };
            }
        }
        assemb.fbxObj.SetActive(true);
    }

    #endregion

    /// <summary>
    /// Reassembles only when the configured model for curWing is non-empty and differs from
    /// wingModelName.
    /// </summary>
    private void OnWingModelChanged()
    {
        if (curWing == null)
        {
            return;
        }

        string model = WingConfigManager.GetWingModel(curWing);
        if (!string.IsNullOrEmpty(model) && !model.Equals(wingModelName))
        {
            wingModelName = model;
            AssembleModel();
        }
    }
    #region 模型拖拽
    /// <summary>
    /// 拖拽事件
    /// </summary>
    /// <param name="delta"></param>
    private void OnModelDrag(Vector2 delta)
    {
        if (delta.x < 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo2";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
        else if (delta.x > 0)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo2";
        }
    }

    /// <summary>
    /// 鼠标松开
    /// </summary>
    /// <param name="isDown"></param>
    private void OnModelPress(bool isDown)
    {
        // On release both arrows go back to the same image.
        if (!isDown)
        {
            sp_LeftArrow.spriteName = "renwuxuanzhuanzuo1";
            sp_RightArrow.spriteName = "renwuxuanzhuanzuo1";
        }
    }
    #endregion
    #region Wing Get Surface Info

    /// <summary>
    /// 显示翅膀面板信息
    /// </summary>
    private void DisPlayWingSurface()
    {
        if (curWing == null)
        {
            return;
        }

        fightValuePart.SetActive(curWing.isActivated);
        WingTool.ShowStars(curWing.starLevel, curWing.maxStarLevel, ref starsList);


        if (curWing.starLevel != this.oldStar)
        {
            ShowShineStarEffect();
        }//end if (curWing.starLevel != this.oldStar)

        this.oldStar = curWing.starLevel;

        strengthenBtn.SetActive(curWing.isActivated);
        activePart.SetActive(!curWing.isActivated);
        activateBtn.SetActive(!curWing.isActivated);
        if (!curWing.isActivated)
        {
            // For an unactivated wing the cost shows as owned/needed, with the owned count in red
            // when short, for example 2/5. The quality sprite is "quality" followed by the item's
            // colour level. The icon is reloaded only when its texture name differs.
            ItemInfo item = ItemManager.GetItemInfo(curWing.patchID);
            
            activeItem1Name.text = LabelTool.Quality(TextManager.GetNameString(curWing.patchID), item.iColorLevel);
            activeItem1Quality.spriteName = UtilTools.StringBuilder("quality", item.iColorLevel);
            string tex = item.strPhoto;
            int myItemCount = PackageDataManager.Instance.GetItemCountByItemId(curWing.patchID);
            int needCount = UtilTools.IntParse(curWing.patckNum);

            if (myItemCount >= needCount)
            {
                activeItem1Count.text = UtilTools.StringBuilder(myItemCount, "/", needCount);
            }
            else
            {
                activeItem1Count.text = UtilTools.StringBuilder(LabelTool.RedString(myItemCount.ToString()), "/", needCount);
            }

            if (activeItem1Icon.mainTexture != null)
            {
                if (activeItem1Icon.mainTexture.name != tex)
                {
                    UtilTools.SetMainTexture(activeItem1Icon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, tex));
                }
            }
            else
            {
                UtilTools.SetMainTexture(activeItem1Icon, UtilTools.StringBuilder(ResourceDefine.IconItemPath, tex));
            }
        }
    }


    /// <summary>
    /// 显示星级增加闪光特效
    /// </summary>
    private void ShowShineStarEffect()
    {
        // Loads the star burst asset and instantiates it. When oldStar is a valid index, it is
        // parented to that star, pushed 100 units toward the camera, and given an
        // AdaptiveRenderQueue component or a refresh of its existing one. The loaded asset is then
        // unloaded.
        ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.UIEffectPath, "chongwu_star_boom_1"), delegate (VarStore args)
        {
            UnityEngine.Object starEffObj = args[0] as UnityEngine.Object;
            GameObject starObj = GameObject.Instantiate(starEffObj) as GameObject;

            if (oldStar < this.starsList.Count)
            {
                starObj.transform.parent = this.starsList[oldStar].transform;
                starObj.transform.localPosition = Vector3.back * 100;
                AdaptiveRenderQueue adapRenderQueue = starObj.GetComponent<AdaptiveRenderQueue>();
                
                if (adapRenderQueue == null)
                {
                    adapRenderQueue = starObj.AddComponent<AdaptiveRenderQueue>();
                }
                else
                {
                    adapRenderQueue.RefreshRenderer();
                }
            }
            ResourceManager.UnloadAsset(args);
            return;

        }, null);

    }

    #endregion
    #region +tab点击事件
    /// <summary>
    /// Maps the top tab to a sub-tab: 0 maps to 0, 1 maps to 2, and 2 maps to 4 with the sub-tab
    /// bar hidden. Any other index keeps the current sub-tab. The executor is created if missing.
    /// If one exists, the left side switches between the wing part, the rune part or neither, and
    /// the tab highlights update. ShowSubTab then picks the visible sub-tab buttons.
    /// </summary>
    public void OnClickTab(int tabIndex)
    {
        subTabParent.SetActive(true);
        if (tabIndex == 0)
        {
            this.curSelectSubTab = 0;
        }
        else if (tabIndex == 1)
        {
            this.curSelectSubTab = 2;
        }
        else if (tabIndex == 2)
        {
            subTabParent.SetActive(false);
            this.curSelectSubTab = 4;
        }

        if (tabIndex == 2)
        {
            m_ObjBack.SetActive(false);
        }
        else
        {
            m_ObjBack.SetActive(true);
        }

        if (!tabExecutors.ContainsKey(curSelectSubTab))
        {
            IWingPanelTab executor = null;
            if (curSelectSubTab == 0)
            {
                executor = new WingPropExecutor(this.propObj, curWing);
            }
            else if (curSelectSubTab == 1)
            {
                executor = new WingBreachExecutor(this.breakObj, curWing);
            }
            else if (curSelectSubTab == 2)
            {
                executor = new RunePropExecutor(this.runeInfoObj);
            }
            else if (curSelectSubTab == 3)
            {
                executor = new RuneBagExecutor(this.bagObj);
            }
            else if(curSelectSubTab == 4)
            {
                executor = new WingFlyUpExecutor(this.m_WingFlyUpExecutor);

            }
            else
            {
                LogSystem.LogWarning("Click Error Tab in WingPanel!");
            }

            if (executor != null)
            {
                tabExecutors.Add(curSelectSubTab, executor);
            }
        }
        if (this.tabExecutors.ContainsKey(curSelectSubTab))
        {
            if (tabIndex == 2)
            {
                wingPart.SetActive(false);
                runePart.SetActive(false);
            }
            else if (tabIndex == 1)
            {
                wingPart.SetActive(false);
                runePart.SetActive(true);
            }
            else
            {
                wingPart.SetActive(true);
                runePart.SetActive(false);
            }
            ShowTabClickEffect(tabIndex);
        }
        curSelectTab = tabIndex;
        ShowSubTab();
    }
    /// <summary>
    /// Resets all top tab sprites, highlights the chosen one, then highlights and refreshes the
    /// current sub-tab through ShowSubTabClickEffect.
    /// </summary>
    private void ShowTabClickEffect(int tabIndex)
    {
        for (int i = 0; i < tabBtnList.Count; i++)
        {
            tabBtnList[i].spriteName = WingTool.TAB_SPRITE_NAME;
        }
        if (tabIndex < tabBtnList.Count)
        {
            tabBtnList[tabIndex].spriteName = WingTool.TAB_SELECT_SPRITE_NAME;
        }
        ShowSubTabClickEffect(curSelectSubTab);
    }
    /// <summary>
    /// 未激活时只显示属性Tab
    /// </summary>
    private void HideOtherTab()
    {
        for (int i = 1; i < tabBtnList.Count; i++)
        {
            tabBtnList[i].gameObject.SetActive(false);
        }
        for (int i = 1; i < subTabBtnList.Count; i++)
        {
            subTabBtnList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 显示其他所有Tab
    /// </summary>
    private void ShowOtherTab()
    {
        // Shows every top tab, then lets ShowSubTab pick the sub-tab buttons for the current top
        // tab.
        for (int i = 1; i < tabBtnList.Count; i++)
        {
            tabBtnList[i].gameObject.SetActive(true);
        }
        ShowSubTab();
    }
    /// <summary>
    /// 根据大类显示二级二级Tab
    /// </summary>
    private void ShowSubTab()
    {
        // Returns early while the wing is unactivated, so the state set by HideOtherTab is kept.
        if (curWing == null)
        {
            return;
        }

        if (!curWing.isActivated)
        {
            return;
        }

        for (int i = 0; i < subTabBtnList.Count; i++)
        {
            subTabBtnList[i].gameObject.SetActive(false);
        }
        // Top tab 0 shows sub-tabs 0 and 1, and any other top tab shows sub-tabs 2 and 3. For tab
        // 2 the whole sub-tab bar is already inactive.
        if (curSelectTab == 0)
        {
            for (int i = 0; i < 2; i++)
            {
                subTabBtnList[i].gameObject.SetActive(true);
            }
        }
        else
        {
            for (int i = 2; i < 4; i++)
            {
                subTabBtnList[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshes only when the given sub-tab is the current one. Other sub-tabs pick up changes
    /// when ShowSubTabClickEffect refreshes them on selection.
    /// </summary>
    private void RefreshCurrentTab(int detailTab)
    {
        if (curSelectSubTab == detailTab && this.tabExecutors[curSelectSubTab] != null)
        {
            this.tabExecutors[curSelectSubTab].Refresh(curWing);
        }
    }

    #endregion

    /// <summary>
    /// 二级Tab点击事件
    /// </summary>
    /// <param name="subTabIndex"></param>
    public void OnClickSubTab(int subTabIndex, int enterBagType = 0, int slotPos = -1)
    {
        if (!this.tabExecutors.ContainsKey(subTabIndex))
        {
            IWingPanelTab executor = null;
            if (subTabIndex == 0)
            {
                executor = new WingPropExecutor(this.propObj, curWing);
            }
            else if (subTabIndex == 1)
            {
                executor = new WingBreachExecutor(this.breakObj, curWing);
            }
            else if (subTabIndex == 2)
            {
                executor = new RunePropExecutor(this.runeInfoObj);
            }
            else if (subTabIndex == 3)
            {
                executor = new RuneBagExecutor(this.bagObj);
            }
            else
            {
                LogSystem.LogWarning("Click Error Tab in WingPanel!");
            }

            if (executor != null)
            {
                this.tabExecutors.Add(subTabIndex, executor);
            }
        }
        if (curSelectSubTab == subTabIndex && enterBagType == 0 && slotPos == -1)
        {
            return;
        }
        curSelectSubTab = subTabIndex;

        if (curSelectSubTab == 3)
        {
            RuneBagExecutor runeBag = this.tabExecutors[subTabIndex] as RuneBagExecutor;
            if (runeBag != null)
            {
                if (runeBag.CurSelectPos == slotPos && slotPos != -1)
                {
                    return;
                }
                runeBag.EnterType = enterBagType;
                runeBag.CurSelectPos = slotPos;
            }
        }
       
        ShowSubTabClickEffect(subTabIndex);
    }

    /// <summary>
    /// Does nothing until the executor exists. Otherwise it resets and highlights the sub-tab
    /// sprites, calls JustHide on every other executor, and refreshes the chosen one with curWing.
    /// </summary>
    private void ShowSubTabClickEffect(int tabIndex)
    {
        if (!this.tabExecutors.ContainsKey(tabIndex))
        {
            return;
        }
        for (int i = 0; i < subTabBtnList.Count; i++)
        {
            subTabBtnList[i].spriteName = WingTool.TAB_SPRITE_NAME;
        }
        if (tabIndex < subTabBtnList.Count)
        {
            subTabBtnList[tabIndex].spriteName = WingTool.TAB_SELECT_SPRITE_NAME;
        }
        foreach (KeyValuePair<int, IWingPanelTab> i in tabExecutors)
        {
            if (i.Key != tabIndex)
            {
                i.Value.JustHide();
            }
        }
        tabExecutors[tabIndex].Refresh(curWing);
    }

    #region 点击槽位事件

    /// <summary>
    /// Expects exactly one argument, the RuneObjInfo passed by OnClickSlot, and initialises the
    /// tips view with it.
    /// </summary>
    private void OnCallRuneTipsPanel(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }

        RuneObjInfo runeInfo = (RuneObjInfo)args[0];

        RuneTipsPanel tipsPanel = view as RuneTipsPanel;
        if (tipsPanel != null)
        {
            tipsPanel.InitTipsPanel(runeInfo, 3);
        }
    }

    /// <summary>
    /// A slot's rune position is runeSlotStartPos plus the slot index. An occupied slot destroys
    /// any open tips view and shows a new one for that rune. An empty slot switches to the bag
    /// sub-tab, preselecting that position.
    /// </summary>
    private void OnClickSlot(int slotIndex)
    {
        int realPos = WingTool.runeSlotStartPos + slotIndex;
        RuneObjInfo runeObj = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(realPos);
        if (runeObj != null)
        {
            if (GUIManager.GetView<RuneTipsPanel>("RuneTipsPanel") != null)
            {
                GUIManager.DestroyView<RuneTipsPanel>();
            }

            GUIManager.ShowView<RuneTipsPanel>();
            GUIManager.CallViewFunc<RuneTipsPanel>(OnCallRuneTipsPanel, runeObj);
        }            
        else
        {
            OnClickSubTab(3, 1, realPos);
        }
    }
    /// <summary>
    /// 刷新阵位内容
    /// </summary>
    private void DisplayRuneSlot()
    {
        // Redraws every slot in slotTrans order.
        for (int i = 0; i < slotTrans.Count; i++)
        {
            DisplayRuneSlot(i);
        }
    }
    private void DisplayRuneSlot(int runeIndex)
    {
        // Shows the icon, level label, item display and slot effect for an occupied position, and
        // hides them for an empty one. View callbacks pass the rune position minus
        // runeSlotStartPos.
        int realPos = WingTool.runeSlotStartPos + runeIndex;
        RuneObjInfo runeObj = Instance.Get<WingDataManager>().GetRuneObjInfoByIndex(realPos);
        UILabel label = IView.GetChild<UILabel>("lvlNode/StrenLevel", slotTrans[runeIndex].gameObject);
        UITexture foreIcon = slotTrans[runeIndex].Find("icon").GetComponent<UITexture>();
        if (runeObj != null)
        {
            label.gameObject.SetActive(true);
            foreIcon.gameObject.SetActive(true);
            
            ItemObjectShow.SingleItemShow(runeObj, slotTrans[runeIndex]);
            label.effectStyle = UILabel.Effect.Outline;
            ShowRuneSlotEffect(realPos);
        }
        else
        {
            HideRuneSlotEffect(realPos);
            foreIcon.gameObject.SetActive(false);
            label.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 装备紫装时的特效显示
    /// </summary>
    /// <param name="runeIndex"></param>
    private void ShowRuneEquipEffect(int runeIndex)
    {
        // Converts the rune position back to a slot index and plays the one-shot equip effect on
        // that slot.
        int targetPos = runeIndex - WingTool.runeSlotStartPos;
        if (targetPos < slotTrans.Count)
        {
            UtilTools.InstantiateUIEffect(slotTrans[targetPos], GetRuneEquipEffectName(runeIndex), Vector3.one * 250, Vector3.zero, 1, null);
        }
    }

    private void LoadSlotEffectFinished(GameObject effect)
    {
        // The effect's parent identifies the slot. Only the first effect stored for a slot is
        // kept.
        Transform trans = effect.transform.parent;

        if (trans != null)
        {
            int index = this.slotTrans.IndexOf(trans);
            if (index  > -1 && !this.runeEffectDic.ContainsKey(index))
            {
                this.runeEffectDic.Add(index, effect);
            }
        }
        
    }




    /// <summary>
    /// 显示槽位特效
    /// </summary>
    /// <param name="runeIndex"></param>
    private void ShowRuneSlotEffect(int runeIndex)
    {
        // The first time a slot is shown its effect is loaded, and LoadSlotEffectFinished stores
        // it. Later calls just reactivate the stored object.
        int pos = runeIndex - WingTool.runeSlotStartPos;
        if (pos < slotTrans.Count)
        {
            if (!runeEffectDic.ContainsKey(pos))
            {
                UtilTools.InstantiateUIEffect(slotTrans[runeIndex - WingTool.runeSlotStartPos], GetRuneSlotEffectName(runeIndex), Vector3.one * 250,Vector3.zero,1,LoadSlotEffectFinished);
            }
            else
            {
                runeEffectDic[pos].SetActive(true);
            }
        }
    }
    /// <summary>
    /// 隐藏槽位特效
    /// </summary>
    /// <param name="runeIndex"></param>
    private void HideRuneSlotEffect(int runeIndex)
    {
        // Only effects already stored are hidden; a slot whose effect is still loading is
        // unaffected.
        int pos = runeIndex - WingTool.runeSlotStartPos;
        if (pos < slotTrans.Count && runeEffectDic.ContainsKey(pos))
        {
             runeEffectDic[pos].SetActive(false);
        }
    }

    #endregion
    /// <summary>
    /// 刷新强化等级
    /// </summary>
    private void DisplayRuneLevel()
    {
        // Redraws the strengthen level for every slot in slotTrans order.
        for (int i = 0; i < slotTrans.Count; i++)
        {
            DisplayRuneLevel(i);
        }
    }

    private void DisplayRuneLevel(int runeIndex)
    {
        // Shows "+level" and picks the quality frame by strengthen level: under 5 gives quality1,
        // 5–9 quality2, 10–14 quality3, 15–19 quality4, and 20 or more quality5. For example,
        // level 12 gives quality3. A position with no record is left as it was.
        int realPos = WingTool.runeSlotStartPos + runeIndex;
        RuneRecordItem runeRecord = Instance.Get<WingDataManager>().GetRuneRecordByIndex(realPos);
        if (runeRecord != null)
        {
            UILabel label = IView.GetChild<UILabel>("lvlNode/StrenLevel", slotTrans[runeIndex].gameObject);
            label.mIntConvert = false;
            label.text = UtilTools.StringBuilder("+", runeRecord.strenLevel);

            // 紫装界面强化等级更新
            UISprite qualitySp = slotTrans[runeIndex].Find("Quality").GetComponent<UISprite>();
            string spriteName = string.Empty;
            if (runeRecord.strenLevel < 5)
            {
                spriteName = "quality1";
            }
            else if (runeRecord.strenLevel < 10)
            {
                spriteName = "quality2";
            }
            else if (runeRecord.strenLevel < 15)
            {
                spriteName = "quality3";
            }
            else if (runeRecord.strenLevel < 20)
            {
                spriteName = "quality4";
            }
            else
            {
                spriteName = "quality5";
            }

            qualitySp.spriteName = spriteName;

 

        }
    }

    /// <summary>
    /// Rune positions 2 to 9 each map to their own looping slot effect name. Any other position
    /// falls back to the name used for position 2.
    /// </summary>
    private string GetRuneSlotEffectName(int pos)
    {
        string strPath = string.Empty;
        switch (pos)
        {
            case 2:
                strPath = "UI_baoshixq_01_1";
                break;
            case 3:
                strPath = "UI_baoshixq_08_1";
                break;
            case 4:
                strPath = "UI_baoshixq_07_1";
                break;
            case 5:
                strPath = "UI_baoshixq_06_1";
                break;
            case 6:
                strPath = "UI_baoshixq_05_1";
                break;
            case 7:
                strPath = "UI_baoshixq_04_1";
                break;
            case 8:
                strPath = "UI_baoshixq_03_1";
                break;
            case 9:
                strPath = "UI_baoshixq_02_1";
                break;
            default:
                strPath = "UI_baoshixq_01_1";
                break;
        }
        return strPath;
    }

    /// <summary>
    /// Uses the same position-to-name mapping as GetRuneSlotEffectName, without the looping suffix;
    /// the two tables need to stay in step.
    /// </summary>
    private string GetRuneEquipEffectName(int pos)
    {
        string strPath = string.Empty;
        switch (pos)
        {
            case 2:
                strPath = "UI_baoshixq_01";
                break;
            case 3:
                strPath = "UI_baoshixq_08";
                break;
            case 4:
                strPath = "UI_baoshixq_07";
                break;
            case 5:
                strPath = "UI_baoshixq_06";
                break;
            case 6:
                strPath = "UI_baoshixq_05";
                break;
            case 7:
                strPath = "UI_baoshixq_04";
                break;
            case 8:
                strPath = "UI_baoshixq_03";
                break;
            case 9:
                strPath = "UI_baoshixq_02";
                break;
            default:
                strPath = "UI_baoshixq_01";
                break;
        }
        return strPath;
    }

    #region 翅膀数据刷新
    /// <summary>
    /// args[1] holds the view position as text. The wing position reloads curWing, redraws the
    /// summary, reveals the tabs and refreshes sub-tabs 0 and 1 if current. Any other position is
    /// treated as a rune slot: it is redrawn and plays the equip effect.
    /// </summary>
    public void on_view_add(params object[] args)
    {
        int viewPos = UtilTools.IntParse(args[1].ToString());
        if (viewPos == WingTool.wingPos)
        {
            curWing = Instance.Get<WingDataManager>().GetCurEquipWing();
            DisPlayWingSurface();
            ShowOtherTab();
            RefreshCurrentTab(0);
            RefreshCurrentTab(1);
        }
        else
        {
            DisplayRuneSlot(viewPos - WingTool.runeSlotStartPos);
            ShowRuneEquipEffect(viewPos);
        }
    }

    public void on_view_remove(params object[] args)
    {
        // Removing the wing only refreshes sub-tabs 0 and 1 if current, while removing a rune
        // redraws that slot.
        int viewPos = UtilTools.IntParse(args[1].ToString());
        if (viewPos == WingTool.wingPos)
        {
            RefreshCurrentTab(0);
            RefreshCurrentTab(1);
        }
        else
        {
            DisplayRuneSlot(viewPos - WingTool.runeSlotStartPos);
        }
    }

    public void on_view_object_property_change(params object[] args)
    {
        // A wing property change also checks whether the wing model must be reassembled, in
        // addition to what on_view_add does for the wing position.
        int viewPos = UtilTools.IntParse(args[1].ToString());
        if (viewPos == WingTool.wingPos)
        {
            curWing = Instance.Get<WingDataManager>().GetCurEquipWing();
            DisPlayWingSurface();
            OnWingModelChanged();
            ShowOtherTab();
            RefreshCurrentTab(0);
            RefreshCurrentTab(1);
        }
        else
        {
            DisplayRuneSlot(viewPos - WingTool.runeSlotStartPos);
        }
    }

    /// <summary>
    /// Only add, remove and change updates are handled, and none are handled while the rune lottery
    /// view is open.
    /// </summary>
    public void OnPackDataUpdataCallBack(int sPackViewID, UpdataType updataType, int obj_index, string name)
    {       
        switch (updataType)
        {
            case UpdataType.ADD:
            case UpdataType.REMOVE:
            case UpdataType.CHANAGE:
                //玩家点完最后一块并更新背包后，关闭游戏界面，
                //打开符文将材料背包界面快速点双倍将，绑定转移
                //双倍将再点材料背包二级界面，届时会报“Clicked item at pos 69, but there is no item”
                if (!GUIManager.HasView<RuneLotteryPanel>())
                {
                    OnPackChange();
                }
                
                break;
        }
    }

    /// <summary>
    /// Package changes affect the break and bag sub-tabs, and each refreshes only if it is the
    /// current one.
    /// </summary>
    public void OnPackChange()
    {
        RefreshCurrentTab(1);
        RefreshCurrentTab(3);
    }

    public void on_record_add(params object[] args)
    {
        // Record position 0 is treated as the wing record and refreshes sub-tabs 0 and 1. Other
        // positions redraw that slot's strengthen level and refresh sub-tab 2.
        int viewPos = UtilTools.IntParse(args[1].ToString());
        if (viewPos == 0)
        {
            RefreshCurrentTab(0);
            RefreshCurrentTab(1);
        }
        else
        {
            DisplayRuneLevel(viewPos - WingTool.runeSlotStartPos);
            RefreshCurrentTab(2);
        }
    }

    public void on_record_remove(params object[] args)
    {
        int viewPos = UtilTools.IntParse(args[1].ToString());
        if (viewPos == 0)
        {
            RefreshCurrentTab(0);
            RefreshCurrentTab(1);
        }
        else
        {
            DisplayRuneLevel(viewPos - WingTool.runeSlotStartPos);
            RefreshCurrentTab(2);
        }
    }

    public void on_record_object_property_change(params object[] args)
    {
        // The position comes from args[2] here, not args[1] as in the add and remove handlers.
        int viewPos = UtilTools.IntParse(args[2].ToString());
        if (viewPos == 0)
        {
            RefreshCurrentTab(0);
            RefreshCurrentTab(1);
        }
        else
        {
            DisplayRuneLevel(viewPos - WingTool.runeSlotStartPos);
            RefreshCurrentTab(2);
        }
    }

    /// <summary>
    /// A strengthen level change refreshes the property sub-tab only if it is current.
    /// </summary>
    public void OnStrengthLevelChanged(params object[] args)
    {
        RefreshCurrentTab(0);
    }

    private void OnWingModelStatusChanged(IGameSceneObj sceneObj)
    {
        int hideWingStatus = 0;
        // The hide icon shows only when the role's hide-wing property equals 1.
        sceneObj.QueryPropInt(WingTool.HIDE_WING_PROP, ref hideWingStatus);
        hideWingSprite.SetActive(hideWingStatus == 1);
    }

    private void OnWingModelPropChanged(IGameSceneObj sceneObj)
    {
        // Any change to the role's WingModel property reassembles the model, subject to the
        // pending-assembly guard.
        AssembleModel();
    }

    private void OnFightValueChanged(IGameSceneObj sceneObj)
    {
        // The label is shifted left by half its width from the original position. For example, a
        // width of 120 moves it 60 units left of oriFightPos.
        sceneObj.QueryPropInt(WingTool.WING_FIGHT_VALUE, ref fightValue);
        fightValueLabel.WriteConstomNumText(fightValue.ToString(), "zdl");

        Vector3 newPos = Vector3.zero;
        newPos.x = fightValueLabel.width / 2;
        fightValueLabel.transform.parent.localPosition = oriFightPos - newPos;
    }

    #endregion

    #region 服务器消息回调处理
    /// <summary>
    /// All wing-system custom messages go to the fly-up executor's ParseArgs, and they are dropped
    /// while that executor has not been created.
    /// </summary>
    private void OnWingMessageCallback(SysUtils.VarList args)
    {
        //WingFlyUp界面刷新
        if (tabExecutors.ContainsKey(4))
        {
            WingFlyUpExecutor wingFlyExe = tabExecutors[4] as WingFlyUpExecutor;
            if(wingFlyExe !=null)
            {
                wingFlyExe.ParseArgs(args);
            }
        }
       
    }
    #endregion


    #region 界面红点
    void InitRedPoint()
    {
        // Copies the static flags of WingPointTipper into the three red points. This happens only
        // when a WingPointTipper instance is in the manager's list, and the loop stops at the
        // first one.
        RedTipManager redTipMgr = Instance.Get<RedTipManager>();

        if (redTipMgr.list_Tippers == null || redTipMgr.list_Tippers.Count == 0)
        {
            return;
        }

        for (int i = 0; i < redTipMgr.list_Tippers.Count; i++)
        {
            RedPointTipper tipper = redTipMgr.list_Tippers[i];
            if (tipper is WingPointTipper)
            {
                SetRedPoint(WingRedEnumType.CanActivate, WingPointTipper.isCanActivate);
                SetRedPoint(WingRedEnumType.CanStrength, WingPointTipper.isCanStrength);
                SetRedPoint(WingRedEnumType.CanBreak, WingPointTipper.isCanCanBreak);
                break;
            }
        }

    }

    /// <summary>
    /// Toggles the red-point sprite for the given type; a null or unmatched sprite is ignored.
    /// </summary>
    public void SetRedPoint(WingRedEnumType type, bool active)
    {
        UISprite theRedSp = null;
        switch (type)
        {
            case WingRedEnumType.CanActivate:
                theRedSp = redPoint_CanActivate;
                break;
            case WingRedEnumType.CanStrength:
                theRedSp = redPoint_CanStrength;
                break;
            case WingRedEnumType.CanBreak:
                theRedSp = redPoint_CanBreak;
                break;
            default:
                break;
        }
        if (theRedSp != null)
        {
            theRedSp.gameObject.SetActive(active);
        }
    }
    #endregion
    /// <summary>
    /// Suit panel, its tweened root, and the toggle button, all assigned in OnStart and used by the
    /// suit toggle in OnClick and DisplayRumingSuit.
    /// </summary>
    GameObject m_objRuMing;
    GameObject m_objTweenPosition;
    GameObject m_btnRuMingSuit;
}
