/*
 * Drives the inscription tab of the strengthen panel. The constructor stores the prefab and runs
 * OnStart, which finds the widgets, wires slot and grid callbacks, and registers money,
 * server-message and container-view listeners before requesting data. It then fills the slots,
 * bag, suit and property views. Server replies arrive in RegistCallBackAndSynData, which reads the
 * message type at argument 2 and hands the following arguments to a handler. Each handler sets
 * curSuitType and curSuitStage, then redraws the suit button and the second slider panel from the
 * shared suitName. The soul crystal and ingot callbacks keep soulCrystalValue and curIngotNum
 * current.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using System.Linq;

public partial class StrengthenPanel : IView
{
    public partial class InscriptionExecutor : IStrengthenPanelTab
    {
        private UnityEngine.GameObject soulCrystalParent;
        private UILabel soulCrystalNum;
        private UIButton decomposeBtn;
        private UISprite sealSoulSuitBtn;
        private UISprite boxcolider2;
        private UISprite boxcolider4;
        private UnityEngine.GameObject firstSuitSliderPanel;
        private UISprite firstSuitSliderPanelPlusSp;
        private UnityEngine.GameObject secondSuitSliderPanel;
        private UnityEngine.GameObject secondSuitSliderPanelNodeOne;
        private UnityEngine.GameObject secondSuitSliderPanelNodeTwo;
        private UISprite secondSuitSliderPanelPlusSp;
        private UISprite secondSuitSliderPanelNodeSpOne;
        private UISprite secondSuitSliderPanelNodeSpTwo;
        /// <summary>
        /// Auto-decompose setting, read from the setup reply in GetSoulCrystalConfigAndSuitStage;
        /// only stored here.
        /// </summary>
        private int autoDecompose;
        /// <summary>
        /// Current sealed-soul suit type, 1 to 3 for the known sprites. It is written by all three
        /// server handlers, and each reads its arguments in its own order.
        /// </summary>
        private int curSuitType;
        /// <summary>
        /// Current suit stage. Only 2 and 3 change the second slider panel; any other value leaves
        /// it as it was.
        /// </summary>
        private int curSuitStage;
        private long curIngotNum;
        private const float btnClickInterval = 0.5f;
        /// <summary>
        /// Above this value the crystal label gets mIntConvert set; 99999 itself does not.
        /// </summary>
        private const int thresholdValue = 99999;
        private const int minLv = 0;
        private const int maxLv = 15;
        /// <summary>
        /// -1 means no crystal value has arrived yet, so ShowSoulCryStalNum does nothing until
        /// OnSoulCryStalDataChanged stores a real value.
        /// </summary>
        private long soulCrystalValue = -1;
        /// <summary>
        /// Sprite name of the current suit. It starts empty, so the Equals checks in the stage
        /// logic match nothing until a suit type has been mapped.
        /// </summary>
        private string suitName = string.Empty;

        /// <summary>
        /// Builds the tab from the given transform. On null it only logs and returns, so m_prefab
        /// stays null and OnStart never runs.
        /// </summary>
        public InscriptionExecutor(UnityEngine.Transform Trans)
        {
            if (Trans == null)
            {
                LogSystem.LogWarning("InscriptionExecutor.cs transform  is null,please check StrengthenPanel prefab!");
                return;
            }

            // m_prefab must be set before OnStart, because every child lookup there is relative to
            // it.
            this.m_prefab = Trans.gameObject;
            this.OnStart();
        }

        #region UI屬性
        private UnityEngine.GameObject m_prefab;

        private UIButton allPropBtn; //一键洗练所有属性按钮
        private UnityEngine.GameObject allPropPanel; //点击展开属性总和面板
        private UISprite allPropBg;
        private UISprite allPropBg1;
        private UISprite line;

        private UILabel allPropDescLbl; //套装属性描述

        private UILabel allPropLblObj;

        private UnityEngine.GameObject allPropLblParent;

        private bool isUp;                  //面板是否显示

        private int yPosPanel;   //位置大小

        private UISprite boxCollider; //防止属性展开面板摩擦多次射线-碰撞盒

        private UISprite boxcolider1;
        #endregion

        private UIGrid suitUIGrid;      //套装Grid
        private UIButton suitBtn;       //套装按钮
        /// <summary>
        /// Parallel to suitIcons: index 0 is a "None" placeholder and 1 to 4 are the four suit
        /// keys.
        /// </summary>
        private string[] suitNames = new string[] { "None", "hundun", "qiongqi", "taotie", "taowu" };
        private string[] suitIcons = new string[] { "None", "hundun_1", "qiongqi_1", "taotie_1", "taowu_1" };
        private List<SuitData> suitIconList = new List<SuitData>();

        private UILabel numLbl;
        private UILabel desc;

        private int hundunNum = 0;  //混沌之印数量
        private int qiongqiNum = 0; //穷奇之印数量
        private int taotieNum = 0;  //饕餮之印数量
        private int taowuNum = 0;   //梼杌之印数量
        private int bagCount = 0;   //背包容量
        private int suitNums = 0;   //套装数量

        /// <summary>
        /// Field initializer, so it runs before the constructor body and before the null check on
        /// Trans.
        /// </summary>
        private string[] _equipNames = InscriptionDataManager.GetEquipNamesByJob();

        /// <summary>
        /// Eleven entries: a "None" placeholder at index 0, then ten UI text keys.
        /// </summary>
        private string[] descNames = new string[] { "None", "ui_Inscription_006", "ui_Inscription_007", "ui_Inscription_008", "ui_Inscription_009",
                                                  "ui_Inscription_010", "ui_Inscription_011", "ui_Inscription_012", "ui_Inscription_013", "ui_Inscription_014",
                                                  "ui_Inscription_015" };

        /// <summary>
        /// Keyed 1 to 10, the same numbers used in the "Slots/itemN" paths in OnStart.
        /// </summary>
        private Dictionary<int, UnityEngine.Transform> itemSlotsDic = new Dictionary<int, UnityEngine.Transform>();              //十个刻印物品栏
        private Dictionary<int, int> suitTypeDic = new Dictionary<int, int>();                    //刻印套装类型
        private Dictionary<int, List<InscriptionBagInfo>> suitDataDic = new Dictionary<int, List<InscriptionBagInfo>>();          //刻印套装属性数据

        private UIGrid bagUIGrid;     //背包Grid
        private UIButton freshBtn;    //一键洗练按钮

        private DictionaryEx<string, float> mAllPropDic = new DictionaryEx<string, float>();   //所有属性相加
        private Dictionary<string, float> tmpAllPropDic = new Dictionary<string, float>();   //主属性相加临时存储
        private Dictionary<string, float> tmpAllAddPropDic = new Dictionary<string, float>();   //附加属性相加临时存储

        private List<UILabel> allPropLbNameList = new List<UILabel>();                //所有属性相加列表
        private List<UILabel> allPropLbValList = new List<UILabel>();                //所有属性相加列表

        private int mSelectSuitType = -1;           //选择套装类型

        private bool isFirstOpen = true;
        private int _curSelectedEquipType = -1;             //当前选择洗练装备类型

        private InscriptionContainerManager inscriptionDataManagerObj;

        private bool isClickRefreshBtn = false;

        private List<string> propStringList = new List<string>();          //洗练中，高于原有属性的列表

        private UnityEngine.GameObject tsRoot;
        private UISprite allBtn;
        private UISprite hundunBtn;
        private UISprite qiongqiBtn;
        private UISprite taotieBtn;
        private UISprite taowuBtn;
        private UILabel hundunLbl;
        private UILabel qiongqiLbl;
        private UILabel taotieLbl;
        private UILabel taowuLbl;
        private bool mIsInitBtnLabel = true;                //是否第一次初始化洗练高亮按钮

        private bool bHasTenSuit = false;           //是否有十件刻印套装

        private InscriptionBagInfo selectedInfo;

        private UnityEngine.Transform m_selectFrame;

        private UILabel mlbFsreshBtn;

        private UnityEngine.GameObject mHelpBtn;

        #region 初始化

        /// <summary>
        /// 初始化界面控件、注册回调并请求数据
        /// </summary>
        private void OnStart()
        {
            // Activates the prefab first. Clearing itemSlotsDic lets a second OnStart refill it,
            // since Dictionary.Add throws on a key that is already present.
            m_prefab.SetActive(true);
            itemSlotsDic.Clear();

            soulCrystalParent = IView.GetChild("SoulCrystalParent", m_prefab);
            soulCrystalNum = IView.GetChild<UILabel>("SoulCrystalParent/SoulCrystal/Num", m_prefab);
            decomposeBtn = IView.GetChild<UIButton>("SoulCrystalParent/OKBtn", m_prefab);
            sealSoulSuitBtn = IView.GetChild<UISprite>("BottomParent/spr", m_prefab);
            firstSuitSliderPanel = IView.GetChild("BottomParent/ClipPanel/SliderPanel1", m_prefab);
            firstSuitSliderPanelPlusSp = IView.GetChild<UISprite>("BottomParent/ClipPanel/SliderPanel1/plus", m_prefab);
            secondSuitSliderPanel = IView.GetChild("BottomParent/ClipPanel/SliderPanel2", m_prefab);
            secondSuitSliderPanelNodeOne = IView.GetChild("BottomParent/ClipPanel/SliderPanel2/suitNode1", m_prefab);
            secondSuitSliderPanelNodeTwo = IView.GetChild("BottomParent/ClipPanel/SliderPanel2/suitNode2", m_prefab);
            secondSuitSliderPanelPlusSp = IView.GetChild<UISprite>("BottomParent/ClipPanel/SliderPanel2/plus", m_prefab);
            secondSuitSliderPanelNodeSpOne = IView.GetChild<UISprite>("BottomParent/ClipPanel/SliderPanel2/suitNode1/spr", m_prefab);
            secondSuitSliderPanelNodeSpTwo = IView.GetChild<UISprite>("BottomParent/ClipPanel/SliderPanel2/suitNode2/spr", m_prefab);
            boxcolider4 = IView.GetChild<UISprite>("BottomParent/ClipPanel/SliderPanel1/boxcolider4", m_prefab);
            boxcolider2 = IView.GetChild<UISprite>("BottomParent/ClipPanel/SliderPanel2/boxcolider2", m_prefab);

            //十个刻印物品栏
            for (int slotIndex = 1; slotIndex <= 10; slotIndex++)
            {
                // Fetches "Slots/item1" through "Slots/item10". The lookup is dereferenced at
                // once, so each of the ten children must exist. Every slot shares OnSlotItemClick
                // as its click handler.
                UnityEngine.Transform slot = IView.GetChild("Slots/item" + slotIndex, m_prefab).transform;
                itemSlotsDic.Add(slotIndex, slot);
                UIEventListener.Get(slot.gameObject).onClick = OnSlotItemClick;
            }

            // m_selectFrame is fetched before SetSelectShow(false) runs on the next line.
            m_selectFrame = IView.GetChild("Slots/SelectFrame", m_prefab).transform;
            SetSelectShow(false);

            boxCollider = IView.GetChild<UISprite>("boxcolider", m_prefab);
            boxcolider1 = IView.GetChild<UISprite>("AllPropDescPanel/parent/boxcolider1", m_prefab);
            allPropBtn = IView.GetChild<UIButton>("AllPropBtn", m_prefab);
            allPropPanel = IView.GetChild("AllPropDescPanel/parent", m_prefab);
            allPropBg = IView.GetChild<UISprite>("AllPropDescPanel/parent/bg", m_prefab);
            allPropBg1 = IView.GetChild<UISprite>("AllPropDescPanel/parent/bg1", m_prefab);
            line = IView.GetChild<UISprite>("AllPropDescPanel/parent/line", m_prefab);
            allPropLblParent = IView.GetChild("AllPropDescPanel/parent/childUIPanel", m_prefab);
            allPropLblObj = IView.GetChild<UILabel>("AllPropDescPanel/parent/childUIPanel/Label", m_prefab);
            allPropDescLbl = IView.GetChild<UILabel>("AllPropDescPanel/parent/Decs", m_prefab);

            suitUIGrid = IView.GetChild<UIGrid>("BottomParent/ScrollViewPanel/Grid", m_prefab);
            if (suitUIGrid != null)
            {
                // The custom item callback is bound before StartCustom, so the grid has it when it
                // first builds its items.
                suitUIGrid.enabled = true;
                suitUIGrid.BindCustomCallBack(OnUpdateUIGridItem);
                suitUIGrid.StartCustom();
            }
            suitBtn = IView.GetChild<UIButton>("BottomParent/Btn", m_prefab);
            numLbl = IView.GetChild<UILabel>("BottomParent/num", m_prefab);
            desc = IView.GetChild<UILabel>("BottomParent/desc", m_prefab);
            if (desc != null)
            {
                desc.text = string.Empty;
            }

            bagUIGrid = IView.GetChild<UIGrid>("ContainerPanel/Grid", m_prefab);
            if (bagUIGrid != null)
            {
                // Both the item callback and the SelectItem handler are assigned before
                // StartCustom starts the bag grid.
                bagUIGrid.enabled = true;
                bagUIGrid.BindCustomCallBack(OnUpdateBagUIGridItem);
                bagUIGrid.SelectItem = OnSelectGridItem;
                bagUIGrid.StartCustom();
            }

            freshBtn = IView.GetChild<UIButton>("Btn", m_prefab);
            mlbFsreshBtn = IView.GetChild<UILabel>("Btn/Label", m_prefab);
            tsRoot = IView.GetChild("Btn/child", m_prefab);
            if (tsRoot != null)
            {
                // The child button group under the refresh button starts hidden.
                tsRoot.SetActive(false);
            }
            allBtn = IView.GetChild<UISprite>("Btn/child/btns/All", m_prefab);
            hundunBtn = IView.GetChild<UISprite>("Btn/child/btns/hundun", m_prefab);
            qiongqiBtn = IView.GetChild<UISprite>("Btn/child/btns/qiongqi", m_prefab);
            taotieBtn = IView.GetChild<UISprite>("Btn/child/btns/taotie", m_prefab);
            taowuBtn = IView.GetChild<UISprite>("Btn/child/btns/taowu", m_prefab);
            hundunLbl = IView.GetChild<UILabel>("Btn/child/btns/hundun/Label1", m_prefab);
            qiongqiLbl = IView.GetChild<UILabel>("Btn/child/btns/qiongqi/Label1", m_prefab);
            taotieLbl = IView.GetChild<UILabel>("Btn/child/btns/taotie/Label1", m_prefab);
            taowuLbl = IView.GetChild<UILabel>("Btn/child/btns/taowu/Label1", m_prefab);
            mHelpBtn = IView.GetChild("help", m_prefab);

            // The crystal panel is shown now. ShowSoulCryStalNum leaves the label untouched until
            // a flag-13 record arrives.
            SetSoulCrystalParentState(true);
            // Both money callbacks are added to the same MoneyData. QueryData sits between the two
            // registrations, and curIngotNum is read directly from MIngot, so it holds a value
            // even before any ingot callback fires.
            Instance.Get<MoneyData>().RegistCallback(new DelegateFunction<MoneyData.MoneyDataUnit>(OnSoulCryStalDataChanged));
            Instance.Get<MoneyData>().QueryData();
            Instance.Get<MoneyData>().RegistCallback(new DelegateFunction<MoneyData.MoneyDataUnit>(OnIngotDataChanged));
            curIngotNum = Instance.Get<MoneyData>().MIngot;

            // The handler for custom message 624 is registered before the request goes out, so it
            // is in place when the reply comes back.
            CustomSystem.RegistCustomCallback(624, new CustomSystem.OnCustom(RegistCallBackAndSynData));
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_INSCRIPTION, 8);

            inscriptionDataManagerObj = Instance.Get<InscriptionContainerManager>();
            if (inscriptionDataManagerObj != null)
            {
                // Each view delegate gets its handler only when that delegate exists; a null one
                // is skipped quietly.
                if (inscriptionDataManagerObj.onViewAddDelegate != null)
                {
                    inscriptionDataManagerObj.onViewAddDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_add));
                }
                if (inscriptionDataManagerObj.onViewRemoveDelegate != null)
                {
                    inscriptionDataManagerObj.onViewRemoveDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_remove));
                }
                if (inscriptionDataManagerObj.onViewChangeDelegate != null)
                {
                    inscriptionDataManagerObj.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(on_view_object_property_change));
                }
                if (inscriptionDataManagerObj.onViewContainerNum != null)
                {
                    inscriptionDataManagerObj.onViewContainerNum.AppendCalls(new UserDelegate.OnCallBack(GetViewContainerNum));
                }
                // The container size is requested after GetViewContainerNum has been attached, so
                // the answer reaches bagCount.
                inscriptionDataManagerObj.QueryViewContainerNum();
            }

            // The views are filled once here, in this order, from whatever data is already local.
            // Later server replies redraw the box items again through HandleChangeSuitSuccess.
            ShowBoxItems();
            ShowBagItems();
            GetSuitData();
            GetAllMainPropData();
            GetAllAddPropData();
            GetAllPropData();
            ResetSelectInfo();
        }

        /// <summary>
        /// 刻印服务器消息回调
        /// </summary>
        /// <param name="args"></param>
        private void RegistCallBackAndSynData(SysUtils.VarList args)
        {
            // Argument 2 holds the message type, and the payload starts at 3. index is incremented
            // past the type before it is passed on, so each handler starts at the first payload
            // value.
            int index = 2;
            InscriptionMsgDefine.InscriptionServerMsgToClient msgType = (InscriptionMsgDefine.InscriptionServerMsgToClient)args.GetInt(index++);
            switch (msgType)
            {
                case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_REQUEST_SETUP_INFO:
                    GetSoulCrystalConfigAndSuitStage(args, index);
                    break;
                case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_OPEN_PLAYER_SUIT_SUCCESS:
                    HandleOpenSuitSucceess(args, index);
                    break;
                case InscriptionMsgDefine.InscriptionServerMsgToClient.S2C_INSCRIPTION_MSG_USE_PLAYER_SUIT_SUCCESS:
                    HandleChangeSuitSuccess(args, index);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 切换封印之魂套装成功
        /// </summary>
        /// <param name="args"></param>
        /// <param name="index"></param>
        private void HandleChangeSuitSuccess(SysUtils.VarList args, int index)
        {
            // This reply lists type before stage, the reverse of the open and setup replies.
            curSuitType = args.GetInt(index++);
            curSuitStage = args.GetInt(index++);
            // The box items are redrawn before the suit sprites change.
            ShowBoxItems();

            // Only types 1 to 3 change suitName. Any other value keeps the previous name, unlike
            // SetCurrentSuitIcon, which falls back to "fenghuntaoyi".
            switch (curSuitType)
            {
                case 1:
                    suitName = "fenghuntaoyi";
                    break;
                case 2:
                    suitName = "fenghuntaoer";
                    break;
                case 3:
                    suitName = "fenghuntaosan";
                    break;
                default:
                    break;
            }

            if (sealSoulSuitBtn != null)
            {
                sealSoulSuitBtn.spriteName = suitName;
            }

            // Stage 2 shows one extra suit node and the plus sign. Node one shows the other of the
            // first two suits; when suitName is "fenghuntaosan", node one keeps its old sprite.
            if (curSuitStage == 2)
            {
                secondSuitSliderPanelNodeOne.SetActive(true);
                secondSuitSliderPanelNodeTwo.SetActive(false);
                secondSuitSliderPanelPlusSp.gameObject.SetActive(true);
                if (suitName.Equals("fenghuntaoyi"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoer";
                }
                else if (suitName.Equals("fenghuntaoer"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoyi";
                }
            }
            else if (curSuitStage == 3)
            {
                secondSuitSliderPanelNodeOne.SetActive(true);
                secondSuitSliderPanelNodeTwo.SetActive(true);
                secondSuitSliderPanelPlusSp.gameObject.SetActive(false);
                if (suitName.Equals("fenghuntaoyi"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoer";
                    secondSuitSliderPanelNodeSpTwo.spriteName = "fenghuntaosan";
                }
                else if (suitName.Equals("fenghuntaoer"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoyi";
                    secondSuitSliderPanelNodeSpTwo.spriteName = "fenghuntaosan";
                }
                else if (suitName.Equals("fenghuntaosan"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoyi";
                    secondSuitSliderPanelNodeSpTwo.spriteName = "fenghuntaoer";
                }
            }
        }

        /// <summary>
        /// 开启封印之魂套装成功
        /// </summary>
        /// <param name="args"></param>
        /// <param name="index"></param>
        private void HandleOpenSuitSucceess(SysUtils.VarList args, int index)
        {
            // Reads stage first, then type. The success tip is shown before the panel is redrawn.
            curSuitStage = args.GetInt(index++);
            curSuitType = args.GetInt(index++);
            SystemText.ShowMsgTips(TextManager.GetUIString("ui_Inscription_057"), PromptType.Style.OK);
            HandleAndPrepareCurSuitStage();
        }

        /// <summary>
        /// 获取铸魂水晶自动分解配置及当前套装阶段
        /// </summary>
        /// <param name="args"></param>
        /// <param name="index"></param>
        private void GetSoulCrystalConfigAndSuitStage(SysUtils.VarList args, int index)
        {
            // Three values in order: auto-decompose flag, suit stage, suit type.
            autoDecompose = args.GetInt(index++);
            curSuitStage = args.GetInt(index++);
            curSuitType = args.GetInt(index++);
            HandleAndPrepareCurSuitStage();
        }

        /// <summary>
        /// 根据当前套装阶段刷新第二层封印之魂套装面板
        /// </summary>
        private void HandleAndPrepareCurSuitStage()
        {
            // If any of the five second-panel widgets is missing, the method leaves before
            // SetCurrentSuitIcon. Then neither suitName nor the suit button sprite changes.
            if (secondSuitSliderPanelNodeOne == null || secondSuitSliderPanelNodeTwo == null || secondSuitSliderPanelPlusSp == null)
            {
                return;
            }
            if (secondSuitSliderPanelNodeSpOne == null || secondSuitSliderPanelNodeSpTwo == null)
            {
                return;
            }

            // suitName must be set from curSuitType first, because the stage branches below
            // compare against it.
            SetCurrentSuitIcon();

            // The same stage layout as in HandleChangeSuitSuccess. Stage 2 shows node one, which
            // shows the other of suits one and two, plus the plus sign.
            if (curSuitStage == 2)
            {
                secondSuitSliderPanelNodeOne.SetActive(true);
                secondSuitSliderPanelNodeTwo.SetActive(false);
                secondSuitSliderPanelPlusSp.gameObject.SetActive(true);
                if (suitName.Equals("fenghuntaoyi"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoer";
                }
                else if (suitName.Equals("fenghuntaoer"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoyi";
                }
            }
            else if (curSuitStage == 3)
            {
                secondSuitSliderPanelNodeOne.SetActive(true);
                secondSuitSliderPanelNodeTwo.SetActive(true);
                secondSuitSliderPanelPlusSp.gameObject.SetActive(false);
                if (suitName.Equals("fenghuntaoyi"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoer";
                    secondSuitSliderPanelNodeSpTwo.spriteName = "fenghuntaosan";
                }
                else if (suitName.Equals("fenghuntaoer"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoyi";
                    secondSuitSliderPanelNodeSpTwo.spriteName = "fenghuntaosan";
                }
                else if (suitName.Equals("fenghuntaosan"))
                {
                    secondSuitSliderPanelNodeSpOne.spriteName = "fenghuntaoyi";
                    secondSuitSliderPanelNodeSpTwo.spriteName = "fenghuntaoer";
                }
            }
        }

        /// <summary>
        /// 设置当前封印之魂套装图标
        /// </summary>
        private void SetCurrentSuitIcon()
        {
            // Maps types 1, 2 and 3 to their sprites. Any other type, including 0 before the
            // server has replied, falls back to "fenghuntaoyi".
            if (curSuitType == 1)
            {
                suitName = "fenghuntaoyi";
            }
            else if (curSuitType == 2)
            {
                suitName = "fenghuntaoer";
            }
            else if (curSuitType == 3)
            {
                suitName = "fenghuntaosan";
            }
            else
            {
                suitName = "fenghuntaoyi";
            }

            if (sealSoulSuitBtn != null)
            {
                sealSoulSuitBtn.spriteName = suitName;
            }
        }

        #endregion

        #region UI事件处理

        /// <summary>
        /// 设置铸魂水晶状态
        /// </summary>
        private void SetSoulCrystalParentState(bool isShow)
        {
            // Skips silently when the crystal panel was not found in the prefab.
            if (soulCrystalParent != null)
            {
                soulCrystalParent.SetActive(isShow);
            }
        }

        /// <summary>
        /// 铸魂水晶回调函数
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="moneyData"></param>
        /// <param name="unit"></param>
        /// <param name="row"></param>
        private void OnSoulCryStalDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            // CLEAR events and null units are ignored, so the last crystal value stays on screen
            // after a clear.
            if (mode == RecordMode.CLEAR || unit == null)
            {
                return;
            }

            // Only records with flag 13 update the crystal value; every other money record is
            // ignored here.
            if (unit.m_flag == 13)  //铸魂水晶
            {
                soulCrystalValue = unit.DataValue;
                ShowSoulCryStalNum();
            }
        }

        /// <summary>
        /// 元宝变化回调函数
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="moneyData"></param>
        /// <param name="unit"></param>
        /// <param name="row"></param>
        private void OnIngotDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
        {
            // Same guard as the crystal callback. A clear leaves curIngotNum at its last value.
            if (mode == RecordMode.CLEAR || unit == null)
            {
                return;
            }

            // On a flag-1 record the total is re-read from MoneyData.MIngot rather than taken from
            // the unit.
            if (unit.m_flag == 1) //元宝
            {
                curIngotNum = Instance.Get<MoneyData>().MIngot;
            }
        }

        /// <summary>
        /// 设置显示铸魂水晶值
        /// </summary>
        private void ShowSoulCryStalNum()
        {
            // Stays silent until a real value has arrived; -1 is the "not yet received" marker.
            if (soulCrystalValue == -1)
            {
                return;
            }
            if (soulCrystalNum != null)
            {
                // Example: 100000 turns mIntConvert on and 99999 leaves it off. The text is set to
                // the plain decimal value either way.
                if (soulCrystalValue > thresholdValue)
                {
                    soulCrystalNum.mIntConvert = true;
                }
                else
                {
                    soulCrystalNum.mIntConvert = false;
                }
                soulCrystalNum.text = soulCrystalValue.ToString();
            }
        }

        /// <summary>
        /// 显示or不显示第一层封印之魂套装滑键面板
        /// </summary>
        /// <param name="isShow"></param>
        private void IsShowFirstSuitSliderPanel(bool isShow)
        {
            // Each call hides the selection frame first, whether the panel is opening or closing.
            if (firstSuitSliderPanel != null)
            {
                SetSelectShow(false);
                if (isShow)
                {
                    // Opening activates the panel, then tweens it to y = -584 over 0.25 seconds.
                    UnityEngine.Vector3 beginPos = UnityEngine.Vector3.zero;
                    beginPos.y = -584;
                    firstSuitSliderPanel.SetActive(true);
                    TweenerManager.Instance.BeginPosition(firstSuitSliderPanel, 0.25f, beginPos, string.Empty, 0);
                }
                else
                {
                    // Closing tweens from y = -584 down to y = -685 over 0.2 seconds. The panel is
                    // only deactivated by the tween callback, so if no tween comes back it stays
                    // active.
                    UnityEngine.Vector3 fromPos = UnityEngine.Vector3.zero;
                    fromPos.y = -584;
                    UnityEngine.Vector3 toPos = UnityEngine.Vector3.zero;
                    toPos.y = -685;
					CTweenPosition tw = TweenerManager.Instance.BeginPosition(firstSuitSliderPanel, 0.2f, toPos, string.Empty, 0);
                    if (tw != null)
                    {
                        tw.from = fromPos;
                        tw.to = toPos;
                        tw.PlayForward();
                        tw.callback = HideFirstSuitSliderPanel;
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏第一层封印之魂套装滑键面板
        /// </summary>
        private void HideFirstSuitSliderPanel()
        {
            // Called at the end of the closing tween, so the panel disappears only after sliding
            // out.
            if (firstSuitSliderPanel != null)
            {
                firstSuitSliderPanel.SetActive(false);
            }
        }

        /// <summary>
        /// 显示or不显示第二层封印之魂套装滑键面板
        /// </summary>
        /// <param name="isShow"></param>
        private void IsShowSecondSuitSliderPanel(bool isShow)
        {
            if (secondSuitSliderPanel != null)
            {
                // The selection frame is hidden on every open or close.
                SetSelectShow(false);
                if (isShow)
                {
                    // Opening slides the second panel to y = -544 over 0.25 seconds. It rests 40
                    // units higher than the first panel's -584.
                    UnityEngine.Vector3 beginPos = UnityEngine.Vector3.zero;
                    beginPos.y = -544;
                    secondSuitSliderPanel.SetActive(true);
                    TweenerManager.Instance.BeginPosition(secondSuitSliderPanel, 0.25f, beginPos, string.Empty, 0);
                }
                else
                {
                    // Closing goes from -544 to -720 over 0.2 seconds. HideSecondSuitSliderPanel
                    // deactivates the panel when the tween ends.
                    UnityEngine.Vector3 fromPos = UnityEngine.Vector3.zero;
                    fromPos.y = -544;
                    UnityEngine.Vector3 toPos = UnityEngine.Vector3.zero;
                    toPos.y = -720;
					CTweenPosition tw = TweenerManager.Instance.BeginPosition(secondSuitSliderPanel, 0.2f, toPos, string.Empty, 0);
                    if (tw != null)
                    {
                        tw.from = fromPos;
                        tw.to = toPos;
                        tw.PlayForward();
                        tw.callback = HideSecondSuitSliderPanel;
			    }
                }

            }
        }

        /// <summary>
        /// 隐藏第二层封印之魂套装滑键面板
        /// </summary>
        private void HideSecondSuitSliderPanel()
        {
            // Tween callback for the second panel; it only deactivates the panel after the
            // slide-out.
            if (secondSuitSliderPanel != null)
            {
                secondSuitSliderPanel.SetActive(false);
            }
        }

        #endregion

        #region 背包操作相关
        /// <summary>
        /// 获取背包可操作界面容量数量
        /// </summary>
        /// <param name="args"></param>
        private void GetViewContainerNum(params object[] args)
        {
            // bagCount is reset before the new value is read.
            bagCount = 0;

            // Expects a boxed int in args[0]. An empty array or any other boxed type throws here,
            // and bagCount stays 0.
            int containerNum = (int)args[0];

            bagCount = containerNum;
        }
        #endregion

        #region 物品栏操作相关
        /// <summary>
        /// 初始化物品栏
        /// </summary>
        private void InitSlots()
        {
            // Resets every one of the ten slots by hiding each child. The slot entries stay in
            // itemSlotsDic.
            foreach (KeyValuePair<int, UnityEngine.Transform> item in itemSlotsDic)
            {
                // Each child is looked up by name and used at once, so a missing "icon", "lv",
                // "Quality" or similar child throws.
                UISprite icon = item.Value.FindChild("icon").GetComponent<UISprite>();     //图标
                icon.gameObject.SetActive(false);
                UILabel lv = item.Value.FindChild("lv").GetComponent<UILabel>(); //等级
                lv.gameObject.SetActive(false);
                UISprite quality = item.Value.FindChild("Quality").GetComponent<UISprite>(); //品质
                quality.gameObject.SetActive(false);
                // "Effect" (the quality base effect) and "effect" (the node effect) are looked up
                // as two separate children.
                UnityEngine.Transform slots_effect = item.Value.FindChild("Effect");    //品质底板特效
                slots_effect.gameObject.SetActive(false);

                UnityEngine.Transform effect = item.Value.FindChild("effect");
                effect.gameObject.SetActive(false);
                // The node effect is hidden, then passed to DestroyNodeEffect so that no effect
                // carries over into the next slot fill.
                DestroyNodeEffect(effect);

                // The empty-slot frame, the suit ring and the main-property icon are hidden too.
                // All three start hidden until the slot is filled again.
                UISprite script = item.Value.FindChild("script").GetComponent<UISprite>();     //未镶嵌，底框
                script.gameObject.SetActive(false);
                UISprite quan = item.Value.FindChild("quan").GetComponent<UISprite>();     //套装，底框
                quan.gameObject.SetActive(false);
                UISprite prop = item.Value.FindChild("prop").GetComponent<UISprite>();     //主属性滚动图标
                prop.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
