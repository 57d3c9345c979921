/*
 * A Unity shop window that shows a recharge list, four categories of in-game goods and a VIP
 * privileges side panel. OnCreate requests two XML configs, and OnStart resolves the widgets by
 * path; both must run before Init, which uses the grids and radio group. Each show runs Init,
 * which registers server-message, record, money and role-property callbacks, sends data requests
 * and builds every list from the payment platform's shop data. Tab clicks and submenu clicks load
 * one of those lists into the single shared item grid. Server replies then adjust counts, prices
 * and red dots in place. OnHide undoes the registrations and empties the lists.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

/// <summary>
/// Every widget field below stays null until OnStart looks it up under the panel's hierarchy, and
/// OnDestroy drops it again.
/// </summary>
public class ShopUIPanel : IView
{
	private UIButton m_btnClose;

	private RadioButtonGroup radioButtonGroup;

	private UIButton m_btnWelfare;

	private UIButton m_btnItem1;

	/// <summary>
	/// Each tab button has a tween child. Its finish callback marks the tab as selected, and its
	/// GameObject is the parent under which that tab's secondary menu entries are cloned.
	/// </summary>
	private TweenScale m_btnItem1Tween;

	private UIButton m_btnItem2;

	private TweenScale m_btnItem2Tween;

	private UIButton m_btnItem3;

	private TweenScale m_btnItem3Tween;

	private UIButton m_btnItem4;

	private TweenScale m_btnItem4Tween;

	/// <summary>
	/// Template entry that AddSecondaryMenu clones once per item subtype.
	/// </summary>
	private GameObject m_btnSecondaryMenuItem;

	/// <summary>
	/// Clones made by AddSecondaryMenu. InitSecondaryMenu destroys them and rebuilds the list on
	/// every Init.
	/// </summary>
	private List<GameObject> mSecondaryMenuItems = new List<GameObject>();

	/// <summary>
	/// Tab button currently drawn with the "shangdianbtn-down" sprite. OnChangeButtonGroup compares
	/// the clicked button against it to ignore repeat clicks on the same tab.
	/// </summary>
	private UIButton m_btnCurrentSelect;

	private UIButton m_redpackBtn;

	private UISprite m_redPoint;

	/// <summary>
	/// Mirrors the server's red-pack red dot; OnRedPoint writes it from message 438 subtype 7.
	/// </summary>
	public bool mIsHaveRedPoint;

	private UISprite m_BlackIcon;

	private GameObject m_Tip;

	private GameObject m_TipBtn;

	private UIGrid welfareGrid;

	private UIGrid itemGrid;

	private GameObject panWelfareGrid;

	private GameObject panItemGrid;

	private UILabel m_labVIPLv;

	private UILabel m_labChargeNum;

	private UILabel m_labVIPNum;

	private UISlider m_spSlider;

	private GameObject m_panVipRight;

	private UISprite m_btnRightLeft;

	private UISprite m_btnRightRight;

	private UILabel m_lblVipRight;

	private GameObject m_lblVipPanel;

	private UIButton m_btnRightClose;

	private UIGrid m_VipLiBaoGrid;

	/// <summary>
	/// FristRechageItem rewards of the VIP gift shown in the right panel. It is refilled by
	/// RefBooldSkillInfoAndVipRightInfo and bound to m_VipLiBaoGrid.
	/// </summary>
	private List<object> m_VipLiBaoList = new List<object>();

	private UILabel m_labRightVIPLv;

	private UILabel m_labRightChargeNum;

	private UILabel m_labRightVIPNum;

	private UISlider m_spRightSlider;

	private UILabel m_lblRightName;

	private UILabel m_lblRightCost;

	private UILabel m_lblRightPrice;

	private UIButton m_btnRightBuy;

	private UILabel getAwardLbl;

	/// <summary>
	/// Payment entries keyed by ID, used to drop duplicate IDs and to find an entry again when a
	/// pay record changes. mWelfareList holds the same objects as a list for the welfare grid.
	/// </summary>
	private Dictionary<string, object> mVIPWelfareList = new Dictionary<string, object>();

	/// <summary>
	/// Icon path given to every gift pack built from a server message.
	/// </summary>
	private string strGiftIcon = "371/PItem3710017";

	private List<object> mWelfareList = new List<object>();

	/// <summary>
	/// VIP gift entries keyed by the string form of their ID, built from the bought-item property
	/// by GetVipItemInfo. mRechageList holds the same objects.
	/// </summary>
	private Dictionary<string, object> mVipRechageList = new Dictionary<string, object>();

	private List<object> mRechageList = new List<object>();

	/// <summary>
	/// Server gift packs that still have purchases left, keyed by strID. mPlusList holds these
	/// packs followed by the category 1 items, and mPlusShopList holds the packs alone.
	/// </summary>
	private Dictionary<string, object> mPlusItemList = new Dictionary<string, object>();

	private List<object> mPlusList = new List<object>();

	private List<object> mPlusShopList = new List<object>();

	/// <summary>
	/// Category 1 (ItemType 1) goods that still have a positive buy count, keyed by item ID.
	/// mItem1List is a list copy of its values, and mSubItem1List groups the same items by nonzero
	/// ItemSubType for the secondary menu.
	/// </summary>
	private Dictionary<string, object> mShopItem1List = new Dictionary<string, object>();

	private List<object> mItem1List = new List<object>();

	private Dictionary<int, List<object>> mSubItem1List = new Dictionary<int, List<object>>();

	/// <summary>
	/// Categories 2 to 4 mirror category 1, except that GetShopItemInfo adds their items whatever
	/// the remaining buy count.
	/// </summary>
	private Dictionary<string, object> mShopItem2List = new Dictionary<string, object>();

	private List<object> mItem2List = new List<object>();

	private Dictionary<int, List<object>> mSubItem2List = new Dictionary<int, List<object>>();

	private Dictionary<string, object> mShopItem3List = new Dictionary<string, object>();

	private List<object> mItem3List = new List<object>();

	private Dictionary<int, List<object>> mSubItem3List = new Dictionary<int, List<object>>();

	private Dictionary<string, object> mShopItem4List = new Dictionary<string, object>();

	private List<object> mItem4List = new List<object>();

	private Dictionary<int, List<object>> mSubItem4List = new Dictionary<int, List<object>>();

	private UILabel m_lblGoldNums;

	private UILabel m_lblBlackGoldNum;

	/// <summary>
	/// VIP level currently shown in the right panel. Arrow clicks clamp it, and the buy button
	/// sends it to the server.
	/// </summary>
	private int m_vipRightIndex;

	/// <summary>
	/// Comma-separated IDs read from the role's "AlreadyBuyVipItem" property; empty means none
	/// known yet.
	/// </summary>
	private string tempVipItem = string.Empty;

	private UILabel m_lblBooldSkillName;

	private UILabel m_lblBooldSkillTime;

	private UILabel m_lblBooldSkillCount;

	private UISprite m_spPoint;

	/// <summary>
	/// Multiplier applied to pay amounts in the VIP progress text and top-up labels. GetPayRuleInfo
	/// replaces it with the rate of payment entry "-2"; otherwise it stays 1.
	/// </summary>
	private int ExChangeRate = 1;

	/// <summary>
	/// Set once OnShopUpdatePlusItem has merged server gift packs into the category 1 list.
	/// OnShopBuyPlusItem and the category 1 tab check it, and OnHide clears it.
	/// </summary>
	private bool bMergedGiftItem;

	/// <summary>
	/// Local position of the VIP description panel as laid out, captured in OnStart. RefPos and the
	/// arrow clicks scroll back to it.
	/// </summary>
	private Vector3 vRefPosTemp = Vector3.zero;

	/// <summary>
	/// These two paths are requested in OnCreate, and OnConfigLoaded matches the returned path
	/// against them to choose a parser.
	/// </summary>
	private string strVipRule = ResourceDefine.XMLPath + "vip_rule";

	private string strVipRight = ResourceDefine.XMLPath + "vip_right";

	private VIPRightDataManager mVIPRightDataManager = new VIPRightDataManager();

	private ShopItemRecord shopItemRecord;

	private ShopPayRecord shopPayRecord;

	/// <summary>
	/// Vertical offsets for the price label in a welfare cell: 44 for card entries (PayType 2) and
	/// 55 for top-up entries (PayType 1).
	/// </summary>
	private const int iMoneyPosY1 = 44;

	private const int iMoneyPosY2 = 55;

	/// <summary>
	/// Role's VIP level, written by the VipLevel binding. OnHide sets it to -1 until the binding
	/// reports again.
	/// </summary>
	private int tempVIPLv;

	private int curVipLv;

	/// <summary>
	/// Amount paid so far, from "TotalPay", or "VipExp" on overseas builds. RefVipNum and the right
	/// panel compare it with the next level's UnlockPay.
	/// </summary>
	private int tempTotalNum;

	/// <summary>
	/// The "VIPBtn" button, which opens and closes the VIP right panel.
	/// </summary>
	private UIButton testButton;

	public IGameSceneObj mPlayer;

	/// <summary>
	/// Fetched from Instance on first use and cached until OnDestroy nulls it; payRecord below
	/// works the same way.
	/// </summary>
	private ShopItemRecord itemRecord
	{
		get
		{
			if (shopItemRecord == null)
			{
				shopItemRecord = Instance.Get<ShopItemRecord>();
			}
			return shopItemRecord;
		}
	}

	private ShopPayRecord payRecord
	{
		get
		{
			if (shopPayRecord == null)
			{
				shopPayRecord = Instance.Get<ShopPayRecord>();
			}
			return shopPayRecord;
		}
	}

	/// <summary>
	/// Configures the base view: background blur, hiding the main view, and a 1020 by 590 mask.
	/// </summary>
	public ShopUIPanel()
		: base("ShopUIPanel")
	{
		bBlur = true;
		isHideMainView = true;
		bEarlyZ = true;
		Vector3 size = Vector3.zero;
		size.x = 1020f;
		size.y = 590f;
		maskSize = size;
	}

	/// <summary>
	/// Starts loading the VIP rule and VIP right XML; each result comes back through
	/// OnConfigLoaded.
	/// </summary>
	public override void OnCreate(object arge)
	{
		SetConfig(strVipRule);
		SetConfig(strVipRight);
	}

	public override void OnConfigLoaded(VarStore store)
	{
		// The store carries the requested path at index 0 and the loaded TextAsset at index 1.
		// Both are read before Collect.
		string configPath = store[0] as string;
		TextAsset textAsset = store[1] as TextAsset;
		store.Collect();
		// When an asset fails to load its table stays empty, and the VIP methods return early on
		// an empty rule table.
		if (null == textAsset)
		{
			return;
		}
		if (configPath.Equals(strVipRule))
		{
			VIPRuleDataManager.ParseVIPRule(textAsset.bytes);
		}
		else if (configPath.Equals(strVipRight))
		{
			mVIPRightDataManager.ParseVIPRightData(textAsset.bytes);
		}
	}

	/// <summary>
	/// Nulls widget references, empties the list fields and sets several dictionaries to null
	/// before handing over to the base view.
	/// </summary>
	public override void OnDestroy()
	{
		m_btnClose = null;
		radioButtonGroup = null;
		m_btnItem4 = null;
		m_btnWelfare = null;
		m_btnItem1 = null;
		m_btnItem2 = null;
		m_btnItem3 = null;
		m_btnSecondaryMenuItem = null;
		m_btnItem1Tween = null;
		m_btnItem2Tween = null;
		m_btnItem3Tween = null;
		m_btnItem4Tween = null;
		m_redpackBtn = null;
		welfareGrid = null;
		itemGrid = null;
		panWelfareGrid = null;
		panItemGrid = null;
		m_labVIPLv = null;
		m_labChargeNum = null;
		m_labVIPNum = null;
		m_spSlider = null;
		m_panVipRight = null;
		m_btnRightLeft = null;
		m_btnRightRight = null;
		m_lblVipRight = null;
		m_lblVipPanel = null;
		m_btnRightClose = null;
		m_VipLiBaoGrid = null;
		if (m_VipLiBaoList != null)
		{
			m_VipLiBaoList.Clear();
		}
		m_labRightVIPLv = null;
		m_labRightChargeNum = null;
		m_labRightVIPNum = null;
		m_spRightSlider = null;
		m_lblRightName = null;
		m_lblRightCost = null;
		m_lblRightPrice = null;
		m_btnRightBuy = null;
		getAwardLbl = null;
		m_lblGoldNums = null;
		m_lblBlackGoldNum = null;
		m_lblBooldSkillName = null;
		m_lblBooldSkillTime = null;
		m_lblBooldSkillCount = null;
		mVIPWelfareList = null;
		m_btnCurrentSelect = null;
		if (mWelfareList != null)
		{
			mWelfareList.Clear();
		}
		mVipRechageList = null;
		if (mRechageList != null)
		{
			mRechageList.Clear();
		}
		mShopItem2List = null;
		if (mItem2List != null)
		{
			mItem2List.Clear();
		}
		mShopItem3List = null;
		if (mItem3List != null)
		{
			mItem3List.Clear();
		}
		mShopItem4List = null;
		if (mItem4List != null)
		{
			mItem4List.Clear();
		}
		mShopItem1List = null;
		if (mItem1List != null)
		{
			mItem1List.Clear();
		}
		if (mPlusList != null)
		{
			mPlusList.Clear();
		}
		if (mPlusShopList != null)
		{
			mPlusShopList.Clear();
		}
		if (mSubItem1List != null)
		{
			mSubItem1List.Clear();
		}
		if (mSubItem2List != null)
		{
			mSubItem2List.Clear();
		}
		if (mSubItem3List != null)
		{
			mSubItem3List.Clear();
		}
		if (mSubItem4List != null)
		{
			mSubItem4List.Clear();
		}
		mPlusItemList = null;
		shopItemRecord = null;
		shopPayRecord = null;
		testButton = null;
		mPlayer = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Resolves every widget by child path and hooks the three grids to their cell-draw and click
	/// callbacks before StartCustom. Init needs this done first because it fills these grids.
	/// </summary>
	public override void OnStart()
	{
		welfareGrid = GetChild<UIGrid>("ViewPanel/WelfareView/Grid");
		welfareGrid.enabled = true;
		welfareGrid.BindCustomCallBack(OnGridWelfareChange);
		welfareGrid.fnonClickSubItem = OnSelectWelfareGridItem;
		welfareGrid.StartCustom();
		itemGrid = GetChild<UIGrid>("ViewPanel/ItemView/Grid");
		itemGrid.enabled = true;
		itemGrid.BindCustomCallBack(OnGridItemChange);
		itemGrid.fnonClickSubItem = OnSelectItemGridItem;
		itemGrid.StartCustom();
		panWelfareGrid = GetChild("ViewPanel/WelfareView");
		panItemGrid = GetChild("ViewPanel/ItemView");
		m_btnClose = GetChild<UIButton>("UIFrame/CloseButton");
		radioButtonGroup = GetChild<RadioButtonGroup>("buttongroup");
		radioButtonGroup.GroupChangeEvent = OnChangeButtonGroup;
		radioButtonGroup.Init();
		m_BlackIcon = GetChild<UISprite>("ViewPanel/Blackyuanbao/Icon");
		m_Tip = GetChild("tips");
		// The black-ingot tip starts hidden; clicking the black-ingot icon toggles it in OnClick.
		m_Tip.gameObject.SetActive(false);
		m_TipBtn = GetChild("tips/Flower2");
		m_redpackBtn = GetChild<UIButton>("buttongroup/Planel/Table/redpackBtn");
		m_redPoint = GetChild<UISprite>("buttongroup/Planel/Table/redpackBtn/point");
		m_btnWelfare = GetChild<UIButton>("buttongroup/Planel/Table/FunBtn1");
		// Overseas builds show the welfare (recharge) tab only when Config.functionBtn_Rechange is
		// set; other builds keep the prefab's state.
		if (Language.IS_Voerseas)
		{
			if (Config.functionBtn_Rechange)
			{
				m_btnWelfare.gameObject.SetActive(true);
			}
			else
			{
				m_btnWelfare.gameObject.SetActive(false);
			}
		}
		m_btnSecondaryMenuItem = GetChild("buttongroup/item").gameObject;
		m_btnItem1 = GetChild<UIButton>("buttongroup/Planel/Table/FunBtn2");
		m_btnItem1Tween = GetChild<TweenScale>("buttongroup/Planel/Table/FunBtn2/Tween");
		// When a tab's tween finishes, ChangeSpriteToLeftMenu switches that tab to the selected
		// sprite.
		m_btnItem1Tween.SetOnFinished(SetOnFinishedBtnItem1);
		m_btnItem2 = GetChild<UIButton>("buttongroup/Planel/Table/FunBtn3");
		m_btnItem2Tween = GetChild<TweenScale>("buttongroup/Planel/Table/FunBtn3/Tween");
		m_btnItem2Tween.SetOnFinished(SetOnFinishedBtnItem2);
		m_btnItem3 = GetChild<UIButton>("buttongroup/Planel/Table/FunBtn4");
		m_btnItem3Tween = GetChild<TweenScale>("buttongroup/Planel/Table/FunBtn4/Tween");
		m_btnItem3Tween.SetOnFinished(SetOnFinishedBtnItem3);
		m_btnItem4 = GetChild<UIButton>("buttongroup/Planel/Table/FunBtn5");
		m_btnItem4Tween = GetChild<TweenScale>("buttongroup/Planel/Table/FunBtn5/Tween");
		m_btnItem4Tween.SetOnFinished(SetOnFinishedBtnItem4);
		testButton = GetChild<UIButton>("VIPBtn");
		m_labVIPLv = GetChild<UILabel>("VipFrame/VipVaule1");
		m_labChargeNum = GetChild<UILabel>("VipFrame/VipVaule3");
		m_labVIPNum = GetChild<UILabel>("VipFrame/ProgressBar/VipVaule2");
		m_spSlider = GetChild<UISlider>("VipFrame/ProgressBar");
		m_panVipRight = GetChild("UIFrameRight");
		m_btnRightLeft = GetChild<UISprite>("UIFrameRight/BackLeft");
		m_btnRightRight = GetChild<UISprite>("UIFrameRight/BackRight");
		m_lblVipPanel = GetChild("UIFrameRight/NoticContent");
		m_lblVipRight = GetChild<UILabel>("UIFrameRight/NoticContent/VipVaule2");
		m_btnRightClose = GetChild<UIButton>("UIFrameRight/CloseButton");
		m_lblBooldSkillName = GetChild<UILabel>("UIFrameRight/VipHP/VipVaule1");
		m_lblBooldSkillTime = GetChild<UILabel>("UIFrameRight/VipHP/VipVaule3");
		m_lblBooldSkillCount = GetChild<UILabel>("UIFrameRight/VipHP/VipVaule2");
		// Red dot on FunBtn3, which OnGiftRedPoint turns on and off.
		m_spPoint = GetChild<UISprite>("buttongroup/Planel/Table/FunBtn3/point");
		m_labRightVIPLv = GetChild<UILabel>("UIFrameRight/VipFrame/VipVaule1");
		m_labRightChargeNum = GetChild<UILabel>("UIFrameRight/VipFrame/VipVaule3");
		m_labRightVIPNum = GetChild<UILabel>("UIFrameRight/VipFrame/ProgressBar/VipVaule2");
		m_spRightSlider = GetChild<UISlider>("UIFrameRight/VipFrame/ProgressBar");
		m_lblRightName = GetChild<UILabel>("UIFrameRight/VipLiBao/Item/Name");
		m_lblRightCost = GetChild<UILabel>("UIFrameRight/VipLiBao/Obj1/MoneyCost1");
		m_lblRightPrice = GetChild<UILabel>("UIFrameRight/VipLiBao/Obj2/MoneyCost2");
		m_btnRightBuy = GetChild<UIButton>("UIFrameRight/VipLiBao/BuyBtn");
		getAwardLbl = GetChild<UILabel>("UIFrameRight/VipLiBao/BuyBtn/Label");
		m_VipLiBaoGrid = GetChild<UIGrid>("UIFrameRight/VipLiBao/RewardView/Grid");
		m_VipLiBaoGrid.enabled = true;
		m_VipLiBaoGrid.BindCustomCallBack(OnGridRewardChange);
		// Clicking a reward in the VIP gift grid opens an item tip through
		// OnSelectRewardGridItemRight.
		m_VipLiBaoGrid.SelectItem = OnSelectRewardGridItemRight;
		m_VipLiBaoGrid.StartCustom();
		vRefPosTemp = m_lblVipPanel.transform.localPosition;
		m_lblGoldNums = GetChild<UILabel>("ViewPanel/backGold/YuanBaoShu");
		m_lblBlackGoldNum = GetChild<UILabel>("ViewPanel/Blackyuanbao/BlackGoldShu");
	}

	/// <summary>
	/// Registers for money changes, then runs the shared Init; the overload below registers after
	/// Init instead.
	/// </summary>
	public override void OnShow()
	{
		Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
		base.OnShow();
		Init();
	}

	/// <summary>
	/// str must hold a ShopTabType name or number, since Enum.Parse throws an ArgumentException
	/// otherwise. For example, "Item_Consumption" selects radio index 2. A tab type not handled
	/// below keeps the index that Init chose.
	/// </summary>
	public override void OnShow(object str)
	{
		base.OnShow();
		Init();
		Instance.Get<MoneyData>().RegistCallback(OnMoneyDataChanged);
		ShopTabType shopTabType = (ShopTabType)(int)Enum.Parse(typeof(ShopTabType), str.ToString());
		if (shopTabType == ShopTabType.Item_Rechage)
		{
			radioButtonGroup.SelectedIndex = 0;
		}
		else if (shopTabType == ShopTabType.Item_GiftPackage)
		{
			radioButtonGroup.SelectedIndex = 1;
		}
		else if (shopTabType == ShopTabType.Item_Consumption)
		{
			radioButtonGroup.SelectedIndex = 2;
		}
		else if (shopTabType == ShopTabType.Item_Material)
		{
			radioButtonGroup.SelectedIndex = 3;
		}
		else if (shopTabType == ShopTabType.Item_Ride)
		{
			radioButtonGroup.SelectedIndex = 4;
		}
	}

	/// <summary>
	/// Builds the whole shop state for one show. Server callbacks are registered before the
	/// matching requests go out. OnRoleEnter binds the role properties before GetShopItemInfo and
	/// GetVipItemInfo, which read tempVIPLv and tempVipItem. The secondary menus come last because
	/// they are built from the subtype dictionaries that GetShopItemInfo fills.
	/// </summary>
	private void Init()
	{
		PaymentManager.Platform.GetProducts();
		bool showRedPack = false;
		// The red-pack button shows only when the role's RedPackOff property is 0. With no role or
		// data object it stays hidden.
		if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
		{
			int result = 0;
			ObjectManager.mRole.mDataObject.QueryPropInt("RedPackOff", ref result);
			showRedPack = result == 0;
		}
		if (m_redpackBtn != null)
		{
			m_redpackBtn.gameObject.SetActive(showRedPack);
		}
		// Closes any open quantity popup so it cannot act on stale data.
		if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
		{
			GUIManager.DestroyView<MulityShopUsePanel>();
		}
		// Message 1902 carries shop purchase and gift-pack updates, and 438 and 457 carry red-dot
		// states. The three SendCustom calls below request the data that comes back through them.
		CustomSystem.RegistCustomCallback(1902, OnRefBuyShopInfo);
		CustomSystem.RegistCustomCallback(438, OnRedPoint);
		CustomSystem.RegistCustomCallback(457, OnGiftRedPoint);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RED_PACKET_MODULE, 6);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP, 2);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST_NEWNOTIFY, 9);
		payRecord.RegistCallback(OnShopPayChanged);
		itemRecord.RegistCallback(OnShopItemChanged);
		GetPayRuleInfo();
		OnRoleEnter();
		GetShopItemInfo();
		GetVipItemInfo();
		// The welfare view is shown first, whatever tab the radio group then selects.
		panWelfareGrid.SetActive(true);
		panItemGrid.SetActive(false);
		// Overseas builds without the recharge tab open on radio index 2; every other case opens
		// on index 0.
		if (Language.IS_Voerseas)
		{
			if (Config.functionBtn_Rechange)
			{
				radioButtonGroup.SelectedIndex = 0;
			}
			else
			{
				radioButtonGroup.SelectedIndex = 2;
			}
		}
		else
		{
			radioButtonGroup.SelectedIndex = 0;
		}
		RefreshValues();
		RefreshBlackGoldValues();
		InitSecondaryMenu();
		InitSetBuyBtnSate();
	}

	/// <summary>
	/// Mirrors Init: it drops the money, server, record and role-property callbacks, clears the
	/// parsed VIP tables and grids, and empties the lists. The subtype dictionaries are not cleared
	/// here; GetShopItemInfo clears them on the next show.
	/// </summary>
	public override void OnHide()
	{
		Instance.Get<MoneyData>().UnRegistCallback(OnMoneyDataChanged);
		VIPRuleDataManager.ClearVIPRule();
		mVIPRightDataManager.ClearVIPRightData();
		welfareGrid.ClearCustomGrid();
		itemGrid.ClearCustomGrid();
		bMergedGiftItem = false;
		OnSceneExit();
		CustomSystem.UnRegistCustomCallback(1902, OnRefBuyShopInfo);
		CustomSystem.UnRegistCustomCallback(438, OnRedPoint);
		CustomSystem.UnRegistCustomCallback(457, OnGiftRedPoint);
		payRecord.UnRegistCallback(OnShopPayChanged);
		itemRecord.UnRegistCallback(OnShopItemChanged);
		mVIPWelfareList.Clear();
		mWelfareList.Clear();
		mShopItem1List.Clear();
		mPlusItemList.Clear();
		mItem1List.Clear();
		mPlusList.Clear();
		mPlusShopList.Clear();
		mShopItem2List.Clear();
		mItem2List.Clear();
		mShopItem3List.Clear();
		mItem3List.Clear();
		mShopItem4List.Clear();
		mItem4List.Clear();
		mVipRechageList.Clear();
		mRechageList.Clear();
		// -1 and the empty string mark the VIP level, total pay and bought-gift list as unknown
		// until the bindings report again.
		tempVIPLv = -1;
		tempTotalNum = -1;
		tempVipItem = string.Empty;
	}

	/// <summary>
	/// Handles message 457. Only subtype 9 (arg 2) is used, and the FunBtn3 dot shows only when
	/// both arg 3 and arg 4 equal 1; any other pair hides it.
	/// </summary>
	private void OnGiftRedPoint(SysUtils.VarList args)
	{
		int subType = args.GetInt(2);
		if (subType != 9)
		{
			return;
		}
		if (args.GetInt(3) == 1)
		{
			if (args.GetInt(4) == 1)
			{
				if (m_spPoint != null)
				{
					m_spPoint.gameObject.SetActive(true);
				}
			}
			else if (m_spPoint != null)
			{
				m_spPoint.gameObject.SetActive(false);
			}
		}
		else if (m_spPoint != null)
		{
			m_spPoint.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handles message 438. Subtype 7 sets the red-pack dot and mIsHaveRedPoint from arg 3, where 1
	/// means on and anything else means off.
	/// </summary>
	private void OnRedPoint(SysUtils.VarList args)
	{
		int subType = args.GetInt(2);
		if (subType != 7)
		{
			return;
		}
		if (args.GetInt(3) == 1)
		{
			mIsHaveRedPoint = true;
			if (m_redPoint != null)
			{
				m_redPoint.gameObject.SetActive(true);
			}
		}
		else
		{
			mIsHaveRedPoint = false;
			if (m_redPoint != null)
			{
				m_redPoint.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Args from index 2 on carry a subcommand and then its payload. Subcommand 0 is a goods
	/// purchase, 1 is the gift-pack list and 2 is a gift-pack purchase; any other value is ignored.
	/// </summary>
	private void OnRefBuyShopInfo(SysUtils.VarList args)
	{
		int i = 2;
		int subCommand = args.GetInt(i++);
		if (subCommand == 0)
		{
			OnShopBuyItemSucceed(args, i);
		}
		else if (subCommand == 1)
		{
			OnShopUpdatePlusItem(args, i);
		}
		else if (subCommand == 2)
		{
			OnShopBuyPlusItem(args, i);
		}
	}

	/// <summary>
	/// Adds the bought amount to the first pack in mPlusList with the same strID and redraws that
	/// cell. mPlusShopList holds the same instances, so the category 1 tab sees the new count as
	/// well. Before the merge has happened the message is only logged.
	/// </summary>
	private void OnShopBuyPlusItem(SysUtils.VarList args, int p)
	{
		if (!bMergedGiftItem)
		{
			LogSystem.Log("OnShopBuyPlusItem::Data Error");
			return;
		}
		string packId = args.GetString(p++);
		int buyNum = args.GetInt(p++);
		for (int i = 0; i < mPlusList.Count; i++)
		{
			object entry = mPlusList[i];
			if (entry != null && entry is PackageGiftItem)
			{
				PackageGiftItem packageGiftItem = (PackageGiftItem)entry;
				if (packageGiftItem != null && packageGiftItem.strID == packId)
				{
					packageGiftItem.iBuyNum += buyNum;
					itemGrid.UpdateCustomData(packageGiftItem);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only the first pack list in a show is used; while mPlusList has entries, later lists are
	/// ignored. Fields are read in the fixed order below, one per pack. A pack whose bought count
	/// has reached its limit is dropped: limit 5 and bought 5 is skipped, while limit 5 and bought
	/// 2 is kept and shows 3 left. A repeated strID replaces the earlier pack.
	/// </summary>
	private void OnShopUpdatePlusItem(SysUtils.VarList args, int p)
	{
		if (mPlusList.Count > 0)
		{
			return;
		}
		mPlusItemList.Clear();
		int packCount = args.GetInt(p++);
		for (int i = 0; i < packCount; i++)
		{
			PackageGiftItem packageGiftItem = new PackageGiftItem();
			packageGiftItem.strID = args.GetString(p++);
			packageGiftItem.strName = args.GetWideStr(p++);
			packageGiftItem.iGrade = args.GetInt(p++);
			packageGiftItem.iPrice = args.GetInt(p++);
			packageGiftItem.strDesc = args.GetWideStr(p++);
			int limitNum = args.GetInt(p++);
			packageGiftItem.iLimitNum = limitNum;
			packageGiftItem.strGoods = args.GetWideStr(p++);
			packageGiftItem.strAddedTime = args.GetString(p++);
			packageGiftItem.strShelfTime = args.GetString(p++);
			int boughtNum = args.GetInt(p++);
			packageGiftItem.iBuyNum = boughtNum;
			packageGiftItem.strIconPath = strGiftIcon;
			if (limitNum - boughtNum <= 0)
			{
				continue;
			}
			if (!mPlusItemList.ContainsKey(packageGiftItem.strID))
			{
				mPlusItemList.Add(packageGiftItem.strID, packageGiftItem);
				continue;
			}
			mPlusItemList[packageGiftItem.strID] = packageGiftItem;
		}
		foreach (PackageGiftItem value in mPlusItemList.Values)
		{
			mPlusList.Add(value);
			mPlusShopList.Add(value);
		}
		// The merged list puts the packs first, followed by the current category 1 goods.
		mPlusList.AddRange(mItem1List);
		bMergedGiftItem = true;
		// The grid is redrawn only when the gift pack tab (radio index 1) is on screen. Otherwise
		// the merged list waits until that tab is picked.
		if (radioButtonGroup != null && radioButtonGroup.SelectedIndex == 1)
		{
			itemGrid.ClearCustomGrid();
			itemGrid.AddCustomDataList(mPlusList);
		}
	}

	/// <summary>
	/// Called after the server confirms a goods purchase. For each category holding the ID, it
	/// subtracts the bought amount from the remaining count and picks the new price tier. Rule is a
	/// comma list of prices indexed by how often the item was bought, with the last price used past
	/// the end. With Rule "10,20,40", 0 purchases give "10", 1 gives "20" and 5 give "40".
	/// </summary>
	private void OnShopBuyItemSucceed(SysUtils.VarList args, int p)
	{
		string shopItemId = args.GetString(p++);
		int buyNum = args.GetInt(p++);
		if (mShopItem1List.ContainsKey(shopItemId))
		{
			ShopItemInfo shopItemInfo = mShopItem1List[shopItemId] as ShopItemInfo;
			if (shopItemInfo != null)
			{
				// For example, remaining "3" with buyNum 1 becomes "2"; SetShopItemInfo disables
				// the buy button once the string is "0".
				int leftNum = UtilTools.IntParse(shopItemInfo.ShopBuyCount) - buyNum;
				shopItemInfo.ShopBuyCount = leftNum.ToString();
				string[] prices = shopItemInfo.Rule.Split(',');
				int priceCount = prices.Length;
				if (priceCount > 0)
				{
					if (itemRecord.QueryMemByName(shopItemId) != null)
					{
						int boughtTimes = 0;
						boughtTimes = itemRecord.QueryMemByName(shopItemId).itemCount;
						if (boughtTimes > 0)
						{
							if (boughtTimes < priceCount)
							{
								shopItemInfo.PriceRule = prices[boughtTimes];
							}
							else
							{
								shopItemInfo.PriceRule = prices[priceCount - 1];
							}
						}
						else
						{
							shopItemInfo.PriceRule = prices[0];
						}
					}
					else
					{
						shopItemInfo.PriceRule = prices[0];
					}
				}
				else
				{
					shopItemInfo.PriceRule = "0";
				}
				// Redraws the cell in the item grid, whichever tab is currently on screen.
				itemGrid.UpdateCustomData(shopItemInfo);
			}
		}
		// The same update repeats for categories 2, 3 and 4, since the ID is checked against all
		// four dictionaries.
		if (mShopItem2List.ContainsKey(shopItemId))
		{
			ShopItemInfo shopItemInfo = mShopItem2List[shopItemId] as ShopItemInfo;
			if (shopItemInfo != null)
			{
				int leftNum = UtilTools.IntParse(shopItemInfo.ShopBuyCount) - buyNum;
				shopItemInfo.ShopBuyCount = leftNum.ToString();
				string[] prices = shopItemInfo.Rule.Split(',');
				int priceCount = prices.Length;
				if (priceCount > 0)
				{
					if (itemRecord.QueryMemByName(shopItemId) != null)
					{
						int boughtTimes = 0;
						boughtTimes = itemRecord.QueryMemByName(shopItemId).itemCount;
						if (boughtTimes > 0)
						{
							if (boughtTimes < priceCount)
							{
								shopItemInfo.PriceRule = prices[boughtTimes];
							}
							else
							{
								shopItemInfo.PriceRule = prices[priceCount - 1];
							}
						}
						else
						{
							shopItemInfo.PriceRule = prices[0];
						}
					}
					else
					{
						shopItemInfo.PriceRule = prices[0];
					}
				}
				else
				{
					shopItemInfo.PriceRule = "0";
				}
				itemGrid.UpdateCustomData(shopItemInfo);
			}
		}
		if (mShopItem3List.ContainsKey(shopItemId))
		{
			ShopItemInfo shopItemInfo = mShopItem3List[shopItemId] as ShopItemInfo;
			if (shopItemInfo != null)
			{
				int leftNum = UtilTools.IntParse(shopItemInfo.ShopBuyCount) - buyNum;
				shopItemInfo.ShopBuyCount = leftNum.ToString();
				string[] prices = shopItemInfo.Rule.Split(',');
				int priceCount = prices.Length;
				if (priceCount > 0)
				{
					if (itemRecord.QueryMemByName(shopItemId) != null)
					{
						int boughtTimes = 0;
						boughtTimes = itemRecord.QueryMemByName(shopItemId).itemCount;
						if (boughtTimes > 0)
						{
							if (boughtTimes < priceCount)
							{
								shopItemInfo.PriceRule = prices[boughtTimes];
							}
							else
							{
								shopItemInfo.PriceRule = prices[priceCount - 1];
							}
						}
						else
						{
							shopItemInfo.PriceRule = prices[0];
						}
					}
					else
					{
						shopItemInfo.PriceRule = prices[0];
					}
				}
				else
				{
					shopItemInfo.PriceRule = "0";
				}
				itemGrid.UpdateCustomData(shopItemInfo);
			}
		}
		if (mShopItem4List.ContainsKey(shopItemId))
		{
			ShopItemInfo shopItemInfo = mShopItem4List[shopItemId] as ShopItemInfo;
			if (shopItemInfo != null)
			{
				int leftNum = UtilTools.IntParse(shopItemInfo.ShopBuyCount) - buyNum;
				shopItemInfo.ShopBuyCount = leftNum.ToString();
				string[] prices = shopItemInfo.Rule.Split(',');
				int priceCount = prices.Length;
				if (priceCount > 0)
				{
					if (itemRecord.QueryMemByName(shopItemId) != null)
					{
						int boughtTimes = 0;
						boughtTimes = itemRecord.QueryMemByName(shopItemId).itemCount;
						if (boughtTimes > 0)
						{
							if (boughtTimes < priceCount)
							{
								shopItemInfo.PriceRule = prices[boughtTimes];
							}
							else
							{
								shopItemInfo.PriceRule = prices[priceCount - 1];
							}
						}
						else
						{
							shopItemInfo.PriceRule = prices[0];
						}
					}
					else
					{
						shopItemInfo.PriceRule = prices[0];
					}
				}
				else
				{
					shopItemInfo.PriceRule = "0";
				}
				itemGrid.UpdateCustomData(shopItemInfo);
			}
		}
		// Refreshes the ingot total shown at the top.
		RefreshValues();
	}

	/// <summary>
	/// Opens the category 2 goods on radio index 2. When that category is empty nothing changes,
	/// including the visible panel.
	/// </summary>
	public void OpenGiftPanel()
	{
		if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
		{
			GUIManager.DestroyView<MulityShopUsePanel>();
		}
		if (mItem2List.Count > 0)
		{
			itemGrid.ClearCustomGrid();
			itemGrid.AddCustomDataList(mItem2List);
			radioButtonGroup.SelectedIndex = 2;
		}
		else
		{
			return;
		}
		panWelfareGrid.SetActive(false);
		panItemGrid.SetActive(true);
	}

	/// <summary>
	/// Same as OpenGiftPanel, for the category 4 goods on radio index 4.
	/// </summary>
	public void OpneRidePanel()
	{
		if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
		{
			GUIManager.DestroyView<MulityShopUsePanel>();
		}
		if (mItem4List.Count > 0)
		{
			itemGrid.ClearCustomGrid();
			itemGrid.AddCustomDataList(mItem4List);
			radioButtonGroup.SelectedIndex = 4;
		}
		else
		{
			return;
		}
		panWelfareGrid.SetActive(false);
		panItemGrid.SetActive(true);
	}

	/// <summary>
	/// Radio-group callback that puts the list for the clicked tab into the shared item grid.
	/// Repeat clicks on the tab in m_btnCurrentSelect are ignored. For the goods tabs,
	/// m_btnCurrentSelect is updated by the tween finish callbacks, not here.
	/// </summary>
	private void OnChangeButtonGroup(GameObject button)
	{
		if (m_btnCurrentSelect != null && button == m_btnCurrentSelect.gameObject)
		{
			return;
		}
		// The welfare tab swaps the visible view and restores the previous tab's unselected sprite
		// itself.
		if (button == m_btnWelfare.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			panWelfareGrid.SetActive(true);
			panItemGrid.SetActive(false);
			if (m_btnCurrentSelect != null)
			{
				m_btnCurrentSelect.normalSprite = "shangdianbtn-up";
			}
			m_btnCurrentSelect = m_btnWelfare;
		}
		else if (button == m_btnItem1.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			if (m_spPoint != null)
			{
				m_spPoint.gameObject.SetActive(false);
			}
			// Sends shop request 4 and clears the FunBtn3 dot when the first goods tab opens.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP, 4);
			// After the gift-pack merge, this tab shows the packs followed by the current category
			// 1 goods, built fresh so later changes to mItem1List are included.
			if (bMergedGiftItem)
			{
				itemGrid.ClearCustomGrid();
				List<object> packAndItems = new List<object>();
				packAndItems.AddRange(mPlusShopList);
				packAndItems.AddRange(mItem1List);
				itemGrid.AddCustomDataList(packAndItems);
			}
			else
			{
				itemGrid.ClearCustomGrid();
				itemGrid.AddCustomDataList(mItem1List);
			}
			panWelfareGrid.SetActive(false);
			panItemGrid.SetActive(true);
		}
		else if (button == m_btnItem2.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			// An empty category returns before any view switch, so the previous panel stays on
			// screen.
			if (mItem2List.Count > 0)
			{
				itemGrid.ClearCustomGrid();
				itemGrid.AddCustomDataList(mItem2List);
			}
			else
			{
				return;
			}
			panWelfareGrid.SetActive(false);
			panItemGrid.SetActive(true);
		}
		else if (button == m_btnItem3.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			if (mItem3List.Count > 0)
			{
				itemGrid.ClearCustomGrid();
				itemGrid.AddCustomDataList(mItem3List);
			}
			else
			{
				return;
			}
			panWelfareGrid.SetActive(false);
			panItemGrid.SetActive(true);
		}
		else if (button == m_btnItem4.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			if (mItem4List.Count > 0)
			{
				itemGrid.ClearCustomGrid();
				itemGrid.AddCustomDataList(mItem4List);
			}
			else
			{
				return;
			}
			panWelfareGrid.SetActive(false);
			panItemGrid.SetActive(true);
		}
	}

	private void SetOnFinishedBtnItem1()
	{
		ChangeSpriteToLeftMenu(m_btnItem1);
	}

	private void SetOnFinishedBtnItem2()
	{
		ChangeSpriteToLeftMenu(m_btnItem2);
	}

	private void SetOnFinishedBtnItem3()
	{
		ChangeSpriteToLeftMenu(m_btnItem3);
	}

	private void SetOnFinishedBtnItem4()
	{
		ChangeSpriteToLeftMenu(m_btnItem4);
	}

	/// <summary>
	/// Enables the button and makes it the selected tab. When nothing was selected it just takes
	/// the down sprite. Otherwise, unless m_btnCurrentSelect compares equal to btn's GameObject,
	/// the old selection is reset to the up sprite first.
	/// </summary>
	private void ChangeSpriteToLeftMenu(UIButton btn)
	{
		btn.isEnabled = true;
		if (m_btnCurrentSelect == null)
		{
			btn.normalSprite = "shangdianbtn-down";
			m_btnCurrentSelect = btn;
		}
		else if (!(m_btnCurrentSelect == btn.gameObject))
		{
			m_btnCurrentSelect.normalSprite = "shangdianbtn-up";
			btn.normalSprite = "shangdianbtn-down";
			m_btnCurrentSelect = btn;
		}
	}

	/// <summary>
	/// Destroys the menu entries from the previous show, then builds one submenu per goods tab
	/// under that tab's tween object from the subtype dictionaries.
	/// </summary>
	private void InitSecondaryMenu()
	{
		for (int i = 0; i < mSecondaryMenuItems.Count; i++)
		{
			if (mSecondaryMenuItems[i] != null)
			{
				UnityEngine.Object.Destroy(mSecondaryMenuItems[i]);
			}
		}
		mSecondaryMenuItems.Clear();
		InitSecondaryMenu(mSubItem1List, m_btnItem1Tween.gameObject);
		InitSecondaryMenu(mSubItem2List, m_btnItem2Tween.gameObject);
		InitSecondaryMenu(mSubItem3List, m_btnItem3Tween.gameObject);
		InitSecondaryMenu(mSubItem4List, m_btnItem4Tween.gameObject);
	}

	/// <summary>
	/// Adds one entry per subtype key, numbered in the order the keys are enumerated. Each entry
	/// sits 66 units below the previous one, so the third entry lands at y = -132.
	/// </summary>
	private void InitSecondaryMenu(Dictionary<int, List<object>> dic, GameObject parent)
	{
		if (dic != null && dic.Count > 0)
		{
			int index = 0;
			foreach (int key in dic.Keys)
			{
				AddSecondaryMenu(parent, key, index);
				index++;
			}
		}
	}

	/// <summary>
	/// Moves the existing entries, found by their subtype name under parent, back into the same
	/// 66-unit column used by AddSecondaryMenu.
	/// </summary>
	private void UpdateSecondaryMenu(Dictionary<int, List<object>> dic, GameObject parent)
	{
		if (dic != null && dic.Count > 0)
		{
			int index = 0;
			GameObject child;
			foreach (int key in dic.Keys)
			{
				child = GetChild(key.ToString(), parent);
				child.transform.parent = parent.transform;
				child.transform.localScale = Vector3.one;
				Vector3 localPosition = Vector3.zero;
				localPosition.y = index * -66f;
				child.transform.localPosition = localPosition;
				index++;
			}
		}
	}

	/// <summary>
	/// The clone is named after its subtype so OnMenuItemClick can parse the key back out. Its
	/// label text comes from the key "UI_shop_" plus the subtype, so subtype 3 reads "UI_shop_3".
	/// </summary>
	private void AddSecondaryMenu(GameObject parent, int subType, int index)
	{
		GameObject menuItem = UnityEngine.Object.Instantiate(m_btnSecondaryMenuItem) as GameObject;
		menuItem.transform.parent = parent.transform;
		menuItem.transform.localScale = Vector3.one;
		menuItem.name = subType.ToString();
		Vector3 localPosition = Vector3.zero;
		localPosition.y = index * -66f;
		menuItem.transform.localPosition = localPosition;
		UILabel child = GetChild<UILabel>("Label", menuItem);
		child.text = TextManager.GetString("UI_shop_" + subType);
		UIEventListener.Get(menuItem).onClick = OnMenuItemClick;
		mSecondaryMenuItems.Add(menuItem);
	}

	/// <summary>
	/// An entry's parent is the tween object and its grandparent is the tab button, which tells
	/// which category's subtype dictionary to use. The entry names come from those dictionaries'
	/// keys, so the lookups match as long as the menus and dictionaries were built from the same
	/// data.
	/// </summary>
	private void OnMenuItemClick(GameObject go)
	{
		if (go.transform.parent.parent.gameObject == m_btnItem1.gameObject)
		{
			int subType = UtilTools.IntParse(go.name);
			if (mSubItem1List.ContainsKey(subType))
			{
				UpdateItemGrid(mSubItem1List[subType]);
			}
		}
		if (go.transform.parent.parent.gameObject == m_btnItem2.gameObject)
		{
			int subType = UtilTools.IntParse(go.name);
			UpdateItemGrid(mSubItem2List[subType]);
		}
		if (go.transform.parent.parent.gameObject == m_btnItem3.gameObject)
		{
			int subType = UtilTools.IntParse(go.name);
			UpdateItemGrid(mSubItem3List[subType]);
		}
		if (go.transform.parent.parent.gameObject == m_btnItem4.gameObject)
		{
			int subType = UtilTools.IntParse(go.name);
			UpdateItemGrid(mSubItem4List[subType]);
		}
	}

	/// <summary>
	/// Shows one subtype's goods. An empty list clears the grid without switching the visible view.
	/// </summary>
	private void UpdateItemGrid(List<object> list)
	{
		if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
		{
			GUIManager.DestroyView<MulityShopUsePanel>();
		}
		if (list.Count > 0)
		{
			itemGrid.ClearCustomGrid();
			itemGrid.AddCustomDataList(list);
		}
		else
		{
			itemGrid.ClearCustomGrid();
			return;
		}
		panWelfareGrid.SetActive(false);
		panItemGrid.SetActive(true);
	}

	/// <summary>
	/// Puts the VIP description scroll panel back at the top: clip offset zero and the position
	/// captured in OnStart.
	/// </summary>
	private void RefPos()
	{
		Vector2 clipOffset = Vector2.zero;
		clipOffset.x = 0f;
		clipOffset.y = 0f;
		m_lblVipPanel.GetComponent<UIPanel>().clipOffset = clipOffset;
		m_lblVipPanel.transform.localPosition = vRefPosTemp;
	}

	/// <summary>
	/// true shows the left arrow and hides the right one (last level), and false does the reverse
	/// (level 0). Nothing happens if either arrow is missing.
	/// </summary>
	private void SetBtnState(bool isShow)
	{
		if (m_btnRightLeft != null && m_btnRightRight != null)
		{
			m_btnRightLeft.gameObject.SetActive(isShow);
			m_btnRightRight.gameObject.SetActive(!isShow);
		}
	}

	/// <summary>
	/// Dispatches clicks by comparing the sender with each known widget; the first match wins.
	/// </summary>
	public override void OnClick(GameObject sender, object param)
	{
		if (sender == m_btnClose.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			Hiding();
		}
		else if (sender == m_BlackIcon.gameObject)
		{
			if (!m_Tip.activeSelf)
			{
				m_Tip.SetActive(true);
			}
			else
			{
				m_Tip.SetActive(false);
			}
		}
		else if (sender == m_TipBtn.gameObject)
		{
			if (m_Tip.activeSelf)
			{
				m_Tip.SetActive(false);
			}
		}
		else if (sender == m_btnRightClose.gameObject)
		{
			// Closing the VIP panel resets the browsed level to 0 and blanks the description.
			m_panVipRight.SetActive(false);
			m_vipRightIndex = 0;
			m_lblVipRight.text = string.Empty;
		}
		else if (sender == m_btnRightBuy.gameObject)
		{
			// Requests purchase of the VIP gift for the level currently shown in the panel (shop
			// subcommand 1).
			if (m_vipRightIndex >= 0)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP, 1, m_vipRightIndex);
			}
		}
		else if (sender == testButton.gameObject)
		{
			if (!m_panVipRight.activeSelf)
			{
				int ruleCount = VIPRuleDataManager.mVIPRuleData.Count;
				if (ruleCount <= 0)
				{
					return;
				}
				// The panel opens on the player's own VIP level, but only once the rule table has
				// entries.
				m_vipRightIndex = tempVIPLv;
				RefBooldSkillInfoAndVipRightInfo(m_vipRightIndex);
				m_panVipRight.SetActive(true);
			}
			else
			{
				m_panVipRight.SetActive(false);
				m_vipRightIndex = 0;
				m_lblVipRight.text = string.Empty;
			}
		}
		else if (sender == m_btnRightLeft.gameObject)
		{
			// Points any active spring scroll at the stored top position, so it settles where
			// RefPos puts the panel.
			SpringPanel springPanel = m_lblVipPanel.GetComponent<SpringPanel>();
			if (springPanel != null)
			{
				springPanel.target.y = vRefPosTemp.y;
			}
			int ruleCount = VIPRuleDataManager.mVIPRuleData.Count;
			if (ruleCount <= 0)
			{
				return;
			}
			// Stepping left stops at level 0.
			m_vipRightIndex--;
			if (m_vipRightIndex < 0)
			{
				m_vipRightIndex = 0;
			}
			RefBooldSkillInfoAndVipRightInfo(m_vipRightIndex);
		}
		else if (sender == m_btnRightRight.gameObject)
		{
			SpringPanel springPanel = m_lblVipPanel.GetComponent<SpringPanel>();
			if (springPanel != null)
			{
				springPanel.target.y = vRefPosTemp.y;
			}
			int ruleCount = VIPRuleDataManager.mVIPRuleData.Count;
			if (ruleCount <= 0)
			{
				return;
			}
			// Stepping right is clamped to ruleCount itself; with 16 rules the index can reach 16.
			m_vipRightIndex++;
			if (m_vipRightIndex >= ruleCount)
			{
				m_vipRightIndex = ruleCount;
			}
			RefBooldSkillInfoAndVipRightInfo(m_vipRightIndex);
		}
		else if (sender == m_redpackBtn.gameObject)
		{
			if (GUIManager.GetView<MulityShopUsePanel>("MulityShopUsePanel") != null)
			{
				GUIManager.DestroyView<MulityShopUsePanel>();
			}
			OnShowRedPack();
		}
	}

	/// <summary>
	/// Resets the VIP gift buy button to enabled with its default label, UI110003.
	/// </summary>
	private void InitSetBuyBtnSate()
	{
		if (m_btnRightBuy != null && getAwardLbl != null)
		{
			m_btnRightBuy.isEnabled = true;
			getAwardLbl.text = TextManager.GetString("UI110003");
		}
	}

	/// <summary>
	/// Fills the VIP right panel for one level. It sets the arrows, then the gift name, prices and
	/// buy state, parses the gift rewards for the role's job, fills the blood-skill labels, shows
	/// that level's rule text and finally the player's progress to the next level. It returns early
	/// when the rule table is empty, the buy label is missing, or the level has no rule, in which
	/// case the progress labels are left as they were.
	/// </summary>
	private void RefBooldSkillInfoAndVipRightInfo(int vipLevel)
	{
		if (VIPRuleDataManager.mVIPRuleData.Count < 1)
		{
			LogSystem.Log("RefBooldSkillInfoAndVipRightInfo xml is null");
			return;
		}
		if (getAwardLbl == null)
		{
			return;
		}
		// Level 0 hides the left arrow, the last rule index (Count - 1) hides the right arrow, and
		// any other level shows both.
		if (vipLevel.Equals(0))
		{
			SetBtnState(false);
		}
		else if (vipLevel.Equals(VIPRuleDataManager.mVIPRuleData.Count - 1))
		{
			SetBtnState(true);
		}
		else if (m_btnRightLeft != null && m_btnRightRight != null)
		{
			m_btnRightLeft.gameObject.SetActive(true);
			m_btnRightRight.gameObject.SetActive(true);
		}
		RefPos();
		VipItemInfo vipGiftInfoById = PaymentManager.Platform.GetVipGiftInfoById(vipLevel);
		if (vipGiftInfoById != null)
		{
			m_lblRightName.text = TextManager.GetNameString(vipGiftInfoById.ItemConfigID);
			m_lblRightCost.text = vipGiftInfoById.OriginalPrice.ToString();
			m_lblRightPrice.text = vipGiftInfoById.Price.ToString();
			string giftId = vipGiftInfoById.ID.ToString();
			// The buy state is only touched when a bought-gift list exists. Levels up to the
			// player's own are enabled. Higher levels below the last are disabled. A gift whose ID
			// appears in the list is disabled with the UI20504 label.
			if (tempVipItem != string.Empty && tempVipItem.Length > 0)
			{
				string[] boughtIds = tempVipItem.Split(',');
				int boughtCount = boughtIds.Length;
				if (vipLevel <= tempVIPLv)
				{
					m_btnRightBuy.isEnabled = true;
					getAwardLbl.text = TextManager.GetString("UI110003");
				}
				else if (vipLevel < VIPRuleDataManager.mVIPRuleData.Count - 1)
				{
					m_btnRightBuy.isEnabled = false;
					getAwardLbl.text = TextManager.GetString("UI110003");
				}
				for (int i = 0; i < boughtCount; i++)
				{
					if (boughtIds[i] != string.Empty && boughtIds[i] == giftId)
					{
						m_btnRightBuy.isEnabled = false;
						getAwardLbl.text = TextManager.GetString("UI20504");
						break;
					}
				}
			}
			string rewards = string.Empty;
			m_VipLiBaoList.Clear();
			string iD = vipGiftInfoById.ItemConfigID;
			// Reward text is chosen by the job of the role's model and has the form
			// "id:value,id:value". Splitting on both separators gives alternating tokens, so
			// "ItemA:5,EquipB:3" yields two entries. The value is the quality for Equip and Fuwen
			// ids, and the stack count otherwise, with quality then taken from the item's colour
			// level. A trailing odd token is dropped by the division.
			if (!string.IsNullOrEmpty(QueryVIPItemDataById(iD, RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob)))
			{
				rewards = QueryVIPItemDataById(iD, RoleConfigManager.GetModelInfo(ObjectManager.mRole.mstrModel).iJob);
				string effectItems = QueryVIPItemEffectById(iD);
				string[] rewardTokens = rewards.Split(',', ':');
				for (int j = 0; j < rewardTokens.Length / 2; j++)
				{
					FristRechageItem fristRechageItem = new FristRechageItem();
					fristRechageItem.Id = rewardTokens[j * 2];
					int rewardValue = UtilTools.IntParse(rewardTokens[j * 2 + 1], -1);
					ItemInfo itemInfo = UtilsProp.GetItemInfo(fristRechageItem.Id, rewardValue);
					if (itemInfo != null)
					{
						fristRechageItem.itemId = fristRechageItem.Id;
						// The effect flag uses a substring test, so an id contained in any part of
						// the effect string counts.
						if (!string.IsNullOrEmpty(effectItems) && effectItems.Contains(fristRechageItem.Id))
						{
							fristRechageItem.bEffect = true;
						}
						if (fristRechageItem.Id.Contains("Equip"))
						{
							fristRechageItem.quality = rewardValue;
						}
						else if (fristRechageItem.Id.Contains("Fuwen"))
						{
							fristRechageItem.quality = rewardValue;
							fristRechageItem.itemId = fristRechageItem.Id;
							fristRechageItem.bEffect = true;
						}
						else
						{
							fristRechageItem.stackNumber = rewardValue;
							fristRechageItem.quality = itemInfo.iColorLevel;
						}
						fristRechageItem.iconPath = UtilsProp.GetItemIconPath(itemInfo);
					}
					// The entry is added even when no item info was found, in which case only its
					// Id is set.
					m_VipLiBaoList.Add(fristRechageItem);
				}
			}
			// When no rewards were parsed, the grid keeps showing the previous level's rewards.
			if (m_VipLiBaoList.Count > 0)
			{
				m_VipLiBaoGrid.ClearCustomGrid();
				m_VipLiBaoGrid.AddCustomDataList(m_VipLiBaoList);
			}
		}
		// Blood-skill levels 1 to 4 map to fixed description keys, and any other level leaves the
		// count label blank. With no skill data, all three labels are blanked.
		if (SkillData.currentData != null)
		{
			int lv = SkillData.currentData.GetBloodSkill().lv;
			string id = SkillData.currentData.GetBloodSkill().id;
			if (id != string.Empty)
			{
				if (SkillData.GetBloodSkillConfig(lv).name != string.Empty)
				{
					m_lblBooldSkillName.text = TextManager.GetString("UI310230", SkillData.GetBloodSkillConfig(lv).name);
				}
				else
				{
					m_lblBooldSkillName.text = string.Empty;
				}
				if (lv == 1)
				{
					m_lblBooldSkillCount.text = TextManager.GetPropsString("JN10999");
				}
				else if (lv == 2)
				{
					m_lblBooldSkillCount.text = TextManager.GetPropsString("Item3920001_desc");
				}
				else if (lv == 3)
				{
					m_lblBooldSkillCount.text = TextManager.GetPropsString("Item3920002_desc");
				}
				else if (lv == 4)
				{
					m_lblBooldSkillCount.text = TextManager.GetPropsString("Item3920003_desc");
				}
				else
				{
					m_lblBooldSkillCount.text = string.Empty;
				}
			}
			else
			{
				LogSystem.Log("RefBooldSkillInfoAndVipRightInfo skillId is null");
				m_lblBooldSkillName.text = string.Empty;
				m_lblBooldSkillCount.text = string.Empty;
			}
			// A positive timer value is shown as days through UI310232. Zero, or no timer at all,
			// shows UI310231.
			long result = 0L;
			if (Instance.Get<EventTimerData>().GetEventPoint(EventTimerData.EventTimerTypes.EVENT_RESTORE_HP_SKILL_LEVEL, ref result))
			{
				if (result > 0)
				{
					m_lblBooldSkillTime.text = TextManager.GetString("UI310232", GameDefine.ConvertSecsToDay(result));
				}
				else
				{
					m_lblBooldSkillTime.text = TextManager.GetUIString("UI310231");
				}
			}
			else
			{
				m_lblBooldSkillTime.text = TextManager.GetUIString("UI310231");
			}
		}
		else
		{
			m_lblBooldSkillName.text = string.Empty;
			m_lblBooldSkillCount.text = string.Empty;
			m_lblBooldSkillTime.text = string.Empty;
		}
		if (VIPRuleDataManager.mVIPRuleData.ContainsKey(vipLevel))
		{
			VIPRuleInfo ruleInfo = VIPRuleDataManager.mVIPRuleData[vipLevel];
			m_lblVipRight.text = UILabel.ForceBR(ruleInfo.Des);
		}
		else
		{
			return;
		}
		// The progress block below describes the player's own level (tempVIPLv), not the level
		// being browsed, and uses the same arithmetic as RefVipNum.
		m_labRightVIPLv.text = "VIP" + tempVIPLv;
		int count = VIPRuleDataManager.mVIPRuleData.Count;
		if (count < 1)
		{
			return;
		}
		// When the player is at or above the MaxVip config value, the bar is shown full with the
		// UIpay000013 text and no count.
		int vipMaxLv = GetVipMaxLv();
		int nextVipLv = tempVIPLv + 1;
		if (nextVipLv > vipMaxLv)
		{
			m_labRightChargeNum.text = TextManager.GetUIString("UIpay000013");
			m_labRightVIPNum.text = string.Empty;
			m_spRightSlider.value = 1f;
			return;
		}
		int nextUnlockPay = 0;
		if (VIPRuleDataManager.mVIPRuleData.ContainsKey(nextVipLv))
		{
			VIPRuleInfo nextRuleInfo = VIPRuleDataManager.mVIPRuleData[nextVipLv];
			if (nextRuleInfo != null)
			{
				nextUnlockPay = nextRuleInfo.UnlockPay;
			}
		}
		// Worked example: a rate of 10, total paid 30 and a next-level UnlockPay of 50 give
		// "300/500", a remaining amount of 200 and a slider value of 0.6.
		int chargedNum = ExChangeRate * tempTotalNum;
		int neededNum = ExChangeRate * nextUnlockPay;
		m_labRightChargeNum.text = TextManager.GetString("UIpay000001", (neededNum - chargedNum).ToString(), nextVipLv.ToString());
		m_labRightVIPNum.text = chargedNum + "/" + neededNum;
		m_spRightSlider.value = chargedNum / (float)neededNum;
	}

	/// <summary>
	/// Opens the red-pack panel in send mode unless it is already open.
	/// </summary>
	private void OnShowRedPack()
	{
		if (!GUIManager.HasView<RedPackPanel>())
		{
			RedPackPanel.OpenParm openParm = new RedPackPanel.OpenParm();
			openParm.type = RedPackPanel.TYPE.SENDPACK;
			GUIManager.ShowView<RedPackPanel>(openParm);
		}
	}

	/// <summary>
	/// Binds the role properties that drive the VIP display. Overseas builds follow VipExp where
	/// others follow TotalPay, and OnSceneExit must unbind the same choice.
	/// </summary>
	public void OnRoleEnter()
	{
		if (ObjectManager.mRole != null)
		{
			BindPropManager.BindProp(ObjectManager.mRole, "VipLevel", OnRoleVIVLvChanged, true);
			if (Language.IS_Voerseas)
			{
				BindPropManager.BindProp(ObjectManager.mRole, "VipExp", OnRoleTotalPayChanged, true);
			}
			else
			{
				BindPropManager.BindProp(ObjectManager.mRole, "TotalPay", OnRoleTotalPayChanged, true);
			}
			BindPropManager.BindProp(ObjectManager.mRole, "AlreadyBuyVipItem", OnAlreadyBuyVipItemChanged, true);
		}
	}

	/// <summary>
	/// Removes the bindings made by OnRoleEnter, choosing the same pay property by build.
	/// </summary>
	public void OnSceneExit()
	{
		if (ObjectManager.mRole != null)
		{
			BindPropManager.UnBindProp(ObjectManager.mRole, "VipLevel", OnRoleVIVLvChanged);
			if (Language.IS_Voerseas)
			{
				BindPropManager.UnBindProp(ObjectManager.mRole, "VipExp", OnRoleTotalPayChanged);
			}
			else
			{
				BindPropManager.UnBindProp(ObjectManager.mRole, "TotalPay", OnRoleTotalPayChanged);
			}
			BindPropManager.UnBindProp(ObjectManager.mRole, "AlreadyBuyVipItem", OnAlreadyBuyVipItemChanged);
		}
	}

	/// <summary>
	/// Stores the new VIP level and refreshes the main progress frame.
	/// </summary>
	private void OnRoleVIVLvChanged(IGameSceneObj sceneObj)
	{
		int result = 0;
		sceneObj.QueryPropInt("VipLevel", ref result);
		tempVIPLv = result;
		curVipLv = result;
		RefVipNum();
	}

	/// <summary>
	/// Stores the new paid total from the build's pay property, then refreshes the progress frame
	/// and the ingot label.
	/// </summary>
	private void OnRoleTotalPayChanged(IGameSceneObj sceneObj)
	{
		int result = 0;
		if (Language.IS_Voerseas)
		{
			sceneObj.QueryPropInt("VipExp", ref result);
		}
		else
		{
			sceneObj.QueryPropInt("TotalPay", ref result);
		}
		tempTotalNum = result;
		RefVipNum();
		RefreshValues();
	}

	/// <summary>
	/// Returns the effect list for a VIP item ID. A missing or empty table, an unknown ID or a null
	/// entry gives an empty string.
	/// </summary>
	public static string QueryVIPItemEffectById(string Id)
	{
		if (VIPItemDataManager.mVIPItemData == null || VIPItemDataManager.mVIPItemData.Count == 0)
		{
			return string.Empty;
		}
		if (VIPItemDataManager.mVIPItemData.ContainsKey(Id))
		{
			VIPItemRewardInfo rewardInfo = VIPItemDataManager.mVIPItemData[Id];
			if (rewardInfo != null)
			{
				return rewardInfo.effect;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the reward column for jobs 1 to 5. The result is null only when the table is missing
	/// or empty, and an empty string for an unknown ID or another job, so callers test with
	/// IsNullOrEmpty.
	/// </summary>
	public static string QueryVIPItemDataById(string Id, int job)
	{
		if (VIPItemDataManager.mVIPItemData == null || VIPItemDataManager.mVIPItemData.Count == 0)
		{
			return null;
		}
		if (VIPItemDataManager.mVIPItemData.ContainsKey(Id))
		{
			VIPItemRewardInfo rewardInfo = VIPItemDataManager.mVIPItemData[Id];
			if (rewardInfo != null)
			{
				if (job == 1)
				{
					return rewardInfo.Job1;
				}
				if (job == 2)
				{
					return rewardInfo.Job2;
				}
				if (job == 3)
				{
					return rewardInfo.Job3;
				}
				if (job == 4)
				{
					return rewardInfo.Job4;
				}
				if (job == 5)
				{
					return rewardInfo.Job5;
				}
				return string.Empty;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Reads the bought VIP gift IDs and marks each one found in mVipRechageList as bought. That
	/// dictionary was built from tempVipItem during the last Init, so IDs added after it are not
	/// found there. The right panel is redrawn only when the list is non-empty.
	/// </summary>
	private void OnAlreadyBuyVipItemChanged(IGameSceneObj sceneObj)
	{
		tempVipItem = string.Empty;
		sceneObj.QueryPropString("AlreadyBuyVipItem", ref tempVipItem);
		if (tempVipItem != string.Empty && tempVipItem.Length > 0)
		{
			string[] boughtIds = tempVipItem.Split(',');
			int boughtCount = boughtIds.Length;
			for (int i = 0; i < boughtCount; i++)
			{
				if (boughtIds[i] != string.Empty && mVipRechageList.ContainsKey(boughtIds[i]))
				{
					VipItemInfo vipItemInfo = mVipRechageList[boughtIds[i]] as VipItemInfo;
					if (vipItemInfo != null)
					{
						vipItemInfo.IsBuy = 1;
						RefreshValues();
					}
				}
			}
			RefBooldSkillInfoAndVipRightInfo(m_vipRightIndex);
		}
	}

	/// <summary>
	/// Shows the MIngot balance from MoneyData.
	/// </summary>
	private void RefreshValues()
	{
		m_lblGoldNums.text = Instance.Get<MoneyData>().MIngot.ToString();
	}

	private void RefreshBlackGoldValues()
	{
		m_lblBlackGoldNum.text = Instance.Get<MoneyData>().black.ToString();
	}

	/// <summary>
	/// Reads MaxVip from the game config; a missing value gives -1, so every level counts as past
	/// the maximum.
	/// </summary>
	private int GetVipMaxLv()
	{
		string configDataById = GameConfigManager.GetConfigDataById("MaxVip");
		if (!string.IsNullOrEmpty(configDataById))
		{
			return UtilTools.IntParse(configDataById);
		}
		return -1;
	}

	/// <summary>
	/// Main-frame version of the progress block in RefBooldSkillInfoAndVipRightInfo. With an empty
	/// rule table only the level label is updated.
	/// </summary>
	private void RefVipNum()
	{
		m_labVIPLv.text = "VIP" + tempVIPLv;
		int count = VIPRuleDataManager.mVIPRuleData.Count;
		if (count < 1)
		{
			return;
		}
		int vipMaxLv = GetVipMaxLv();
		int nextVipLv = tempVIPLv + 1;
		if (nextVipLv > vipMaxLv)
		{
			m_labChargeNum.text = TextManager.GetUIString("UIpay000013");
			m_labVIPNum.text = string.Empty;
			m_spSlider.value = 1f;
			return;
		}
		int nextUnlockPay = 0;
		if (VIPRuleDataManager.mVIPRuleData.ContainsKey(nextVipLv))
		{
			VIPRuleInfo nextRuleInfo = VIPRuleDataManager.mVIPRuleData[nextVipLv];
			if (nextRuleInfo != null)
			{
				nextUnlockPay = nextRuleInfo.UnlockPay;
			}
		}
		int chargedNum = ExChangeRate * tempTotalNum;
		int neededNum = ExChangeRate * nextUnlockPay;
		m_labChargeNum.text = TextManager.GetString("UIpay000001", (neededNum - chargedNum).ToString(), nextVipLv.ToString());
		m_labVIPNum.text = chargedNum + "/" + neededNum;
		m_spSlider.value = chargedNum / (float)neededNum;
	}

	/// <summary>
	/// Draws a welfare cell from its PaymentConfigData, using fixed script slots 0 to 9. PayType 1
	/// (top-up) shows the first-purchase bonus only while FirstReward is positive and IsBuy is 0,
	/// and otherwise the regular gift reward. Its silver label is Exchange on overseas builds and
	/// ShowPrice times ExChangeRate elsewhere, so "6" at a rate of 10 shows "60". PayType 2 picks
	/// the card art from the ID.
	/// </summary>
	public void OnGridWelfareChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		UISprite typeSprite = item.mScripts[0] as UISprite;
		UISprite cardSprite = item.mScripts[1] as UISprite;
		UISprite firstRewardSprite = item.mScripts[2] as UISprite;
		UILabel priceLabel = item.mScripts[3] as UILabel;
		UILabel silverLabel = item.mScripts[5] as UILabel;
		UILabel rewardLabel = item.mScripts[6] as UILabel;
		UILabel cardDescLabel = item.mScripts[7] as UILabel;
		UISprite cardMarkSprite = item.mScripts[8] as UISprite;
		UISprite topUpMarkSprite = item.mScripts[9] as UISprite;
		PaymentConfigData paymentConfigData = item.oData as PaymentConfigData;
		int payType = paymentConfigData.PayType;
		if (payType == 1)
		{
			typeSprite.spriteName = "e";
			firstRewardSprite.gameObject.SetActive(true);
			string silverName = TextManager.GetString("CapitalSilver");
			if (UtilTools.IntParse(paymentConfigData.FirstReward) > 0 && paymentConfigData.IsBuy == 0)
			{
				firstRewardSprite.gameObject.SetActive(true);
				rewardLabel.text = UtilTools.StringBuilder(paymentConfigData.FirstReward, silverName);
			}
			else
			{
				firstRewardSprite.gameObject.SetActive(false);
				rewardLabel.text = UtilTools.StringBuilder(paymentConfigData.GiftReward, silverName);
			}
			string silver = string.Empty;
			if (Language.IS_Voerseas)
			{
				silver = UtilTools.IntParse(paymentConfigData.Exchange).ToString();
			}
			else
			{
				silver = (UtilTools.IntParse(paymentConfigData.ShowPrice) * ExChangeRate).ToString();
			}
			silverLabel.text = silver;
			cardMarkSprite.gameObject.SetActive(false);
			topUpMarkSprite.gameObject.SetActive(true);
			Vector3 localPosition = priceLabel.transform.localPosition;
			localPosition.y = iMoneyPosY2;
			priceLabel.transform.localPosition = localPosition;
		}
		else if (payType == 2)
		{
			typeSprite.spriteName = "d";
			firstRewardSprite.gameObject.SetActive(false);
			if (paymentConfigData.ID == "MonthCard")
			{
				cardSprite.spriteName = "yueka";
				cardDescLabel.text = UILabel.ForceBR(TextManager.GetUIString("UIpay000010"));
			}
			else if (paymentConfigData.ID == "QuarterCard")
			{
				cardSprite.spriteName = "jika";
				cardDescLabel.text = UILabel.ForceBR(TextManager.GetUIString("UIpay000011"));
			}
			else if (paymentConfigData.ID == "YearCard")
			{
				cardSprite.spriteName = "nianka";
				cardDescLabel.text = UILabel.ForceBR(TextManager.GetUIString("UIpay000012"));
			}
			Vector3 localPosition = priceLabel.transform.localPosition;
			localPosition.y = iMoneyPosY1;
			priceLabel.transform.localPosition = localPosition;
			cardMarkSprite.gameObject.SetActive(true);
			topUpMarkSprite.gameObject.SetActive(false);
		}
		if (Language.LanguageVersion == Language.LanguageType.Taiwan)
		{
			priceLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UIpay000009"), paymentConfigData.ShowPrice);
		}
		else
		{
			priceLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UIpay000009"), paymentConfigData.ShowPrice);
		}
	}

	/// <summary>
	/// Draws a VIP reward in the cell's GameSlot and turns its SoulEffect child on or off to match
	/// bEffect.
	/// </summary>
	public void OnGridRewardChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		FristRechageItem fristRechageItem = item.oData as FristRechageItem;
		Transform slot = item.transform.FindChild("GameSlot");
		if (slot != null)
		{
			ItemObjectShow.SingleItemShow(fristRechageItem, slot);
		}
		SetEffect(item.transform, fristRechageItem.bEffect);
	}

	/// <summary>
	/// Changes the effect only when its active state differs, and does nothing when the child is
	/// absent.
	/// </summary>
	private void SetEffect(Transform slot, bool bShow)
	{
		Transform effect = slot.FindChild("SoulEffect");
		if (!(effect == null) && effect.gameObject.activeSelf != bShow)
		{
			effect.gameObject.SetActive(bShow);
		}
	}

	/// <summary>
	/// The item grid mixes ShopItemInfo goods and PackageGiftItem packs, so each cell is drawn
	/// according to its data type.
	/// </summary>
	public void OnGridItemChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		ShopItemInfo shopItemInfo = item.oData as ShopItemInfo;
		if (shopItemInfo != null)
		{
			SetShopItemInfo(item, shopItemInfo);
			return;
		}
		PackageGiftItem packageGiftItem = item.oData as PackageGiftItem;
		if (packageGiftItem != null)
		{
			SetPackageGiftItem(item, packageGiftItem);
		}
	}

	/// <summary>
	/// Remaining purchases are iLimitNum minus iBuyNum: a limit of 5 with 2 bought shows 3 and
	/// keeps the buy button enabled. The union mark is always hidden for packs.
	/// </summary>
	private void SetPackageGiftItem(UIGridItem item, PackageGiftItem info)
	{
		UILabel nameLabel = item.mScripts[0] as UILabel;
		nameLabel.text = info.strName;
		UILabel priceLabel = item.mScripts[1] as UILabel;
		priceLabel.text = info.iPrice.ToString();
		UILabel limitLabel = item.mScripts[2] as UILabel;
		limitLabel.text = TextManager.GetString("UIpay000008", info.iLimitNum - info.iBuyNum);
		Transform slot = item.transform.FindChild("GameSlot");
		if (slot != null)
		{
			ItemObjectShow.SingleGiftItemShow(info, slot);
		}
		UILabel descLabel = item.mScripts[4] as UILabel;
		descLabel.text = info.strDesc;
		UIButton buyButton = item.mScripts[5] as UIButton;
		if (buyButton != null)
		{
			buyButton.isEnabled = info.iLimitNum - info.iBuyNum > 0;
		}
		UISprite unionSprite = item.mScripts[6] as UISprite;
		if (unionSprite != null)
		{
			unionSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The limit label uses UI20234 when TypeFlag is 1 and UIpay000008 otherwise. The buy button is
	/// disabled only when ShopBuyCount is exactly "0", and the union mark follows isUnion.
	/// </summary>
	private void SetShopItemInfo(UIGridItem item, ShopItemInfo info)
	{
		UILabel nameLabel = item.mScripts[0] as UILabel;
		nameLabel.text = TextManager.GetNameString(info.ConfigID);
		UILabel priceLabel = item.mScripts[1] as UILabel;
		priceLabel.text = info.PriceRule;
		UILabel limitLabel = item.mScripts[2] as UILabel;
		if (info.TypeFlag == 1)
		{
			limitLabel.text = TextManager.GetString("UI20234", info.ShopBuyCount);
		}
		else
		{
			limitLabel.text = TextManager.GetString("UIpay000008", info.ShopBuyCount);
		}
		Transform slot = item.transform.FindChild("GameSlot");
		if (slot != null)
		{
			ItemObjectShow.SingleItemShow(info, slot);
		}
		UILabel descLabel = item.mScripts[4] as UILabel;
		descLabel.text = TextManager.GetPropsString(UtilTools.StringBuilder(info.ConfigID, "_desc"));
		UIButton buyButton = item.mScripts[5] as UIButton;
		buyButton.gameObject.SetActive(true);
		if (info.ShopBuyCount == "0")
		{
			buyButton.isEnabled = false;
		}
		else
		{
			buyButton.isEnabled = true;
		}
		UISprite unionSprite = item.mScripts[6] as UISprite;
		if (info.isUnion == 0)
		{
			unionSprite.gameObject.SetActive(false);
		}
		else
		{
			unionSprite.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Any MoneyData change refreshes both the ingot and black-ingot labels.
	/// </summary>
	private void OnMoneyDataChanged(RecordMode mode, Record<MoneyData.MoneyDataUnit> moneyData, MoneyData.MoneyDataUnit unit, int row)
	{
		if (this != null)
		{
			RefreshValues();
			RefreshBlackGoldValues();
		}
	}

	/// <summary>
	/// When a pay record row for a listed payment is added, removed or cleared, that entry is
	/// marked bought and its cell redrawn, which swaps the first-purchase bonus for the regular
	/// reward.
	/// </summary>
	private void OnShopPayChanged(RecordMode mode, Record<ShopPayRecord.ShopPayData> teamData, ShopPayRecord.ShopPayData item, int row)
	{
		if (this != null && item != null && !(welfareGrid == null) && (mode == RecordMode.ADD || mode == RecordMode.REMOVE || mode == RecordMode.CLEAR) && mVIPWelfareList.ContainsKey(item.id))
		{
			PaymentConfigData paymentConfigData = mVIPWelfareList[item.id] as PaymentConfigData;
			if (paymentConfigData != null)
			{
				paymentConfigData.IsBuy = 1;
				welfareGrid.UpdateCustomData(paymentConfigData);
				RefreshValues();
			}
		}
	}

	/// <summary>
	/// Removal or clearing of shop purchase rows recomputes prices and limits through
	/// GetShopItemInfo. It does not redraw the grid or rebuild the menus.
	/// </summary>
	private void OnShopItemChanged(RecordMode mode, Record<ShopItemRecord.ShopItemData> teamData, ShopItemRecord.ShopItemData item, int row)
	{
		if (this != null && (mode == RecordMode.REMOVE || mode == RecordMode.CLEAR))
		{
			GetShopItemInfo();
		}
	}

	/// <summary>
	/// Collects every payment entry with a positive PayType other than 3, marks it bought when
	/// payRecord has a row for its ID, and keeps the first entry for each ID. The exchange rate
	/// comes from entry "-2", and the welfare grid is refilled only when the list is non-empty.
	/// </summary>
	private void GetPayRuleInfo()
	{
		mWelfareList.Clear();
		mVIPWelfareList.Clear();
		for (int i = 0; i < PaymentManager.Platform.GetPaymentCount; i++)
		{
			PaymentConfigData paymentConfigData = PaymentManager.Platform.GetPaymentDataAt(i);
			if (paymentConfigData != null && paymentConfigData.PayType != 3 && paymentConfigData.PayType > 0)
			{
				if (payRecord.QueryMemByName(paymentConfigData.ID) != null)
				{
					paymentConfigData.IsBuy = 1;
				}
				else
				{
					paymentConfigData.IsBuy = 0;
				}
				if (!mVIPWelfareList.ContainsKey(paymentConfigData.ID))
				{
					mVIPWelfareList.Add(paymentConfigData.ID, paymentConfigData);
				}
			}
		}
		PaymentConfigData exchangeData = PaymentManager.Platform.GetPaymentDataById("-2");
		if (exchangeData != null)
		{
			ExChangeRate = exchangeData.ExChangeRate;
		}
		mWelfareList.Clear();
		foreach (PaymentConfigData value in mVIPWelfareList.Values)
		{
			mWelfareList.Add(value);
		}
		if (mWelfareList.Count > 0)
		{
			welfareGrid.ClearCustomGrid();
			welfareGrid.AddCustomDataList(mWelfareList);
		}
	}

	/// <summary>
	/// Appends the welfare list to its grid while the welfare view is visible.
	/// </summary>
	private void SetPayInfo(params object[] args)
	{
		if (!(panWelfareGrid == null) && panWelfareGrid.activeSelf)
		{
			welfareGrid.AddCustomDataList(mWelfareList);
		}
	}

	/// <summary>
	/// Rebuilds the bought VIP gift lookup from tempVipItem, turning each non-empty ID into a
	/// number to fetch its gift info. An empty property leaves both collections empty.
	/// </summary>
	private void GetVipItemInfo()
	{
		mVipRechageList.Clear();
		mRechageList.Clear();
		if (tempVipItem.Length <= 0)
		{
			return;
		}
		string[] boughtIds = tempVipItem.Split(',');
		int boughtCount = boughtIds.Length;
		for (int i = 0; i < boughtCount; i++)
		{
			if (boughtIds[i] != string.Empty)
			{
				VipItemInfo vipGiftInfoById = PaymentManager.Platform.GetVipGiftInfoById(UtilTools.IntParse(boughtIds[i]));
				if (vipGiftInfoById != null)
				{
					mVipRechageList.Add(vipGiftInfoById.ID.ToString(), vipGiftInfoById);
					mRechageList.Add(vipGiftInfoById);
				}
			}
		}
	}

	/// <summary>
	/// Recomputes every shop item's price tier and remaining buy count and files it by ItemType and
	/// subtype. The subtype dictionaries are cleared first, but the per-category ID dictionaries
	/// are not, so entries from earlier calls in the same show stay and are replaced by ID.
	/// </summary>
	private void GetShopItemInfo()
	{
		mSubItem1List.Clear();
		mSubItem2List.Clear();
		mSubItem3List.Clear();
		mSubItem4List.Clear();
		for (int i = 0; i < PaymentManager.Platform.GetShopItemCount; i++)
		{
			ShopItemInfo shopItemAt = PaymentManager.Platform.GetShopItemAt(i);
			if (shopItemAt == null)
			{
				continue;
			}
			int boughtTimes = 0;
			ShopItemRecord.ShopItemData shopItemData = itemRecord.QueryMemByName(shopItemAt.ID);
			if (shopItemData != null)
			{
				boughtTimes = shopItemData.itemCount;
			}
			else
			{
				boughtTimes = 0;
			}
			string rule = shopItemAt.Rule;
			if (!string.IsNullOrEmpty(rule))
			{
				string[] prices = rule.Split(',');
				int priceCount = prices.Length;
				if (priceCount > 0)
				{
					if (itemRecord.QueryMemByName(shopItemAt.ID) != null)
					{
						if (boughtTimes > 0)
						{
							if (boughtTimes < priceCount)
							{
								shopItemAt.PriceRule = prices[boughtTimes];
							}
							else
							{
								shopItemAt.PriceRule = prices[priceCount - 1];
							}
						}
						else
						{
							shopItemAt.PriceRule = prices[0];
						}
					}
					else
					{
						shopItemAt.PriceRule = prices[0];
					}
				}
				else
				{
					shopItemAt.PriceRule = "0";
				}
			}
			// The buy limit comes from the VIP right row whose ID equals CanBuyNumVipKey; its
			// ValueArray holds one limit per VIP level. With "1,2,3,5", level 0 uses 1, level 2
			// uses 3 (since 2 <= lastIndex - 1), and level 3 or higher uses the last value, 5.
			// Purchases so far are subtracted. With no matching row the count is left unchanged,
			// and with no table it is set to "0".
			string canBuyNumVipKey = shopItemAt.CanBuyNumVipKey;
			int buyLeft = 0;
			List<VIPRightInfo> vipRights = mVIPRightDataManager.mVIPRightData;
			if (vipRights != null)
			{
				int j = 0;
				for (int count = vipRights.Count; j < count; j++)
				{
					VIPRightInfo rightInfo = vipRights[j];
					if (rightInfo != null && rightInfo.ID == canBuyNumVipKey)
					{
						string[] limits = rightInfo.ValueArray.Split(',');
						int limitCount = limits.Length;
						int lastIndex = limitCount - 1;
						if (tempVIPLv > 0)
						{
							if (lastIndex - 1 >= tempVIPLv)
							{
								buyLeft = UtilTools.IntParse(limits[tempVIPLv]) - boughtTimes;
							}
							else
							{
								buyLeft = UtilTools.IntParse(limits[lastIndex]) - boughtTimes;
							}
							shopItemAt.ShopBuyCount = buyLeft.ToString();
						}
						else
						{
							buyLeft = UtilTools.IntParse(limits[0]) - boughtTimes;
							shopItemAt.ShopBuyCount = buyLeft.ToString();
						}
					}
				}
			}
			else
			{
				shopItemAt.ShopBuyCount = "0";
			}
			ItemInfo itemInfo = UtilsProp.GetItemInfo(shopItemAt.ConfigID, 0);
			if (itemInfo != null)
			{
				shopItemAt.itemId = shopItemAt.ConfigID;
				shopItemAt.quality = itemInfo.iColorLevel;
				shopItemAt.iconPath = UtilsProp.GetItemIconPath(itemInfo);
			}
			int shopBuyCount = 0;
			shopBuyCount = UtilTools.IntParse(shopItemAt.ShopBuyCount);
			// Only category 1 filters out items with nothing left to buy.
			if (shopItemAt.ItemType == 1 && shopBuyCount > 0)
			{
				if (!mShopItem1List.ContainsKey(shopItemAt.ID))
				{
					mShopItem1List.Add(shopItemAt.ID, shopItemAt);
				}
				else
				{
					mShopItem1List[shopItemAt.ID] = shopItemAt;
				}
				if (shopItemAt.ItemSubType != 0)
				{
					if (!mSubItem1List.ContainsKey(shopItemAt.ItemSubType))
					{
						List<object> subList = new List<object>();
						subList.Add(shopItemAt);
						mSubItem1List.Add(shopItemAt.ItemSubType, subList);
					}
					else
					{
						mSubItem1List[shopItemAt.ItemSubType].Add(shopItemAt);
					}
				}
			}
			else if (shopItemAt.ItemType == 2)
			{
				if (!mShopItem2List.ContainsKey(shopItemAt.ID))
				{
					mShopItem2List.Add(shopItemAt.ID, shopItemAt);
				}
				else
				{
					mShopItem2List[shopItemAt.ID] = shopItemAt;
				}
				if (shopItemAt.ItemSubType != 0)
				{
					if (!mSubItem2List.ContainsKey(shopItemAt.ItemSubType))
					{
						List<object> subList = new List<object>();
						subList.Add(shopItemAt);
						mSubItem2List.Add(shopItemAt.ItemSubType, subList);
					}
					else
					{
						mSubItem2List[shopItemAt.ItemSubType].Add(shopItemAt);
					}
				}
			}
			else if (shopItemAt.ItemType == 3)
			{
				if (!mShopItem3List.ContainsKey(shopItemAt.ID))
				{
					mShopItem3List.Add(shopItemAt.ID, shopItemAt);
				}
				else
				{
					mShopItem3List[shopItemAt.ID] = shopItemAt;
				}
				if (shopItemAt.ItemSubType != 0)
				{
					if (!mSubItem3List.ContainsKey(shopItemAt.ItemSubType))
					{
						List<object> subList = new List<object>();
						subList.Add(shopItemAt);
						mSubItem3List.Add(shopItemAt.ItemSubType, subList);
					}
					else
					{
						mSubItem3List[shopItemAt.ItemSubType].Add(shopItemAt);
					}
				}
			}
			else if (shopItemAt.ItemType == 4)
			{
				if (!mShopItem4List.ContainsKey(shopItemAt.ID))
				{
					mShopItem4List.Add(shopItemAt.ID, shopItemAt);
				}
				else
				{
					mShopItem4List[shopItemAt.ID] = shopItemAt;
				}
				if (shopItemAt.ItemSubType != 0)
				{
					if (!mSubItem4List.ContainsKey(shopItemAt.ItemSubType))
					{
						List<object> subList = new List<object>();
						subList.Add(shopItemAt);
						mSubItem4List.Add(shopItemAt.ItemSubType, subList);
					}
					else
					{
						mSubItem4List[shopItemAt.ItemSubType].Add(shopItemAt);
					}
				}
			}
		}
		// The list fields are rebuilt from the dictionaries so the tabs and OnShopBuyItemSucceed
		// work on the same objects.
		mItem1List.Clear();
		mItem2List.Clear();
		mItem3List.Clear();
		mItem4List.Clear();
		foreach (ShopItemInfo value in mShopItem1List.Values)
		{
			mItem1List.Add(value);
		}
		foreach (ShopItemInfo value2 in mShopItem2List.Values)
		{
			mItem2List.Add(value2);
		}
		foreach (ShopItemInfo value3 in mShopItem3List.Values)
		{
			mItem3List.Add(value3);
		}
		foreach (ShopItemInfo value4 in mShopItem4List.Values)
		{
			mItem4List.Add(value4);
		}
	}

	/// <summary>
	/// The buy button of a welfare cell starts a platform payment with the entry's product ID, ID
	/// and name.
	/// </summary>
	public void OnSelectWelfareGridItem(UIGridItem item, GameObject subItem)
	{
		if (subItem.name == "BuyBtn")
		{
			PaymentConfigData paymentConfigData = item.oData as PaymentConfigData;
			PaymentManager.Platform.PayImmediacy(paymentConfigData.ProductID, paymentConfigData.ID, paymentConfigData.Name);
		}
	}

	/// <summary>
	/// Prompt confirmation handler that starts the same platform payment for the entry passed as
	/// okParam.
	/// </summary>
	private void ConfirmBuyData(PromptType data)
	{
		PaymentConfigData paymentConfigData = data.okParam as PaymentConfigData;
		if (paymentConfigData != null)
		{
			PaymentManager.Platform.PayImmediacy(paymentConfigData.ProductID, paymentConfigData.ID, paymentConfigData.Name);
		}
	}

	/// <summary>
	/// BuyBtn opens the quantity popup with the cell's data unless it is already open. GameSlot
	/// opens an item tip: Equip ids use the stored quality and other items quality 1. A gift pack's
	/// slot instead opens PackageGiftPanel with the pack's goods string.
	/// </summary>
	public void OnSelectItemGridItem(UIGridItem item, GameObject subItem)
	{
		if (subItem.name == "BuyBtn")
		{
			if (!GUIManager.HasView<MulityShopUsePanel>())
			{
				GUIManager.ShowView<MulityShopUsePanel>(item.oData);
			}
		}
		else if (subItem.name == "GameSlot")
		{
			if (item.oData is ShopItemInfo)
			{
				ShopItemInfo shopItemInfo = item.oData as ShopItemInfo;
				if (shopItemInfo != null && !string.IsNullOrEmpty(shopItemInfo.itemId))
				{
					if (shopItemInfo.itemId.StartsWith("Equip"))
					{
						PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(shopItemInfo.ConfigID, shopItemInfo.quality);
						if (itemInfo != null)
						{
							AwardPanel.ClickItem(itemInfo);
						}
					}
					else
					{
						PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(shopItemInfo.ConfigID, 1);
						if (itemInfo != null)
						{
							AwardPanel.ClickItem(itemInfo);
						}
					}
				}
			}
			else if (item.oData is PackageGiftItem)
			{
				PackageGiftItem packageGiftItem = item.oData as PackageGiftItem;
				if (packageGiftItem != null)
				{
					GUIManager.ShowView<PackageGiftPanel>(packageGiftItem.strGoods);
				}
			}
		}
	}

	/// <summary>
	/// Sends shop request 3 to buy one unit of the confirmed gift pack.
	/// </summary>
	private void OnSurePay(PromptType data = null)
	{
		if (data != null)
		{
			PackageGiftItem packageGiftItem = data.okParam as PackageGiftItem;
			if (packageGiftItem != null)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SHOP, 3, packageGiftItem.strID, 1);
			}
		}
	}

	/// <summary>
	/// When a reward cell becomes active and selected, shows an item tip for it using its id and
	/// quality.
	/// </summary>
	public void OnSelectRewardGridItemRight(int iSelectIndex, bool active, bool select)
	{
		if (active && select)
		{
			FristRechageItem fristRechageItem = m_VipLiBaoGrid.GetSelected() as FristRechageItem;
			if (fristRechageItem != null)
			{
				PackItemInfo itemInfo = Instance.Get<ShowTip>().GetItemInfo(fristRechageItem.Id, fristRechageItem.quality);
				if (itemInfo != null)
				{
					AwardPanel.ClickItem(itemInfo);
				}
			}
		}
	}
}
