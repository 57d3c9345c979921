/*
 * Drives one sub-panel of a legend god screen: extracting six random properties, feeding
 * (levelling) those properties, and picking target properties for customized or automatic
 * extraction. OnStart caches child widgets and registers money, bag and server-message callbacks,
 * and OnShow runs it lazily, then gates the panel on the god's level and asks the server for the
 * current property state. Every action sends a custom message, locks buttons through
 * UpdateBtnsStatus and plays a looping animation, and the reply is handled in
 * OnLegendGodExtractMsgCallback, which switches on the message type. Delay timers show each result
 * and either unlock the buttons or chain the next automatic round. Star sprites come from a queue
 * pool, and the chosen target properties live in two static comma-separated strings, one for
 * customized mode and one for auto-extract mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class LegendGodFirstExtractPanel : SubUIObject
{
    /// <summary>
    /// Used two ways: GetStarObjectByLevel splits a level into bands of ten (quality band =
    /// (level-1)/10), and SetLockerPropInfo unlocks locker row i once every property reaches
    /// (i+1)*10.
    /// </summary>
    const int PROP_QUALITY_UP_LEVEL = 10;       //每提升10级就会提升一个属性品质
    const int QUALITY_LEVEL = 10;               //属性品质级别数
    /// <summary>
    /// Sizes every six-slot array below (locker labels, auto-extract labels, checkboxes, selected
    /// props) and bounds the loop in Clear that nulls those arrays.
    /// </summary>
    const int LOCKER_PROP_COUNT = 6;
    /// <summary>
    /// A property at or above this level counts as maxed in the LOOK reply, and OnGridChange
    /// multiplies the per-level max value by it to show the cap.
    /// </summary>
    const int PROP_MAX_LEVEL = 60;              //属性最高等级
    /// <summary>
    /// Number of (property index, level) pairs the server sends per list and number of icon slots
    /// in m_ArrySprite; the LOOK and QUENCHING parsers read exactly this many entries.
    /// </summary>
    const int PROP_EXTRACT_COUNT = 6;

    /// <summary>
    /// Timer names are the keys TimerManager uses, so adding a timer under a name and destroying it
    /// by that name in Clear or elsewhere must use the same constant.
    /// </summary>
    const string TIMER_RANDOM_SELECT = "TimerLegendFeed";
    const string TIMER_RANDOM_EXTRACT = "TimerLegendExtract";
	const string TIMER_DELAY_RANDOM_EXTRACT = "TimerDelayRandomExtract";
    const string TIMER_DELAY_DESTROY_RANDOM_EXTRACT = "TimerDelayDestroyLegendExtract";
    const string TIMER_DELAY_DESTROY_AUTO_RANDOM_EXTRACT = "TimerDelayDestroyAutoLegendExtract";
    const string TIMER_DELAY_DESTROY_RANDOM_FEED = "TimerDelayDestroyLegendFeed";

    //背景
    LegendGodPanel m_panelParent = null;
    GameObject m_ObjNotOpenTipWnd = null;
    GameObject m_ObjFeedInfoWnd = null;
    GameObject m_ObjExtractInfoWnd = null;      //抽取上下层布局容器
    GameObject m_ObjAutoExtractWnd = null;      //自动抽取布局容器
    GameObject m_ObjCustomizedWnd = null;       //定制化属性布局容器
    GameObject m_ObjCustomizedSelectWnd = null; //定制化属性选择布局容器
    UIGrid m_GridCustomizedSelect = null;

    //上层View
    GameObject m_ObjLockerInfo = null;          //属性解锁信息
    GameObject m_ObjFreeStar = null;            //未激活的星星
    GameObject m_ObjSolidStar = null;           //已激活的星星
    UIGrid m_GridExtractPropInfo = null;        //上层，武神经脉列表
    GameObject m_BtnRandFeed = null;            //上层，按钮：随机培养
    GameObject m_BtnAutoFeed = null;            //上层，按钮：自动培养
    GameObject m_BtnCancelAutoFeed = null;      //取消自动培养
    UISprite m_SprtSelect = null;               //上层，选中框高亮
    UISprite m_SprtResult = null;               //上层，培养结果
    GameObject m_BtnSave = null;                //上层，按钮：保存

    //底层View
    GameObject m_BtnExtract = null;             //底层。按钮：单次抽取
    GameObject m_BtnAutoExtract = null;         //底层。按钮：自动抽取
    GameObject m_BtnCancelAutoExtract = null;   //底层。按钮：取消自动抽取
    GameObject m_BtnConfirmAutoExtract = null;  //底层。按钮：确认自动抽取
    GameObject m_BtnCustomized = null;          //底层。按钮：定制化
    GameObject m_BtnConfirmCustomized = null;   //底层。按钮：确认定制
    GameObject m_BtnCloseCustomizedWnd = null;  //底层。按钮：定制化界面关闭
    GameObject m_BtnCloseAutoExtractWnd = null; //底层。按钮：自动抽取界面关闭
    GameObject m_BtnCloseCustomizedSelectedWnd = null; //底层。按钮：定制化内部的属性选择界面关闭
    /// <summary>
    /// Auto-extract slot buttons named btn1..btn6; OnClickAutoExtractCustomizedBtn turns that
    /// numeric suffix into the slot index.
    /// </summary>
    GameObject[] m_ArryLabel = new GameObject[LOCKER_PROP_COUNT]; //底层。自动抽取的Label
    /// <summary>
    /// Chooses which window the selection belongs to: true means the four-slot customized window
    /// and s_strCustomizedProps, false means the six-slot auto-extract window and
    /// s_strAutoExtractCustomizedProps.
    /// </summary>
    bool m_IsCustomized = false;                //是否定制化。
    /// <summary>
    /// Number of non-empty selected slots, recomputed by UpdatePropSelected; IsMatchCustomzied
    /// treats reaching it as a match.
    /// </summary>
    int m_nSelPropCount = 0;

    /// <summary>
    /// Six icon slots: 0-2 come from group1 and 3-5 from group2, and the slot GameObjects are named
    /// by their index, which the scroll tween callback parses back.
    /// </summary>
    LegendGodFirstExtractPanel.stExtractingImg[] m_ArrySprite = new LegendGodFirstExtractPanel.stExtractingImg[PROP_EXTRACT_COUNT];
    GameObject m_BtnGetExtractValue = null;     //底层。按钮：获取武魂
    GameObject m_SprtExtractConsume = null;     //底层。武魂消耗图标
    GameObject m_SprtExtractConsumItem = null;  //上层。武魂消耗道具图标
    GameObject m_BtnShowLockerProp = null;      //上层。属性解锁
    UIToggle m_TogCheck = null;                 //上层，工具：招魂之神下一次进入保存设置
    UILabel m_LabelExtractValue = null;         //底层，武魂值Text
    UILabel m_LabelCapitalValue = null;         //银两值Text
    UILabel m_LabelItemCount = null;
    UILabel m_LabelQuenchingTime = null;        //定制化次数，第一列。
    UILabel m_LabelQuenchingTimeConsume = null; //定制化次数，第三列。
    UILabel[] m_ArryLockerProp = new UILabel[LOCKER_PROP_COUNT];//解锁属性Label
    GameObject[] m_ArryCustomizedBtn = new GameObject[4]; //定制化按钮
    UIToggle[] m_ArryTogCustomized = new UIToggle[LOCKER_PROP_COUNT];//定制化的勾选
    /// <summary>
    /// Array of structs, so slots are modified in place through the index; a nPropIndex of -1 marks
    /// an empty slot. The customized window reads only slots 0-3, auto extract reads all six.
    /// </summary>
    LegendGodFirstExtractPanel.stSelectedProp[] m_ArrySelectedProp = new LegendGodFirstExtractPanel.stSelectedProp[LOCKER_PROP_COUNT]; //已选择的属性
    /// <summary>
    /// Set from the args of ShowWnd(CUSTOMIZED_SELECT); OnClickSubItem writes the chosen property
    /// into this slot.
    /// </summary>
    int m_CurCustomizedBtnIndex = -1;           //当前定制化属性元素构成的按钮索引
    string m_ConsumeItemId = string.Empty;      //武魂培养消耗的道具ID
    int m_ConsumeExtractValue = 0;              //武魂消耗
    int m_ConsumeCapitalValue = 0;              //银两消耗
    int m_ConsumeItemCount = 0;                 //道具消耗
    /// <summary>
    /// Static, so it is shared by every instance and emptied by Clear; entry n is the quality
    /// keyword for band n, used both as a colour key in GetColorText and inside star sprite names.
    /// </summary>
    static List<string> m_ListQuality = null;   //星级的品质
    /// <summary>
    /// Result of the latest QUENCHING reply; only nPropIndex is filled (nLevel stays 0). Read by
    /// the delayed extract handler and by IsMatchCustomzied.
    /// </summary>
    List<LegendGodFirstExtractPanel.stExtractBasicInfo> m_ListExtractingProp = new List<LegendGodFirstExtractPanel.stExtractBasicInfo>(); //一次抽取属性等级数据
    /// <summary>
    /// OnStart fills it with six blank entries that are later overwritten in place by the data
    /// manager; these same objects are the data bound to the feed grid.
    /// </summary>
    List<stLegendGodExtractProp> m_ListExtractPropInfo = new List<stLegendGodExtractProp>();    //武神精华信息。
    /// <summary>
    /// Rebuilt with fresh objects each time UpdateExtractingPropData runs; drives the six extract
    /// icons and their left and right stars.
    /// </summary>
    List<stLegendGodExtractProp> m_ListLastExtractPropInfo = new List<stLegendGodExtractProp>();//上一次抽取的属性信息。
    /// <summary>
    /// Lazily filled from config on first use; entry n-1 is the customization-count cost of
    /// selecting n properties.
    /// </summary>
    List<int> m_ListCustomizedConsumeCount = new List<int>();   //定制化属性个数对应的消耗列表
    List<string> m_ListExtractImgs = null;      //抽武神精华时的随机图片
    List<LegendGodFirstExtractPanel.stSelectedProp> m_ListPropAll = new List<LegendGodFirstExtractPanel.stSelectedProp>();//武神精华的属性列表
    /// <summary>
    /// Static and lazily loaded by IsPercentProp; Clear empties it so the next call reloads it from
    /// config.
    /// </summary>
    static List<string> m_ListPercentPropName = null;//显示是百分比的属性名列表
    /// <summary>
    /// Enabled during EXTRACTING and AUTO_EXTRACTING so clicks on the extract area are swallowed
    /// while the scroll animation runs; NONE disables it again.
    /// </summary>
    BoxCollider m_ExtractWndBoxCollider = null;     //一次抽取进行中的过场碰撞器，阻止过场中的点击操作，等到操作结束后销毁。
    bool m_IsInit = false;
    LegendGodInfo m_CurLegendGodInfo = null;
    int m_SelectedFeedIndex = 0;                    //上层，选中的武神属性
    int m_CurRotateIndex = 0;                       //当前翻转的武神精华属性
    int m_nSelectIndex = 0;                         //当前选中的下标
    bool m_IsAutoExtract = false;                   //是否自动抽取状态，默认是否
    bool m_IsAutoFeed = false;                      //是否自动培养
    bool m_IsFullLevel = false;                     //是否满级
    /// <summary>
    /// False until the first LOOK reply arrives; CanRandomFeed refuses while false, and
    /// ShowPropInfo resets it so buttons stay disabled until fresh data is received.
    /// </summary>
    bool m_IsRefreshPropInfoOk = false;             //是否刷新属性信息成功过
    //对象池，星星用
    Queue<GameObject> m_QueStarCache = new Queue<GameObject>();
    //属性定制化存储
    static string s_strCustomizedProps = "-1,-1,-1,-1,-1,-1";
    /// <summary>
    /// Each saved string holds six property indices separated by commas, -1 meaning empty; being
    /// static, they keep the last selection across panel instances for the life of the process.
    /// </summary>
    static string s_strAutoExtractCustomizedProps = "-1,-1,-1,-1,-1,-1";
    /// <summary>
    /// Required number of matches for auto extract; OnStart sets it to 1 with the first checkbox
    /// ticked, and OnClickCustomizedCheckbox sets it from the clicked checkbox's name suffix.
    /// </summary>
    int m_CustomizedPropMatchCount = -1;        //定制化匹配个数。

	enum eReqLookType
	{
		/// <summary>
		/// Sent as the last argument of the EXTRACT_INFO request; SAVE_RESULT (1) is used after a
		/// save reply, LOOK (0) on first open.
		/// </summary>
		LOOK = 0,           //查看属性
		SAVE_RESULT,        //保存本次结果
	}

    //一次抽取的属性数据结构
	class stExtractBasicInfo
	{
		/// <summary>
		/// A class, so entries in the lists are references; the QUENCHING parser leaves nLevel at
		/// its default 0.
		/// </summary>
		public int nPropIndex;//属性ID
		public int nLevel;//属性等级
        public stExtractBasicInfo()
        {
        }
	}
    //一次抽取的属性图标类
    class stExtractingImg
    {
        /// <summary>
        /// Holds the widgets of one extract icon slot; vecObjOldPos is captured in OnStart so
        /// StopRandomScroll can undo the tween's vertical offset.
        /// </summary>
        public UISprite sprt;//属性图标
        public UISprite sprt_left;//属性星
        public UISprite sprt_right;//属性星
        public GameObject objItem;//放属性图片的子节点
        public Vector3 vecObjOldPos = Vector3.zero;//放属性图片的子节点的旧坐标值

        public stExtractingImg()
        {
        }
    }

    //运作状态
    enum eExtractStatus 
    {
        /// <summary>
        /// Passed to UpdateBtnsStatus, which sets button enabling, the blocking collider and the
        /// cancel button for each state.
        /// </summary>
        NONE = 0,//备用状态
        EXTRACTING,//抽取中状态
        SAVING,//保存中状态
        RAND_FEEDING,//随机培养中状态
        AUTO_FEEDING,//自动培养中状态
        AUTO_EXTRACTING,//自动抽取中状态
    }
    /// <summary>
    /// Selects the branch of ShowWnd; showing EXTRACT, AUTO_EXTRACT or CUSTOMIZED hides the other
    /// two.
    /// </summary>
    enum eExtractWnd 
    {
        NONE = 0,
        FEED = 1,
        EXTRACT = 2,
        AUTO_EXTRACT = 3,
        CUSTOMIZED = 4,
        CUSTOMIZED_SELECT = 5,
    }

    //培养返回结果
    enum eFeedResult
    {
        /// <summary>
        /// Compared with the result code from the FEED reply; -1 is used locally for an item with
        /// no result, which hides its result node in OnGridChange.
        /// </summary>
        LEGEND_QUENCHING_FEED_SUCCESS = 0,//培养成功
        LEGEND_QUENCHING_FEED_FAILED,//培养失败
        LEGEND_QUENCHING_FEED_FULL,//该属性已经达到最大等级
    }

    //是否保存过
    enum eLegendQuechingSaveStatus
    {
        /// <summary>
        /// Compared with the role property "LegendQuechingSave" in UpdateBtnSaveStatus; HAVE_SAVE
        /// disables the save button.
        /// </summary>
        LEGEND_QUENCHING_NOT_SAVE = 0,//没有保存过
        LEGEND_QUENCHING_HAVE_SAVE = 1,//保存过
    }

    //属性信息点击的属性信息结构
    struct stSelectedProp
    {
        /// <summary>
        /// A struct, so copies taken from the grid data are independent of m_ArrySelectedProp;
        /// isCompared is scratch state used only by IsMatchCustomzied.
        /// </summary>
        public int nPropIndex;
        public string strPropName;
        public bool isCompared;
    }

    public LegendGodFirstExtractPanel(GameObject go)
        : base(go)
    {
        // Marks the panel active from construction; OnHide clears it and every callback checks it
        // before touching widgets.
        Active = true;
    }

    //////////////////////////////////////////////////////////////////////////
    public override void OnStart()
    {
        //1. 获取不可用的遮蔽提示框
        m_ObjNotOpenTipWnd = IView.GetChild("NotOpenTip", root);

        //2. 显示属性相关
        #region 下层类，属性相关
        m_ObjExtractInfoWnd = IView.GetChild("ExtractInfo", root);
        // Everything below assumes these child paths exist in the prefab; a missing child makes
        // the following member access throw.
        m_BtnExtract = IView.GetChild("ExtractInfo/btnExtract", root);
        m_BtnAutoExtract = IView.GetChild("ExtractInfo/btnAutoExtract", root);
        m_BtnCancelAutoExtract = IView.GetChild("ExtractInfo/btnCancelAutoExtract", root);
        // The cancel button stays hidden until UpdateBtnsStatus(AUTO_EXTRACTING) swaps it in for
        // the auto button.
        m_BtnCancelAutoExtract.gameObject.SetActive(false);
        m_BtnCustomized = IView.GetChild("ExtractInfo/btnCustomized", root);
        m_BtnSave = IView.GetChild("ExtractInfo/btnSave", root);
        // Background collider used to block input during extraction; it starts disabled so the
        // panel is clickable.
        m_ExtractWndBoxCollider = IView.GetChild("ExtractInfo/bg/di2", root).GetComponent<BoxCollider>();
        m_ExtractWndBoxCollider.enabled = false;
        m_LabelExtractValue = IView.GetChild<UILabel>("ExtractInfo/extractConsume/Label", root);
        m_SprtExtractConsume = IView.GetChild("ExtractInfo/extractConsume/sp", root);
        m_BtnGetExtractValue = IView.GetChild("ExtractInfo/btnGetExtractValue", root);
        m_LabelQuenchingTime = IView.GetChild<UILabel>("ExtractInfo/quenchingTime/Label", root);

        //一次抽取属性信息初始化
        for (int i = 0; i < 3; i++)
        {
            // Slots 0-2 come from group1 and slots 3-5 from group2; the child names are the slot
            // indices themselves, continuing 3..5 in the second group.
            LegendGodFirstExtractPanel.stExtractingImg stCon = new LegendGodFirstExtractPanel.stExtractingImg();
            stCon.objItem = IView.GetChild("ExtractInfo/Props/group1/" + i, root);
            //保存旧坐标值
            stCon.vecObjOldPos = stCon.objItem.transform.localPosition;
            stCon.sprt = IView.GetChild<UISprite>("ExtractInfo/Props/group1/" + i + "/sp", root);
            stCon.sprt_left = IView.GetChild<UISprite>("ExtractInfo/Props/group1/" + i + "/left", root);
            stCon.sprt_right = IView.GetChild<UISprite>("ExtractInfo/Props/group1/" + i + "/right", root);
            m_ArrySprite[i] = stCon;
        }
        for (int i = 3; i < 6; i++)
        {
            LegendGodFirstExtractPanel.stExtractingImg stCon = new LegendGodFirstExtractPanel.stExtractingImg();
            stCon.objItem = IView.GetChild("ExtractInfo/Props/group2/" + i, root);
            stCon.vecObjOldPos = stCon.objItem.transform.localPosition;
            stCon.sprt = IView.GetChild<UISprite>("ExtractInfo/Props/group2/" + i + "/sp", root);
            stCon.sprt_left = IView.GetChild<UISprite>("ExtractInfo/Props/group2/" + i + "/left", root);
            stCon.sprt_right = IView.GetChild<UISprite>("ExtractInfo/Props/group2/" + i + "/right", root);
            m_ArrySprite[i] = stCon;
        }
        #endregion

        #region 上层类，培养相关
        // Upper half of the panel, holding the feed grid, star templates, feed buttons and the
        // consumption labels.
        m_ObjFeedInfoWnd = IView.GetChild("FeedInfo", root);
        //按钮
        m_ObjFreeStar = IView.GetChild("FeedInfo/freeStar", root);
        m_ObjSolidStar = IView.GetChild("FeedInfo/solidStar", root);
        m_BtnRandFeed = IView.GetChild("FeedInfo/bottom/btnRandChoose", root);
        m_BtnAutoFeed = IView.GetChild("FeedInfo/bottom/btnAutoChoose", root);
        m_BtnCancelAutoFeed = IView.GetChild("FeedInfo/bottom/btnCancelAutoChoose", root);
        m_BtnShowLockerProp = IView.GetChild("FeedInfo/bottom/btnShowLockerProp", root);
        m_LabelCapitalValue = IView.GetChild<UILabel>("FeedInfo/bottom/capitalConsume/Label", root);
        m_LabelItemCount = IView.GetChild<UILabel>("FeedInfo/bottom/itemConsume/Label", root);
        m_SprtExtractConsumItem = IView.GetChild("FeedInfo/bottom/itemConsume/sp", root);
        m_SprtSelect = IView.GetChild<UISprite>("FeedInfo/ScrollView/Select/highlight", root);
        m_SprtSelect.gameObject.SetActive(false);
        m_SprtResult = IView.GetChild<UISprite>("FeedInfo/ScrollView/Select/result", root);
        m_SprtResult.gameObject.SetActive(false);
        //显示信息
        m_GridExtractPropInfo = IView.GetChild<UIGrid>("FeedInfo/ScrollView/basePropNode/Grid", root);
        // OnGridChange renders each row from its stLegendGodExtractProp, and SelectItem moves the
        // single highlight sprite onto the selected row.
        m_GridExtractPropInfo.enabled = true;
        m_GridExtractPropInfo.BindCustomCallBack(OnGridChange);
        m_GridExtractPropInfo.SelectItem = OnSelectGridItem;
        m_GridExtractPropInfo.StartCustom();

        //属性解锁
        m_ObjLockerInfo = IView.GetChild("FeedInfo/LockerProp", root);
        // The locker panel starts hidden; the locker button toggles it with a slide tween.
        if (m_ObjLockerInfo != null)
        {
            m_ObjLockerInfo.SetActive(false);
        }

        // Labels Label1..Label6 become rows 0..5; SetLockerPropInfo colours row i by quality index
        // i.
        for (int i = 0; i < m_ArryLockerProp.Length; i++)
        {
            m_ArryLockerProp[i] = IView.GetChild<UILabel>("FeedInfo/LockerProp/ScrollNode/Label" + (i+1), root);
        }

        // GetQualityCfg returns a list built from config when the static list is empty, so the
        // result is stored back here.
        m_ListQuality = GetQualityCfg();

        //培养消耗初始化
        string tmp = GameConfigManager.GetConfigDataById("LegendGod_Extract_Consume");
        // On a parse failure TryParse leaves m_ConsumeExtractValue at 0 and only a warning is
        // logged.
        if (!int.TryParse(tmp, out m_ConsumeExtractValue))
        {
            LogSystem.LogWarning("LegendGodFirstExtractPanel::OnStart() parse strExtractConsume error!!!");
        }

        // Expected format is two ';' parts of "key:value": the first gives the capital cost after
        // its colon, the second gives the item id and count, e.g. "c:100;i1:2" gives capital 100,
        // item "i1", count 2. int.Parse throws on a non-numeric value.
        string strFeedConsume = GameConfigManager.GetConfigDataById("LegendGod_Feed_Consume");
        string[] arryFeedConsume = strFeedConsume.Split(';');
        if (arryFeedConsume != null && arryFeedConsume.Length == 2)
        {
            string[] arryQiDan = arryFeedConsume[0].Split(':');
            if (arryQiDan != null && arryQiDan.Length == 2)
            {
                m_ConsumeCapitalValue = int.Parse(arryQiDan[1]);
            }
            string[] arryExtractCell = arryFeedConsume[1].Split(':');
            if (arryExtractCell != null && arryExtractCell.Length == 2)
            {
                m_ConsumeItemId = arryExtractCell[0];
                m_ConsumeItemCount = int.Parse(arryExtractCell[1]);
            }
        }

        // All three registrations are undone in Clear; until then they run for every server
        // message, money change and bag change.
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_SHAPE_CHANGE, OnLegendGodExtractMsgCallback);
        Instance.Get<MoneyData>().RegistCallback(OnMoneyChanged);
        PackageDataManager.Instance.AddPackDataUpdataCallBack(OnPackDataUpdataCallBack);
        #endregion

        //3. 初始化每次抽取的属性数据
        m_ListExtractPropInfo.Clear();
        // Six placeholders are needed because UpdateExtractedPropInfo writes into
        // m_ListExtractPropInfo[i] by index and never adds entries.
        for (int i = 0; i < 6; i++)
        {
            m_ListExtractPropInfo.Add(new stLegendGodExtractProp());
        }

        #region 定制化部分
        // Auto-extract window: six slot buttons to pick target properties, six checkboxes choosing
        // how many matches end the loop, and a confirm button.
        m_ObjAutoExtractWnd = IView.GetChild("AutoExtract", root);
        m_BtnConfirmAutoExtract = IView.GetChild("AutoExtract/btnConfirm", root);
        m_BtnCloseAutoExtractWnd = IView.GetChild("AutoExtract/btnClose", root);
        GameObject tmpObj = null;
        for (int i = 0; i < m_ArryLabel.Length; ++i)
        {
            m_ArryLabel[i] = IView.GetChild("AutoExtract/Props/btn" + (i + 1), root);
            UIEventListener.Get(m_ArryLabel[i]).onClick = OnClickAutoExtractCustomizedBtn;

            // Checkboxes are named checkBox1..checkBox6; the clicked one's suffix becomes
            // m_CustomizedPropMatchCount, and its label text comes from the matching UI string.
            tmpObj = IView.GetChild("AutoExtract/Props/checkBox" + (i + 1), root);
            UIEventListener.Get(tmpObj).onClick = OnClickCustomizedCheckbox;
            (tmpObj.transform.FindChild("Label")).GetComponent<UILabel>().text = TextManager.GetUIString("UI_FengShen_Extract_Match_"+(i+1));
            m_ArryTogCustomized[i] = IView.GetChild<UIToggle>("AutoExtract/Props/checkBox" + (i + 1), root);
        }
        // Starts with the first checkbox ticked and the required match count at 1, so the toggle
        // state and the counter agree before any click.
        if (m_ArryTogCustomized.Length > 0)
        {
            m_ArryTogCustomized[0].value = true;
            m_CustomizedPropMatchCount = 1;
        }
        
        // Customized window: four slot buttons, a confirm button and a label showing the
        // customization count cost against what is available.
        m_ObjCustomizedWnd = IView.GetChild("Customized", root);
        m_BtnConfirmCustomized = IView.GetChild("Customized/btnConfirmCustomized", root);
        m_BtnCloseCustomizedWnd = IView.GetChild("Customized/btnClose", root);
        m_LabelQuenchingTimeConsume = IView.GetChild<UILabel>("Customized/consume/Label", root);
        // Buttons btn1..btn4 map to slots 0..3 through the numeric suffix parsed in
        // OnClickCustomizedBtn.
        for (int i = 0; i < 4; i++)
        {
            m_ArryCustomizedBtn[i] = IView.GetChild("Customized/Props/btn" + (i + 1), root);
            UIEventListener.Get(m_ArryCustomizedBtn[i]).onClick = OnClickCustomizedBtn;
        }

        // Selection list opened from either window; clicking the dark background closes it and
        // returns to the window that opened it.
        m_ObjCustomizedSelectWnd = IView.GetChild("CustomizedSelect", root);
        m_BtnCloseCustomizedSelectedWnd = IView.GetChild("CustomizedSelect/di_black", root);
        m_GridCustomizedSelect = IView.GetChild<UIGrid>("CustomizedSelect/ScrollView/Grid", root);
        // OnGridCustomizedChange renders each entry and fnonClickSubItem receives clicks on
        // entries; the list is filled in ShowWnd(CUSTOMIZED_SELECT).
        m_GridCustomizedSelect.BindCustomCallBack(OnGridCustomizedChange);
        m_GridCustomizedSelect.StartCustom();
        m_GridCustomizedSelect.fnonClickSubItem = OnClickSubItem;
        #endregion

        // Set last so OnShow skips OnStart next time and the guards in OnClick, timers and the
        // message callback pass only after every widget is cached.
        m_IsInit = true;
    }

    /// <summary>
    /// Ignores the change details and recomputes both money labels from MoneyData, which also
    /// switches the extract and get-value buttons.
    /// </summary>
    void OnMoneyChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
    {
        if (this == null || !Active)
        {
            return ;
        }
        UpdateConsumeValue();
    }

    /// <summary>
    /// 更新培养消耗的道具数
    /// </summary>
    public  void OnPackDataUpdataCallBack( int nPackViewID , UpdataType updataType, int obj_index, string name )
    {
        // ADD, REMOVE_BEFORE and CHANAGE all recount the consumed item; any other update type is
        // ignored.
        if (updataType == UpdataType.ADD)
        {
            UpdateConsumeItem(nPackViewID, obj_index);
        }
        else if (updataType == UpdataType.REMOVE_BEFORE)
        {
            UpdateConsumeItem(nPackViewID, obj_index);
        }
        else if (updataType == UpdataType.CHANAGE)
        {
            UpdateConsumeItem(nPackViewID, obj_index);
        }
    }

    /// <summary>
    /// Skips slots that are empty or hold a different item, so unrelated bag changes don't touch
    /// the label.
    /// </summary>
    void UpdateConsumeItem(int nViewId, int nIndex)
    {
        PackItemInfo itemInfo = PackageDataManager.Instance.GetItemByIndex(nViewId, nIndex);
        if (itemInfo == null)
        {
            return ;
        }
       
        if (itemInfo.itemId != m_ConsumeItemId)
        {
            return ;
        }

        GetItemCountInPack();
    }

    /// <summary>
    /// Counts the consumed item across the bag by id and writes it to the "needed/owned" label.
    /// </summary>
    void GetItemCountInPack()
    {
        int nGodHunCount = PackageDataManager.Instance.GetItemCountByItemId(m_ConsumeItemId);
        SetItemCount(nGodHunCount);
    }

    /// <summary>
    /// Reads the extract value and gold from MoneyData; the extract value also decides whether the
    /// extract or the get-value button shows.
    /// </summary>
    void UpdateConsumeValue()
    {
        long lGodHunValue = 0;
        long lGoldValue = 0;
        lGodHunValue = Instance.Get<MoneyData>().MLegendGodExtractValue;
        lGoldValue = Instance.Get<MoneyData>().MGold;
        SetExtractValue(lGodHunValue);
        SetCapitalValue(lGoldValue);
    }

    /// <summary>
    /// Renders one feed-grid row; mScripts must list sprite, name label, current value label and
    /// max value label in that order in the prefab.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        stLegendGodExtractProp stPropInfo = item.oData as stLegendGodExtractProp;
        if (stPropInfo == null)
        {
            return;
        }

        int index = 0;
        UISprite sprtImg = item.mScripts[index++] as UISprite;
        UILabel propName = item.mScripts[index++] as UILabel;
        UILabel curValue = item.mScripts[index++] as UILabel;
        UILabel maxValue = item.mScripts[index++] as UILabel;
        //获取图片
        if (sprtImg != null)
        {
            // Sprite names come from the property data filled by the data manager.
            sprtImg.spriteName = stPropInfo.strFeedImg;
        }

        //属性名
        if (propName != null)
        {
            propName.text = TextManager.GetUIString(stPropInfo.strPropName);
        }

        //设置星星图
        Transform transStarNode = item.transform.FindChild("starNode");
        // The row's star node is rebuilt on every refresh; old stars return to the pool first.
        SetStars(stPropInfo.nLevel, transStarNode);
        
        // Percent properties are stored scaled by 100: a current value of 250 shows "+2.5%", and a
        // per-level max of 50 shows (50*0.01*60) = "(30%)". Other properties show the raw value
        // and max*60.
        if (curValue != null)
        {
            if (IsPercentProp(stPropInfo.strPropName))
            {
                curValue.text = LabelTool.GreenString("+" + (stPropInfo.fAddPackageValue*0.01)+"%");
                maxValue.text = LabelTool.RedString("(" + (stPropInfo.fMaxPackageValue * 0.01 * PROP_MAX_LEVEL) + "%)");
            }
            else
            {
                curValue.text = LabelTool.GreenString("+" + stPropInfo.fAddPackageValue);
                maxValue.text = LabelTool.RedString("(" + stPropInfo.fMaxPackageValue * PROP_MAX_LEVEL + ")");
            }
        }

        // m_SprtResult is a single shared sprite reparented under the result node of the row whose
        // nFeedRes is success or failed; the FEED handler resets every other row to -1, so only
        // one row shows it.
        Transform transResult = item.transform.FindChild("resultNode");
        //设置培养结果图
        if (stPropInfo.nFeedRes == (int)eFeedResult.LEGEND_QUENCHING_FEED_SUCCESS)
        {
            // The sprite name is taken as it stands from the atlas.
            m_SprtResult.spriteName = "chenggong_zi";
            m_SprtResult.gameObject.SetActive(true);
            m_SprtResult.transform.parent = transResult;
            m_SprtResult.transform.localPosition = Vector3.zero;
            transResult.gameObject.SetActive(true);
        }
        else if (stPropInfo.nFeedRes == (int)eFeedResult.LEGEND_QUENCHING_FEED_FAILED)
        {
            m_SprtResult.spriteName = "shibai_zi";
            m_SprtResult.gameObject.SetActive(true);
            m_SprtResult.transform.parent = transResult;
            m_SprtResult.transform.localPosition = Vector3.zero;
            transResult.gameObject.SetActive(true);
        }
        else
        {
            transResult.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// 移除子节点的星星节点（包括挂有Star命名的子节点）
    /// </summary>
    /// <param name="transStarNode"></param>
    private void DestroyChildStar(Transform transStarNode)
    {
        // Does nothing for a null node or one with no children.
        if (transStarNode == null || 
            transStarNode.childCount == 0)
        {
            return;
        }

        Transform transChild = null;
        //将挂有 Star字样 子节点隐藏
        for (int i = transStarNode.childCount - 1 ; i > -1; i--)
        {
            // Walks backwards because PushCache reparents each star away, shrinking childCount;
            // only children whose name contains "Star" are taken, which matches instantiated
            // "solidStar(Clone)" copies, so other children stay.
            transChild = transStarNode.GetChild(i);
            if (transChild != null && transChild.name.IndexOf("Star") > -1)
            {
                PushCache(transChild.gameObject);
            }
        }
    }

    //随机抽取
    void RandomExtract()
    {
        // Buttons are locked before the request so a second click can't send another; the
        // QUENCHING reply unlocks them after a one-second delay.
        UpdateBtnsStatus(eExtractStatus.EXTRACTING);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LEGEND_GOD_ACT.RAND_EXTRACT, m_CurLegendGodInfo.mGodId);
        BeginRandomScroll();
    }

    //当需要获取图片资源时用获取方法来获取更新
    void GetExtractImgs()
    {
        // Reloads when the list is null or was emptied by Clear, so later scrolls always have
        // images to pick from.
        if(m_ListExtractImgs == null ||
            m_ListExtractImgs.Count == 0)
        {
            LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
            if (dataManager != null)
            {
                m_ListExtractImgs = dataManager.GetExtractPropImgs();
            }
        }
    }

    /// <summary>
    /// Static so grid rendering in other code can use it; the comma-separated config list is loaded
    /// on first call and reloaded whenever the list is empty.
    /// </summary>
    public static bool IsPercentProp(string strPropName)
    {
        if (m_ListPercentPropName == null)
        {
            m_ListPercentPropName = new List<string>();
        }
        if (m_ListPercentPropName.Count == 0)
        {
            string tmpPropNames = GameConfigManager.GetConfigDataById("LegendGod_Extract_PercentPropName");
            string[] propNames = tmpPropNames.Split(',');
            if (propNames != null)
            {
                m_ListPercentPropName = new List<string>(propNames);
            }
        }

        if (m_ListPercentPropName.Contains(strPropName))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
    /// Count-1.
    /// </summary>
    string GetRandomExtractImg()
    {
        string strImgName = string.Empty;
        strImgName = m_ListExtractImgs[UnityEngine.Random.Range(0, m_ListExtractImgs.Count)];
        
        return strImgName;
    }

    /// <summary>
    /// Puts a random image into every slot and hides all stars by passing empty star names.
    /// </summary>
    void OnTimerRandomExtract(params object[] args)
    {
        for (int i = 0; i < m_ArrySprite.Length; i++)
        {
            SetExtractImg(i, GetRandomExtractImg(),string.Empty,string.Empty);
        }
    }

    //循环抽取武魂
    void BeginRandomScroll()
    {
        // Ensures the image list is loaded before GetRandomExtractImg indexes it.
        GetExtractImgs();
        GameObject objItem = null;
        for (int i = 0; i < m_ArrySprite.Length; i++)
        {
            objItem = m_ArrySprite[i].objItem;//抽出属性物件
            
            SetExtractImg(i, GetRandomExtractImg(),string.Empty,string.Empty);//设置属性图片
            //获取当前对象Tween脚本
            TweenPosition tp = objItem.GetComponent<TweenPosition>();
            // The first time, each slot gets a TweenPosition; on later calls the existing one is
            // just restarted, so the callback below is attached only once.
            if (tp == null)
            {
                tp = objItem.AddComponent<TweenPosition>();//无则，增加一个。

                // The bounce runs from 20 units below to 20 units above the current position over
                // 0.2 s; StopRandomScroll restores vecObjOldPos so the next added tween starts
                // from the original position.
                Vector3 vecFrom = objItem.transform.localPosition;//播放起点
                Vector3 vecTo = objItem.transform.localPosition;//播放终点
                vecFrom.y -= 20f;
                vecTo.y += 20f;

                //播放设置
                tp.from = vecFrom;
                tp.to = vecTo;
                tp.method = UITweener.Method.EaseIn;
                tp.style = UITweener.Style.Once;
                tp.duration = 0.2f;

                //播放完成后再设置图片，再从头播放
                tp.SetOnFinished(delegate()
                {
                    // The finish callback swaps in a new random image and replays, which keeps the
                    // slot looping until StopRandomScroll destroys the component.
                    if (tp == null)
                    {
                        return;
                    }
                    if (tp.gameObject == null)
                    {
                        //某些情况下，tp对象的 gameObject对象被销毁后依然调用，致使报空，故销毁掉ta。
                        UnityEngine.Object.Destroy(tp);
                        return;
                    }
                    // tp.name is the slot GameObject's name, "0" to "5", so it parses back to the
                    // slot index.
                    SetExtractImg(int.Parse(tp.name), GetRandomExtractImg());
                    tp.ResetToBeginning();
                    tp.PlayForward();
                });
            }
            else
            {
                tp.ResetToBeginning();
                tp.PlayForward();
            }
        }
    }

    /// <summary>
    /// 停止属性滚动
    /// </summary>
    void StopRandomScroll()
    {
        // Destroying the tween ends the loop, since its finish callback is what restarts it; each
        // slot is then put back at its captured position.
        GameObject objItem = null;
        for (int i = 0; i < m_ArrySprite.Length; i++)
        {
            objItem = m_ArrySprite[i].objItem;//抽出属性物件
            if (objItem != null)
            {
                //获取当前对象Tween脚本
                TweenPosition tp = objItem.GetComponent<TweenPosition>();
                if (tp != null)
                {
                    UnityEngine.Object.Destroy(tp);
                }
                objItem.transform.localPosition = m_ArrySprite[i].vecObjOldPos;//属性物件的坐标值还原
            }
        }
    }

    /// <summary>
    /// 设置武神精华图片，以及左右星位，没有则设置为string.Empty
    /// </summary>
    /// <param name="nIndex"></param>
    /// <param name="strSpriteName"></param>
    /// <param name="strLeft"></param>
    /// <param name="strRight"></param>
    void SetExtractImg(int nIndex, string strSpriteName,string strLeft="",string strRight="")
    {
        // Indices beyond the six slots are ignored; an empty left or right star name hides that
        // star, otherwise the name is set and the star shown, and activation changes only when the
        // state differs.
        if (nIndex < m_ArrySprite.Length)
        {
            m_ArrySprite[nIndex].sprt.spriteName = strSpriteName;
            UISprite sprtLeft = m_ArrySprite[nIndex].sprt_left;
            UISprite sprtRight = m_ArrySprite[nIndex].sprt_right;
            if (string.IsNullOrEmpty(strLeft))
            {
                if (sprtLeft.gameObject.activeInHierarchy)
                {
                    sprtLeft.gameObject.SetActive(false);
                }
            }
            else
            {
                sprtLeft.spriteName = strLeft;
                if (!sprtLeft.gameObject.activeInHierarchy)
                {
                    sprtLeft.gameObject.SetActive(true);
                }
            }

            if (string.IsNullOrEmpty(strRight))
            {
                if (sprtRight.gameObject.activeInHierarchy)
                {
                    sprtRight.gameObject.SetActive(false);
                }
            }
            else
            {
                sprtRight.spriteName = strRight;
                if (!sprtRight.gameObject.activeInHierarchy)
                {
                    sprtRight.gameObject.SetActive(true);
                }
            }
        }
    }

    //随机培养
    void RandomFeed()
    {
        // The repeating 0.1 s timer cycles the highlight through the rows until the FEED reply's
        // delayed handler destroys it.
        UpdateBtnsStatus(eExtractStatus.RAND_FEEDING);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LEGEND_GOD_ACT.RAND_FEED, m_CurLegendGodInfo.mGodId);
        TimerManager.AddTimerRepeat(TIMER_RANDOM_SELECT, 0.1f, OnTimerRandomSelect);
    }

    /// <summary>
    /// Each tick selects the next row; at the end it returns to row 0. With six rows it selects
    /// 0..5, then 0 on the reset tick, then 0 again, 1 and so on, since the index stays 0 after the
    /// reset.
    /// </summary>
    void OnTimerRandomSelect(params object[] args)
    {
        //若当前面板隐藏了或者未初始化则销毁定时器
        if (!this.Active || !m_IsInit)
        {
            // Stops the cycle when the panel was hidden or cleared, so no grid call runs without
            // widgets.
            TimerManager.DestroyTimer(TIMER_RANDOM_SELECT);
            return;
        }
        if (m_GridExtractPropInfo != null)
        {
            if (m_nSelectIndex < m_ListExtractPropInfo.Count)
            {
                m_GridExtractPropInfo.SetSelect(m_nSelectIndex);
                m_nSelectIndex++;
            }
            else
            {
                m_nSelectIndex = 0;
                m_GridExtractPropInfo.SetSelect(m_nSelectIndex);
            }
        }
    }

    /// <summary>
    /// Reacts only to an item that is both active and selected, moving the one highlight sprite
    /// under that row's selectNode.
    /// </summary>
    private void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
        {
            return;
        }
        Transform t = m_GridExtractPropInfo.GetCustomTransItem(iSelectIndex);
        if (t != null)
        {
            Transform transSelect = t.FindChild("selectNode");
            if (!m_SprtSelect.gameObject.activeInHierarchy)
            {
                m_SprtSelect.gameObject.SetActive(true);
            }
            m_SprtSelect.transform.parent = transSelect;
            m_SprtSelect.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Runs OnStart on first show; args[0] is the god info and args[1] the parent panel, and both
    /// are read whenever args is non-empty.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        Active = true;

        if (!m_IsInit)
        {
            OnStart();
        }

        if (args != null && args.Length > 0)
        {
            m_CurLegendGodInfo = args[0] as LegendGodInfo;
            m_panelParent = args[1] as LegendGodPanel;
        }

        // Below the configured level the not-open tip replaces the panel contents, and
        // ShowPropInfo(false) hides both halves.
        if (m_CurLegendGodInfo != null && CheckExtractOpen(m_CurLegendGodInfo.mLv))
        {
            ShowNotOpenTips(false);
            ShowPropInfo(true);
        }
        else
        {
            ShowNotOpenTips(true);
            ShowPropInfo(false);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //属性信息，监听属性刷新
    void RegisterDelegateCall()
    {
        // Hooks the data manager's view delegates so quenching-count changes update the label;
        // Clear removes them through UnRegisterDelegateCall.
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.AppendCalls(on_view_add);
            }
            if (dataManager.onViewRemoveDelegate != null)
            {
                dataManager.onViewRemoveDelegate.AppendCalls(on_view_remove);
            }
            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.AppendCalls(on_view_object_property_change); 
            }

        }
    }

    //添加属性
    public void on_view_add(params object[] args)
    {
        // args[0] is the view id and args[1] an id; only the SHAPE view refreshes, re-reading the
        // god record by id to get mQuenchingTime.
        if (!Active || m_CurLegendGodInfo == null)
        {
            return ;
        }
        int viewid = (int)args[0];
        int id = (int)args[1];
        if (viewid == (int)PropertyParse.ENUMVIEWID.SHAPE)
        {
            LegendGodInfo stLegendGodTmp = Instance.Get<LegendGodDataManager>().GetLegendGodInfo(m_CurLegendGodInfo.mGodId);
            UpdateQuenchingTime(stLegendGodTmp.mQuenchingTime);
        }
    }

    //移除属性
    public void on_view_remove(params object[] args)
    {
        // Only the guard runs; a removal changes nothing here.
        if (!Active || m_CurLegendGodInfo == null)
        {
            return;
        }
    }

    //属性改变
    public void on_view_object_property_change(params object[] args)
    {
        // Same as on_view_add but for property changes; args[2] is the property name, and any
        // change on the SHAPE view refreshes the count.
        if (!Active || m_CurLegendGodInfo == null)
        {
            return ;
        }
        int viewid = (int)args[0];
        int id = (int)args[1];
        string prop_name = args[2].ToString();
        if (viewid.Equals((int)PropertyParse.ENUMVIEWID.SHAPE))
        {
            LegendGodInfo stLegendGodTmp = Instance.Get<LegendGodDataManager>().GetLegendGodInfo(m_CurLegendGodInfo.mGodId);
            UpdateQuenchingTime(stLegendGodTmp.mQuenchingTime);
        }
    }

    void UnRegisterDelegateCall()
    {
        LegendGodDataManager dataManager = Instance.Get<LegendGodDataManager>();
        if (dataManager != null)
        {
            if (dataManager.onViewAddDelegate != null)
            {
                dataManager.onViewAddDelegate.RemoveCalls(on_view_add);
            }
            if (dataManager.onViewRemoveDelegate != null)
            {
                dataManager.onViewRemoveDelegate.RemoveCalls(on_view_remove);
            }
            if (dataManager.onViewChangeDelegate != null)
            {
                dataManager.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
            
        }
    }

    void Clear()
    {
        // Unregisters everything OnStart registered, so server, money and bag callbacks stop
        // reaching this panel.
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_SHAPE_CHANGE, OnLegendGodExtractMsgCallback);
        Instance.Get<MoneyData>().UnRegistCallback(OnMoneyChanged);
        PackageDataManager.Instance.RemovePackDataUpdataCallBack(OnPackDataUpdataCallBack);
        //清除数据区
        m_GridExtractPropInfo.ClearCustomGrid();
        // m_ListQuality and m_ListPercentPropName are static, so emptying them affects every
        // instance; both reload lazily when next needed.
        m_ListExtractPropInfo.Clear();
        m_ListExtractingProp.Clear();
        m_ListLastExtractPropInfo.Clear();
        if (m_ListExtractImgs != null)
        {
            m_ListExtractImgs.Clear();
        }
        if (m_ListQuality != null)
        {
            m_ListQuality.Clear();
        }
        if (m_ListPercentPropName != null)
        {
            m_ListPercentPropName.Clear();
        }
        //销毁定时器
        TimerManager.DestroyTimer(TIMER_RANDOM_EXTRACT);
        // Destroys every timer name this panel uses, so no pending delay callback runs after
        // teardown.
        TimerManager.DestroyTimer(TIMER_RANDOM_SELECT);
        TimerManager.DestroyTimer(TIMER_DELAY_DESTROY_RANDOM_EXTRACT);
        TimerManager.DestroyTimer(TIMER_DELAY_DESTROY_AUTO_RANDOM_EXTRACT);
        TimerManager.DestroyTimer(TIMER_DELAY_DESTROY_RANDOM_FEED);
        TimerManager.DestroyTimer(TIMER_DELAY_RANDOM_EXTRACT);
            
        //停止滚动
        StopRandomScroll();
        //清理标志位
        this.SetAutoFeedStatus(false);

        //清理所有属性的缓冲区
        ClearCache();

        // SetAutoFeedStatus and ClearCache above still use the buttons and pool, so they must run
        // before these references are dropped.
        m_IsInit = false;
        m_BtnAutoExtract = null;
        m_BtnExtract = null;
        // Nulls each element before dropping the arrays themselves; after this the instance can't
        // be shown again without new arrays.
        for (int i = 0; i < LOCKER_PROP_COUNT; i++)
        {
            m_ArryTogCustomized[i] = null;
            m_ArryLabel[i] = null;
            m_ArryLockerProp[i] = null;
            m_ArrySprite[i] = null;
        }
        m_ArryTogCustomized = null;
        m_ArryLabel = null;
        m_ArryLockerProp = null;
        m_ArrySprite = null;
        m_ArrySelectedProp = null;
        m_ObjNotOpenTipWnd = null;
        m_ObjFeedInfoWnd = null;
        m_ObjExtractInfoWnd = null;
        m_ObjAutoExtractWnd = null;
        m_ObjCustomizedWnd = null;
        m_ObjCustomizedSelectWnd = null;
        m_GridCustomizedSelect = null;
        m_ObjLockerInfo = null;
        m_ObjFreeStar = null;
        m_ObjSolidStar = null;
        m_GridExtractPropInfo = null;
        m_BtnRandFeed = null;
        m_BtnAutoFeed = null;
        m_BtnCancelAutoFeed = null;
        m_SprtSelect = null;
        m_SprtResult = null;
        m_BtnSave = null;
        m_BtnExtract = null;
        m_BtnAutoExtract = null;
        m_BtnCancelAutoExtract = null;
        m_BtnConfirmAutoExtract = null;
        m_BtnCustomized = null;
        m_BtnConfirmCustomized = null;
        m_BtnCloseCustomizedWnd = null;
        m_BtnCloseAutoExtractWnd = null;
        m_BtnCloseCustomizedSelectedWnd = null;
        // Runs last and unhooks the data-manager delegates appended by RegisterDelegateCall.
        UnRegisterDelegateCall();
    }

    //////////////////////////////////////////////////////////////////////////
    public override bool OnClick(GameObject go)
    {
        // Clicks before init or while hidden are ignored; every path of this method returns false.
        if (!this.Active || !m_IsInit)
        {
            return false;
        }
        // Buttons are matched by object identity against the cached references.
        if (go == m_BtnExtract)
        {//抽取
            // A manual extract clears the auto flag so the delayed result handler unlocks the
            // buttons after this single round.
            this.m_IsAutoExtract = false;
            StartExtract();
        }
        else if (go == m_BtnConfirmAutoExtract)
        {//确认自动抽取
            // Confirming auto extract returns to the extract view, saves the six-slot selection
            // into the static auto-extract string, sets the flag, swaps in the cancel button and
            // starts the first round.
            ShowWnd(eExtractWnd.EXTRACT, true);
            SaveCustomizedProps();
            this.m_IsAutoExtract = true;
            UpdateBtnsStatus(eExtractStatus.AUTO_EXTRACTING);
            StartExtract();
        }
        else if (go == m_BtnAutoExtract)
        {//自动抽取
            // Checked before opening the window so the player isn't sent into selection without
            // enough extract value.
            if (!CanExtract())
            {
                SystemText.ShowMsgTips(TextManager.GetUIString("UI_FengShen_Extract_24"),PromptType.Style.OK); 
                UpdateBtnsStatus(eExtractStatus.NONE);
                return false;
            }
            // Auto-extract mode: selection counts all six slots and uses the auto-extract saved
            // string.
            this.m_IsCustomized = false;
            ShowWnd(eExtractWnd.AUTO_EXTRACT, true, true);
        }
        else if (go == m_BtnCancelAutoExtract)
        {//取消自动抽取
            // Cancelling only clears the flag; a round already running still finishes, and the
            // pending delay callback then returns without starting another.
            this.m_IsAutoExtract = false;
            UpdateBtnsStatus(eExtractStatus.NONE);
        }
        else if (go == m_BtnCustomized)
        {//定制化
            // Customized mode: the first four slots are used, and cost is checked against the
            // customization count.
            m_IsCustomized = true;
            ShowWnd(eExtractWnd.CUSTOMIZED, true, true);
        }
        else if (go == m_BtnConfirmCustomized)
        {
            // Starts the scroll animation and sends CONFIRM_CUSTOMIZED with the god id and the
            // indices of non-empty slots among the first four, e.g. slots [5,-1,8,-1] send
            // [CONFIRM_CUSTOMIZED, godId, 5, 8].
            ShowWnd(eExtractWnd.EXTRACT, true);
            BeginRandomScroll();
            List<object> param = new List<object>();
            param.Add((int)LEGEND_GOD_ACT.CONFIRM_CUSTOMIZED);
            param.Add(m_CurLegendGodInfo.mGodId);
            for (int i = 0; i < 4; i++)
            {
                // Empty slots (-1) are skipped, so the argument count tells the server how many
                // properties were chosen.
                if (m_ArrySelectedProp[i].nPropIndex > -1)
                {
                    param.Add(m_ArrySelectedProp[i].nPropIndex);
                }
            }
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, param.ToArray());
            // Saves into s_strCustomizedProps because m_IsCustomized is still true here.
            SaveCustomizedProps();
        }
        else if (go == m_BtnCloseCustomizedWnd || go == m_BtnCloseAutoExtractWnd)
        {
            ShowWnd(eExtractWnd.EXTRACT, true);
        }
        else if (go == m_BtnCloseCustomizedSelectedWnd)
        {
            ShowWnd(eExtractWnd.CUSTOMIZED_SELECT, false);
        }
        else if (go == m_BtnSave)
        {//保存
            // Locks buttons while the save is pending; the SAVE reply triggers a new SAVE_RESULT
            // info request whose LOOK reply unlocks them.
            UpdateBtnsStatus(eExtractStatus.SAVING);
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LEGEND_GOD_ACT.USER_SAVE, m_CurLegendGodInfo.mGodId);
        }
        else if (go == m_BtnRandFeed)
        {//随机选择
            // CanRandomFeed shows the relevant tip itself when it refuses.
            if (CanRandomFeed())
            {
                RandomFeed();
            }
        }
        else if (go == m_BtnShowLockerProp)
        {//属性解锁
            // The locker panel slides in after its text is refreshed and slides out by playing the
            // tween in reverse; SetOnFinished replaces the previous finish callback so only MoveIn
            // hides the panel at the end of the reverse.
            Transform scrollNode = m_ObjLockerInfo.transform.FindChild("ScrollNode");
            TweenPosition tpScrollNode = scrollNode.GetComponent<TweenPosition>();
            if (!m_ObjLockerInfo.activeInHierarchy)
            {
                SetLockerPropInfo();
                m_ObjLockerInfo.SetActive(true);
                tpScrollNode.SetOnFinished(new EventDelegate.Callback(MoveOut));
                tpScrollNode.PlayForward();
            }
            else
            {
                tpScrollNode.SetOnFinished(new EventDelegate.Callback(MoveIn));
                tpScrollNode.PlayReverse();   
            }
        }
        else if (go == m_BtnGetExtractValue || go == m_SprtExtractConsume)
        {//获取武魂
            // The same action is wired to the get-value button and the consume icon.
            OpenExtractPackage();
        }
        else if (go == m_BtnAutoFeed)
        {//自动选择
            // Auto feed sets the flag first so OnTimerDelayDestroyRandomFeed chains another feed
            // after each result.
            if (CanRandomFeed())
            {
                SetAutoFeedStatus(true);
                RandomFeed();
            }
        }
        else if (go == m_BtnCancelAutoFeed)
        {
            // Stops the highlight cycle now; a feed already sent still returns, but with the flag
            // cleared nothing further is chained.
            TimerManager.DestroyTimer(TIMER_RANDOM_SELECT);
            SetAutoFeedStatus(false);
        }
        else if (go == m_SprtExtractConsumItem)
        {
            //点击道具打开tips
            PackItemInfo item = new PackItemInfo();
            // Builds a minimal bag item from item config to feed the tip view, and opens it only
            // if no tip is already open.
            ItemInfo _itemInfo = ItemManager.GetItemInfo(m_ConsumeItemId);
            item.itemId = m_ConsumeItemId;
            item.iconPath = ResourceDefine.IconItemPath + _itemInfo.strPhoto;
            item.quality = _itemInfo.iColorLevel;
            if (!GUIManager.HasView<ItemTipPanel>())
            {
                GUIManager.ShowView<ItemTipPanel>(item);
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the not-enough tip and resets buttons when the value is short, which also ends an
    /// auto-extract loop because the next round is never sent.
    /// </summary>
    void StartExtract()
    {
        if (CanExtract())
        {
            RandomExtract();
        }
        else
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UI_FengShen_Extract_24"),PromptType.Style.OK); 
            UpdateBtnsStatus(eExtractStatus.NONE);
        }
    }

    /// <summary>
    /// Compares the owned extract value with the configured cost.
    /// </summary>
    bool CanExtract()
    {
        return (Instance.Get<MoneyData>().MLegendGodExtractValue >= m_ConsumeExtractValue);
    }

    /// <summary>
    /// Checks in order: fresh data received, gold, consumed item, not full level; the first failure
    /// returns false after showing a link tip at the feed button (when a link exists) or a
    /// full-level message.
    /// </summary>
    bool CanRandomFeed()
    {
        if (!m_IsRefreshPropInfoOk)
        {
            return false;
        }
        long lGoldValue = Instance.Get<MoneyData>().MGold;
        if (lGoldValue < m_ConsumeCapitalValue)
        {
            LinkVo stVo = LinkDataManager.GetLinkByTypeAndConfigID(1, "CapitalCopper");
            if (stVo == null)
            {
                return false;
            }
            LinkTipPanel.Show(stVo, this.m_BtnRandFeed.transform.position, "LegendGodPanel", true);
            return false;
        }
        int nGodHunCount = PackageDataManager.Instance.GetItemCountByItemId(m_ConsumeItemId);
        if (nGodHunCount < m_ConsumeItemCount)
        {
            LinkVo stVo = LinkDataManager.GetLinkByTypeAndConfigID(1, m_ConsumeItemId);
            if (stVo == null)
            {
                return false;
            }
            LinkTipPanel.Show(stVo, this.m_BtnRandFeed.transform.position, "LegendGodPanel", true);
            return false;
        }
        if (m_IsFullLevel)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UI_FengShen_Extract_18"), PromptType.Style.OK);
            return false;
        }
        return true;
    }

    void SetAutoFeedStatus(bool bAutoFeed)
    {
        this.m_IsAutoFeed = bAutoFeed;
        if (bAutoFeed)
        {
            this.UpdateBtnsStatus(eExtractStatus.AUTO_FEEDING);
        }
        else
        {
            this.UpdateBtnsStatus(eExtractStatus.NONE);
        }
        // Only one of the auto-feed and cancel-auto-feed buttons is visible at a time.
        m_BtnAutoFeed.gameObject.SetActive(!bAutoFeed);
        m_BtnCancelAutoFeed.gameObject.SetActive(bAutoFeed);
    }

    void RefreshBtnStatus(bool isRefreshOk)
    {
        // After a successful refresh buttons return to idle and auto feed is stopped; otherwise
        // six action buttons are disabled while other state is left as is.
        if (isRefreshOk)
        {
            this.UpdateBtnsStatus(eExtractStatus.NONE);
            this.SetAutoFeedStatus(false);
        }
        else
        {
            m_BtnExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnSave.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = false;
        }

    }

    //打开背包面板
    void OpenExtractPackage()
    {
        // Delegates to the parent panel, which ShowPackInfo opens.
        if (m_panelParent != null)
        {
            m_panelParent.ShowPackInfo(true);
        }
    }

    /// <summary>
    /// Finish callback for the slide-in, kept empty so the panel stays open.
    /// </summary>
    void MoveOut()
    {
    }

    /// <summary>
    /// Finish callback for the reverse slide, hiding the locker panel once it has moved out.
    /// </summary>
    void MoveIn()
    {
        m_ObjLockerInfo.SetActive(false);
    }

    public override void OnHide()
    {
        if (!this.Active || !m_IsInit)
        {
            return ;
        }

        // Only marks the panel inactive; timers and callbacks stop acting through their Active
        // checks rather than being destroyed here.
        Active = false;
    }

    public override void OnDestroy()
    {
        // Clear runs before the base teardown so callbacks are removed while the widget references
        // are still valid.
        Clear();
        base.OnDestroy();
    }

    public bool CheckExtractOpen(int nGodLevel)
    {
        //等阶是否达标
        string strConfigValue = GameConfigManager.GetConfigDataById("LegendGod_Extract_LevelLimit");
        // The level limit comes from config; if it fails to parse, the && short-circuits and the
        // method returns false, so the feature stays closed.
        int nLimitLevel = PROP_MAX_LEVEL;
        if (int.TryParse(strConfigValue, out nLimitLevel) && nGodLevel >= nLimitLevel)
        {
            return true;
        }

        return false;
    }

    void ShowNotOpenTips(bool bShow)
    {
        if (m_ObjNotOpenTipWnd != null)
        {
            m_ObjNotOpenTipWnd.SetActive(bShow);
        }
    }

   void ShowPropInfo(bool bShow)
   {
       //重置状态标志位
       this.m_IsFullLevel = false;
       // Resets both flags and disables buttons until the first LOOK reply turns them back on.
       this.m_IsRefreshPropInfoOk = false;
       
       RefreshBtnStatus(this.m_IsRefreshPropInfoOk);

       // On show, opening EXTRACT with isFirstOpen sends the LOOK request and plays the slide;
       // then the bag count, money labels, delegates and quenching count are refreshed.
       if (bShow)
       {
           ShowWnd(eExtractWnd.FEED, true);
           ShowWnd(eExtractWnd.EXTRACT, true, true);
           GetItemCountInPack();
           UpdateConsumeValue();
           RegisterDelegateCall();
           UpdateQuenchingTime(m_CurLegendGodInfo.mQuenchingTime);
       }
       else
       {
           ShowWnd(eExtractWnd.FEED, false);
           ShowWnd(eExtractWnd.EXTRACT, false);
       }
   }

   /// <summary>
   /// Converts a level into star counts and sprite names; the two names are written only when the
   /// matching count is non-zero.
   /// </summary>
   void GetStarObjectByLevel(int nLevel, 
                             ref  int nFreeStarNumber,
                             ref  int nSolidStarNumber, 
                             ref  string strHalfStarName, 
                             ref  string strSolidStarName)
   {
       // Level 0 shows no stars, and the names stay as the caller passed them.
       if (nLevel == 0)
       {
           nFreeStarNumber = nSolidStarNumber = 0;
           return ;
       }

       // Each band of ten levels is one quality. Level 15: quality (15-1)/10 = 1, remainder 15-10
       // = 5, giving 2 full stars and 1 half star. Level 10: quality 0, remainder 10, giving 5
       // full stars. Level 11: quality 1, remainder 1, giving one half star.
       int nQuality = (nLevel - 1) / PROP_QUALITY_UP_LEVEL;//武神精华品质等级
       string strStarLight = string.Empty;
       if (m_ListQuality != null && m_ListQuality.Count > nQuality)
       {
           strStarLight = m_ListQuality[nQuality];
       }
       // The remainder runs 1..10 inside a band, so at most five full stars and one half star.
       int nReminder = nLevel - PROP_QUALITY_UP_LEVEL * nQuality;//剩下的级数

       nSolidStarNumber = nReminder / 2;
       nFreeStarNumber = nReminder % 2;

       if (nFreeStarNumber != 0)
       {
           nFreeStarNumber = 1;
       }

       // Sprite names are built from the quality keyword; a band past the end of m_ListQuality
       // uses an empty keyword.
       if (nFreeStarNumber > 0)
       {
           strHalfStarName = "half_" +strStarLight + "_solid";
       }
       if (nSolidStarNumber > 0)
       {
           strSolidStarName = strStarLight + "_solid";
       }
   }

   //设置星星节点
   /// <summary>
   /// 设置星星，将Star命名字样的节点打入对象池
   /// </summary>
   /// <param name="nLevel"></param>
   /// <param name="transStarParent"></param>
   void SetStars(int nLevel, Transform transStarParent)
   {
       // Returns existing stars to the pool before laying out new ones, so pooled objects are
       // reused row by row.
       DestroyChildStar(transStarParent);

       int nFreeStarNumber = 0; int nSolidStarNumber = 0;
       string strHalfStarName = String.Empty; string strSolidStarName = String.Empty;

       GetStarObjectByLevel(nLevel, ref nFreeStarNumber, ref nSolidStarNumber, ref strHalfStarName, ref strSolidStarName);

       // Stars are laid out left to right from the node origin, each advancing x by its sprite
       // width.
       UnityEngine.Vector3 vecStart = UnityEngine.Vector3.zero;

       if (nSolidStarNumber > 0)
       {
           for (int i = 0; i < nSolidStarNumber; i++)
           {
               GameObject objNewStar = PopCache();
               if (objNewStar != null)
               {
                   UISprite tmpSprt = objNewStar.GetComponent<UISprite>();
                   if (tmpSprt != null)
                   {
                       // For the China language build, full stars are forced to width 24 and half
                       // stars to 28 before being placed.
                       if (Language.LanguageVersion == Language.LanguageType.China)
                       {
                           tmpSprt.width = 24;
                       }
                       objNewStar.transform.parent = transStarParent;
                       tmpSprt.spriteName = strSolidStarName;
                       objNewStar.transform.localPosition = vecStart;
                       vecStart.x += tmpSprt.width;
                   }
                   objNewStar.transform.localScale = Vector3.one;
                   objNewStar.SetActive(true);
               }
           }
       }
       if (nFreeStarNumber > 0)
       {
           // The half star is offset 2 units to the right of the last full star.
           vecStart.x += 2;//有剩下的级数，半个星星需要向右偏移2个单位
           for (int i = 0; i < nFreeStarNumber; i++)
           {
               GameObject objNewStar = PopCache();
               if (objNewStar != null)
               {
                   UISprite tmpSprt = objNewStar.GetComponent<UISprite>();
                   if (tmpSprt != null)
                   {
                       if (Language.LanguageVersion == Language.LanguageType.China)
                       {
                           tmpSprt.width = 28;
                       }
                       objNewStar.transform.parent = transStarParent;
                       tmpSprt.spriteName = strHalfStarName;
                       objNewStar.transform.localPosition = vecStart;
                       vecStart.x += tmpSprt.width;
                   }
                   objNewStar.transform.localScale = Vector3.one;
                   objNewStar.SetActive(true);
               }
           }
       }
   }

   /// <summary>
   /// 请求抽取得到的属性信息，1为保存请求，0为查看属性请求
   /// </summary>
   /// <param name="nReqType"></param>
   void ReqExtractPropInfo(int nReqType = (int)eReqLookType.LOOK)
   {
       // Payload is action EXTRACT_INFO, the god id and the request type; the server answers with
       // a LEGEND_GOD_QUENCHING_LOOK message.
       GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHAPE_CHANGE, (int)LEGEND_GOD_ACT.EXTRACT_INFO, m_CurLegendGodInfo.mGodId, nReqType);
   }

    /// <summary>
    /// 服务器相关消息
    /// </summary>
    /// <param name="args"></param>
    //培养武神，相关数据接收回调
    void OnLegendGodExtractMsgCallback(SysUtils.VarList args)
    {
        // Messages that arrive while hidden or before init are dropped; a later show re-requests
        // the state.
        if (!this.Active || !m_IsInit)
        {
            return;
        }

        // The first two entries of the list are skipped; the message type and its fields are read
        // sequentially, so the read order must match the server's layout exactly.
        int nIndex = 2;//从第2索引开始

        int nMsgType = args.GetInt(nIndex++);
        switch ((LegendGodTool.LegendGodMsg)nMsgType)
        {
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_LOOK:
                {//武神属性返回信息
                    //当接收到服务器回复，第一次刷新之后确保可以进行各项操作
                    if (!m_IsRefreshPropInfoOk)
                    {
                        // The first LOOK reply after a show is what re-enables the buttons
                        // disabled in ShowPropInfo.
                        m_IsRefreshPropInfoOk = true;
                        RefreshBtnStatus(this.m_IsRefreshPropInfoOk);
                    }

                    //1.当前选中的索引
                    int nCurSort = args.GetInt(nIndex++);

                    //2.当前抽取的属性列表
                    List<LegendGodFirstExtractPanel.stExtractBasicInfo> listCurExtractProp = new List<LegendGodFirstExtractPanel.stExtractBasicInfo>();
                    // Reads six (property index, level) pairs for the current properties, counting
                    // levels at or above the max.
                    LegendGodFirstExtractPanel.stExtractBasicInfo stTmp = null;
                    int nMaxLevelTimes = 0;
                    for (int i = 0; i < PROP_EXTRACT_COUNT; i++)
                    {
                        stTmp = new LegendGodFirstExtractPanel.stExtractBasicInfo();
                        stTmp.nPropIndex = args.GetInt(nIndex++);
                        stTmp.nLevel = args.GetInt(nIndex++);
                        if (stTmp.nLevel >= PROP_MAX_LEVEL)
                        {
                            nMaxLevelTimes++;
                        }
                        listCurExtractProp.Add(stTmp);
                    }
                    // Full level is set only when all six properties are maxed; one below the max
                    // clears it.
                    if (nMaxLevelTimes >= PROP_EXTRACT_COUNT)
                    {//全部达到满级，满级状态处理
                        m_IsFullLevel = true;
                    }
                    else
                    {
                        m_IsFullLevel = false;
                    }

                    //3.上一次抽取的属性列表
                    List<LegendGodFirstExtractPanel.stExtractBasicInfo> listLastExtractProp = new List<LegendGodFirstExtractPanel.stExtractBasicInfo>();
                    // The next six pairs are the last extract result, shown in the lower icon
                    // slots.
                    for (int i = 0; i < PROP_EXTRACT_COUNT; i++ )
                    {
                        stTmp = new LegendGodFirstExtractPanel.stExtractBasicInfo();
                        stTmp.nPropIndex = args.GetInt(nIndex++);
                        stTmp.nLevel = args.GetInt(nIndex++);
                        listLastExtractProp.Add(stTmp);
                    }

                    //4.从当前属性列表中取出信息列表
                    this.UpdateExtractedPropInfo(listCurExtractProp);
                    //5.更新并显示
                    if (nCurSort == 1)
                    {
                        // When the server's sort flag is 1 the rows are revealed one by one with a
                        // rotation; otherwise the grid is rebuilt at once.
                        this.UpdateExtractedShowInfoEffect();
                    }
                    else
                    {
                        this.UpdateExtractedShowInfo();
                    }
                    //6.根据上一次的抽取属性列表，找到属性及其左右星级信息
                    UpdateExtractingPropData(listLastExtractProp);
                    //7.并更新上次抽取属性列表信息
                    UpdateExtractingShowInfo();

                    // The locker text is refreshed only when that panel is open; otherwise it is
                    // rebuilt when next opened.
                    if (m_ObjLockerInfo.activeInHierarchy)
                    {
                        this.SetLockerPropInfo();
                    }
                }
                break;
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING:
                {//武神属性抽取返回
                    //1.重置武神属性信息列表
                    this.m_ListExtractingProp.Clear();
                    // An extract reply carries only six property indices; they are shown after the
                    // one-second delay so the scroll animation plays first.
                    LegendGodFirstExtractPanel.stExtractBasicInfo stTmp = null;
                    for (int i = 0; i < PROP_EXTRACT_COUNT; i++)
                    {
                        stTmp = new LegendGodFirstExtractPanel.stExtractBasicInfo();
                        stTmp.nPropIndex = args.GetInt(nIndex++);
                        m_ListExtractingProp.Add(stTmp);
                    }

                    // OnTimerDelayDestroyRandomExtract stops the scroll, shows the result and
                    // unlocks or continues the auto loop.
                    TimerManager.AddDelayTimer(TIMER_DELAY_DESTROY_RANDOM_EXTRACT, 1f, OnTimerDelayDestroyRandomExtract);
                }
                break;
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_FEED:
                {//武神属性培养信息返回
                    // A feed reply is the fed row index, the result code and the new level; an
                    // index outside the list is ignored and no delayed handler is scheduled.
                    this.m_SelectedFeedIndex = args.GetInt(nIndex++);
                    int nFeedResult = args.GetInt(nIndex++);
                    int nLevel = args.GetInt(nIndex++);
                    if (m_SelectedFeedIndex < m_ListExtractPropInfo.Count)
                    {
                        //更新对应当前的等级
                        m_ListExtractPropInfo[m_SelectedFeedIndex].nLevel = nLevel;
                        //重置所有属性的培养结果
                        for (int i = 0; i < m_ListExtractPropInfo.Count; i++)
                        {
                            // All rows are cleared to -1 so only the fed row shows a result sprite
                            // when the grid is rebuilt.
                            m_ListExtractPropInfo[i].nFeedRes = -1;
                        }
                        m_ListExtractPropInfo[m_SelectedFeedIndex].nFeedRes = nFeedResult;
                        // On success the row's property data is refetched at the new level into
                        // the same object the grid displays.
                        if (nFeedResult == (int)eFeedResult.LEGEND_QUENCHING_FEED_SUCCESS)
                        {
                            LegendGodDataManager dataMng = Instance.Get<LegendGodDataManager>();
                            if (dataMng != null)
                            {
                                dataMng.GetLegendGodExtractPropInfo(
                                    m_ListExtractPropInfo[m_SelectedFeedIndex].strPropIndex, nLevel,
                                    m_ListExtractPropInfo[m_SelectedFeedIndex]);

                            }
                        }
                        else if (nFeedResult == (int)eFeedResult.LEGEND_QUENCHING_FEED_FULL)
                        {
                            //属性满级
                            m_IsFullLevel = true;

                            // A FEED_FULL result sets the full-level flag and is shown as success,
                            // with the data refetched at the new level.
                            m_ListExtractPropInfo[m_SelectedFeedIndex].nFeedRes = (int)eFeedResult.LEGEND_QUENCHING_FEED_SUCCESS;
                            LegendGodDataManager dataMng = Instance.Get<LegendGodDataManager>();
                            if (dataMng != null)
                            {
                                dataMng.GetLegendGodExtractPropInfo(
                                    m_ListExtractPropInfo[m_SelectedFeedIndex].strPropIndex, nLevel,
                                    m_ListExtractPropInfo[m_SelectedFeedIndex]);

                            }
                        }
                        // After one second the cycling highlight stops, the grid is rebuilt and,
                        // for auto feed, the next feed is attempted.
                        TimerManager.AddDelayTimer(TIMER_DELAY_DESTROY_RANDOM_FEED, 1f, OnTimerDelayDestroyRandomFeed);
                    }
                }
                break;
            case LegendGodTool.LegendGodMsg.LEGEND_GOD_QUENCHING_SAVE:
                {
                    // The save reply carries nothing to parse; a new info request with SAVE_RESULT
                    // follows, and its LOOK reply refreshes the panel.
                    ReqExtractPropInfo(1);
                }
                break;
        }
    }

    /// <summary>
    /// 等待显示效果播放结束后再解锁界面
    /// </summary>
    void OnTimerDelayDestroyRandomExtract()
    {
        // The scroll is stopped first because its tween callback would otherwise overwrite the
        // final icons with random ones.
        StopRandomScroll();
        UpdateExtractingPropData(m_ListExtractingProp);
        UpdateExtractingShowInfo();
        // In auto mode the loop ends only on a match; otherwise the next round starts after 0.5 s
        // and buttons stay locked in between.
        if (this.m_IsAutoExtract)
        {
            if (IsMatchCustomzied())
            {
                this.UpdateBtnsStatus(eExtractStatus.NONE);
                this.m_IsAutoExtract = false;
            }
            else 
            {
                TimerManager.AddDelayTimer(TIMER_DELAY_DESTROY_AUTO_RANDOM_EXTRACT, 0.5f, OnTimerDelayAutoRandomExtract);
            }
        }
        else
        {
            UpdateBtnsStatus(eExtractStatus.NONE);
        }
    }

    /// <summary>
    /// Guards against a cancel or hide during the 0.5 s wait; hiding also clears the auto flag.
    /// </summary>
    void OnTimerDelayAutoRandomExtract()
    {
        if (!this.m_IsAutoExtract)
        {
            return;
        }
        if (!this.Active)
        {
            this.m_IsAutoExtract = false;
            return;
        }
        StartExtract();
    }

    bool IsMatchCustomzied()
    {
        // Each selected slot can be matched once; isCompared is reset for all six slots before
        // counting.
        int nMatchTimes = 0;
        for (int i = 0; i < m_ArrySelectedProp.Length; i++)
        {
            m_ArrySelectedProp[i].isCompared = false;//重置比较状态
        }
        //先找到等于得几个再说
        for (int i = 0; i < m_ListExtractingProp.Count; i++)
        {
            // Each extracted index claims the first unclaimed slot with the same index. Selected
            // [3,3,7,-1,-1,-1] and extracted [3,9,7,3,1,2] give 3 matches: slot 0, slot 2, then
            // slot 1.
            for (int j = 0; j < m_ArrySelectedProp.Length; j++)
            {
                if (m_ArrySelectedProp[j].isCompared)
                {
                    continue;
                }
                if (m_ListExtractingProp[i].nPropIndex == m_ArrySelectedProp[j].nPropIndex)
                {
                    nMatchTimes++;
                    m_ArrySelectedProp[j].isCompared = true;
                    break;
                }
            }
        }

        // Either threshold ends the loop: the count required by the checkbox, or the number of
        // selected slots. With no slots selected m_nSelPropCount is 0, so the first round matches.
        if (nMatchTimes >= m_CustomizedPropMatchCount)
        {
            return true;
        }
        if (nMatchTimes >= m_nSelPropCount)
        {
            return true;
        }

        return false;
    }

    void OnTimerDelayDestroyRandomFeed()
    {
        // Order: stop the highlight cycle, rebuild the grid so the result sprite appears, select
        // the fed row, then hide the highlight and unlock.
        TimerManager.DestroyTimer(TIMER_RANDOM_SELECT);
        UpdateExtractedShowInfo();
        m_GridExtractPropInfo.SetSelect(m_SelectedFeedIndex);
        m_SprtSelect.gameObject.SetActive(false);
        this.UpdateBtnsStatus(eExtractStatus.NONE);
        // Auto feed chains another RandomFeed while CanRandomFeed allows it; the first refusal
        // ends auto feed and restores the buttons.
        if (m_IsAutoFeed)
        {//自动培养
            if (CanRandomFeed())
            {
                RandomFeed();
            }
            else
            {
                SetAutoFeedStatus(false);
            }
        }
    }

    void UpdateExtractedPropInfo(List<LegendGodFirstExtractPanel.stExtractBasicInfo> listExtractProp)
    {
        LegendGodDataManager dataMng = Instance.Get<LegendGodDataManager>();
        if (dataMng == null)
        {
            return ;
        }

        // Writes property data into the six placeholders in place; the index is passed to the data
        // manager as a string id.
        for (int i = 0; i < listExtractProp.Count; i++)
        {
            dataMng.GetLegendGodExtractPropInfo(listExtractProp[i].nPropIndex.ToString(), listExtractProp[i].nLevel,
                m_ListExtractPropInfo[i]);
        }
    }

    /// <summary>
    /// 更新抽取得到的属性
    /// </summary>
    /// <param name="listExtractProp">记录上一次的抽取属性信息</param>
    void UpdateExtractingPropData(List<LegendGodFirstExtractPanel.stExtractBasicInfo> listExtractProp)
    {
        LegendGodDataManager dataMng = Instance.Get<LegendGodDataManager>();
        if (dataMng == null)
        {
            return;
        }
        // Rebuilt from scratch with fresh objects, one per entry in the given list.
        m_ListLastExtractPropInfo.Clear();
        for (int i = 0; i < listExtractProp.Count; i++)
        {
            stLegendGodExtractProp  stTmp = new stLegendGodExtractProp();
            dataMng.GetLegendGodExtractPropInfo(listExtractProp[i].nPropIndex.ToString(), listExtractProp[i].nLevel,
                stTmp);
            m_ListLastExtractPropInfo.Add(stTmp);
        }
    }

    /// <summary>
    /// Clears and re-adds all rows, which reruns OnGridChange for each and redraws stars and result
    /// sprites.
    /// </summary>
    void UpdateExtractedShowInfo()
    {
        m_GridExtractPropInfo.ClearCustomGrid();
        for (int i = 0; i < m_ListExtractPropInfo.Count ; i++)
        {
            m_GridExtractPropInfo.AddCustomData(m_ListExtractPropInfo[i]);
        }
        m_GridExtractPropInfo.UpdateCustomView();
    }

    void UpdateExtractedShowInfoEffect()
    {
        this.m_CurRotateIndex = 0;
        PlayRotateEffect(m_CurRotateIndex);
    }

    /// <summary>
    /// Plays a 0-to-360-degree y rotation over 0.5 s on row nIndex; its finish callback advances to
    /// the next row, so rows animate one after another.
    /// </summary>
    void PlayRotateEffect(int nIndex)
    {
        // Past the last row the sequence ends with a message and unlocks the buttons.
        if (nIndex >= m_ListExtractPropInfo.Count)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UI_FengShen_Extract_11"), PromptType.Style.OK);
            UpdateBtnsStatus(eExtractStatus.NONE);
            return;
        }
        m_CurRotateIndex = nIndex;
        Transform transChild = m_GridExtractPropInfo.GetCustomTransItem(nIndex);
        if (transChild != null)
        {
            // The component is added only once per row and reused on later sequences.
            TweenRotation trTmp = transChild.gameObject.GetComponent<TweenRotation>();
            if (trTmp == null)
            {
                trTmp = transChild.gameObject.AddComponent<TweenRotation>();
            }
            Vector3 vecTo = Vector3.zero;
            vecTo.y = 360f;
            trTmp.from = Vector3.zero;
            trTmp.to = vecTo;
            trTmp.enabled = true;
            trTmp.duration = 0.5f;
            // SetOnFinished replaces any earlier callback so each rotation calls OnTweenRotateEnd
            // once.
            trTmp.SetOnFinished(OnTweenRotateEnd);
            trTmp.ResetToBeginning();
        }
    }

    void OnTweenRotateEnd()
    {
        // The row is redrawn with its new data as its rotation finishes, then the next row starts.
        m_GridExtractPropInfo.UpdateCustomData(m_ListExtractPropInfo[m_CurRotateIndex]);
        TweenRotation trTemp = this.transform.gameObject.GetComponent<TweenRotation>();
        UnityEngine.Object.Destroy(trTemp);
        PlayRotateEffect(++m_CurRotateIndex);
    }

    /// <summary>
    /// 设置上一次抽取的属性信息
    /// </summary>
    void UpdateExtractingShowInfo()
    {
        // Each slot gets the image and left and right star sprites of the last extract; slots
        // beyond the list keep their current images.
        for (int i = 0; i < m_ListLastExtractPropInfo.Count; i++)
        {
            SetExtractImg(i, m_ListLastExtractPropInfo[i].strExtractImg, 
                m_ListLastExtractPropInfo[i].strExtractLeftImg,
                m_ListLastExtractPropInfo[i].strExtractRightImg);
        }
    }

    /// <summary>
    /// 武魂属性解锁信息
    /// </summary>
    void SetLockerPropInfo()
    {
        int nNeedLevel = 0;
        int nExtractCount = m_ListExtractPropInfo.Count;
        bool bCanUnlock = false;
        string strPropName = string.Empty;
        for (int i = 0; i < LOCKER_PROP_COUNT; i++)
        {
            // Row i needs every property at (i+1)*10. Levels [25,30,22,40,21,60] have a minimum of
            // 21, so rows 0 and 1 (10 and 20) unlock and rows 2-5 stay grey.
            bCanUnlock = true;
            nNeedLevel = (i + 1) * PROP_QUALITY_UP_LEVEL;
            // With fewer than six properties loaded every row stays locked.
            if (nExtractCount < PROP_EXTRACT_COUNT)
            {
                bCanUnlock = false;
            }
            else
            {
                for (int j = 0; j < nExtractCount; j++)
                {
                    if (m_ListExtractPropInfo[j].nLevel < nNeedLevel)
                    {
                        bCanUnlock = false;
                        break;
                    }
                }
            }

            strPropName = TextManager.GetUIString("UI_FengShen_Extract_Locker_" + (i+1));
            if (!bCanUnlock)
            {
                m_ArryLockerProp[i].text = LabelTool.GreyString(strPropName);
            }
            else
            {
                // Unlocked rows are coloured with quality colour i from m_ListQuality.
                m_ArryLockerProp[i].text = GetColorText(i, strPropName);
            }
        }
    }


    /// <summary>
    /// 设置武魂精华值
    /// </summary>
    /// <param name="value"></param>
    void SetExtractValue(long value)
    {
        // Shows "cost/owned", with owned in white when enough and red when short, e.g. cost 100
        // and owned 40 gives "100/" followed by a red "40"; short also swaps the extract button
        // for the get-value button.
        if (value >= m_ConsumeExtractValue)
        {
            m_LabelExtractValue.text = m_ConsumeExtractValue + "/" + LabelTool.WhiteString(value.ToString());

            m_BtnExtract.gameObject.SetActive(true);
            m_BtnGetExtractValue.gameObject.SetActive(false);
        }
        else
        {
            m_LabelExtractValue.text = m_ConsumeExtractValue + "/" + LabelTool.RedString(value.ToString());

            m_BtnExtract.gameObject.SetActive(false);
            m_BtnGetExtractValue.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 设置银两值
    /// </summary>
    /// <param name="value"></param>
    void SetCapitalValue(long value)
    {
        // Same "cost/owned" format for gold, with no button change.
        if (value >= m_ConsumeCapitalValue)
        {
            m_LabelCapitalValue.text = m_ConsumeCapitalValue + "/" + LabelTool.WhiteString(value.ToString());
            
        }
        else
        {
            m_LabelCapitalValue.text = m_ConsumeCapitalValue + "/" + LabelTool.RedString(value.ToString());
        }
    }

    /// <summary>
    /// Same format for the consumed item count from the bag.
    /// </summary>
    void SetItemCount(long value)
    {
        if (value >= m_ConsumeItemCount)
        {
            m_LabelItemCount.text = m_ConsumeItemCount + "/" + LabelTool.WhiteString(value.ToString());

        }
        else
        {
            m_LabelItemCount.text = m_ConsumeItemCount + "/" + LabelTool.RedString(value.ToString());
        }
    }

    void UpdateBtnSaveStatus()
    {
        if (ObjectManager.mRole != null)
        {
            int nSavedStatus = 0;
            // Save stays enabled when no role exists, and otherwise is disabled only when the
            // role's saved flag equals HAVE_SAVE.
            ObjectManager.mRole.mDataObject.QueryPropInt("LegendQuechingSave", ref nSavedStatus);
            if (nSavedStatus == (int)eLegendQuechingSaveStatus.LEGEND_QUENCHING_HAVE_SAVE)
            {
                m_BtnSave.GetComponent<UIButton>().isEnabled=false;
            }
            else
            {
                m_BtnSave.GetComponent<UIButton>().isEnabled = true;
            }
        }
    }

    //===============
    void UpdateBtnsStatus(eExtractStatus eStatus)
    {
        // Idle re-enables the action buttons, hides cancel and shows auto extract, releases the
        // blocking collider and re-enables the consume icon; the save button follows the role's
        // saved flag.
        if (eStatus == eExtractStatus.NONE)
        {
            m_BtnExtract.GetComponent<UIButton>().isEnabled = true;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = true;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = true;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = true;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = true;
            if (m_BtnCancelAutoExtract.gameObject.activeInHierarchy)
            {
                m_BtnCancelAutoExtract.gameObject.SetActive(false);
            }
            if (!m_BtnAutoExtract.gameObject.activeInHierarchy)
            {
                m_BtnAutoExtract.gameObject.SetActive(true);
            }
            m_ExtractWndBoxCollider.enabled = false;
            m_SprtExtractConsume.GetComponent<BoxCollider>().enabled = true;
            UpdateBtnSaveStatus();
        }
        else if (eStatus == eExtractStatus.EXTRACTING)
        {
            // Extracting disables every action button and enables the blocking collider for the
            // length of the scroll.
            m_BtnExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnSave.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = false;
            m_ExtractWndBoxCollider.enabled = true;
            m_SprtExtractConsume.GetComponent<BoxCollider>().enabled = false;
        }
        else if (eStatus == eExtractStatus.SAVING)
        {
            // Saving disables the same buttons but leaves the blocking collider off.
            m_BtnExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnSave.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = false;
            m_SprtExtractConsume.GetComponent<BoxCollider>().enabled = false;
        }
        else if (eStatus == eExtractStatus.RAND_FEEDING)
        {
            // Random feeding locks the buttons without the blocking collider, so the feed grid
            // still receives input.
            m_BtnExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnSave.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = false;
            m_SprtExtractConsume.GetComponent<BoxCollider>().enabled = false;
        }
        else if (eStatus == eExtractStatus.AUTO_FEEDING)
        {
            // Same locking as random feeding; the auto and cancel-auto-feed swap is done by
            // SetAutoFeedStatus.
            m_BtnExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnSave.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = false;
            m_SprtExtractConsume.GetComponent<BoxCollider>().enabled = false;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = false;
        }
        else if (eStatus == eExtractStatus.AUTO_EXTRACTING)
        {
            // Auto extracting locks everything, shows the cancel button in place of the auto
            // button and blocks the extract area; cancel stays usable because it sits outside this
            // disabled set.
            m_BtnExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnRandFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoFeed.GetComponent<UIButton>().isEnabled = false;
            m_BtnSave.GetComponent<UIButton>().isEnabled = false;
            m_BtnAutoExtract.GetComponent<UIButton>().isEnabled = false;
            m_BtnCustomized.GetComponent<UIButton>().isEnabled = false;
            m_SprtExtractConsume.GetComponent<BoxCollider>().enabled = false;
            if (!m_BtnCancelAutoExtract.gameObject.activeInHierarchy)
            {
                m_BtnCancelAutoExtract.gameObject.SetActive(true);
            }
            m_BtnAutoExtract.SetActive(false);
            m_ExtractWndBoxCollider.enabled = true;
        }
    }

    //================
    //将星星放入缓存池
    void PushCache(GameObject obj)
    {
        // Pooled stars are hidden and parked under the feed window so they leave the row they were
        // drawn in.
        obj.SetActive(false);
        obj.transform.parent = m_ObjFeedInfoWnd.transform;
        // Contains keeps a star from being queued twice if it is pushed again.
        if (!m_QueStarCache.Contains(obj))
        {
            m_QueStarCache.Enqueue(obj);
        }
    }


    /// <summary>
    /// 获取缓冲链表中的一个星星节点
    /// </summary>
    /// <returns></returns>
    GameObject PopCache()
    {
        //缓存池里有闲置对象
        if (m_QueStarCache.Count > 0)
        {
            // Reuses a pooled star when available; otherwise a copy of the solid-star template is
            // made, which SetStars then reparents and resprites.
            return m_QueStarCache.Dequeue();
        }
        //缓存池为空，实体化一个星星并返回
        GameObject tempItem = UnityEngine.Object.Instantiate(m_ObjSolidStar) as GameObject;
        return tempItem;
    }

    void ClearCache()
    {
        // Destroys only pooled stars; stars still under grid rows are not in the queue.
        while (m_QueStarCache.Count > 0)
        {
            UnityEngine.Object.Destroy(m_QueStarCache.Dequeue());
        }
    }


    static List<string> GetQualityCfg()
    {
        //从配置中获取品质信息
        if (m_ListQuality == null)
        {
            m_ListQuality = new List<string>();
        }
        // When the static list is empty, returns a new list split from the comma-separated config
        // value without storing it, so callers assign the result to m_ListQuality.
        if (m_ListQuality.Count == 0)
        {
            string strTmps = GameConfigManager.GetConfigDataById("LegendGod_Extract_QualityType");
            string[] arryContent = strTmps.Split(',');
            return new List<string>(arryContent);
        }
        return m_ListQuality;
    }

    //根据品质索引设置文字颜色
    public static string GetColorText(int nColorIndex, string strContent)
    {
        // Reloads the quality list when empty; nColorIndex must be below its count
        // (SetLockerPropInfo passes 0-5).
        if (m_ListQuality == null || m_ListQuality.Count == 0)
        {
            m_ListQuality = GetQualityCfg();
        }
        string strQuality = m_ListQuality[nColorIndex];
        // Any keyword other than the six recognised names stays white.
        LabelTool.PetReLifeColorType eType = LabelTool.PetReLifeColorType.white;
        if (strQuality == "white")
        {
            eType = LabelTool.PetReLifeColorType.white;
        }
        else if (strQuality == "green")
        {
            eType = LabelTool.PetReLifeColorType.green;
        }
        else if (strQuality == "blue")
        {
            eType = LabelTool.PetReLifeColorType.blue;
        }
        else if (strQuality == "purple")
        {
            eType = LabelTool.PetReLifeColorType.purple;
        }
        else if (strQuality == "orange")
        {
            eType = LabelTool.PetReLifeColorType.orange;
        }
        else if (strQuality == "red")
        {
            eType = LabelTool.PetReLifeColorType.red;
        }

        return LabelTool.SetPetReLifeColor(eType, strContent);
    }

    void ShowWnd(eExtractWnd eWnd, bool bShow, bool isFirstOpen = false,object args=null)
    {
        // Showing EXTRACT first hides the customized and auto-extract windows.
        if (eWnd == eExtractWnd.EXTRACT)
        {
            if (bShow)
            {
                ShowWnd(eExtractWnd.CUSTOMIZED, false);
                ShowWnd(eExtractWnd.AUTO_EXTRACT, false);
                m_ObjExtractInfoWnd.SetActive(true);
                if (isFirstOpen)
                {//第一次显示时，刷新数据
                    // First open sends the LOOK request, then slides the window from x 0 to -600
                    // and redraws the last extract icons when the slide ends.
                    ReqExtractPropInfo();
                    //重置界面原始坐标
                    m_ObjExtractInfoWnd.transform.localPosition = Vector3.zero;
                    Vector3 vecTo = Vector3.zero;
                    vecTo.x = -600;
                    TweenPosition itemTween = m_ObjExtractInfoWnd.GetComponent<TweenPosition>();
                    if (itemTween == null)
                    {
                        itemTween = m_ObjExtractInfoWnd.AddComponent<TweenPosition>();
                    }
                    itemTween.from = Vector3.zero;
                    itemTween.to = vecTo;
                    itemTween.ResetToBeginning();
                    itemTween.SetOnFinished(
                        delegate(){
                            this.UpdateExtractingShowInfo();
                        }
                    );
                    itemTween.PlayForward();
                }
            }
            else
            {
                m_ObjExtractInfoWnd.SetActive(false);
            }
        }
        else if (eWnd == eExtractWnd.FEED)
        {
            // The feed window has no dependent windows; it is just toggled.
            m_ObjFeedInfoWnd.SetActive(bShow);
        }
        else if (eWnd == eExtractWnd.AUTO_EXTRACT)
        {
            if (bShow)
            {
                // First open reloads the selection from s_strAutoExtractCustomizedProps; reopening
                // after the selection list keeps the current slots.
                if (isFirstOpen)
                {
                    this.ResetPropCustomized();
                }
                // The six slot labels show the names stored in m_ArrySelectedProp.
                for (int i = 0; i < m_ArryLabel.Length; i++)
                {
                    (m_ArryLabel[i].transform.FindChild("Label")).GetComponent<UILabel>().text = TextManager.GetUIString(m_ArrySelectedProp[i].strPropName);
                }
                m_ObjAutoExtractWnd.SetActive(true);
                // Hiding EXTRACT here only deactivates it, so the nested call ends without further
                // recursion.
                ShowWnd(eExtractWnd.EXTRACT, false);
                ShowWnd(eExtractWnd.CUSTOMIZED, false);
            }
            else
            {
                m_ObjAutoExtractWnd.SetActive(false);
            }
        }
        else if (eWnd == eExtractWnd.CUSTOMIZED)
        {
            if (bShow)
            {
                // First open reloads the selection from s_strCustomizedProps; the loop below
                // labels four slots, and UpdatePropSelected recomputes cost and the confirm button
                // state.
                if (isFirstOpen)
                {
                    this.ResetPropCustomized();
                }
                //更新定制化属性环绕信息
                for (int i = 0; i < m_ArryCustomizedBtn.Length; i++)
                {
                    (m_ArryCustomizedBtn[i].transform.FindChild("Label")).GetComponent<UILabel>().text = TextManager.GetUIString(m_ArrySelectedProp[i].strPropName);
                }
                //属性信息暂时默认第一条
                this.UpdatePropSelected(m_ArrySelectedProp[0], 0);

                m_ObjCustomizedWnd.SetActive(true);
                ShowWnd(eExtractWnd.EXTRACT, false);
                ShowWnd(eExtractWnd.AUTO_EXTRACT, false);
            }
            else
            {
                m_ObjCustomizedWnd.SetActive(false);
            }
        }
        else if (eWnd == eExtractWnd.CUSTOMIZED_SELECT)
        {
            // The list always starts with a "none" entry of index -1 followed by every property,
            // so a slot can be cleared.
            m_ObjCustomizedSelectWnd.SetActive(bShow);
            if (bShow)
            {
                GetAllPropData();
                m_GridCustomizedSelect.ClearCustomData();
                stSelectedProp stTmp = new stSelectedProp();
                stTmp.nPropIndex = -1;
                stTmp.strPropName = "UI_FengShen_Extract_20";
                m_GridCustomizedSelect.AddCustomData(stTmp);
                for (int i = 0; i < m_ListPropAll.Count; i++)
                {
                    m_GridCustomizedSelect.AddCustomData(m_ListPropAll[i]);
                }
                m_GridCustomizedSelect.UpdateCustomView();

                // args must be a boxed int slot index; unboxing anything else throws.
                this.m_CurCustomizedBtnIndex = (int)args;
            }
            //定制化隐藏则主界面显示，定制化显示则主界面隐藏
            if (this.m_IsCustomized)
            {
                // Opening the list hides its parent window and closing it shows the parent again,
                // without isFirstOpen so the current slots stay.
                ShowWnd(eExtractWnd.CUSTOMIZED, !bShow);
            }
            else
            {
                ShowWnd(eExtractWnd.AUTO_EXTRACT, !bShow);
            }
        }
    }

    void ResetPropCustomized()
    {
        // The saved string is six indices each followed by a comma, e.g. "5,-1,8,-1,-1,-1," splits
        // into seven entries, of which the first six are read.
        string[] arryStrPropIndex = this.GetCustomizedProps();
        if (arryStrPropIndex != null)
        {
            GetAllPropData();
            for (int i = 0; i < LOCKER_PROP_COUNT; i++)
            {
                // Entries that don't parse become 0 through the IntParse default.
                m_ArrySelectedProp[i].nPropIndex = UtilTools.IntParse(arryStrPropIndex[i],0);
                if (m_ArrySelectedProp[i].nPropIndex > -1)
                {
                    // Non-empty slots get the name of their index from the property list, empty
                    // slots the "none" string.
                    m_ArrySelectedProp[i].strPropName = TextManager.GetUIString(this.GetPropNameByIndex(m_ArrySelectedProp[i].nPropIndex));
                }
                else
                {
                    m_ArrySelectedProp[i].strPropName = TextManager.GetUIString("UI_FengShen_Extract_20");
                }
            }
            // Ends by calling UpdatePropSelected on slot 0, which recounts the selected slots for
            // the current mode.
            this.UpdatePropSelected(m_ArrySelectedProp[0], 0);
        }
    }

    string GetPropNameByIndex(int nPropIndex)
    {
        GetAllPropData();
        for (int i = 0; i < m_ListPropAll.Count; i++)
        {
            if (nPropIndex == m_ListPropAll[i].nPropIndex)
            {
                return m_ListPropAll[i].strPropName;
            }
        }
        // Unknown indices fall back to the "none" key.
        return "UI_FengShen_Extract_20";
    }

    void OnClickAutoExtractCustomizedBtn(GameObject go)
    {
        string strName = go.name;
        int nIndex = strName.IndexOf("btn");
        if (nIndex > -1)
        {
            // "btn3" gives 3 and so slot 2; the offset 3 is the length of "btn", matching the
            // customized handler below.
            int nNum = UtilTools.IntParse(strName.Substring(nIndex + 3), 0);
            ShowWnd(eExtractWnd.CUSTOMIZED_SELECT, true, true, nNum - 1);
        }
    }
    void OnClickCustomizedBtn(GameObject go)
    {
        string strName = go.name;
        int nIndex = strName.IndexOf("btn");
        if (nIndex > -1)
        {
            int nNum = UtilTools.IntParse(strName.Substring(nIndex + ("btn".Length)), 0);
            ShowWnd(eExtractWnd.CUSTOMIZED_SELECT, true, true, nNum - 1);
        }
    }

    void OnClickCustomizedCheckbox(GameObject go)
    {
        string strName = go.name;
        int nIndex = strName.IndexOf("checkBox");
        if (nIndex > -1)
        {
            // "checkBox4" sets the required match count to 4; the value follows the clicked box's
            // name, not its toggle state.
            m_CustomizedPropMatchCount = UtilTools.IntParse(strName.Substring(nIndex + ("checkBox".Length)), 0);
        }
    }


    /// <summary>
    /// 获取所有属性的数据
    /// </summary>
    void GetAllPropData()
    {
        LegendGodDataManager dataMng = Instance.Get<LegendGodDataManager>();
        if (dataMng == null)
        {
            return ;
        }
        // Loaded once from the data manager; Clear doesn't empty this list, so later calls reuse
        // it.
        if (m_ListPropAll.Count == 0)
        {
            Legend_god_quenching_basepackDataVo[] arry = dataMng.GetAllQuenchingbasePack();
            if (arry != null)
            {
                for (int i = 0; i < arry.Length; i++)
                {
                    stSelectedProp stTmp = new stSelectedProp();
                    // Ids that fail to parse become 0.
                    stTmp.nPropIndex = UtilTools.IntParse(arry[i].ID, 0);
                    stTmp.strPropName = dataMng.GetLegendGodExtractPropName(arry[i].ModifyPack);
                    m_ListPropAll.Add(stTmp);
                }
            }
        }
    }

    //数据抽取属性格子
    void OnGridCustomizedChange(UIGridItem item)
    {
        if (item == null)
        {
            return;
        }

        // Entries already selected in at least two slots are shown disabled; all others stay
        // clickable.
        stSelectedProp stTmp = (stSelectedProp)item.oData;
        UIButton btnPropList = (item.transform.FindChild("BtnProp")).GetComponent<UIButton>();
        if (btnPropList != null)
        {
            (btnPropList.transform.FindChild("Label")).GetComponent<UILabel>().text = TextManager.GetUIString(stTmp.strPropName);
            if (IsPropSelected(stTmp.nPropIndex))
            {
                btnPropList.isEnabled = false;
            }
            else
            {
                btnPropList.isEnabled = true;
            }
        }
    }

    public void OnClickSubItem(UIGridItem oItem, GameObject OSubItem)
    {
        if (oItem == null)
        {
            return;
        }
        // Only clicks on a grid entry with a valid index are handled.
        int nIndex = oItem.GetIndex();
        if (nIndex < 0)
        {
            return;
        }
        stSelectedProp stTmp = (stSelectedProp)oItem.oData;
        // The click writes into the slot the list was opened for, then closes the list, which
        // shows and relabels the parent window.
        if (!IsPropSelected(stTmp.nPropIndex))
        {
            this.UpdatePropSelected(stTmp, m_CurCustomizedBtnIndex);
            ShowWnd(eExtractWnd.CUSTOMIZED_SELECT, false);
        }
    }

    bool IsPropSelected(int nPropIndex)
    {
        // -1 is never treated as taken, so the "none" entry can fill any number of slots.
        if (nPropIndex == -1)
        {
            return false;
        }
        int nSameTimes = 0;
        for (int i = 0; i < m_ArrySelectedProp.Length; i++)
        {
            if (nPropIndex == m_ArrySelectedProp[i].nPropIndex)
            {
                nSameTimes++;
                // Returns true only once the index appears in two slots; one occurrence still
                // counts as free. Slots [5,-1,...] give false for 5, and slots [5,5,...] give
                // true.
                if (nSameTimes >= 2)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 属性选择时的更新操作
    /// </summary>
    void UpdatePropSelected(stSelectedProp propInfo, int nBtnIndex)
    {
        // The slot is overwritten in place since the array holds structs.
        m_ArrySelectedProp[nBtnIndex].nPropIndex = propInfo.nPropIndex;
        m_ArrySelectedProp[nBtnIndex].strPropName = propInfo.strPropName;
        m_nSelPropCount = 0;
        // Customized mode counts only slots 0-3 and then checks the customization cost; auto mode
        // counts all six with no cost check.
        if (m_IsCustomized)
        {
            for (int i = 0; i < 4; i++)
            {
                if (m_ArrySelectedProp[i].nPropIndex > -1)
                {//不为-1则表明是选择到了属性值，有效
                    m_nSelPropCount++;
                }
            }

            //更新属性长度信息
            bool bIsEnougnQuenchingCount = UpdateCustomizedConsumeInfo(m_nSelPropCount);
            //能够获取得起则开启定制，否则关闭定制。
            if (bIsEnougnQuenchingCount)
            {
                // Confirm is enabled only when UpdateCustomizedConsumeInfo reports enough
                // customization count for the number of selected properties.
                m_BtnConfirmCustomized.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                m_BtnConfirmCustomized.GetComponent<UIButton>().isEnabled = false;
            }
        }
        else
        {
            for (int i = 0; i < LOCKER_PROP_COUNT; i++)
            {
                if (m_ArrySelectedProp[i].nPropIndex > -1)
                {//不为-1则表明是选择到了属性值，有效
                    m_nSelPropCount++;
                }
            }
        }
    }

    /// <summary>
    /// 更新培养相关信息区
    /// </summary>
    void UpdateQuenchingTime(int nValue)
    {
        // Also writes the value back into the shared god info, which UpdateCustomizedConsumeInfo
        // reads for the available count.
        m_LabelQuenchingTime.text = TextManager.GetString("UI_FengShen_Extract_22", nValue);
        m_CurLegendGodInfo.mQuenchingTime = nValue;
    }

    /// <summary>
    /// 更新定制化消耗值
    /// </summary>
    /// <param name="nCustomizedCount"></param>
    /// <returns>返回值为true，意味着有足够次数进行属性定制化</returns>
    bool UpdateCustomizedConsumeInfo(int nCustomizedCount)
    {
        // Config is read once: after the first ':' comes a comma list of costs by selection count,
        // e.g. "k:1,2,4,8" gives [1,2,4,8].
        if (m_ListCustomizedConsumeCount.Count == 0)
        {
            //从配置中获取定制化消耗
            string strCustomizedCount = GameConfigManager.GetConfigDataById("LegendGod_Extract_Customized_Consume");
            string[] arrStrCombine = strCustomizedCount.Split(':');
            if (arrStrCombine.Length > 1)
            {
                string strTmp = arrStrCombine[1];
                string[] arryConsume = strTmp.Split(',');
                if (arryConsume != null)
                {
                    for (int i = 0; i < arryConsume.Length; i++)
                    {
                        m_ListCustomizedConsumeCount.Add(UtilTools.IntParse(arryConsume[i], 0));
                    }
                }
            }
        }

        // With nothing selected the label shows "0/available" and customization is refused.
        if (nCustomizedCount <= 0)
        {
            m_LabelQuenchingTimeConsume.text = "0/" + m_CurLegendGodInfo.mQuenchingTime;
            return false;
        }
        
        // The cost for n properties is entry n-1: with [1,2,4,8] and 3 properties the cost is 4,
        // so 5 available shows "4/5" and returns true, while 3 available shows "4/" followed by a
        // red "3" and returns false.
        if (nCustomizedCount <= m_ListCustomizedConsumeCount.Count)
        {//否则，根据属性列表索引获取消耗的定制化次数
            int nConsumeCount = m_ListCustomizedConsumeCount[nCustomizedCount - 1];
            if (m_LabelQuenchingTimeConsume != null)
            {
                if (nConsumeCount <= m_CurLegendGodInfo.mQuenchingTime)
                {//当次数足够时
                    m_LabelQuenchingTimeConsume.text = nConsumeCount + "/" + m_CurLegendGodInfo.mQuenchingTime;
                    return true;
                }
                m_LabelQuenchingTimeConsume.text = nConsumeCount + "/" + LabelTool.RedString(m_CurLegendGodInfo.mQuenchingTime.ToString());
                return false;
            }
        }
        
        // More properties than configured costs, or a missing label, returns false without
        // updating the label.
        return false;
    }

    // 保存上次操作
    void SaveCustomizedProps()
    {   
        // Writes all six slots, each followed by a comma, in the format ResetPropCustomized reads
        // back.
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < LOCKER_PROP_COUNT; i++ )
        {
            strBuilder.Append(m_ArrySelectedProp[i].nPropIndex);
            strBuilder.Append(",");
        }

        // Goes to the string of the current mode, so the two windows keep separate selections.
        if (this.m_IsCustomized)
        {
            s_strCustomizedProps = strBuilder.ToString();
        }
        else
        {
            s_strAutoExtractCustomizedProps = strBuilder.ToString();
        }
    }

    //获取保存的属性信息字符串列表
    string[] GetCustomizedProps()
    {
        // Split on the saved string of the current mode; the default strings hold six "-1"
        // entries.
        if (this.m_IsCustomized)
        {
            return s_strCustomizedProps.Split(',');
        }
        else
        {
            return s_strAutoExtractCustomizedProps.Split(',');
        }
    }
}
