/*
 * Runs a popup with several shop tabs whose contents come from the server. Choosing a tab in the
 * left radio group maps to a SHOP_TYPE, and ChangeShopType sends a retrieve request. The reply
 * comes back through custom callback 204 and fills either the goods grid (grid) or the exchange
 * grid (gridExchange). A goods purchase goes through the buy detail panel and, for some shop
 * types, a currency check before the buy message is sent. An exchange entry opens one of two
 * confirmation panels; the second gathers pack stacks into chooseItemList through OnSetDateInfo.
 * m_curShopType is read by almost every handler, and OnHide resets it to 0.
 */
using System;
using System.Collections.Generic;
using SysUtils;
using UnityEngine;
public class EquipmenetShopPanel : IView
{
    /// <summary>
    /// Sub-command codes read from the third entry of a callback-204 message; OnRefShopInfo
    /// branches on them.
    /// </summary>
    public enum SERVER_SUB_MSG
    {
        SC_SUB_SHOP_BUY_SUC = 1,  
        SC_SUB_SHOP_RETRIEVE,
        SC_SUB_SHOP_REFRESH_STAT,
    }

    /// <summary>
    /// Sub-commands sent with CLIENT_CUSTOMMSG_SHOP_MANAGER; in every send below the shop type
    /// follows as the next argument, and the buy request adds the goods index after it.
    /// </summary>
    public enum CLIENT_SUB_MSG
    {
        CS_SUB_SHOP_REFRESH = 1,
        CS_SUB_SHOP_BUY,
        CS_SUB_SHOP_RETRIEVE,
    }

    /// <summary>
    /// These numeric values are sent to the server and compared with the type it returns, so
    /// renumbering them changes the protocol. The mapping to radio button indexes is separate and
    /// lives in OnGroupChangeEvent and OnSetGroupSelectIndex.
    /// </summary>
    public enum SHOP_TYPE
    {
        SHOP_TYPE_SMELT = 1,

        SHOP_TYPE_HONOUR = 2,

        SHOP_TYPE_ACHIETICS = 3,

        SHOP_TYPE_MYSTERY = 4,

        SHOP_TYPE_BLACKSTORE = 5,

        SHOP_TYPE_EXCHANGESHOP = 6,

        SHOP_TYPE_ROSE = 7,

        SHOP_TYPE_ONEONONE = 8,

        SHOP_TYPE_PUZZLEINFO = 9,

        SHOP_TYPE_ORE = 10,
    }
    /// <summary>
    /// One pending pick for a type-3 exchange, keyed by Uid in chooseItemList. itemCount is how
    /// many units of that pack stack were picked, and on confirm the three fields are sent in the
    /// order Uid, itemId, itemCount.
    /// </summary>
    public class chooseItem
    {
        public string Uid;
        public string itemId;
        public int itemCount;
    }
    public class ServerDataInfo
    {
        public int id;
        public int isBuy;
    }
    /// <summary>
    /// Per-cost-item result built by GetType1BtnEnabel; isPick is true when the pack holds at least
    /// the required amount of that item.
    /// </summary>
    public class PickInfoData
    {
        public bool isPick;
    }
    /// <summary>
    /// Timer key shared by RefTime, which starts the black store countdown, and OnHide, which
    /// destroys it.
    /// </summary>
    private const string EQUIPMENETSHOPPANEL_BLACKSTORE = "EquipmenetShopPanel_BlackStore";
    public const string NAME = "EquipmenetShopPanel";
    private UIGrid grid;
    private UIGrid gridExchange;
    private UIButton m_btnClosePanel;
    private UIButton m_btnCloseFrame;
    private UILabel m_lblMoney;
    private UILabel m_lblSmat;
    private UILabel m_freeTimeTips;
    private RadioButtonGroup m_radiobuttongroup;
    private GameObject m_blackstoreBtn;
    private UIButton m_refreshBtn;
    /// <summary>
    /// Black store remaining time from callback 209. RefTime divides it by 1000 before starting the
    /// timer, e.g. 90000 becomes a count of 90.
    /// </summary>
    private long m_blackstoretime;
    /// <summary>
    /// Set from callback 209 and read by ShowRefresh to decide whether the refresh button shows on
    /// the black store tab.
    /// </summary>
    private bool m_blackstorerefreshvisible;
    private GameObject buyPanel;
    private UILabel m_lblSelectName;
    private UILabel m_lblSelectContent;
    private UILabel m_lblNeedJob;
    private UILabel m_lblNeedLv;
    private UILabel m_lblBaseVaule;
    private UIButton m_btnCancel;
    private UIButton m_btnSure;
    private UISprite m_smeltIcon;
    private UILabel m_title;
    private UIScrollView m_panExchangeView;
    private UIScrollView m_panRoleView;
    private GameObject m_exchangeBtn;
    private GameObject m_LongHunBtn;
    private UIGrid m_packageGrid;
    private UIGrid m_selectedGrid;
    private GameObject mpanType1;
    private GameObject mpanType2;
    private UIButton mbtnType1OK;
    private UIButton mbtnType1Cancel;
    private UIButton mbtnType1Close;
    private UIButton mbtnType2OK;
    private UIButton mbtnType2Cancel;
    private UIButton mbtnType2Close;
    /// <summary>
    /// Slot position, exchange ID, change type and required item count of the exchange entry
    /// clicked last. OnSelectGridExchangeItem sets them together; the first three are sent back in
    /// the CLIENT_CUSTOMMSG_ITEM_EXCHANGE message.
    /// </summary>
    private int m_exchangePostion;
    private int m_exchangeIndex;
    private int m_exchangeType;
    /// <summary>
    /// Total units picked for the current type-3 exchange, recomputed by RefIconData. It is
    /// compared with m_maxCount both to enable the OK button and to refuse further picks in
    /// OnSelectItemItem.
    /// </summary>
    private int m_selectCount;
    private int m_maxCount;
    private UILabel m_lblName;
    private GameObject m_SelectMainOgj;
    private GameObject m_SelectOgj;
    private UILabel m_numCount;
    private UISlider mSlider;
    private UIScrollView mLeftview;
    /// <summary>
    /// Goods of the current non-exchange shop, rebuilt on each retrieve reply. BuySucceed finds the
    /// bought entry here by index and item ID.
    /// </summary>
    public List<object> mEquipGoodList = new List<object>();
    /// <summary>
    /// Fresh copies of exchange definitions in the order the server listed them; BuySucceed uses
    /// the returned position directly as an index into this list.
    /// </summary>
    public List<object> mExchangeGoodList = new List<object>();
    /// <summary>
    /// Pack unique ID to chooseItem; this is the master record of type-3 picks, and chooseUidList,
    /// selectedList and tempItem are all rebuilt from it by RefIconData.
    /// </summary>
    private Dictionary<string, object> chooseItemList = new Dictionary<string, object>();
    private List<string> chooseUidList = new List<string>();
    private List<object> selectedList = new List<object>();
    /// <summary>
    /// Server index of the goods entry selected last, sent with the buy request. While it is -1 the
    /// buy button in the detail panel does nothing.
    /// </summary>
    private int miSelectRoleIndex = -1;
    /// <summary>
    /// Non-null exchange definitions loaded by InitView; retrieve replies carry only IDs, which are
    /// looked up here.
    /// </summary>
    private List<object> exchangeDataList = new List<object>();
    /// <summary>
    /// Display copies of picked stacks keyed by unique ID; each copy's stackNumber holds the picked
    /// count, not the pack count.
    /// </summary>
    private Dictionary<string, PackItemInfo> tempItem = new Dictionary<string, PackItemInfo>();
    /// <summary>
    /// Cached result of GetItemExchegefoList; a null or empty value makes InitView load it again.
    /// </summary>
    private List<EquipmenetShopPanelDataManager.ItemExchangeInfoData> mItemExchangeDataList;
    private UISprite m_moneyBack;
    /// <summary>
    /// Active tab. After OnHide it is 0, which matches no SHOP_TYPE member, so the next
    /// ChangeShopType with any listed type counts as a change.
    /// </summary>
    private SHOP_TYPE m_curShopType;

    public EquipmenetShopPanel()
        : base(NAME)
    {
        bEarlyZ = true;
        maskSize = new Vector3(900f, 430f);
    }

    /// <summary>
    /// Finds widgets by hierarchy path and wires the four custom grids and the radio group. It then
    /// hides the buy panel, both exchange panels, the black store tab and the refresh button, so
    /// only the role view is visible until a tab is chosen.
    /// </summary>
    public override void OnStart()
    {
        isPop = true;
        isHideMainView = true;
        isShowBlackBg = true;

        // Each grid gets a fill callback, which draws one row from its oData, and a click handler;
        // StartCustom is called only after both are bound.
        grid = GetChild<UIGrid>("RoleView/Grid");
        grid.enabled = true;
        grid.BindCustomCallBack(OnGridChange);
        grid.SelectItem = OnSelectGridItem;
        grid.StartCustom();

        // The exchange grid reports clicks on named children through fnonClickSubItem, so handlers
        // branch on the child's name rather than on row selection.
        gridExchange = GetChild<UIGrid>("ExchangeView/Grid");
        gridExchange.enabled = true;
        gridExchange.BindCustomCallBack(OnGridExchangeChange);
        gridExchange.fnonClickSubItem = OnSelectGridExchangeItem;
        gridExchange.StartCustom();

        // The package grid lists pack stacks that an exchange accepts, and the selected grid lists
        // what has been picked so far. Both are used only by the type-3 exchange panel.
        m_packageGrid = GetChild<UIGrid>("ExchangeType2BuyPlane/Pack/ContainerPanel/Grid");
        m_packageGrid.enabled = true;
        m_packageGrid.BindCustomCallBack(OnGridSelectItemChange);
        m_packageGrid.fnonClickSubItem = OnSelectItemItem;
        m_packageGrid.StartCustom();

        m_selectedGrid = GetChild<UIGrid>("ExchangeType2BuyPlane/Pack2/ContainerPanel/Grid");
        m_selectedGrid.enabled = true;
        m_selectedGrid.BindCustomCallBack(OnGridChooseItemChange);
        m_selectedGrid.fnonClickSubItem = OnChooseItemItem;
        m_selectedGrid.StartCustom();

        m_panRoleView = GetChild<UIScrollView>("RoleView");
        m_panExchangeView = GetChild<UIScrollView>("ExchangeView");

        m_panRoleView.gameObject.SetActive(true);
        m_panExchangeView.gameObject.SetActive(false);

        buyPanel = GetChild("BuyPanel");
        buyPanel.gameObject.SetActive(false);

        m_lblSelectName = GetChild<UILabel>("BuyPanel/name");
        m_lblSelectContent = GetChild<UILabel>("BuyPanel/content");
        m_lblNeedJob = GetChild<UILabel>("BuyPanel/NeedJob");
        m_lblNeedLv = GetChild<UILabel>("BuyPanel/NeedLevel");
        m_lblBaseVaule = GetChild<UILabel>("BuyPanel/BaseVaule");

        m_smeltIcon = GetChild<UISprite>("smatBack/smeltIcon");
        m_title = GetChild<UILabel>("Title");

        m_moneyBack = GetChild<UISprite>("moneyBack");

        m_lblMoney = GetChild<UILabel>("moneyBack/Moneyvaule");
        m_lblSmat = GetChild<UILabel>("smatBack/Smatvaule");

        m_btnClosePanel = GetChild<UIButton>("BG/CloseButton");
        m_btnCloseFrame = GetChild<UIButton>("BuyPanel/BG/CloseButton");
        m_btnCancel = GetChild<UIButton>("BuyPanel/btnCancel");
        m_btnSure = GetChild<UIButton>("BuyPanel/btnBuy");
        m_freeTimeTips = GetChild<UILabel>("FreeTimeTip");

        mLeftview = GetChild<UIScrollView>("LeftPanel");
        m_blackstoreBtn = GetChild("LeftPanel/Group/BlackButton");
        m_refreshBtn = GetChild<UIButton>("refreshButton");
        // The black store tab stays hidden until callback 209 reports the store as open.
        m_blackstoreBtn.SetActive(false);
        m_refreshBtn.gameObject.SetActive(false);

        m_radiobuttongroup = GetChild<RadioButtonGroup>("LeftPanel/Group");
        m_radiobuttongroup.GroupChangeEvent = OnGroupChangeEvent;
        m_radiobuttongroup.Init();

        m_exchangeBtn = GetChild("LeftPanel/Group/ExchangeButton");
        m_LongHunBtn = GetChild("LeftPanel/Group/OneOnOneButton");

        // When Language.IS_Voerseas is set, the exchange and OneOnOne tabs follow their Config
        // switches; otherwise both tabs always show.
        if (Language.IS_Voerseas)
        {
            if (Config.functionBtn_ExchangeShop == true)
                m_exchangeBtn.SetActive(true);
            else
                m_exchangeBtn.SetActive(false);

            if (Config.functionBtn_1vs1 == true)
                m_LongHunBtn.SetActive(true);
            else
                m_LongHunBtn.SetActive(false);
        }
        else
        {
            m_exchangeBtn.SetActive(true);
            m_LongHunBtn.SetActive(true);
        }

        mpanType1 = GetChild("ExchangeType1BuyPlane");
        mpanType2 = GetChild("ExchangeType2BuyPlane");
        mpanType1.gameObject.SetActive(false);
        mpanType2.gameObject.SetActive(false);
        m_lblName = GetChild<UILabel>("ExchangeType1BuyPlane/Solt/name");

        mbtnType1Close = GetChild<UIButton>("ExchangeType1BuyPlane/ButtonClose");
        mbtnType1OK = GetChild<UIButton>("ExchangeType1BuyPlane/ButtonOK");
        mbtnType1Cancel = GetChild<UIButton>("ExchangeType1BuyPlane/ButtonCancel");

        mbtnType2Close = GetChild<UIButton>("ExchangeType2BuyPlane/ButtonClose");
        mbtnType2OK = GetChild<UIButton>("ExchangeType2BuyPlane/ButtonOK");
        mbtnType2Cancel = GetChild<UIButton>("ExchangeType2BuyPlane/ButtonCancel");

        m_SelectMainOgj = GetChild("ExchangeType1BuyPlane");
        m_SelectOgj = GetChild("ExchangeType1BuyPlane/Pack/GameObject");

        m_numCount = GetChild<UILabel>("ExchangeType2BuyPlane/count");
        mSlider = GetChild<UISlider>("Slider");

        // Lays out the tab buttons again, since some of them were just shown or hidden above.
        RePositionGrid();
    }

    /// <summary>
    /// Asks for the exchange config asset; it arrives in OnConfigLoaded with the same path in store
    /// slot 0.
    /// </summary>
    public override void OnCreate(object arge)
    {
        SetConfig(ResourceDefine.XMLPath + "ItemExchange");
    }

    public override void OnConfigLoaded(VarStore store)
    {
        string path = store[0] as string;
        TextAsset bytes = store[1] as TextAsset;
        // Both slots are read into locals before Collect is called.
        store.Collect();
        // Parses only when the path matches and the asset is present, using Unity's object-to-bool
        // conversion on the TextAsset.
        if (path == (ResourceDefine.XMLPath + "ItemExchange") && bytes)
        {
            EquipmenetShopPanelDataManager.PaserItemExchange(bytes.bytes);
        }
    }

    /// <summary>
    /// Maps the selected radio index to a shop type: 0 OneOnOne, 1 Achietics, 2 Smelt, 3 black
    /// store, 4 exchange, 5 Rose, 6 Ore. Indexes 1 and 2 also need their function unlocked. When a
    /// function is locked, the selection is set back to the current tab and a notice is shown, and
    /// no request is sent.
    /// </summary>
    void OnGroupChangeEvent(GameObject button)
    {
        if (m_radiobuttongroup.SelectedIndex == 0)
        {
            ChangeShopType(SHOP_TYPE.SHOP_TYPE_ONEONONE); // 龙魂商店,最左边的按钮
        }
        else if (m_radiobuttongroup.SelectedIndex == 1)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Jingjichang))
            {
                ChangeShopType(SHOP_TYPE.SHOP_TYPE_ACHIETICS); // 战魂商店
            }
            else
            {
                // Puts the radio selection back on the tab for m_curShopType before the
                // locked-function notice appears.
                OnBackSelectedIndex();
                SystemText.ShowNoneSystemText(TextManager.GetString("equip_smelt_012"));
            }
        }
        else if (m_radiobuttongroup.SelectedIndex == 2)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShenMiShangDian))
            {
                ChangeShopType(SHOP_TYPE.SHOP_TYPE_SMELT); // 熔炼商店
            }
            else
            {
                OnBackSelectedIndex();
                SystemText.ShowNoneSystemText(TextManager.GetString("equip_smelt_012"));
            }
        }
        else if (m_radiobuttongroup.SelectedIndex == 3)
        {
            ChangeShopType(SHOP_TYPE.SHOP_TYPE_BLACKSTORE);  // 黑石（水晶）商店
        }
        else if (m_radiobuttongroup.SelectedIndex == 4)
        {
            ChangeShopType(SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP);  // 兑换商店
        }
        else if (m_radiobuttongroup.SelectedIndex == 5)
        {
            ChangeShopType(SHOP_TYPE.SHOP_TYPE_ROSE);  // 玫瑰商店 
        }
        else if (m_radiobuttongroup.SelectedIndex == 6)   // 矿石商店
        {
            ChangeShopType(SHOP_TYPE.SHOP_TYPE_ORE);
        }
    }

    void OnBackSelectedIndex()
    {
        OnSetGroupSelectIndex(m_curShopType);
    }

    /// <summary>
    /// Reverse of OnGroupChangeEvent. It first lets ShowShopByLevel replace the type, then selects
    /// the matching radio index. Types without a case here (Honour, Mystery, PuzzleInfo or 0) leave
    /// SelectedIndex as it was.
    /// </summary>
    void OnSetGroupSelectIndex(SHOP_TYPE type)
    {
        SHOP_TYPE newType = ShowShopByLevel(type);
        switch (newType)
        {
            case SHOP_TYPE.SHOP_TYPE_ACHIETICS:
                m_radiobuttongroup.SelectedIndex = 1;
                break;
            case SHOP_TYPE.SHOP_TYPE_SMELT:
                m_radiobuttongroup.SelectedIndex = 2;
                break;
            case SHOP_TYPE.SHOP_TYPE_BLACKSTORE:
                m_radiobuttongroup.SelectedIndex = 3;
                break;
            case SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP:
                m_radiobuttongroup.SelectedIndex = 4;
                break;
            case SHOP_TYPE.SHOP_TYPE_ROSE:
                m_radiobuttongroup.SelectedIndex = 5;
                break;
            case SHOP_TYPE.SHOP_TYPE_ONEONONE: // 龙魂商店,最左边的按钮
                m_radiobuttongroup.SelectedIndex = 0;
                break;
            case SHOP_TYPE.SHOP_TYPE_ORE: // 矿石商店，武器升星材料
                m_radiobuttongroup.SelectedIndex = 6;
                break;
        }

        // Moves the left scroll slider in proportion to the tab index, e.g. index 3 with 7 tabs
        // gives 3 / 7 ≈ 0.43.
        mSlider.value = m_radiobuttongroup.SelectedIndex * 1.0f / m_radiobuttongroup.list.Count;
        mLeftview.UpdatePosition();
    }

    /// <summary>
    /// With no argument the panel opens on the OneOnOne tab.
    /// </summary>
    public override void OnShow()
    {
        InitView(SHOP_TYPE.SHOP_TYPE_ONEONONE);
    }

    /// <summary>
    /// args may be a string, parsed with Enum.Parse, which accepts a member name such as
    /// "SHOP_TYPE_ORE" or a numeric string and throws on anything else. Any other value is unboxed
    /// straight to SHOP_TYPE.
    /// </summary>
    public override void OnShow(object args)
    {
        SHOP_TYPE type;
        if (args is string)
            type = (SHOP_TYPE)Enum.Parse(typeof(SHOP_TYPE), args.ToString());
        else
            type = (SHOP_TYPE)args;

        InitView(type);
    }

    /// <summary>
    /// Loads the exchange definitions once. It then registers the two server callbacks, asks the
    /// server whether the black store is open, and selects the starting tab.
    /// </summary>
    void InitView(SHOP_TYPE type)
    {
        // Reloads only while the cache is null or empty; exchangeDataList is cleared and refilled
        // from it, skipping null definitions.
        if (mItemExchangeDataList == null || mItemExchangeDataList.Count == 0)
        {
            mItemExchangeDataList = EquipmenetShopPanelDataManager.GetItemExchegefoList();
            exchangeDataList.Clear();
            if (mItemExchangeDataList.Count > 0)
            {
                if (gridExchange != null)
                {
                    for (int ii = 0; ii < mItemExchangeDataList.Count; ii++)
                    {
                        EquipmenetShopPanelDataManager.ItemExchangeInfoData infoData = mItemExchangeDataList[ii];
                        if (infoData != null)
                            exchangeDataList.Add(infoData);
                    }
                }
            }
        }

        // These two registrations pair with the unregistrations in OnHide. 204 carries shop
        // contents and purchase results; 209 carries black store status.
        CustomSystem.RegistCustomCallback(204, OnRefShopInfo);
        CustomSystem.RegistCustomCallback(209, OnReciveBlackStore);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIT_ACTIVITY_BLACK_SHOP);
        // When Language.IS_Voerseas is set and the 1vs1 switch is off, the requested type is
        // ignored and the Achietics tab opens instead.
        if (Language.IS_Voerseas)
        {
            if (Config.functionBtn_1vs1 == true)
                OnSetGroupSelectIndex(type);
            else
                OnSetGroupSelectIndex(SHOP_TYPE.SHOP_TYPE_ACHIETICS);
        }
        else
        {
            OnSetGroupSelectIndex(type);
        }
    }

    /// <summary>
    /// Does nothing when the type is already current, so selecting the same tab again sends no
    /// request. Otherwise it updates the refresh button, currency panel, icon and title, requests
    /// the goods, and shows the exchange view for the exchange shop or the role view for every
    /// other type.
    /// </summary>
    void ChangeShopType(SHOP_TYPE type)
    {
        if (m_curShopType != type)
        {
            // Must be set before ShowRefresh, ShowCapital and RefTime, because all three read
            // m_curShopType rather than a parameter.
            m_curShopType = type;
            ShowRefresh();
            ShowCapital();
            m_smeltIcon.spriteName = GetIconString(type);
            m_title.text = GetTitleString(type);
            // Only a request; the grids are filled later, when callback 204 returns a retrieve
            // reply for this same type.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP_MANAGER, (int)CLIENT_SUB_MSG.CS_SUB_SHOP_RETRIEVE, (int)m_curShopType);

            if (m_curShopType != SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP)
            {
                m_panRoleView.gameObject.SetActive(true);
                m_panExchangeView.gameObject.SetActive(false);
            }
            else
            {
                m_panRoleView.gameObject.SetActive(false);
                m_panExchangeView.gameObject.SetActive(true);

            }

            // Opening the black store tab asks for its status again. RefTime below starts the
            // countdown with whatever m_blackstoretime holds right now, since the reply arrives
            // later.
            if (m_curShopType == SHOP_TYPE.SHOP_TYPE_BLACKSTORE)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIT_ACTIVITY_BLACK_SHOP);
            }
            RefTime();

        }
    }

    /// <summary>
    /// Reads a comma-separated list of unlock levels keyed by NAME, matched to radio buttons by
    /// position. Every button whose level is above the role's level is hidden. If any button is
    /// hidden, Achietics is returned whatever type was asked for. Example: "0,10,20" at role level
    /// 15 hides button 2 and returns Achietics even for OneOnOne.
    /// </summary>
    SHOP_TYPE ShowShopByLevel(SHOP_TYPE type)
    {
        string levelConfig = GameConfigManager.GetConfigDataById(NAME);

        string[] openLevels = levelConfig.Split(',');
        int roleLevel = 0;

        // With no role object, the level stays 0, so every entry above 0 hides its button.
        if (ObjectManager.mRole != null)
            roleLevel = ObjectManager.mRole.mLevel;

        SHOP_TYPE useType = type;

        for (int i = 0; i < openLevels.Length; i++)
        {
            if (roleLevel < UtilTools.IntParse(openLevels[i]))
            {
                m_radiobuttongroup.list[i].gameObject.SetActive(false);
                useType = SHOP_TYPE.SHOP_TYPE_ACHIETICS;
            }
        }

        return useType;
    }

    /// <summary>
    /// Refreshes the exchange header and requests exchange goods without the same-type check in
    /// ChangeShopType. It does not set m_curShopType, so ShowRefresh, ShowCapital and RefTime still
    /// follow the current tab.
    /// </summary>
    void RefExchangePage()
    {
        ShowRefresh();
        ShowCapital();
        m_smeltIcon.spriteName = GetIconString(SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP);
        m_title.text = GetTitleString(SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP);
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP_MANAGER, (int)CLIENT_SUB_MSG.CS_SUB_SHOP_RETRIEVE, (int)SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP);
        RefTime();
    }

    /// <summary>
    /// Calls Reposition on the UIGrid attached to the radio group, laying out the tab buttons again
    /// after one is shown or hidden.
    /// </summary>
    void RePositionGrid()
    {
        if (m_radiobuttongroup != null)
        {
            UIGrid group = m_radiobuttongroup.GetComponent<UIGrid>();
            group.Reposition();
        }
    }

    /// <summary>
    /// Clears both grids and the goods list and resets m_curShopType. It also unregisters both
    /// callbacks and destroys the black store timer. Exchange definitions and the pending-pick
    /// collections are left untouched.
    /// </summary>
    public override void OnHide()
    {
        grid.ClearCustomGrid();
        gridExchange.ClearCustomGrid();
        mEquipGoodList.Clear();
        m_curShopType = 0;
        CustomSystem.UnRegistCustomCallback(204, OnRefShopInfo);
        CustomSystem.UnRegistCustomCallback(209, OnReciveBlackStore);
        TimerManager.DestroyTimer(EQUIPMENETSHOPPANEL_BLACKSTORE);
    }

    /// <summary>
    /// Reading starts at index 2: the sub-command, then the shop type, and p then points at the
    /// data for the handler. Replies for a type other than the current one are dropped, e.g. a late
    /// Smelt retrieve that arrives after switching to Rose.
    /// </summary>
    void OnRefShopInfo(SysUtils.VarList args)
    {
        int p = 2;
        int cmd = args.GetInt(p++);
        int type = args.GetInt(p++);

        if (type == (int)m_curShopType)
        {
            // A retrieve reply rebuilds the exchange grid or the goods grid depending on the
            // current tab, then scrolls that view back to its start.
            if (cmd == (int)SERVER_SUB_MSG.SC_SUB_SHOP_RETRIEVE)
            {
                if (m_curShopType == SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP)
                {
                    ShowItemExchangGoods(p, args);
                    m_panExchangeView.ResetPosition();
                }
                else
                {
                    ShowGoods(p, args);
                    m_panRoleView.ResetPosition();
                }
            }
            else if (cmd == (int)SERVER_SUB_MSG.SC_SUB_SHOP_BUY_SUC)
            {
                BuySucceed(p, args);
            }
            else if (cmd == (int)SERVER_SUB_MSG.SC_SUB_SHOP_REFRESH_STAT)
            {
                // The refresh-status payload is handed to ResetFreeCount, which closes the buy
                // panel and redraws the refresh label and button.
                ResetFreeCount(args.GetInt(p++));
            }
        }
    }

    /// <summary>
    /// Hides the black store tab, lays the tabs out again, and selects the tab for the Honour type
    /// through OnSetGroupSelectIndex, after ShowShopByLevel has had its say.
    /// </summary>
    public void OnReciveBlackStoreClose()
    {
        m_blackstoreBtn.SetActive(false);
        RePositionGrid();
        OnSetGroupSelectIndex(SHOP_TYPE.SHOP_TYPE_HONOUR);
    }

    /// <summary>
    /// The flag at index 2 says whether the black store is open; only when it is 1 do the refresh
    /// flag and the 64-bit remaining time follow. A 0 flag changes nothing here; the tab is hidden
    /// only by OnReciveBlackStoreClose.
    /// </summary>
    void OnReciveBlackStore(SysUtils.VarList args)
    {
        int p = 2;
        bool blackstorevisible = args.GetInt(p++) == 1;
        if (blackstorevisible)
        {
            m_blackstorerefreshvisible = args.GetInt(p++) == 1;
            m_blackstoretime = args.GetInt64(p++);
            m_blackstoreBtn.SetActive(true);
            RePositionGrid();
        }
    }

    /// <summary>
    /// Timer callback. It writes the countdown only while count is positive and the black store tab
    /// is active, so on other tabs the label keeps the text set by RefTime.
    /// </summary>
    void OnBlackStoreCountDown(int count, params object[] args)
    {
        if (count > 0 && m_curShopType == SHOP_TYPE.SHOP_TYPE_BLACKSTORE)
        {
            string timeText = UtilTools.TimeFormat(count);
            m_freeTimeTips.text = TextManager.GetString("UI311020", timeText);
        }
    }

    /// <summary>
    /// Works only from m_curShopType; the count argument is not read.
    /// </summary>
    void ResetFreeCount(int count)
    {
        buyPanel.gameObject.SetActive(false);
        RefTime();
        ShowRefresh();
    }

    /// <summary>
    /// Redraws the currency labels, then reads the bought entry's server index. The rest of the
    /// payload depends on the tab: an exchange reply carries a slot position, and a goods reply
    /// carries an item ID string.
    /// </summary>
    void BuySucceed(int p, SysUtils.VarList args)
    {
        RefreshValues(m_curShopType);

        int uid = args.GetInt(p++); // 物品ID,

        if (m_curShopType == SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP)
        {
            // The position is used directly as an index into mExchangeGoodList, whose entries were
            // appended in server order by ShowItemExchangGoods.
            int pos = args.GetInt(p++);
            EquipmenetShopPanelDataManager.ItemExchangeInfoData infoData = mExchangeGoodList[pos] as EquipmenetShopPanelDataManager.ItemExchangeInfoData;
            infoData.IsBuy = 1;
            gridExchange.UpdateCustomData(infoData);
        }
        else
        {
            string itemid = args.GetString(p++);
            // Marks only the first entry that matches both the index and the item ID as bought,
            // and redraws just that row.
            foreach (EquipGoodInfo info in mEquipGoodList)
            {
                if (info.index == uid && info.itemId == itemid)
                {
                    info.buyFlag = 1;
                    grid.UpdateCustomData(info);
                    break;
                }
            }
        }

        SoundControl.PlayUIAudio(109);
    }

    /// <summary>
    /// Header after the type: one skipped value, the refresh cost, one more skipped value, then the
    /// entry count. Each entry takes 9 values: skip, position (skipped), ID, four skipped, isBuy,
    /// skip. Entries whose ID matches no loaded definition are dropped.
    /// </summary>
    void ShowItemExchangGoods(int p, SysUtils.VarList args)
    {
        p++;
        int cd = args.GetInt(p++);   //刷新消耗的钻石数量
        p++;
        RefreshValues(m_curShopType);
        // The cost read above is handed on to ResetFreeCount, which closes the buy panel and
        // redraws the refresh label and button.
        ResetFreeCount(cd);

        int listCount = args.GetInt(p++);
        mExchangeGoodList.Clear();

        int tempCount = exchangeDataList.Count;

        // The 9-value stride must match the server exactly; with 2 entries, for example, the
        // second entry's ID sits 9 values after the first.
        for (int i = 0; i < listCount; ++i)
        {
            p++;
            p++;    //position

            int id = args.GetInt(p++);  //ID
            p++;
            p++;
            p++;
            p++;
            int isBuy = args.GetInt(p++);
            p++;

            // Scans every definition rather than stopping at the first match, so duplicate IDs in
            // the config produce one row each.
            for (int index = 0; index < tempCount; index++)
            {
                EquipmenetShopPanelDataManager.ItemExchangeInfoData infoData = exchangeDataList[index] as EquipmenetShopPanelDataManager.ItemExchangeInfoData;
                if (infoData != null)
                {
                    if (infoData.ID == id)
                    {
                        // A new copy is made so that IsBuy and Postion from this reply stay out of
                        // exchangeDataList and do not carry over to the next retrieve.
                        EquipmenetShopPanelDataManager.ItemExchangeInfoData tempData = new EquipmenetShopPanelDataManager.ItemExchangeInfoData();
                        tempData.ID = infoData.ID;
                        tempData.ChangeType = infoData.ChangeType;
                        tempData.CostItem = infoData.CostItem;
                        tempData.Award = infoData.Award;
                        tempData.NeedItem = infoData.NeedItem;
                        tempData.ItemCount = infoData.ItemCount;
                        tempData.ItemQuality = infoData.ItemQuality;
                        tempData.Description = infoData.Description;
                        tempData.IsBuy = isBuy;
                        // Postion records the server slot i, which is sent back when the player
                        // confirms this exchange.
                        tempData.Postion = i;
                        mExchangeGoodList.Add(tempData);
                    }
                }
            }
        }

        // The grid is redrawn only when at least one entry matched; otherwise it keeps its
        // previous rows.
        if (mExchangeGoodList.Count > 0)
            gridExchange.UpdateCustomDataListAll(mExchangeGoodList);
    }

    /// <summary>
    /// Same header layout as ShowItemExchangGoods. Each entry is read as index, item ID string,
    /// quality, stack count, melting cost, diamond cost, float discount, buy flag and show state.
    /// </summary>
    void ShowGoods(int p, SysUtils.VarList args)
    {
        p++;
        int cd = args.GetInt(p++);   //刷新消耗的钻石数量
        p++;
        RefreshValues(m_curShopType);
        ResetFreeCount(cd);

        mEquipGoodList.Clear();

        int listCount = args.GetInt(p++);

        for (int i = 0; i < listCount; ++i)
        {
            EquipGoodInfo info = new EquipGoodInfo();
            info.index = args.GetInt(p++);  //index
            info.itemId = args.GetString(p++);

            // An empty item ID stops parsing and returns before the grid update: entries read so
            // far stay in mEquipGoodList, but the grid keeps its old rows.
            if (string.IsNullOrEmpty(info.itemId))
                return;

            info.quality = args.GetInt(p++);
            info.stackNumber = args.GetInt(p++);
            info.costMelting = args.GetInt(p++);
            info.costDiamond = args.GetInt(p++);
            info.discount = args.GetFloat(p++);
            info.buyFlag = args.GetInt(p++);
            info.showState = args.GetInt(p++);

            ItemInfo itemInfo = UtilsProp.GetItemInfo(info.itemId, info.quality);
            if (itemInfo != null)
            {
                // Non-equipment items take their quality from the item's colour level; equipment
                // keeps the quality sent by the server.
                if (itemInfo.type != ItemInfo.Type.Equip)
                    info.quality = itemInfo.iColorLevel;

                info.iconPath = UtilsProp.GetItemIconPath(itemInfo);
            }

            mEquipGoodList.Add(info);
        }
        if (grid != null)
        {
            grid.UpdateCustomDataListAll(mEquipGoodList);
        }
        else
        {
            LogSystem.Log("OnRefShopInfo");
        }

    }

    /// <summary>
    /// Dispatches clicks from the buy detail panel, the refresh button and the two exchange
    /// confirmation panels.
    /// </summary>
    public override void OnClick(GameObject sender, object param)
    {
        if (sender == m_btnClosePanel.gameObject)
        {
            Hiding();
        }
        else if (sender == m_btnSure.gameObject)
        {
            // Buying needs a goods entry to have been selected; OnRemindGoldInsufficient may still
            // stop the purchase after its currency check.
            if (miSelectRoleIndex != -1)
                OnRemindGoldInsufficient();
        }
        else if (sender == m_btnCloseFrame.gameObject || sender == m_btnCancel.gameObject)
        {
            buyPanel.gameObject.SetActive(false);
        }
        else if (sender == m_refreshBtn.gameObject)
        {
            // A refresh request for the current tab; the outcome arrives through callback 204.
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP_MANAGER, (int)CLIENT_SUB_MSG.CS_SUB_SHOP_REFRESH, (int)m_curShopType);
        }
        else if (sender == mbtnType1OK.gameObject)
        {
            // Type-1 exchange: sends type, exchange ID and slot position, and closes the panel
            // straight away without waiting for a reply.
            if (m_exchangeType == 1)
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_EXCHANGE, m_exchangeType, m_exchangeIndex, m_exchangePostion);
                mpanType1.SetActive(false);
            }
        }
        else if (sender == mbtnType2OK.gameObject)
        {
            // Type-3 exchange: one Uid, itemId, itemCount triple is added per picked stack, in
            // dictionary enumeration order. All pick state is then cleared so the next exchange
            // starts empty.
            if (m_exchangeType == 3)
            {
                VarList args = VarList.GetVarList();
                foreach (chooseItem item in chooseItemList.Values)
                {
                    if (item != null)
                    {
                        args.AddString(item.Uid);
                        args.AddString(item.itemId);
                        args.AddInt(item.itemCount);
                    }

                }

                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_ITEM_EXCHANGE, m_exchangeType, m_exchangeIndex, m_exchangePostion, args);
                tempItem.Clear();
                chooseItemList.Clear();
                chooseUidList.Clear();
                selectedList.Clear();
                m_selectCount = 0;
                mpanType2.SetActive(false);
            }
        }
        else if (sender == mbtnType1Cancel.gameObject || sender == mbtnType1Close.gameObject)
        {
            mpanType1.SetActive(false);
        }
        else if (sender == mbtnType2Cancel.gameObject || sender == mbtnType2Close.gameObject)
        {
            chooseItemList.Clear();
            chooseUidList.Clear();
            selectedList.Clear();
            m_selectCount = 0;
            tempItem.Clear();
            mpanType2.SetActive(false);
        }
    }

    /// <summary>
    /// Clicking the "close" child of a selected-grid row removes that whole stack from the picks,
    /// all of its units rather than one. Removing the last pick resets the count label and disables
    /// OK.
    /// </summary>
    private void OnChooseItemItem(UIGridItem item, GameObject subItem)
    {
        if (subItem.name == "close")
        {
            PackItemInfo info = item.oData as PackItemInfo;
            if (info != null)
            {
                chooseItemList.Remove(info.uniqueId);
                if (chooseItemList.Count > 0)
                {
                    RefIconData(chooseItemList);
                }
                else
                {
                    mbtnType2OK.isEnabled = false;
                    m_selectCount = 0;
                    m_numCount.text = string.Empty;
                    chooseItemList.Clear();
                    m_selectedGrid.ClearCustomGrid();
                }
            }
        }
    }

    /// <summary>
    /// Clicking the icon of a pack row starts a pick. It is refused once the total has reached
    /// m_maxCount, or when this stack's picks already equal its stackNumber, e.g. a stack of 3
    /// already picked 3 times.
    /// </summary>
    private void OnSelectItemItem(UIGridItem item, GameObject subItem)
    {
        if (subItem.name == "icon")
        {
            if (m_selectCount >= m_maxCount)
                return;

            PackItemInfo info = item.oData as PackItemInfo;
            if (info != null)
            {
                if (chooseItemList.Count > 0)
                {
                    foreach (chooseItem dataItem in chooseItemList.Values)
                    {
                        if (dataItem.Uid == info.uniqueId && info.stackNumber <= dataItem.itemCount)
                        {
                            return;
                        }

                    }
                }
            }
            else
            {
                return;
            }

            // Opens the count panel with the row data, exchange ID and current total. This method
            // adds no picks itself; units are added only through OnSetDateInfo.
            if (!GUIManager.HasView<MulityItemExchangeUsePanel>())
                GUIManager.ShowView<MulityItemExchangeUsePanel>();
            MulityItemExchangeUsePanel panel = GUIManager.GetView("MulityItemExchangeUsePanel") as MulityItemExchangeUsePanel;
            if (panel != null)
            {
                panel.SetInfo(item.oData, m_exchangeIndex, m_selectCount);
            }
        }
    }

    /// <summary>
    /// Records the clicked entry's position, ID, change type and required count, then opens the
    /// panel that fits the change type. Type 1 reacts only to "Button1" and type 3 only to
    /// "NoSelect" or "Button2"; any other child or type just records the state.
    /// </summary>
    public void OnSelectGridExchangeItem(UIGridItem item, GameObject subItem)
    {
        EquipmenetShopPanelDataManager.ItemExchangeInfoData infoData = item.oData as EquipmenetShopPanelDataManager.ItemExchangeInfoData;
        if (infoData == null)
            return;

        m_exchangeIndex = 0;
        m_exchangeType = 0;
        m_maxCount = 0;
        m_exchangePostion = 0;

        m_exchangePostion = infoData.Postion;
        m_exchangeIndex = infoData.ID;
        m_exchangeType = infoData.ChangeType;
        m_maxCount = infoData.ItemCount;

        if (m_exchangeType == 1)
        {
            if (subItem.name == "Button1")
            {
                SetType1BuyPanel(infoData.ID);
                mpanType1.SetActive(true);
                mpanType2.SetActive(false);
            }
        }
        else if (m_exchangeType == 3)
        {
            // Starting a type-3 exchange clears every earlier pick and disables OK before the
            // eligible pack stacks are listed.
            if (subItem.name == "NoSelect" || subItem.name == "Button2")
            {
                mpanType1.SetActive(false);
                mpanType2.SetActive(true);
                chooseItemList.Clear();
                chooseUidList.Clear();
                selectedList.Clear();
                m_selectCount = 0;
                mbtnType2OK.isEnabled = false;
                m_numCount.text = string.Empty;

                tempItem.Clear();

                SetType2BuyPanel(infoData);
            }
        }
        else
        {

        }

    }

    /// <summary>
    /// A client-side currency check runs only for the Mystery and Honour types; other types send
    /// the buy request directly. The price is the diamond cost, or the melting cost when diamond is
    /// 0, times the discount percent, rounded up. Example: melting 250 at discount 80 gives 200, so
    /// 199 ingots is not enough.
    /// </summary>
    void OnRemindGoldInsufficient()
    {
        if (m_curShopType == SHOP_TYPE.SHOP_TYPE_MYSTERY || m_curShopType == SHOP_TYPE.SHOP_TYPE_HONOUR)
        {
            long yinLiang = Instance.Get<MoneyData>().MIngot;
            // The entry comes from the grid's current selection, not from miSelectRoleIndex; both
            // are set in OnSelectGridItem.
            EquipGoodInfo info = grid.GetSelected() as EquipGoodInfo;

            int price = info.costDiamond;
            if (price == 0)
            {
                price = info.costMelting;
            }

            float discountPrice = price;
            float calcPrice = (float)Math.Ceiling(discountPrice * info.discount / 100);
            float haveMoney = yinLiang;

            // When funds are short, a prompt replaces any SystemPrompt already shown and the
            // method returns, leaving the buy panel open and sending nothing.
            if (haveMoney < calcPrice)     //银两不足
            {
                string promptText = string.Empty;
                promptText = TextManager.GetUIString("UIpay000022");
                PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                prompt.layer = 3;
                prompt.title = TextManager.GetUIString("UI50022");
                prompt.content = promptText;
                prompt.style = PromptType.Style.CANCEL;
                prompt.callback_ok = ConfirmQuit;
                if (GUIManager.HasView<SystemPrompt>())
                {
                    GUIManager.DestroyView<SystemPrompt>();
                }
                GUIManager.ShowView<SystemPrompt>(prompt);
                return;
            }
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP_MANAGER, (int)CLIENT_SUB_MSG.CS_SUB_SHOP_BUY, (int)m_curShopType, miSelectRoleIndex);
        buyPanel.gameObject.SetActive(false);
    }

    #region Time
    /// <summary>
    /// Except on the black store tab, the config holds comma-separated hours. The label shows the
    /// first entry in list order that is later than the current local hour, e.g. "0,12,21" at 14:00
    /// shows 21. On the black store tab it starts the countdown timer instead.
    /// </summary>
    void RefTime()
    {
        if (m_freeTimeTips == null)
            return;

        if (m_curShopType != SHOP_TYPE.SHOP_TYPE_BLACKSTORE)
        {
            string times = GetRefreshTime(m_curShopType);
            // Empty entries are removed, so "12,,21" reads as two hours.
            string[] shopTime = times.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            int hour = GameDefine.GetLocalDataTime().Hour;

            for (int i = 0; i < shopTime.Length; i++)
            {
                int shopHour = UtilTools.IntParse(shopTime[i]);
                if (shopHour > hour)
                {
                    m_freeTimeTips.text = TextManager.GetString("UI120017", shopHour);
                    return;
                }
            }

            // When no listed hour is later today, it wraps to the first entry, e.g. "0,12,21" at
            // 22:00 shows 0.
            if (shopTime.Length > 0)
                m_freeTimeTips.text = TextManager.GetString("UI120017", shopTime[0]);
        }
        else
        {
            // Seconds come from m_blackstoretime / 1000; each tick goes to OnBlackStoreCountDown.
            TimerManager.AddTimerCount(EQUIPMENETSHOPPANEL_BLACKSTORE, m_blackstoretime / 1000, OnBlackStoreCountDown);
        }
    }
    #endregion

    /// <summary>
    /// Draws one exchange row. Award and cost strings are split on both ',' and ':' into one flat
    /// array and read in ID, value pairs. mScripts holds: 1 intro label, 2 cost label, 3 money
    /// icon, 4 item icon, 5 to 7 the three buttons.
    /// </summary>
    void OnGridExchangeChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        EquipmenetShopPanelDataManager.ItemExchangeInfoData infoData = item.oData as EquipmenetShopPanelDataManager.ItemExchangeInfoData;
        if (infoData != null)
        {
            // Example: "A:5,B:3" splits into A, 5, B, 3, giving two pairs; an odd trailing element
            // is ignored by count / 2.
            string[] Need = infoData.Award.Split(new char[] { ',', ':' });
            int count = Need.Length;
            UILabel labelIntroduce = item.mScripts[1] as UILabel;
            if (count > 0)
            {
                // Every pair writes the same label and slot, so with several reward pairs the last
                // one is what shows.
                for (int i = 0; i < count / 2; i++)
                {
                    FristRechageItem rechageinfo = new FristRechageItem();
                    rechageinfo.Id = Need[i * 2];
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(rechageinfo.Id, 0);
                    if (itemInfo != null)
                    {
                        rechageinfo.itemId = rechageinfo.Id;
                        // For IDs containing "Equip", the pair's number is a quality; for anything
                        // else it is a stack count, and quality comes from the item's colour
                        // level.
                        if (rechageinfo.Id.Contains("Equip"))
                        {
                            rechageinfo.quality = UtilTools.IntParse(Need[i * 2 + 1], -1);
                        }
                        else
                        {
                            rechageinfo.stackNumber = UtilTools.IntParse(Need[i * 2 + 1], -1);
                            rechageinfo.quality = itemInfo.iColorLevel;
                        }
                        rechageinfo.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                    }
                    labelIntroduce.text = TextManager.GetNameString(rechageinfo.itemId);
                    Transform childTran = item.transform.FindChild("GameObject");
                    if (childTran != null)
                    {
                        ItemObjectShow.SingleItemShow(rechageinfo, childTran, 0);
                    }
                }
            }
            else
            {
                labelIntroduce.text = string.Empty;
            }

            UISprite moneyIcon = item.mScripts[3] as UISprite;
            UISprite itemIcon = item.mScripts[4] as UISprite;
            UILabel labelCost = item.mScripts[2] as UILabel;
            UIButton button1 = item.mScripts[5] as UIButton;
            UIButton button2 = item.mScripts[6] as UIButton;
            UIButton button3 = item.mScripts[7] as UIButton;
            // Change type 1 pays with listed items: the money icon shows, and up to three cost
            // pairs fill "ChangeType1/GameSlot0" to "GameSlot2". Further pairs are not drawn.
            if (infoData.ChangeType == 1)
            {
                moneyIcon.gameObject.SetActive(true);
                itemIcon.gameObject.SetActive(false);

                string[] itemDatas = infoData.CostItem.Split(new char[] { ',', ':' });
                int itemDatasCount = itemDatas.Length;
                if (itemDatasCount > 0)
                {
                    List<object> listItems = new List<object>();
                    listItems.Clear();
                    for (int i = 0; i < itemDatasCount / 2; i++)
                    {
                        FristRechageItem rechageinfo = new FristRechageItem();
                        rechageinfo.Id = itemDatas[i * 2];
                        ItemInfo itemInfo = UtilsProp.GetItemInfo(rechageinfo.Id, 0);
                        if (itemInfo != null)
                        {
                            rechageinfo.itemId = rechageinfo.Id;
                            if (rechageinfo.Id.Contains("Equip"))
                            {
                                rechageinfo.quality = UtilTools.IntParse(itemDatas[i * 2 + 1], -1);
                                rechageinfo.stackNumber = 1;
                            }
                            else
                            {
                                rechageinfo.stackNumber = UtilTools.IntParse(itemDatas[i * 2 + 1], -1);
                                rechageinfo.quality = itemInfo.iColorLevel;
                            }

                            rechageinfo.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                        }
                        listItems.Add(rechageinfo);
                    }
                    int listCount = listItems.Count;
                    // Slots past the number of cost pairs are hidden, so a single-cost entry shows
                    // only GameSlot0.
                    for (int j = 0; j < 3; j++)
                    {
                        Transform childTran = item.transform.FindChild("ChangeType1/GameSlot" + j);
                        if (childTran != null)
                        {
                            if (j < listCount)
                            {
                                FristRechageItem rechargeinfo = listItems[j] as FristRechageItem;
                                if (rechargeinfo != null)
                                {
                                    ItemObjectShow.SingleItemShow(rechargeinfo, childTran, 0);
                                    childTran.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                childTran.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            childTran.gameObject.SetActive(false);
                        }
                    }
                }

                // Button2 is enabled only when the entry is not yet bought and the pack covers
                // every cost item.
                if (infoData.IsBuy == 0)
                {
                    if (GetType1BtnEnabel(infoData))
                        button2.isEnabled = true;
                    else
                        button2.isEnabled = false;
                }
                else
                {
                    button2.isEnabled = false;
                }

                labelCost.text = TextManager.GetString("Uishop_5_Normal_exchange");
            }
            else
            {
                // Any other change type pays with pack stacks chosen by the player. Button1 and
                // Button3 are enabled together, and the cost label is the Description text key
                // formatted with the required count.
                moneyIcon.gameObject.SetActive(false);
                itemIcon.gameObject.SetActive(true);

                int count1 = infoData.ItemCount;

                if (infoData.IsBuy == 0)
                {
                    if (GetType3BtnEnabel(infoData))
                    {
                        button3.isEnabled = true;
                        button1.isEnabled = true;
                    }
                    else
                    {
                        button3.isEnabled = false;
                        button1.isEnabled = false;
                    }
                }
                else
                {
                    button3.isEnabled = false;
                    button1.isEnabled = false;
                }

                labelCost.text = TextManager.GetString(infoData.Description, count1.ToString());
            }
        }
    }

    /// <summary>
    /// True only when every cost pair whose ID resolves to an ItemInfo is covered by the pack
    /// count. Equipment needs 1, since its number is a quality. Example: "X:10" with 12 in the pack
    /// gives true; with 9 it gives false. Pairs with unknown IDs are skipped, and false is returned
    /// when none resolve or the data is null.
    /// </summary>
    bool GetType1BtnEnabel(EquipmenetShopPanelDataManager.ItemExchangeInfoData infoPanelData)
    {
        if (infoPanelData != null)
        {
            string[] Need = infoPanelData.CostItem.Split(new char[] { ',', ':' });
            int count = Need.Length;
            List<object> type1Listinfo = new List<object>();
            type1Listinfo.Clear();
            if (count > 0)
            {
                for (int i = 0; i < count / 2; i++)
                {
                    FristRechageItem rechageinfo = new FristRechageItem();
                    rechageinfo.Id = Need[i * 2];
                    ItemInfo itemInfo = UtilsProp.GetItemInfo(rechageinfo.Id, 0);
                    if (itemInfo != null)
                    {
                        rechageinfo.itemId = rechageinfo.Id;
                        if (rechageinfo.Id.Contains("Equip"))
                        {
                            rechageinfo.quality = UtilTools.IntParse(Need[i * 2 + 1], -1);
                            rechageinfo.stackNumber = 1;
                        }
                        else
                        {
                            rechageinfo.stackNumber = UtilTools.IntParse(Need[i * 2 + 1], -1);
                            rechageinfo.quality = itemInfo.iColorLevel;
                        }

                        PickInfoData type1data = new PickInfoData();
                        // The pack count is totalled by item ID over all stacks, so several small
                        // stacks together can cover one cost.
                        if (PackageDataManager.Instance.GetItemCountByItemId(rechageinfo.itemId) >= rechageinfo.stackNumber)
                        {
                            type1data.isPick = true;
                        }
                        else
                        {
                            type1data.isPick = false;
                        }
                        type1Listinfo.Add(type1data);
                    }
                }
                int itemCount1 = type1Listinfo.Count;
                if (itemCount1 > 0)
                {
                    for (int i = 0; i < itemCount1; i++)
                    {
                        PickInfoData type1data = type1Listinfo[i] as PickInfoData;
                        if (type1data != null)
                        {
                            if (type1data.isPick == false)
                                return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// NeedItem is a comma list of accepted item IDs with no counts. The method adds up stackNumber
    /// over every pack stack whose ID is listed and compares the sum with ItemCount. Example:
    /// ItemCount 5 with stacks of 3 and 2 gives true. An empty pack or null data gives false.
    /// </summary>
    bool GetType3BtnEnabel(EquipmenetShopPanelDataManager.ItemExchangeInfoData ExchangeInfoData)
    {
        int needcountNum = 0;       //玩家需要的物品数量
        int playerRecountNum = 0;   //玩家拥有的可以使用物品数量
        if (ExchangeInfoData != null)
        {
            needcountNum = ExchangeInfoData.ItemCount;

            Dictionary<string, PackItemInfo> allPackData = PackageDataManager.Instance.GetAllOfItems();
            if (allPackData.Count > 0)
            {
                string[] type2data = ExchangeInfoData.NeedItem.Split(',');
                int type2Count = type2data.Length;
                if (type2Count > 0)
                {
                    for (int i = 0; i < type2Count; i++)
                    {
                        foreach (PackItemInfo packdata in allPackData.Values)
                        {
                            if (packdata.itemId == type2data[i])
                            {
                                // A quality of 0 or more limits only Equip and Fuwen stacks to
                                // that exact quality; other items always count, and a negative
                                // quality accepts all qualities.
                                if (ExchangeInfoData.ItemQuality >= 0)
                                {
                                    if (packdata.itemId.Contains("Equip") || packdata.itemId.Contains("Fuwen"))
                                    {
                                        if (packdata.quality == ExchangeInfoData.ItemQuality)
                                        {
                                            playerRecountNum += packdata.stackNumber;
                                        }
                                    }
                                    else
                                    {
                                        playerRecountNum += packdata.stackNumber;
                                    }
                                }
                                else
                                {
                                    playerRecountNum += packdata.stackNumber;
                                }
                            }
                        }
                    }

                    if (playerRecountNum >= needcountNum)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Draws a pack stack row: mScripts[5] is the name label, coloured by quality, and the item
    /// icon is drawn on the row's own transform.
    /// </summary>
    void OnGridSelectItemChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        UILabel nameLabel = (UILabel)item.mScripts[5];
        Transform equipPrefab = item.transform;

        PackItemInfo info = item.oData as PackItemInfo;

        nameLabel.text = LabelTool.Quality(TextManager.GetNameString(info.itemId), info.quality);
        ItemObjectShow.SingleItemShow(info, equipPrefab, 0);
    }

    /// <summary>
    /// Draws a picked row the same way; stackNumber here is the picked count taken from tempItem,
    /// not the pack count.
    /// </summary>
    void OnGridChooseItemChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;
        UILabel nameLabel = (UILabel)item.mScripts[5];
        Transform equipPrefab = item.transform;

        PackItemInfo info = item.oData as PackItemInfo;
        nameLabel.text = LabelTool.Quality(TextManager.GetNameString(info.itemId), info.quality);
        ItemObjectShow.SingleItemShow(info, equipPrefab, 0);
    }

    /// <summary>
    /// Fetches the definition again by ID from the data manager rather than using the clicked copy.
    /// It acts only for an ID above 0 whose change type is 1. It fills the reward slot "Solt" (the
    /// last pair wins), then up to three cost slots with name labels, then sets OK from
    /// GetType1BtnEnabel.
    /// </summary>
    void SetType1BuyPanel(int index)
    {
        if (index > 0)
        {
            EquipmenetShopPanelDataManager.ItemExchangeInfoData ExchangeInfoData = EquipmenetShopPanelDataManager.GetDataInfo(index);
            if (ExchangeInfoData != null)
            {
                if (ExchangeInfoData.ChangeType == 1)
                {
                    string[] Need = ExchangeInfoData.Award.Split(new char[] { ',', ':' });
                    int count = Need.Length;
                    if (count > 0)
                    {
                        for (int i = 0; i < count / 2; i++)
                        {
                            FristRechageItem rechageinfo = new FristRechageItem();
                            rechageinfo.Id = Need[i * 2];
                            ItemInfo itemInfo = UtilsProp.GetItemInfo(rechageinfo.Id, 0);
                            if (itemInfo != null)
                            {
                                rechageinfo.itemId = rechageinfo.Id;
                                if (rechageinfo.Id.Contains("Equip"))
                                {
                                    rechageinfo.quality = UtilTools.IntParse(Need[i * 2 + 1], -1);
                                }
                                else
                                {
                                    rechageinfo.stackNumber = UtilTools.IntParse(Need[i * 2 + 1], -1);
                                    rechageinfo.quality = itemInfo.iColorLevel;
                                }

                                rechageinfo.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                            }
                            m_lblName.text = LabelTool.Quality(TextManager.GetNameString(rechageinfo.itemId), rechageinfo.quality);
                            Transform child = m_SelectMainOgj.transform.FindChild("Solt");
                            if (child != null)
                            {
                                ItemObjectShow.SingleItemShow(rechageinfo, child, 0);
                            }
                        }

                        string[] itemDatas = ExchangeInfoData.CostItem.Split(new char[] { ',', ':' });
                        int itemDatasCount = itemDatas.Length;
                        if (itemDatasCount > 0)
                        {
                            List<object> listItems = new List<object>();
                            listItems.Clear();
                            for (int i = 0; i < itemDatasCount/2; i++)
                            {
                                FristRechageItem rechageinfo = new FristRechageItem();
                                rechageinfo.Id = itemDatas[i*2];
                                ItemInfo itemInfo = UtilsProp.GetItemInfo(rechageinfo.Id, 0);
                                if (itemInfo != null)
                                {
                                    rechageinfo.itemId = rechageinfo.Id;
                                    if (rechageinfo.Id.Contains("Equip"))
                                    {
                                        rechageinfo.quality = UtilTools.IntParse(itemDatas[i * 2 + 1], -1);
                                        rechageinfo.stackNumber = 1;
                                    }
                                    else
                                    {
                                        rechageinfo.stackNumber = UtilTools.IntParse(itemDatas[i * 2 + 1], -1);
                                        rechageinfo.quality = itemInfo.iColorLevel;
                                    }

                                    rechageinfo.iconPath = UtilsProp.GetItemIconPath(itemInfo);
                                }
                                listItems.Add(rechageinfo);
                            }
                            int listCount = listItems.Count;
                            // There are three fixed cost slots, "Solt0" to "Solt2", each with a
                            // matching "name" label; slots with no cost pair are hidden.
                            for (int i = 0; i < 3; i++)
                            {
                                Transform childTran = m_SelectOgj.transform.FindChild("Solt" + i);
                                UILabel lab = GetChild<UILabel>("ExchangeType1BuyPlane/Pack/GameObject/name" + i);
                                if (childTran != null && lab != null)
                                {
                                    if (i < listCount)
                                    {
                                        FristRechageItem rechargeinfo = listItems[i] as FristRechageItem;
                                        if (rechargeinfo != null)
                                        {
                                            ItemObjectShow.SingleItemShow(rechargeinfo, childTran, 0);
                                            lab.text = LabelTool.Quality(TextManager.GetNameString(rechargeinfo.itemId), rechargeinfo.quality);
                                            childTran.gameObject.SetActive(true);
                                            lab.gameObject.SetActive(true);
                                        }
                                    }
                                    else
                                    {
                                        childTran.gameObject.SetActive(false);
                                        lab.gameObject.SetActive(false);
                                    }
                                }
                                else
                                {
                                    childTran.gameObject.SetActive(false);
                                    lab.gameObject.SetActive(false);
                                }
                            }
                        }

                        if (GetType1BtnEnabel(ExchangeInfoData))
                            mbtnType1OK.isEnabled = true;
                        else
                            mbtnType1OK.isEnabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the selected side and fills the package grid with pack stacks accepted by NeedItem.
    /// It uses the same quality filter as GetType3BtnEnabel, so the two agree on which stacks
    /// count. An empty pack is only logged.
    /// </summary>
    void SetType2BuyPanel(EquipmenetShopPanelDataManager.ItemExchangeInfoData ExchangeInfoData)
    {
        selectedList.Clear();
        m_selectedGrid.ClearCustomGrid();

        if (ExchangeInfoData != null)
        {
            Dictionary<string, PackItemInfo> allPackData = PackageDataManager.Instance.GetAllOfItems();
            if (allPackData == null || allPackData.Count == 0)
            {
                LogSystem.Log("gem pack data is null");
            }
            List<object> type2Listinfo = new List<object>();
            type2Listinfo.Clear();

            string[] type2data = ExchangeInfoData.NeedItem.Split(',');
            int type2Count = type2data.Length;
            if (type2Count > 0)
            {
                for (int i = 0; i < type2Count; i++)
                {
                    foreach (PackItemInfo packdata in allPackData.Values)
                    {
                        if (packdata.itemId == type2data[i])
                        {
                            if (ExchangeInfoData.ItemQuality >= 0)
                            {
                                if (packdata.itemId.Contains("Equip") || packdata.itemId.Contains("Fuwen"))
                                {
                                    if (packdata.quality == ExchangeInfoData.ItemQuality)
                                    {
                                        type2Listinfo.Add(packdata);
                                    }
                                }
                                else
                                {
                                    type2Listinfo.Add(packdata);
                                }
                            }
                            else
                            {
                                type2Listinfo.Add(packdata);
                            }
                        }
                    }
                }

                if (type2Listinfo.Count > 0)
                {
                    m_packageGrid.ClearCustomGrid();
                    m_packageGrid.AddCustomDataList(type2Listinfo);
                }
                else
                {
                    m_packageGrid.ClearCustomGrid();
                }
            }
        }
    }

    /// <summary>
    /// Adds count units of the stack with unique ID uid, one unit per step; times caps the total at
    /// count across all pack entries. Example: count 3 for a new uid gives itemCount 3, and a later
    /// call with 2 raises it to 5. The limits are checked in OnSelectItemItem before the count
    /// panel opens, not here.
    /// </summary>
    public void OnSetDateInfo(string uid, int count)
    {
        Dictionary<string, PackItemInfo> allPackData = PackageDataManager.Instance.GetAllOfItems();
        if (allPackData == null || allPackData.Count == 0)
        {
            LogSystem.Log("gem pack data is null");
            return;
        }
        int times = 1;
        foreach (PackItemInfo packdata in allPackData.Values)
        {
            for (int i = 0; i < count; i++)
            {
                // times starts at 1 and goes up only on a match, so after count matches every
                // later loop stops at once.
                if (times > count)
                    break;
                if (packdata.uniqueId == uid)
                {
                    chooseItem itemInfo = new chooseItem();
                    itemInfo.Uid = packdata.uniqueId;
                    itemInfo.itemId = packdata.itemId;
                    itemInfo.itemCount = 1;
                    if (!chooseItemList.ContainsKey(itemInfo.Uid))
                    {
                        chooseItemList.Add(itemInfo.Uid, itemInfo);
                    }
                    else
                    {
                        chooseItem tempdata = chooseItemList[itemInfo.Uid] as chooseItem;
                        if (tempdata != null)
                        {
                            tempdata.itemCount += 1;
                            chooseItemList[itemInfo.Uid] = tempdata;
                        }
                    }
                    times++;
                }
            }
        }

        RefIconData(chooseItemList);
    }

    /// <summary>
    /// Rebuilds chooseUidList, selectedList and tempItem from the picks and sums m_selectCount.
    /// Picks whose stack is no longer in the pack (GetItemByUID returns null) are skipped and not
    /// counted. Example: picks of 2 and 3 with m_maxCount 5 show "5/5" and enable OK.
    /// </summary>
    void RefIconData(Dictionary<string, object> chooseItemList)
    {
        chooseUidList.Clear();
        selectedList.Clear();
        tempItem.Clear();
        m_selectCount = 0;
        int count = 0;
        if (chooseItemList.Count > 0)
        {
            foreach (chooseItem dataItem in chooseItemList.Values)
            {
                PackItemInfo infoData = PackageDataManager.Instance.GetItemByUID(dataItem.Uid);
                if (infoData != null)
                {
                    count++;
                    m_selectCount += dataItem.itemCount;
                    chooseUidList.Add(dataItem.Uid);
                    // Each copy keeps the pack stack's identity and icon but uses the picked count
                    // as stackNumber, so the selected grid shows how many were chosen.
                    PackItemInfo info = new PackItemInfo();
                    if (!tempItem.ContainsKey(dataItem.Uid))
                    {
                        info.uniqueId = infoData.uniqueId;
                        info.itemId = infoData.itemId;
                        info.quality = infoData.quality;
                        info.stackNumber = dataItem.itemCount;
                        info._iconPath = infoData._iconPath;
                        tempItem.Add(info.uniqueId, info);
                    }
                    else
                    {
                        tempItem[info.uniqueId] = info;
                    }

                }
            }
            if (tempItem.Count > 0)
            {
                foreach (PackItemInfo _info in tempItem.Values)
                {
                    selectedList.Add(_info);
                }

                if (selectedList.Count > 0)
                {
                    m_selectedGrid.ClearCustomGrid();
                    m_selectedGrid.AddCustomDataList(selectedList);
                }
                else
                {
                    m_selectCount = 0;
                    m_selectedGrid.ClearCustomGrid();
                }
            }
            else
            {
                m_selectCount = 0;
                m_selectedGrid.ClearCustomGrid();
            }
        }
        else
        {
            m_selectCount = 0;
        }

        m_numCount.text = m_selectCount.ToString() + "/" + m_maxCount.ToString();

        // OK is enabled only once the total reaches the required count; OnSelectItemItem stops
        // further picks at that point.
        if (m_selectCount >= m_maxCount)
        {
            mbtnType2OK.isEnabled = true;
        }
        else
        {
            mbtnType2OK.isEnabled = false;
        }
    }

    /// <summary>
    /// Draws one goods row. mScripts holds, in order: name, limit label, coin icon, price, buy
    /// button, bought sprite, discount badge. A showState of 0 shows the buy button and 1 shows the
    /// limit text; any other value hides both.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
            return;

        EquipGoodInfo info = item.oData as EquipGoodInfo;
        int index = 0;
        UILabel nameLabel = (UILabel)item.mScripts[index++];
        UILabel limitLabel = (UILabel)item.mScripts[index++];
        UISprite coinIcon = (UISprite)item.mScripts[index++];
        UILabel priceLabel = (UILabel)item.mScripts[index++];
        UIButton buyButton = (UIButton)item.mScripts[index++];
        UISprite buySpr = (UISprite)item.mScripts[index++];
        UIWidget updisount = (UIWidget)item.mScripts[index++];

        buyButton.gameObject.SetActive(info.showState == 0);
        limitLabel.gameObject.SetActive(info.showState == 1);

        limitLabel.text = GetLimitString(m_curShopType, info.index);

        string name = string.Empty;

        name = TextManager.GetNameString(info.itemId);

        nameLabel.text = LabelTool.Quality(name, info.quality);

        Transform equipPrefab = item.transform.FindChild("GameObject");
        if (equipPrefab != null)
        {
            ItemObjectShow.SingleItemShowArrow(info, equipPrefab);
        }

        // A positive diamond cost wins over the melting cost. The price is cost times discount /
        // 100 rounded up, e.g. 120 at discount 75 shows 90. The coin icon is "yuanbao" for
        // diamonds and the shop icon otherwise.
        if (info.costDiamond > 0)
        {
            coinIcon.spriteName = "yuanbao";
            priceLabel.text = Math.Ceiling((info.costDiamond * info.discount / 100)).ToString();
        }
        else
        {
            priceLabel.text = Math.Ceiling((info.costMelting * info.discount / 100)).ToString();
            coinIcon.spriteName = GetIconString(m_curShopType);
        }

        // A non-zero buyFlag disables the button and shows the bought marker; BuySucceed sets it
        // to 1.
        if (info.buyFlag == 0)
        {
            buyButton.isEnabled = true;
            buySpr.gameObject.SetActive(false);
        }
        else
        {
            buyButton.isEnabled = false;
            buySpr.gameObject.SetActive(true);
        }

        // A discount of 100 means full price and hides the badge. Otherwise the badge text takes
        // discount / 10, e.g. 75 gives 7.5. At 0 the badge shows but its label is not written.
        if (info.discount == 100)
        {
            updisount.gameObject.SetActive(false);
        }
        else
        {
            updisount.gameObject.SetActive(true);
            UILabel discountLabel = IView.GetChild<UILabel>("labDiscount", updisount.gameObject);
            if (info.discount != 0)
                discountLabel.text = TextManager.GetString("UI440010", info.discount / 10);
        }
    }

    /// <summary>
    /// Acts only when the event reports an active, selected row. The index is recorded even for a
    /// bought entry, but a bought entry opens no panel.
    /// </summary>
    public void OnSelectGridItem(int iSelectIndex, bool active, bool select)
    {
        if (!active || !select)
            return;

        EquipGoodInfo info = grid.GetSelected() as EquipGoodInfo;

        if (info == null)
            return;

        miSelectRoleIndex = info.index;

        if (info.buyFlag == 1)
            return;

        // All five labels are cleared first, so an item type that OnShowItemInfo does not
        // recognise leaves them blank instead of showing the previous item's data.
        m_lblSelectName.text = string.Empty;
        m_lblSelectContent.text = string.Empty;
        m_lblNeedJob.text = string.Empty;
        m_lblNeedLv.text = string.Empty;
        m_lblBaseVaule.text = string.Empty;

        string name = string.Empty;
        name = TextManager.GetNameString(info.itemId);

        // Item IDs containing "Soul" always get quality 5 for the name colour, whatever quality
        // the server sent.
        if (info.itemId.Contains("Soul"))
        {
            m_lblSelectName.text = LabelTool.Quality(name, 5);
        }
        else
        {
            m_lblSelectName.text = LabelTool.Quality(name, info.quality);
        }

        m_lblSelectContent.text = TextManager.GetPropsString(info.itemId + "_desc");
        
        if (info.itemId.Contains("Equip"))
            OnShowEquipInfo(info);
        else
            OnShowItemInfo(info);

        Transform equipPrefab = buyPanel.transform.FindChild("BuySlot");
        if (equipPrefab != null)
        {
            ItemObjectShow.SingleItemShowArrow(info, equipPrefab);
        }
        buyPanel.gameObject.SetActive(true);

        // Entries with showState 1 open the details with the buy and cancel buttons hidden.
        if (info.showState == 1)
        {
            m_btnCancel.gameObject.SetActive(false);
            m_btnSure.gameObject.SetActive(false);
        }
        else
        {
            m_btnCancel.gameObject.SetActive(true);
            m_btnSure.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Chooses by substring in the ID, checked in the order "Item", "Jewel", "Soul", "Fuwen", and
    /// the first match wins. Rows with nothing to show use the "Ui_wu" text in grey, and base
    /// values are green.
    /// </summary>
    void OnShowItemInfo(EquipGoodInfo info)
    {
        if (info.itemId.Contains("Item"))
        {
            m_lblNeedLv.text = TextManager.GetString("Ui_wu");
            m_lblNeedJob.text = TextManager.GetString("Ui_wu");
            m_lblBaseVaule.text = TextManager.GetString("Ui_wu");
            m_lblNeedLv.color = Color.gray;
            m_lblNeedJob.color = Color.gray;
            m_lblBaseVaule.color = Color.gray;
        }
        else if (info.itemId.Contains("Jewel"))
        {
            string baseValueText = string.Empty;
            // Only the first base property is shown.
            List<object> baseProperty = UtilsProp.GetJewelBaseProperty(info.itemId);
            if (baseProperty != null && baseProperty.Count > 0)
            {
                BasePackInfo bInfo = baseProperty[0] as BasePackInfo;
                baseValueText = "+" + bInfo.ValueNum.ToString();
            }

            JewelItemInfo jewelInfo = ItemManager.GetJewelItemInfo(info.itemId);
            m_lblNeedLv.text = jewelInfo.iLimitLevel.ToString();
            m_lblNeedLv.color = Color.white;
            m_lblNeedJob.text = TextManager.GetString("Ui_wu");
            m_lblNeedJob.color = Color.gray;
            m_lblBaseVaule.text = baseValueText;
            m_lblBaseVaule.color = Color.green;
        }
        else if (info.itemId.Contains("Soul"))
        {
            string baseValueText = string.Empty;
            List<object> baseProperty = UtilsProp.GetSoulBaseProperty(info.itemId);
            if (baseProperty != null && baseProperty.Count > 0)
            {
                BasePackInfo bInfo = baseProperty[0] as BasePackInfo;
                baseValueText = TextManager.GetString(bInfo.ValueName) + "+" + bInfo.ValueNum.ToString();
            }

            SoulItemInfo soulInfo = ItemManager.GetSoulItemInfo(info.itemId);
            m_lblNeedLv.text = soulInfo.iLimitLevel.ToString();
            m_lblNeedLv.color = Color.white;
            m_lblNeedJob.text = TextManager.GetString("Ui_wu");
            m_lblNeedJob.color = Color.gray;
            m_lblBaseVaule.text = baseValueText;
            m_lblBaseVaule.color = Color.green;
        }
        else if (info.itemId.Contains("Fuwen"))
        {
            RuneConfigInfo runeInfo = WingConfigManager.GetRuneConfigByID(info.itemId, info.quality);
            WingConfigManager.GetRuneBasePackage(0, runeInfo.addPackage);
            m_lblNeedLv.text = runeInfo.iLimitLevel.ToString();
            m_lblNeedLv.color = Color.white;
            m_lblBaseVaule.text = TextManager.GetString("UIWing0061");
            m_lblBaseVaule.color = Color.green;
            SetJobName(runeInfo.jobLimit, GetRoleJob());
        }
    }

    /// <summary>
    /// For equipment it shows the level limit, the job requirement and the first base property at
    /// the sold quality. When the equipment info is not found, the labels stay cleared.
    /// </summary>
    void OnShowEquipInfo(EquipGoodInfo info)
    {
        EquipItemInfo equipInfo = ItemManager.GetEquipItemInfo(info.itemId);
        if (equipInfo != null)
        {
            m_lblNeedLv.text = equipInfo.iLimitLevel.ToString();
            m_lblNeedLv.color = Color.white;
            SetJobName(equipInfo.iClasslimit, GetRoleJob());
            List<object> baseProperty = UtilsProp.GetEquipBaseProperty(info.itemId, info.quality);
            if (baseProperty != null && baseProperty.Count > 0)
            {
                BasePackInfo bInfo = baseProperty[0] as BasePackInfo;
                m_lblBaseVaule.text = TextManager.GetUIString(bInfo.ValueName) + bInfo.ValueNum;
                m_lblBaseVaule.color = Color.green;
            }
        }
    }

    /// <summary>
    /// iClasslimit holds two job numbers in its tens and units digits, with 0 meaning none.
    /// Example: 13 shows Job1 and Job3, and 20 shows Job2 only. The text turns red when the role's
    /// job matches neither digit.
    /// </summary>
    void SetJobName(int iClasslimit, int job)
    {
        int one = iClasslimit / 10;
        int two = iClasslimit % 10;
        string jobText = string.Empty;
        if (one > 0)
            jobText += TextManager.GetString("Job" + one);
        if (two > 0)
        {
            jobText += " ";
            jobText += TextManager.GetString("Job" + two);
        }
        m_lblNeedJob.text = jobText;
        m_lblNeedJob.color = Color.white;
        if (one != job && two != job)
        {
            m_lblNeedJob.color = Color.red;
        }
    }

    /// <summary>
    /// Reads the job from the role's model info; 1 is used when the role or its model info is
    /// missing.
    /// </summary>
    int GetRoleJob()
    {
        int iJob = 1;
        if (ObjectManager.mRole != null)
        {
            ModelInfo mInfo = RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel);
            if (mInfo != null)
            {
                iJob = mInfo.iJob;
            }
        }
        return iJob;
    }

    /// <summary>
    /// Sets two labels: m_lblMoney and m_lblSmat, the latter showing the tab's own currency. Where
    /// money is not set it shows 0, and ShowCapital hides that label for Mystery, black store and
    /// exchange.
    /// </summary>
    void RefreshValues(SHOP_TYPE type)
    {
        long money = 0;
        long smat = 0;
        switch (type)
        {
            case SHOP_TYPE.SHOP_TYPE_SMELT:
                money = Instance.Get<MoneyData>().MIngot;
                smat = Instance.Get<MoneyData>().MSmelt;
                break;
            case SHOP_TYPE.SHOP_TYPE_HONOUR:
                money = Instance.Get<MoneyData>().MIngot;
                smat = Instance.Get<MoneyData>().MGold;
                break;
            case SHOP_TYPE.SHOP_TYPE_ACHIETICS:
                money = Instance.Get<MoneyData>().MIngot;
                smat = Instance.Get<MoneyData>().battleSoul;
                break;
            case SHOP_TYPE.SHOP_TYPE_MYSTERY:
                smat = Instance.Get<MoneyData>().MIngot;
                break;
            case SHOP_TYPE.SHOP_TYPE_BLACKSTORE:
                smat = Instance.Get<MoneyData>().black;
                break;
            case SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP:
                smat = Instance.Get<MoneyData>().MIngot;
                break;
            case SHOP_TYPE.SHOP_TYPE_ROSE:
                money = Instance.Get<MoneyData>().MIngot;
                smat = Instance.Get<MoneyData>().MRose;
                break;
            case SHOP_TYPE.SHOP_TYPE_ONEONONE:
                money = Instance.Get<MoneyData>().MIngot;
                smat = Instance.Get<MoneyData>().MLong;
                break;
            case SHOP_TYPE.SHOP_TYPE_ORE:
                money = Instance.Get<MoneyData>().MIngot;
                smat = Instance.Get<MoneyData>().MOre;
                break;
        }

        m_lblMoney.text = money.ToString();
        m_lblSmat.text = smat.ToString();
    }

    /// <summary>
    /// Maps each tab to its refresh-hours config key; any other type, the black store included,
    /// falls back to the Smelt key.
    /// </summary>
    string GetRefreshTime(SHOP_TYPE type)
    {
        switch (type)
        {
            case SHOP_TYPE.SHOP_TYPE_SMELT:
                return GameConfigManager.GetConfigDataById("SmeltMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_HONOUR:
                return GameConfigManager.GetConfigDataById("HonourMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_ACHIETICS:
                return GameConfigManager.GetConfigDataById("AchieticsMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_MYSTERY:
                return GameConfigManager.GetConfigDataById("MySteryMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP:
                return GameConfigManager.GetConfigDataById("ExchangeMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_ROSE:
                return GameConfigManager.GetConfigDataById("RoseMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_ONEONONE:
                return GameConfigManager.GetConfigDataById("OneOnOneMarketRefreshTime");
            case SHOP_TYPE.SHOP_TYPE_ORE:
                return GameConfigManager.GetConfigDataById("OreMarketRefreshTime");
            default:
                return GameConfigManager.GetConfigDataById("SmeltMarketRefreshTime");
        }
    }

    /// <summary>
    /// The black store uses its own text prefix; every other type reads "country_" plus the goods
    /// index.
    /// </summary>
    string GetLimitString(SHOP_TYPE type, int index)
    {
        switch (type)
        {
            case SHOP_TYPE.SHOP_TYPE_SMELT:
                return TextManager.GetUIString("country_" + index);
            case SHOP_TYPE.SHOP_TYPE_HONOUR:
                return TextManager.GetUIString("country_" + index);
            case SHOP_TYPE.SHOP_TYPE_ACHIETICS:
                return TextManager.GetUIString("country_" + index);
            case SHOP_TYPE.SHOP_TYPE_MYSTERY:
                return TextManager.GetUIString("country_" + index);
            case SHOP_TYPE.SHOP_TYPE_BLACKSTORE:
                return TextManager.GetUIString("blackstore_" + index);
            default:
                return TextManager.GetUIString("country_" + index);
        }
    }

    string GetTitleString(SHOP_TYPE type)
    {
        switch (type)
        {
            case SHOP_TYPE.SHOP_TYPE_SMELT:
                return TextManager.GetUIString("Uishop_0");
            case SHOP_TYPE.SHOP_TYPE_HONOUR:
                return TextManager.GetUIString("Uishop_1");
            case SHOP_TYPE.SHOP_TYPE_ACHIETICS:
                return TextManager.GetUIString("Uishop_2");
            case SHOP_TYPE.SHOP_TYPE_MYSTERY:
                return TextManager.GetUIString("Uishop_3");
            case SHOP_TYPE.SHOP_TYPE_BLACKSTORE:
                return TextManager.GetUIString("Uishop_4");
            case SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP:
                return TextManager.GetUIString("Uishop_5");
            case SHOP_TYPE.SHOP_TYPE_ROSE:
                return TextManager.GetUIString("Uishop_6");
            case SHOP_TYPE.SHOP_TYPE_ONEONONE:
                return TextManager.GetUIString("Uishop_7");
            case SHOP_TYPE.SHOP_TYPE_ORE:
                return TextManager.GetUIString("Uishop_8");
            default:
                return TextManager.GetUIString("Uishop_0");
        }
    }

    string GetIconString(SHOP_TYPE type)
    {
        switch (type)
        {
            case SHOP_TYPE.SHOP_TYPE_SMELT:
                return "tubiao";
            case SHOP_TYPE.SHOP_TYPE_HONOUR:
                return "tongqian";
            case SHOP_TYPE.SHOP_TYPE_ACHIETICS:
                return "zhanhun";
            case SHOP_TYPE.SHOP_TYPE_MYSTERY:
                return "yuanbao";
            case SHOP_TYPE.SHOP_TYPE_BLACKSTORE:
                return "heishishangdian1";
            case SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP:
                return "yuanbao";
            case SHOP_TYPE.SHOP_TYPE_ROSE:
                return "meigui";
            case SHOP_TYPE.SHOP_TYPE_ONEONONE:
                return "longhuling";
            case SHOP_TYPE.SHOP_TYPE_ORE:
                return "jingshi";
            default:
                return "tubiao";
        }
    }

    /// <summary>
    /// Shows and places the refresh button per tab, keeping its current y. The black store sits at
    /// x 246 and only shows when callback 209 allowed it; Smelt, exchange and Rose sit at x 60 and
    /// show. Ore is placed at x 60 but hidden, and every other type hides it.
    /// </summary>
    void ShowRefresh()
    {
        if (m_curShopType == SHOP_TYPE.SHOP_TYPE_BLACKSTORE)
        {
            Vector3 refreshPos = Vector3.zero;
            refreshPos.x = 246;
            refreshPos.y = m_refreshBtn.transform.localPosition.y;
            m_refreshBtn.transform.localPosition = refreshPos;
            m_refreshBtn.gameObject.SetActive(m_blackstorerefreshvisible);
        }
        else if (m_curShopType == SHOP_TYPE.SHOP_TYPE_SMELT)
        {
            Vector3 refreshPos = Vector3.zero;
            refreshPos.x = 60;
            refreshPos.y = m_refreshBtn.transform.localPosition.y;
            m_refreshBtn.transform.localPosition = refreshPos;
            m_refreshBtn.gameObject.SetActive(true);
        }
        else if (m_curShopType == SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP)
        {
            Vector3 refreshPos = Vector3.zero;
            refreshPos.x = 60;
            refreshPos.y = m_refreshBtn.transform.localPosition.y;
            m_refreshBtn.transform.localPosition = refreshPos;
            m_refreshBtn.gameObject.SetActive(true);
        }
        else if (m_curShopType == SHOP_TYPE.SHOP_TYPE_ROSE)
        {
            Vector3 refreshPos = Vector3.zero;
            refreshPos.x = 60;
            refreshPos.y = m_refreshBtn.transform.localPosition.y;
            m_refreshBtn.transform.localPosition = refreshPos;
            m_refreshBtn.gameObject.SetActive(true);
        }
        else if (m_curShopType == SHOP_TYPE.SHOP_TYPE_ONEONONE)
        {
            m_refreshBtn.gameObject.SetActive(false);
        }
        else if (m_curShopType == SHOP_TYPE.SHOP_TYPE_ORE)
        {
            Vector3 refreshPos = Vector3.zero;
            refreshPos.x = 60;
            refreshPos.y = m_refreshBtn.transform.localPosition.y;
            m_refreshBtn.transform.localPosition = refreshPos;
            m_refreshBtn.gameObject.SetActive(false);
        }
        else
        {
            m_refreshBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The money box is hidden for Mystery, black store and exchange, matching the types for which
    /// RefreshValues leaves money at 0.
    /// </summary>
    void ShowCapital()
    {
        if (m_curShopType == SHOP_TYPE.SHOP_TYPE_MYSTERY || m_curShopType == SHOP_TYPE.SHOP_TYPE_BLACKSTORE || m_curShopType == SHOP_TYPE.SHOP_TYPE_EXCHANGESHOP)
        {
            m_moneyBack.gameObject.SetActive(false);
        }
        else
        {
            m_moneyBack.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Drops widget references and resets the exchange counters before the base view is destroyed;
    /// pick collections and exchange data are not cleared here.
    /// </summary>
    public override void OnDestroy()
    {
        if (mEquipGoodList != null)
        {
            mEquipGoodList.Clear();
        }

        grid = null;
        m_btnClosePanel = null;
        m_btnCloseFrame = null;
        m_lblMoney = null;
        m_lblSmat = null;
        m_freeTimeTips = null;
        m_radiobuttongroup = null;
        buyPanel = null;
        m_lblSelectName = null;
        m_lblSelectContent = null;
        m_lblNeedJob = null;
        m_lblNeedLv = null;
        m_lblBaseVaule = null;
        m_btnCancel = null;
        m_btnSure = null;
        m_smeltIcon = null;
        m_title = null;
        m_moneyBack = null;
        gridExchange = null;

        m_packageGrid = null;
        mpanType1 = null;
        mpanType2 = null;
        mbtnType1OK = null;
        mbtnType1Cancel = null;
        mbtnType1Close = null;
        mbtnType2OK = null;
        mbtnType2Cancel = null;
        mbtnType2Close = null;
        m_exchangePostion = 0;
        m_exchangeIndex = 0;
        m_exchangeType = 0;
        m_selectCount = 0;
        m_maxCount = 0;
        m_SelectMainOgj = null;
        m_SelectOgj = null;
        m_numCount = null;
        base.OnDestroy();
    }

    /// <summary>
    /// OK on the shortage prompt closes this panel and opens ShopUIPanel.
    /// </summary>
    void ConfirmQuit(PromptType data)   //OK
    {
        GUIManager.DestroyView<EquipmenetShopPanel>();
        GUIManager.ShowView<ShopUIPanel>();
    }
}
