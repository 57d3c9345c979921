/*
 * Runs the social panel: a left column of tabs selects a right-hand view for friends, friend
 * applications and recommendations, nearby players, enemies, the blacklist, partners, teacher and
 * pupil, a shop shortcut and a Facebook invite reward list. Each roster comes from a record object
 * whose update callback is UpdateGrid. UpdateGrid refreshes the grid only when the record's type
 * number equals the active Type held in m_curType. OnTabPanel switches panels and reloads rows
 * through SetGridList into the shared m_list. Row clicks open an action menu whose buttons send
 * numbered custom messages to the server. InitView creates the records and registers callbacks,
 * and OnHide must undo each of them.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using UnityEngine;

public class FriendsPanel : IView
{
	/// <summary>
	/// Tab indices follow the order of LeftTabs built in OnStart, counting the teacher entry as
	/// present. Friend is 0, ExchangeShop is 7, and case 8 in OnSelectoticBtnGridItem is the
	/// Facebook tab appended by UpdateLeftTabs.
	/// </summary>
	public enum MenuTab
	{
		Friend,
		Teacher,
		Partner,
		AddFriend,
		NearbyPlayer,
		Enemy,
		Black,
		ExchangeShop
	}

	/// <summary>
	/// The numeric values are compared against record types. FriendRecord, RecommendRecord,
	/// EnemyRecord and NearbyRecord are built with 1, 2, 4 and 6, which equal Friend, Recommend,
	/// Enemy and Nearby, so UpdateGrid can match a record to the open tab.
	/// </summary>
	public enum Type
	{
		None,
		Friend,
		Recommend,
		Black,
		Enemy,
		Apply,
		Nearby,
		Partner,
		Search,
		ExchangeShop,
		FaceBook
	}

	/// <summary>
	/// Numbering starts at 1 and jumps from 8 to 11, so 9 and 10 have no name. The panel sends raw
	/// numbers that equal these values: 1 for add, 2 for confirm, 3 for delete friend, 7 for
	/// ignore, 8 for fetch, 12 for delete enemy, 13 for clear enemies and 14 for nearby.
	/// </summary>
	public enum SubMessageId
	{
		CH_AddFriend = 1,
		CH_ConfirmAddFriend,
		CH_DelFriend,
		CH_ShowFriendInfo,
		CH_AddBlackList,
		CH_DelBlackList,
		CH_FriendIgnore,
		CH_FriendGetCm,
		CH_AddEnemy = 11,
		CH_DelEnemy,
		CH_DelAllEnemy,
		CH_FriendNearby,
		CH_PARTNER_REQUEST_DELETE,
		CS_PARTNER_REQUEST_DRINK,
		CS_OLDPLAYER_AGREE_COMEBACK
	}

	/// <summary>
	/// Invite (0) and Receive (1) match the sub-codes sent on CLIENT_CUSTOMMSG_FACEBOOK after a
	/// successful invite and when claiming a reward.
	/// </summary>
	public enum EnumSubFaceBook
	{
		NONE = -1,
		Invite,
		Receive,
		GoogleAchievement
	}

	private GameObject m_CloseBtn;

	private GameObject m_back;

	private PartnerExecutor partnerExecutor;

	private TeacherPupilView tpView;

	private Transform transPartnerPart;

	private UIPanel m_uiPanel;

	private UIPanel m_uiPanel2;

	private GameObject moFaceBook;

	private UIGrid grid;

	private UIGrid grid2;

	private UIGrid mFaceBookGrid;

	private UILabel m_count;

	private GameObject m_search;

	private UIInput m_input;

	private UIGrid leftgrid;

	/// <summary>
	/// The currently displayed list kind; None means a non-list view such as partner, teacher or
	/// shop is showing, and OnHide resets it to None.
	/// </summary>
	private Type m_curType;

	private FriendRecord friendRecord;

	private FaceBookItemRecord mFaceBookRecord;

	private UIButton clearEnemyBtn;

	private FriendApplyRecord friendApplyRecord;

	/// <summary>
	/// Blocks a second Facebook invite while one is in flight; it is set false before calling the
	/// plugin and only restored in OnFaceBookInvitCallBack.
	/// </summary>
	private bool canSend = true;

	private UILabel mLabFaceBookTitle;

	private List<FriendsDataManager.FaceBookInfoData> mFacebookDataList;

	/// <summary>
	/// Working row list shared by both grids; SetGridList, UpdateGrid and OnApplyInfoChanged each
	/// clear and refill it before pushing it to a grid.
	/// </summary>
	private List<object> m_list = new List<object>();

	/// <summary>
	/// Localisation keys for the left tabs; OnStart appends to it and OnDestroy clears it, so a
	/// recreated panel starts from an empty list.
	/// </summary>
	private List<object> LeftTabs = new List<object>();

	private RecommendRecord recommendRecord;

	private EnemyRecord enemyRecord;

	private NearbyRecord nearbyRecord;

	private string strPopularlv = ResourceDefine.XMLPath + "popularlv";

	private string strFaceBookInvite = ResourceDefine.XMLPath + "FaceBookInvite";

	/// <summary>
	/// Set by OpenPartner and OpenTeacherPupilView so a later InitView does not force the friend
	/// tab over the partner or teacher view.
	/// </summary>
	private bool mbOpenParter;

	private bool mbOpenTeacherPupil;

	private ChatPanel.FlowerData flowerInfo = new ChatPanel.FlowerData();

	/// <summary>
	/// Static so the name chosen in OnClickSendFlower survives until the server's reply arrives in
	/// OnWeekFlowerData, which sends it back with the gift request.
	/// </summary>
	public static string m_flowerUse = string.Empty;

	public FriendsPanel()
		:base("FriendsPanel")
	{
		// Window flags for the view framework; the mask rectangle is fixed at 1036 by 575 units.
		bBlur = true;
		isEffect = true;
		isPop = true;
		isHideMainView = true;
		bEarlyZ = true;
		Vector3 frameSize = Vector3.zero;
		frameSize.x = 1036f;
		frameSize.y = 575f;
		maskSize = frameSize;
	}

	/// <summary>
	/// Opens the panel on the teacher tab if it is not already shown, then queues
	/// OnCallTeacherAndPupilView on the live instance so the relation reaches OpenTeacherPupilView
	/// either way.
	/// </summary>
	public static void OpenTeacherAndPupilView(TeacherPupilEm rela)
	{
		if (!GUIManager.HasView<FriendsPanel>())
		{
			GUIManager.ShowView<FriendsPanel>(MenuTab.Teacher);
		}
		GUIManager.CallViewFunc<FriendsPanel>(OnCallTeacherAndPupilView, rela);
	}

	public static void OnCallTeacherAndPupilView(IView view, params object[] args)
	{
		FriendsPanel friendsPanel = view as FriendsPanel;
		// The relation arrives boxed in args[0]; unboxing to int and casting back works because
		// the boxed enum's underlying type is int.
		TeacherPupilEm rela = (TeacherPupilEm)(int)args[0];
		if (friendsPanel != null)
		{
			friendsPanel.OpenTeacherPupilView(rela);
		}
	}

	public override void OnCreate(object arge)
	{
		// Both config files are requested here and come back asynchronously through
		// OnConfigLoaded, keyed by these same path strings.
		SetConfig(strPopularlv);
		SetConfig(strFaceBookInvite);
	}

	public override void OnConfigLoaded(VarStore store)
	{
		// store[0] holds the requested path and store[1] the loaded asset; Collect releases the
		// store after both are read, and a missing asset is ignored.
		string branch = store[0] as string;
		TextAsset textAsset = store[1] as TextAsset;
		store.Collect();
		if (!(textAsset == null))
		{
			if (branch.Equals(strPopularlv))
			{
				FriendsDataManager.PaserPartner(textAsset.bytes);
			}
			else if (branch.Equals(strFaceBookInvite))
			{
				FriendsDataManager.PaserFaceBook(textAsset.bytes);
			}
		}
	}

	public override void OnStart()
	{
		// Order sets tab indices. The teacher tab is always added in non-overseas builds, and
		// overseas only with the config switch. Without it every later tab shifts down by one,
		// which OnSelectoticBtnGridItem compensates for.
		LeftTabs.Add("UI50001");
		if (Language.IS_Voerseas)
		{
			if (Config.functionBtn_TeacherAndPupil)
			{
				LeftTabs.Add("UI340050");
			}
		}
		else
		{
			LeftTabs.Add("UI340050");
		}
		LeftTabs.Add("UI50037");
		LeftTabs.Add("UI50002");
		LeftTabs.Add("UI50019");
		LeftTabs.Add("UI50004");
		LeftTabs.Add("UI50003");
		LeftTabs.Add("Uishop_5");
		m_CloseBtn = GetChild("UIFrame/CloseButton");
		transPartnerPart = GetChild("RightPart/PartnerPart").transform;
		m_uiPanel = GetChild<UIPanel>("RightPart/DragPanel");
		m_uiPanel2 = GetChild<UIPanel>("RightPart/DragPanel2");
		moFaceBook = GetChild("RightPart/FaceBook");
		// Three custom grids each bind a per-row fill callback before StartCustom. mFaceBookGrid
		// rows go to OnFaceBookChange, grid rows to OnGridChange, grid2 rows to
		// OnRecomApplyChanged, and left-tab rows to OnTabChanged.
		mFaceBookGrid = GetChild<UIGrid>("RightPart/FaceBook/FBPanel/UIGird");
		mFaceBookGrid.BindCustomCallBack(OnFaceBookChange);
		mFaceBookGrid.StartCustom();
		mFaceBookGrid.fnonClickSubItem = OnSelectFaceBookItem;
		mLabFaceBookTitle = GetChild<UILabel>("RightPart/FaceBook/Title/Label");
		grid = GetChild<UIGrid>("RightPart/DragPanel/UIGird");
		grid.BindCustomCallBack(OnGridChange);
		grid.StartCustom();
		grid2 = GetChild<UIGrid>("RightPart/DragPanel2/UIGird");
		grid2.BindCustomCallBack(OnRecomApplyChanged);
		grid2.StartCustom();
		leftgrid = GetChild<UIGrid>("LeftPart/ScrollView/UIGird");
		leftgrid.BindCustomCallBack(OnTabChanged);
		leftgrid.SelectItem = OnSelectoticBtnGridItem;
		leftgrid.StartCustom();
		m_back = GetChild("UIFrame/rightPad");
		// The clear-enemies button and the count label start hidden; OnTabPanel and SetMenuShow
		// turn them on for the tabs that use them.
		clearEnemyBtn = GetChild<UIButton>("LeftPart/Clear");
		clearEnemyBtn.gameObject.SetActive(false);
		m_count = GetChild<UILabel>("LeftPart/Count");
		m_count.text = string.Empty;
		m_search = GetChild("RightPart/Search");
		m_search.SetActive(false);
		m_input = GetChild<UIInput>("RightPart/Search/Input");
		mbOpenParter = false;
		mbOpenTeacherPupil = false;
		GameObject child = GetChild("RightPart/TeacherPupilView");
		if (child != null)
		{
			// The teacher and pupil subview is only created when its node exists in the layout, so
			// every later use checks tpView for null.
			tpView = new TeacherPupilView(child);
			tpView.Active = false;
		}
	}

	public override void OnShow(object arge)
	{
		base.OnShow(arge);
		// arge must box an int or MenuTab, otherwise the unboxing cast throws.
		MenuTab type = (MenuTab)(int)arge;
		InitView(type);
	}

	public override void OnShow()
	{
		InitView(MenuTab.Friend);
	}

	private void InitView(MenuTab type)
	{
		if (m_back != null)
		{
			m_back.SetActive(true);
		}
		// New record objects are made on every show and destroyed in OnHide. Their second argument
		// is the type number that UpdateGrid matches against m_curType.
		friendRecord = new FriendRecord(UpdateGrid, 1);
		recommendRecord = new RecommendRecord(UpdateGrid, 2);
		enemyRecord = new EnemyRecord(UpdateGrid, 4);
		nearbyRecord = new NearbyRecord(UpdateGrid, 6);
		// Tabs are rebuilt before selecting, because the Facebook tab's presence depends on the
		// role's current state.
		UpdateLeftTabs();
		leftgrid.SetSelect((int)type);
		if (mFacebookDataList == null || mFacebookDataList.Count == 0)
		{
			// The Facebook reward table is fetched only when empty; OnHide clears it, so each show
			// reloads it.
			mFacebookDataList = FriendsDataManager.GetFaceBookInfoList();
		}
		if (mFaceBookRecord == null)
		{
			// The Facebook record is created once per show; OnHide unregisters, destroys and nulls
			// it so this branch runs again next time.
			mFaceBookRecord = new FaceBookItemRecord();
			mFaceBookRecord.RegistCallback(UpdateGridFaceBook);
			mFaceBookRecord.QueryData();
		}
		friendApplyRecord = Singleton<ObjManager>.Instance.Get<FriendApplyRecord>();
		friendApplyRecord.RegistCallback(OnApplyInfoChanged);
		// Lights at most one badge per kind: the first applyType 0 entry marks the add-friend tab
		// (index 3), and the first applyType 1 entry marks the partner tab (index 2). The badge is
		// the second script on the tab item.
		if (friendApplyRecord.Data != null && friendApplyRecord.Data.Count > 0)
		{
			bool addFriendMarked = false;
			bool partnerMarked = false;
			for (int i = 0; i < friendApplyRecord.Data.Count; i++)
			{
				FriendApplyRecord.FriendApplyMemData friendApplyMemData = friendApplyRecord.Data[i];
				if (friendApplyMemData.applyType == 0 && !addFriendMarked)
				{
					addFriendMarked = true;
					if (leftgrid != null && leftgrid.mDataSource.Count > 0)
					{
						UIGridItem addFriendTab = leftgrid.GetCustomGridItem(3);
						addFriendTab.mScripts[1].gameObject.SetActive(true);
					}
				}
				else
				{
					if (friendApplyMemData.applyType != 1 || partnerMarked)
					{
						continue;
					}
					partnerMarked = true;
					if (leftgrid != null && leftgrid.mDataSource.Count > 2)
					{
						UIGridItem partnerTab = leftgrid.GetCustomGridItem(2);
						partnerTab.mScripts[1].gameObject.SetActive(true);
					}
				}
			}
		}
		// Unless an earlier OpenPartner or OpenTeacherPupilView set a flag, the friend list is
		// shown and tab 0 selected, regardless of the tab requested above.
		if (!mbOpenParter && !mbOpenTeacherPupil)
		{
			OnTabPanel(Type.Friend);
			leftgrid.SetSelect(0);
			mbOpenParter = false;
			mbOpenTeacherPupil = false;
		}
		// Bound here and unbound in OnHide; the callback refreshes the Facebook title and rows
		// whenever the role's invite count changes.
		BindPropManager.BindProp(ObjectManager.mRole, "FacebookInviteCntAll", FacebookInviteCntAllCallBack, true);
		RegisterFlower();
	}

	private void FacebookInviteCntAllCallBack(IGameSceneObj sceneObj)
	{
		if (!(ObjectManager.mRole == null))
		{
			ObjectManager.mRole.OnObjectPropertyChange("FacebookInviteCntAll");
			// The displayed count is clamped to the maximum reward threshold; with 12 invites and
			// a maximum of 10 the title shows 10 of 10.
			int inviteCount = Mathf.Min(ObjectManager.mRole.miFacebookInviteCntAll, FriendsDataManager.miTotalMaxShareNum);
			if (mLabFaceBookTitle != null)
			{
				mLabFaceBookTitle.text = TextManager.GetString("UIFB001", inviteCount, FriendsDataManager.miTotalMaxShareNum);
			}
			// All rows are rebuilt so each row's progress text and invite button reflect the new
			// count.
			UpdateGridFaceBookCount();
		}
	}

	private void OnShowFaceBookShare()
	{
		if (ObjectManager.mRole == null)
		{
			return;
		}
		moFaceBook.SetActive(true);
		int inviteCount = Mathf.Min(ObjectManager.mRole.miFacebookInviteCntAll, FriendsDataManager.miTotalMaxShareNum);
		if (mLabFaceBookTitle != null)
		{
			mLabFaceBookTitle.text = TextManager.GetString("UIFB001", inviteCount, FriendsDataManager.miTotalMaxShareNum);
		}
		if (mFaceBookRecord != null)
		{
			// Re-querying the reward record makes UpdateGridFaceBook run with fresh statuses.
			mFaceBookRecord.QueryData();
		}
	}

	private void OnFaceBookChange(UIGridItem item)
	{
		// Rows are only filled while the Facebook tab is active and a role exists.
		if (m_curType != Type.FaceBook || ObjectManager.mRole == null)
		{
			return;
		}
		CRoleObject mRole = ObjectManager.mRole;
		// Scripts 0 and 1 are skipped. Script 2 is the progress label, 3 the invite button, 4 the
		// receive button and 5 the reward icon slot.
		int scriptIndex = 0;
		FriendsDataManager.FaceBookInfoData faceBookInfoData = item.oData as FriendsDataManager.FaceBookInfoData;
		scriptIndex++;
		scriptIndex++;
		UILabel progressLabel = item.mScripts[scriptIndex++] as UILabel;
		UIButton inviteButton = item.mScripts[scriptIndex++] as UIButton;
		UIButton receiveButton = item.mScripts[scriptIndex++] as UIButton;
		UISprite rewardIcon = item.mScripts[scriptIndex++] as UISprite;
		// The middle argument is invites clamped to the row's threshold. For a row needing 5 with
		// 7 invites made, the arguments are 5, 5, 5.
		progressLabel.text = TextManager.GetString("UIFB002", faceBookInfoData.FriendsNum, Mathf.Min(faceBookInfoData.FriendsNum, mRole.miFacebookInviteCntAll), faceBookInfoData.FriendsNum);
		// The reward shown is silver of the row's iSilver amount.
		PackItemInfo itemInfo = Singleton<ObjManager>.Instance.Get<ShowTip>().GetItemInfo("CapitalSilver", faceBookInfoData.iSilver);
		ItemObjectShow.SingleItemShow(itemInfo, rewardIcon.transform);
		string inviteKey = string.Empty;
		// Inviting stays possible until the role's total reaches the row's threshold; after that
		// the button is disabled and relabelled.
		if (mRole.miFacebookInviteCntAll < faceBookInfoData.FriendsNum)
		{
			inviteButton.isEnabled = true;
			inviteKey = "UIFB003";
		}
		else
		{
			inviteButton.isEnabled = false;
			inviteKey = "UIFB004";
		}
		UILabel inviteLabel = GetChild<UILabel>("Label", inviteButton.gameObject);
		if (inviteLabel != null)
		{
			inviteLabel.text = TextManager.GetString(inviteKey);
		}
		// Only a Complete status can be claimed; Collected rows show the collected caption and
		// every other status shows the claim caption on a disabled button.
		receiveButton.isEnabled = faceBookInfoData.status == FriendsDataManager.EnumFBBtn.Complete;
		string receiveKey = string.Empty;
		if (faceBookInfoData.status == FriendsDataManager.EnumFBBtn.Complete)
		{
			receiveKey = "UIFB005";
		}
		else if (faceBookInfoData.status == FriendsDataManager.EnumFBBtn.Collected)
		{
			receiveKey = "UIFB006";
		}
		else
		{
			receiveKey = "UIFB005";
		}
		UILabel receiveLabel = GetChild<UILabel>("Label", receiveButton.gameObject);
		if (receiveLabel != null)
		{
			receiveLabel.text = TextManager.GetString(receiveKey);
		}
	}

	/// <summary>
	/// Callback from FaceBookItemRecord. Each update carries one reward item identified by
	/// item.type, which is matched against each row's FriendsNum.
	/// </summary>
	private void UpdateGridFaceBook(RecordMode mode, Record<FaceBookItemRecord.FaceBookItemData> record, FaceBookItemRecord.FaceBookItemData item, int row)
	{
		if (mFacebookDataList == null || mFacebookDataList.Count == 0)
		{
			return;
		}
		CheckFaceBookRedPrompt();
		if (m_curType != Type.FaceBook)
		{
			return;
		}
		List<object> rows = new List<object>();
		bool statusChanged = false;
		for (int i = 0; i < mFacebookDataList.Count; i++)
		{
			FriendsDataManager.FaceBookInfoData faceBookInfoData = mFacebookDataList[i];
			if (faceBookInfoData == null)
			{
				continue;
			}
			if (faceBookInfoData.FriendsNum == item.type)
			{
				if ((int)faceBookInfoData.status != item.status)
				{
					// The server status overwrites the cached row status. The grid is rebuilt only
					// when at least one status differed, so repeated identical updates do not
					// redraw.
					faceBookInfoData.status = (FriendsDataManager.EnumFBBtn)item.status;
					statusChanged = true;
				}
			}
			rows.Add(faceBookInfoData);
		}
		if (statusChanged)
		{
			mFaceBookGrid.AddCustomDataList(rows);
		}
	}

	/// <summary>
	/// Rebuilds every Facebook row without touching statuses, used after the invite count changes.
	/// </summary>
	private void UpdateGridFaceBookCount()
	{
		if (mFacebookDataList == null || mFacebookDataList.Count == 0)
		{
			return;
		}
		List<object> rows = new List<object>();
		for (int i = 0; i < mFacebookDataList.Count; i++)
		{
			FriendsDataManager.FaceBookInfoData faceBookInfoData = mFacebookDataList[i];
			if (faceBookInfoData != null)
			{
				rows.Add(faceBookInfoData);
			}
		}
		mFaceBookGrid.AddCustomDataList(rows);
	}

	private void CheckFaceBookRedPrompt()
	{
		List<FaceBookItemRecord.FaceBookItemData> data = mFaceBookRecord.Data;
		if (data == null)
		{
			return;
		}
		for (int i = 0; i < data.Count; i++)
		{
			FaceBookItemRecord.FaceBookItemData faceBookItemData = data[i];
			if (faceBookItemData != null && faceBookItemData.status == 1)
			{
				break;
			}
		}
	}

	private void OnSelectFaceBookItem(UIGridItem item, GameObject subItem)
	{
		if (item == null || subItem == null)
		{
			return;
		}
		// Sub-items are told apart by GameObject name. BtnInvite starts the platform invite, and
		// BtnReceive claims the row's reward by sending sub-code 1 with the row's threshold.
		if ("BtnInvite".Equals(subItem.name))
		{
			if (canSend)
			{
				canSend = false;
				// The result arrives later in OnFaceBookInvitCallBack, which re-enables sending.
				SnailPluginsUtils.getInstance.FacebookInviteFriend(Config.strTwFBAndroidApkUrl, Config.strTwFBImgUrl, OnFaceBookInvitCallBack);
			}
		}
		else if ("BtnReceive".Equals(subItem.name) && !(item == null) && item.oData != null)
		{
			FriendsDataManager.FaceBookInfoData faceBookInfoData = item.oData as FriendsDataManager.FaceBookInfoData;
			if (faceBookInfoData != null)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK, 1, faceBookInfoData.FriendsNum);
			}
		}
	}

	private void OnFaceBookInvitCallBack(string strResult)
	{
		canSend = true;
		// "1" reports a successful invite to the server (sub-code 0, one invite). "0" and "-1"
		// show different notices, and any other result only re-enables the button.
		if ("1".Equals(strResult))
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FACEBOOK, 0, 1);
		}
		else if ("0".Equals(strResult))
		{
			SystemText.ShowNoneSystemText(TextManager.GetString("sys_switch_84"));
		}
		else if ("-1".Equals(strResult))
		{
			SystemText.ShowNoneSystemText(TextManager.GetString("sys_switch_85"));
		}
	}

	public override void OnHide()
	{
		// Undoes what InitView set up: the property binding, the Facebook and apply callbacks, the
		// records and the flower handler, so the next show can create them again.
		BindPropManager.UnBindProp(ObjectManager.mRole, "FacebookInviteCntAll", FacebookInviteCntAllCallBack);
		if (mFacebookDataList != null)
		{
			mFacebookDataList.Clear();
		}
		FriendsDataManager.ClearPartner();
		FriendsDataManager.CleearFacebookInfo();
		// Resetting to None makes the next OnTabPanel call run fully even if it requests the tab
		// that was open before.
		m_curType = Type.None;
		if (friendRecord != null)
		{
			friendRecord.Destroy();
		}
		if (recommendRecord != null)
		{
			recommendRecord.Destroy();
		}
		if (friendApplyRecord != null)
		{
			friendApplyRecord.UnRegistCallback(OnApplyInfoChanged);
		}
		if (enemyRecord != null)
		{
			enemyRecord.Destroy();
		}
		if (nearbyRecord != null)
		{
			nearbyRecord.Destroy();
		}
		if (tpView != null)
		{
			tpView.OnHide();
		}
		if (mFaceBookRecord != null)
		{
			mFaceBookRecord.UnRegistCallback(UpdateGridFaceBook);
			mFaceBookRecord.Destory();
			mFaceBookRecord = null;
		}
		// Both list grids are emptied so stale rows are not shown before the next data arrives.
		grid.ClearCustomGrid();
		grid2.ClearCustomGrid();
		if (partnerExecutor != null)
		{
			partnerExecutor.Dispose();
			partnerExecutor = null;
		}
		friendRecord = null;
		friendApplyRecord = null;
		recommendRecord = null;
		enemyRecord = null;
		nearbyRecord = null;
		UnRegisterFlower();
	}

	private void OnApplyInfoChanged(RecordMode mode, Record<FriendApplyRecord.FriendApplyMemData> teamData, FriendApplyRecord.FriendApplyMemData item, int row)
	{
		// Only the recommend tab shows applications. It lists pending friend applications
		// (applyType 0) first, then the recommended players, all in grid2.
		if (this != null && m_curType == Type.Recommend)
		{
			m_list.Clear();
			for (int i = 0; i < friendApplyRecord.Data.Count; i++)
			{
				if (friendApplyRecord.Data[i].applyType == 0)
				{
					m_list.Add(friendApplyRecord.Data[i]);
				}
			}
			m_list.AddRange(recommendRecord.List);
			if (grid2 != null)
			{
				grid2.UpdateCustomDataListAll(m_list);
			}
		}
	}

	/// <summary>
	/// type 0 toggles the add-friend tab badge (index 3) and type 1 the partner tab badge (index
	/// 2); any other type does nothing.
	/// </summary>
	public void OnSetFriendApplyFlag(bool show, int type = 0)
	{
		if (type == 0)
		{
			if (leftgrid != null && leftgrid.mDataSource.Count > 0)
			{
				UIGridItem addFriendTab = leftgrid.GetCustomGridItem(3);
				addFriendTab.mScripts[1].gameObject.SetActive(show);
			}
			return;
		}
		if (type == 1 && leftgrid != null && leftgrid.mDataSource.Count > 2)
		{
			UIGridItem partnerTab = leftgrid.GetCustomGridItem(2);
			partnerTab.mScripts[1].gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Fills one row of the main grid. Script slots are 0 nation, 1 name and level, 2 job, 3 power,
	/// 4 accept, 5 reject, 6 invite, 7 action menu and 8 portrait.
	/// </summary>
	private void OnGridChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		if (m_curType != Type.Black)
		{
			FriendItemData friendItemData = item.oData as FriendItemData;
			int scriptIndex = 0;
			if (friendItemData == null)
			{
				return;
			}
			// Offline players (online not 1) are drawn at half alpha and with a gray portrait,
			// which is checked below by comparing alpha with 0.5.
			float alpha = ((friendItemData.online == 1) ? 1f : 0.5f);
			UILabel label = item.mScripts[scriptIndex++] as UILabel;
			if (label != null)
			{
				label.text = NationData.GetNationName(friendItemData.country);
				label.alpha = alpha;
			}
			label = (item.mScripts[scriptIndex++] as UILabel);
			if (label != null)
			{
				label.text = UtilTools.StringBuilder(friendItemData.name, "    ", "[DEBC55]", "Lv.", friendItemData.level, "[-]");
				label.alpha = alpha;
			}
			label = (item.mScripts[scriptIndex++] as UILabel);
			if (label != null)
			{
				label.text = TextManager.GetString(UtilTools.StringBuilder("Job", friendItemData.job));
				label.alpha = alpha;
			}
			label = (item.mScripts[scriptIndex++] as UILabel);
			if (label != null)
			{
				label.text = UtilTools.StringBuilder(TextManager.GetUIString("UI50009"), " : ", friendItemData.power);
				label.alpha = alpha;
			}
			// The row's own type picks its buttons. Apply rows get accept and reject, Black rows
			// reject, Recommend rows invite, and Nearby, Enemy and Friend rows the action menu.
			Type type = (Type)friendItemData.type;
			UIButton button = item.mScripts[scriptIndex++] as UIButton;
			if (button != null)
			{
				UIEventListener.Get(button.gameObject).onClick = OnButtonClickOK;
				button.gameObject.SetActive((type == Type.Apply) ? true : false);
			}
			button = (item.mScripts[scriptIndex++] as UIButton);
			if (button != null)
			{
				UIEventListener.Get(button.gameObject).onClick = OnButtonClickCancel;
				button.gameObject.SetActive((type == Type.Apply || type == Type.Black) ? true : false);
			}
			button = (item.mScripts[scriptIndex++] as UIButton);
			if (button != null)
			{
				UIEventListener.Get(button.gameObject).onClick = OnButtonClickInvite;
				button.gameObject.SetActive((type == Type.Recommend) ? true : false);
			}
			button = (item.mScripts[scriptIndex++] as UIButton);
			if (button != null)
			{
				UIEventListener.Get(button.gameObject).onClick = OnButtonClickAction;
				button.gameObject.SetActive((type == Type.Nearby || type == Type.Enemy || type == Type.Friend) ? true : false);
			}
			UISprite portrait = item.mScripts[scriptIndex++] as UISprite;
			if (!(portrait != null))
			{
				return;
			}
			portrait.color = ((alpha == 0.5f) ? Color.gray : Color.white);
			// Portraits are numbered two per job: sex 1 uses job*2-1 and others job*2, so job 3
			// gives touxiang_job5 or touxiang_job6.
			if (friendItemData.sex == 1)
			{
				portrait.spriteName = UtilTools.StringBuilder("touxiang_job", friendItemData.job * 2 - 1);
			}
			else
			{
				portrait.spriteName = UtilTools.StringBuilder("touxiang_job", friendItemData.job * 2);
			}
		}
		else
		{
			// Blacklist rows reuse the same layout. Everything is hidden first, then only name
			// (1), portrait (8), nation (0), the remove button (5) and job (2) are shown.
			for (int i = 0; i < item.mScripts.Length; i++)
			{
				MonoBehaviour script = item.mScripts[i];
				script.gameObject.SetActive(false);
			}
			BlackItemData blackItemData = item.oData as BlackItemData;
			// Job and sex are not stored on the blacklist entry, so they are looked up from its
			// model id.
			int iJob = RoleConfigManager.GetModelInfo(blackItemData.modelId).iJob;
			int iSex = RoleConfigManager.GetModelInfo(blackItemData.modelId).iSex;
			UILabel label = item.mScripts[1] as UILabel;
			if (label != null)
			{
				label.gameObject.SetActive(true);
				label.text = blackItemData.name;
			}
			UISprite portrait = item.mScripts[8] as UISprite;
			if (portrait != null)
			{
				portrait.gameObject.SetActive(true);
				if (iSex == 1)
				{
					portrait.spriteName = UtilTools.StringBuilder("touxiang_job", iJob * 2 - 1);
				}
				else
				{
					portrait.spriteName = UtilTools.StringBuilder("touxiang_job", iJob * 2);
				}
			}
			label = (item.mScripts[0] as UILabel);
			if (label != null)
			{
				label.gameObject.SetActive(true);
				label.text = NationData.GetNationName(blackItemData.ination);
			}
			UIButton button = item.mScripts[5] as UIButton;
			if (button != null)
			{
				button.gameObject.SetActive(true);
				UIEventListener.Get(button.gameObject).onClick = OnButtonClickCancel;
			}
			label = (item.mScripts[2] as UILabel);
			if (label != null)
			{
				label.gameObject.SetActive(true);
				label.text = TextManager.GetString(UtilTools.StringBuilder("Job", iJob));
			}
		}
	}

	/// <summary>
	/// Called by the left grid on selection changes; the view switch only happens when the item
	/// becomes both active and selected, while the tab sprite is updated on every call.
	/// </summary>
	public void OnSelectoticBtnGridItem(int iSelectIndex, bool active, bool select)
	{
		if (active && select)
		{
			if (partnerExecutor != null)
			{
				// The partner and teacher subviews are hidden first so only the newly chosen view
				// remains visible.
				partnerExecutor.Hide();
			}
			if (tpView != null)
			{
				tpView.OnHide();
			}
			if (m_back != null)
			{
				m_back.SetActive(true);
			}
			// When the teacher tab is absent, displayed indices above 0 are one lower than the
			// cases below. Incrementing restores the mapping, so displayed index 2 (add friend)
			// becomes case 3.
			if (Language.IS_Voerseas)
			{
				if (!Config.functionBtn_TeacherAndPupil && iSelectIndex > 0)
				{
					iSelectIndex++;
				}
			}
			switch (iSelectIndex)
			{
			case 0:
				OnTabPanel(Type.Friend);
				break;
			case 1:
				// Passing None hides both list panels before the teacher view and its own
				// background take over.
				OnTabPanel(Type.None);
				clearEnemyBtn.gameObject.SetActive(false);
				if (partnerExecutor != null)
				{
					partnerExecutor.Hide();
				}
				if (m_back != null)
				{
					m_back.SetActive(false);
				}
				if (tpView != null)
				{
					tpView.OnShow();
				}
				break;
			case 2:
				if (m_back != null)
				{
					m_back.SetActive(true);
				}
				if (tpView != null)
				{
					tpView.OnHide();
				}
				// The partner view requires the HuoBan unlock. If it is locked, a tip is shown and
				// the method returns before the tab sprite is updated.
				if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.HuoBan))
				{
					OnTabPanel(Type.None);
					clearEnemyBtn.gameObject.SetActive(false);
					if (partnerExecutor == null)
					{
						partnerExecutor = new PartnerExecutor(transPartnerPart);
					}
					partnerExecutor.Show();
					break;
				}
				SystemText.ShowMsgTips(TextManager.GetString("sys_partner_009"), PromptType.Style.OK);
				return;
			case 3:
				// Entering the add-friend tab first asks the server for recommendations (sub-code
				// 8 with an empty name), and entering the nearby tab asks for nearby players (14).
				// The lists arrive later through UpdateGrid.
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 8, 0, WideString.ToWideString(string.Empty));
				OnTabPanel(Type.Recommend);
				break;
			case 4:
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 14, 0, WideString.ToWideString(string.Empty));
				OnTabPanel(Type.Nearby);
				break;
			case 5:
				OnTabPanel(Type.Enemy);
				break;
			case 6:
				OnTabPanel(Type.Black);
				break;
			case 7:
				OnTabPanel(Type.None);
				OnOpenRoseShop();
				break;
			case 8:
				OnTabPanel(Type.FaceBook);
				break;
			}
		}
		Transform selectedItem = leftgrid.GetSelectedItem();
		if (selectedItem != null)
		{
			UISprite tabSprite = selectedItem.GetComponent<UISprite>();
			if (tabSprite != null)
			{
				// The selected tab shows the pressed sprite while active and the raised one
				// otherwise.
				tabSprite.spriteName = (active ? "zuobianyeqian-down" : "zuobianyeqian-up");
			}
		}
		else
		{
			leftgrid.SetSelect(iSelectIndex);
		}
	}

	private void OnTabChanged(UIGridItem item)
	{
		if (item == null || item.transform == null || item.oData == null)
		{
			return;
		}
		// Tab items carry a localisation key as their data; the first script is the caption label.
		string textKey = item.oData as string;
		if (!string.IsNullOrEmpty(textKey))
		{
			int scriptIndex = 0;
			UILabel label = item.mScripts[scriptIndex++] as UILabel;
			label.text = TextManager.GetString(textKey);
		}
	}

	/// <summary>
	/// Opens the shop panel at page 7 only when the ShenMiShangDian feature is unlocked and that
	/// panel is not already open.
	/// </summary>
	private void OnOpenRoseShop()
	{
		if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShenMiShangDian))
		{
			if (!GUIManager.HasView<EquipmenetShopPanel>())
			{
				GUIManager.ShowView<EquipmenetShopPanel>(7);
			}
		}
		else
		{
			SystemText.ShowMsgTips(TextManager.GetUIString("Uishop_kaiqi"), PromptType.Style.OK);
		}
	}

	/// <summary>
	/// Fills a grid2 row that can hold either a pending application or a recommended or searched
	/// player. Children are looked up by name after all of them are hidden.
	/// </summary>
	private void OnRecomApplyChanged(UIGridItem item)
	{
		if (item == null || item.transform == null || item.oData == null)
		{
			return;
		}
		Transform row = item.transform;
		for (int i = 0; i < row.childCount; i++)
		{
			row.GetChild(i).gameObject.SetActive(false);
		}
		// A missing child makes FindChild return null and the following call throw. The exception
		// is logged, and the row stays in whatever state it reached.
		try
		{
			UILabel nameLabel = row.FindChild("Name").GetComponent<UILabel>();
			UILabel levelLabel = row.FindChild("Level").GetComponent<UILabel>();
			UILabel jobLabel = row.FindChild("Job").GetComponent<UILabel>();
			UILabel powerLabel = row.FindChild("Power").GetComponent<UILabel>();
			UILabel applyTypeLabel = row.FindChild("ApplyType").GetComponent<UILabel>();
			UISprite icon = row.FindChild("Icon").GetComponent<UISprite>();
			GameObject actionButton = row.FindChild("BtnAction").gameObject;
			GameObject okButton = row.FindChild("BtnOk").gameObject;
			GameObject cancelButton = row.FindChild("BtnCancel").gameObject;
			GameObject iconBack = row.FindChild("IconBack").gameObject;
			row.FindChild("Sprite").gameObject.SetActive(true);
			if (iconBack != null)
			{
				iconBack.SetActive(true);
			}
			object oData = item.oData;
			if (oData is FriendApplyRecord.FriendApplyMemData)
			{
				FriendApplyRecord.FriendApplyMemData info = oData as FriendApplyRecord.FriendApplyMemData;
				nameLabel.text = info.name;
				nameLabel.gameObject.SetActive(true);
				levelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), info.level.ToString());
				levelLabel.gameObject.SetActive(true);
				jobLabel.text = TextManager.GetString(UtilTools.StringBuilder("Job", info.job));
				jobLabel.gameObject.SetActive(true);
				powerLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI50009"), " : ", info.battleAbility);
				powerLabel.gameObject.SetActive(true);
				if (info.sex == 1)
				{
					icon.spriteName = UtilTools.StringBuilder("touxiang_job", info.job * 2 - 1);
				}
				else
				{
					icon.spriteName = UtilTools.StringBuilder("touxiang_job", info.job * 2);
				}
				icon.gameObject.SetActive(true);
				okButton.gameObject.SetActive(true);
				cancelButton.gameObject.SetActive(true);
				// applyType 0 (friend) sends sub-message 0 and applyType 1 (partner) sends 1. The
				// same code goes with accept (2) and ignore (7), so the server knows which kind of
				// request is being answered.
				int subMsg = 0;
				if (info.applyType == 0)
				{
					applyTypeLabel.text = TextManager.GetUIString("UI50043");
					subMsg = 0;
				}
				else if (info.applyType == 1)
				{
					applyTypeLabel.text = TextManager.GetUIString("UI50044");
					subMsg = 1;
				}
				applyTypeLabel.gameObject.SetActive(true);
				// Each closure captures this row's info and subMsg, so the handlers stay tied to
				// the row they were created for.
				UIEventListener.Get(okButton).onClick = delegate
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 2, info.uid, subMsg);
				};
				UIEventListener.Get(cancelButton).onClick = delegate
				{
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 7, info.uid, subMsg);
				};
			}
			else if (oData is FriendItemData)
			{
				FriendItemData friendInfo = oData as FriendItemData;
				nameLabel.text = friendInfo.name;
				nameLabel.gameObject.SetActive(true);
				levelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), friendInfo.level.ToString());
				levelLabel.gameObject.SetActive(true);
				jobLabel.text = TextManager.GetString(UtilTools.StringBuilder("Job", friendInfo.job));
				jobLabel.gameObject.SetActive(true);
				powerLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI50009"), " : ", friendInfo.power);
				powerLabel.gameObject.SetActive(true);
				if (friendInfo.sex == 1)
				{
					icon.spriteName = UtilTools.StringBuilder("touxiang_job", friendInfo.job * 2 - 1);
				}
				else
				{
					icon.spriteName = UtilTools.StringBuilder("touxiang_job", friendInfo.job * 2);
				}
				icon.gameObject.SetActive(true);
				actionButton.gameObject.SetActive(true);
				UIEventListener.Get(actionButton).onClick = OnButtonClickAction;
			}
		}
		catch (Exception ex)
		{
			LogSystem.LogError("grid component data error:", ex.ToString());
		}
	}

	private void OnButtonClickInfo(object data = null)
	{
		if (data != null)
		{
			FriendItemData friendItemData = data as FriendItemData;
			if (friendItemData != null)
			{
				ThirdRoleViewPanel.LookOthers(friendItemData.name, friendItemData.job);
			}
		}
	}

	/// <summary>
	/// Runs on the chat panel after it is shown, setting the whisper target from args[0].
	/// </summary>
	private void CallOnButtonClickChat(IView view, params object[] args)
	{
		if (args != null)
		{
			string data = args[0] as string;
			ChatPanel chatPanel = view as ChatPanel;
			if (chatPanel != null)
			{
				chatPanel.SetWhisperName(data);
			}
		}
	}

	private void OnButtonClickChat(object data = null)
	{
		if (data != null)
		{
			string roleName = data as string;
			// Pattern used throughout: show the target view if it is not open, then CallViewFunc
			// delivers the arguments to the live instance.
			if (!GUIManager.HasView<ChatPanel>())
			{
				GUIManager.ShowView<ChatPanel>(ChatPanel.TabType.Whisper);
			}
			GUIManager.CallViewFunc<ChatPanel>(CallOnButtonClickChat, roleName);
		}
	}

	private void OnButtonClickRevenge(object data = null)
	{
	}

	private void OnButtonClickInviteTeam(object data = null)
	{
		if (data != null)
		{
			string targetName = data as string;
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_REQUEST, 2, WideString.ToWideString(targetName));
		}
	}

	/// <summary>
	/// Fills the shared confirmation prompt for the enemy search; the role name travels in okParam
	/// and reaches OnSureUseProp on OK.
	/// </summary>
	private void CallOnSearchEnemyClick(IView view, object[] args)
	{
		if (args != null)
		{
			string okParam = args[0] as string;
			SystemPrompt systemPrompt = view as SystemPrompt;
			if (systemPrompt != null)
			{
				PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
				promptType.layer = 3;
				promptType.title = TextManager.GetUIString("UI30108");
				promptType.content = TextManager.GetString("UI330003");
				promptType.style = PromptType.Style.CANCEL;
				promptType.okParam = okParam;
				promptType.callback_ok = OnSureUseProp;
				systemPrompt.UpdateContent(promptType);
			}
		}
	}

	private void OnSearchEnemyClick(object data = null)
	{
		if (data != null)
		{
			string roleName = data as string;
			if (!GUIManager.HasView<SystemPrompt>())
			{
				GUIManager.ShowView<SystemPrompt>();
			}
			GUIManager.CallViewFunc<SystemPrompt>(CallOnSearchEnemyClick, roleName);
		}
	}

	private void OnSureUseProp(PromptType data = null)
	{
		if (data != null)
		{
			string targetName = data.okParam as string;
			// Sends the chase request with sub-code 0 and the enemy's name.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CHASE_MODULE, 0, WideString.ToWideString(targetName));
		}
	}

	private void OnButtonClickCopyName(object data = null)
	{
		if (data != null)
		{
			string copyText = data as string;
			SnailPluginsUtils.getInstance.U3DSetCopy(copyText);
		}
	}

	/// <summary>
	/// Replaces the pending flower target with the given link data.
	/// </summary>
	public void RefFlowerInfo(UrlData info)
	{
		flowerInfo.ClearData();
		flowerInfo.item = info;
	}

	private void OnClickSendFlower(object data = null)
	{
		FriendItemData friendItemData = data as FriendItemData;
		if (friendItemData != null)
		{
			// Stores the target in flowerInfo and the static name, then sends sub-code 3 to check
			// eligibility. The reply is handled in OnWeekFlowerData.
			UrlData urlData = new UrlData(UrlData.UrlType.Name, friendItemData.name, friendItemData.job, friendItemData.sex);
			if (urlData != null)
			{
				flowerInfo.ClearData();
				flowerInfo.item = urlData;
				m_flowerUse = friendItemData.name;
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, 3);
			}
		}
	}

	private void RegisterFlower()
	{
		// Message 618 carries flower replies. It is registered in InitView and unregistered in
		// OnHide so only a shown panel reacts.
		CustomSystem.RegistCustomCallback(618, OnWeekFlowerData);
	}

	private void UnRegisterFlower()
	{
		CustomSystem.UnRegistCustomCallback(618, OnWeekFlowerData);
	}

	private void OnWeekFlowerData(SysUtils.VarList varlist)
	{
		if (varlist != null && varlist.GetCount() >= 2)
		{
			// Element 2 holds the sub-message and element 3 its value.
			int subMessage = varlist.GetInt(2);
			switch (subMessage)
			{
			case 1:
			{
				int flowerCount = varlist.GetInt(3);
				// Sub-message 1 gives the flower count. A count of -1, or an already open send
				// panel, suppresses opening it.
				if (flowerCount != -1 && !GUIManager.HasView<FlowerSendPanel>())
				{
					flowerInfo.flowerNums = flowerCount;
					GUIManager.ShowView<FlowerSendPanel>(flowerInfo);
				}
				break;
			}
			case 3:
			{
				int checkResult = varlist.GetInt(3);
				// Sub-message 3 is the eligibility result: 0 sends the gift request for
				// m_flowerUse, 1 shows the level notice, and other values do nothing.
				switch (checkResult)
				{
				case 0:
					GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SEND_FLOWER, 2, 1, WideString.ToWideString(m_flowerUse));
					break;
				case 1:
					SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_flower_level"));
					break;
				}
				break;
			}
			}
		}
	}

	private void UpdateLeftTabs()
	{
		List<object> tabs = new List<object>();
		foreach (string leftTab in LeftTabs)
		{
			tabs.Add(leftTab);
		}
		// The Facebook tab is added in overseas builds, except in the Russian language. There it
		// also needs a role whose miFacebookInviteShow is not 1, so with no role it is left out.
		if (Language.IS_Voerseas && (Language.LanguageVersion != Language.LanguageType.Russia || (ObjectManager.mRole != null && ObjectManager.mRole.miFacebookInviteShow != 1)))
		{
			tabs.Add("UIFB007");
		}
		// Clearing before adding keeps repeated shows from duplicating tabs.
		leftgrid.ClearCustomData();
		leftgrid.AddCustomDataList(tabs);
	}

	private void OnButtonClickAddPartner(object data = null)
	{
		if (data != null)
		{
			string roleName = data as string;
			if (!string.IsNullOrEmpty(roleName))
			{
				// The trailing 1 marks a partner request; OnButtonClickAddFriend sends the same
				// sub-code with 0 for a friend request.
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 1, WideString.ToWideString(roleName), 1);
			}
		}
	}

	/// <summary>
	/// Adds a non-pinned toast telling the player the request was sent.
	/// </summary>
	private void OnCallSystemText2(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.top = false;
			promptType.content = TextManager.GetUIString("UI50032");
			promptType.style = PromptType.Style.NONE;
			systemText.AddText(promptType);
		}
	}

	/// <summary>
	/// The toast view is shown first so OnCallSystemText2 has a live instance. Players already on
	/// the friend list or the blacklist are rejected with a tip before any request is sent.
	/// </summary>
	private void OnButtonClickAddFriend(object data = null)
	{
		if (!GUIManager.HasView<SystemText>())
		{
			GUIManager.ShowView<SystemText>();
		}
		if (data != null)
		{
			string roleName = data as string;
			if (friendRecord != null && friendRecord.List != null)
			{
				for (int i = 0; i < friendRecord.List.Count; i++)
				{
					FriendItemData friendItemData = friendRecord.List[i] as FriendItemData;
					if (friendItemData.name == roleName)
					{
						SystemText.ShowMsgTips(TextManager.GetUIString("UI50036"), PromptType.Style.OK);
						return;
					}
				}
			}
			if (BlackNameInfo.mAllStrDataList != null)
			{
				for (int j = 0; j < BlackNameInfo.mAllStrDataList.Count; j++)
				{
					if (BlackNameInfo.IsBlackFriend(roleName))
					{
						SystemText.ShowMsgTips(TextManager.GetUIString("UI340018"), PromptType.Style.OK);
						return;
					}
				}
			}
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 1, WideString.ToWideString(roleName), 0);
			GUIManager.CallViewFunc<SystemText>(OnCallSystemText2);
		}
	}

	private void OnButtonClickDelFriend(object data = null)
	{
		if (data != null)
		{
			string roleName = data as string;
			// The prompt's OK calls ConfirmDelFriendorEnemy with the name in okParam; the content
			// key is formatted with the name.
			string content = string.Format(TextManager.GetUIString("UI50025"), roleName);
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.layer = 3;
			promptType.title = TextManager.GetUIString("UI50022");
			promptType.content = content;
			promptType.style = PromptType.Style.CANCEL;
			promptType.callback_ok = ConfirmDelFriendorEnemy;
			promptType.okParam = roleName;
			GUIManager.ShowView<SystemPrompt>(promptType);
		}
	}

	private void OnButtonClickDelEnemy(object data = null)
	{
		if (data != null)
		{
			string roleName = data as string;
			string content = string.Format(TextManager.GetUIString("UI50026"), roleName);
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.layer = 3;
			promptType.title = TextManager.GetUIString("UI50022");
			promptType.content = content;
			promptType.style = PromptType.Style.CANCEL;
			promptType.callback_ok = ConfirmDelFriendorEnemy;
			promptType.okParam = roleName;
			GUIManager.ShowView<SystemPrompt>(promptType);
		}
	}

	private void OnButtonClickBack(object data = null)
	{
	}

	/// <summary>
	/// Chooses the delete code from the tab open when OK is pressed: 3 on the friend tab, 12 on the
	/// enemy tab. Other tabs send nothing.
	/// </summary>
	private void ConfirmDelFriendorEnemy(PromptType data)
	{
		string name = (string)data.okParam;
		if (m_curType == Type.Friend)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 3, WideString.ToWideString(name));
		}
		else if (m_curType == Type.Enemy)
		{
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 12, WideString.ToWideString(name));
		}
	}

	private void OnButtonClickOK(GameObject go)
	{
		// Row buttons find their data through the enclosing grid item, since the listener only
		// receives the clicked object.
		UIGridItem row = NGUITools.FindInParents<UIGridItem>(go);
		if (row == null)
		{
			return;
		}
		FriendItemData friendItemData = row.oData as FriendItemData;
		if (friendItemData != null)
		{
			// Accepts the application by sending sub-code 2 with the applicant's id.
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 2, friendItemData.id);
		}
	}

	private void OnButtonClickCancel(GameObject go)
	{
		UIGridItem row = NGUITools.FindInParents<UIGridItem>(go);
		if (row == null)
		{
			return;
		}
		// Outside the blacklist tab, reject only acts on the recommend tab, where it sends ignore
		// (7) for the row's id.
		if (m_curType != Type.Black)
		{
			FriendItemData friendItemData = row.oData as FriendItemData;
			if (friendItemData == null)
			{
				return;
			}
			if (m_curType == Type.Recommend)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 7, friendItemData.id);
			}
			return;
		}
		// Blacklist removal is local. The entry is deleted, then the grid and the count label are
		// rebuilt from the remaining entries.
		BlackNameInfo.DeleteOneMember(row.oData as BlackItemData);
		List<object> blackRows = new List<object>();
		for (int i = 0; i < BlackNameInfo.mAllStrDataList.Count; i++)
		{
			blackRows.Add(BlackNameInfo.mAllStrDataList[BlackNameInfo.mAllStrDataList.GetKey(i)]);
		}
		SetGridList(blackRows, m_curType);
		SetMenuShow();
	}

	private void OnButtonClickInvite(GameObject go)
	{
		UIGridItem row = NGUITools.FindInParents<UIGridItem>(go);
		if (!(row == null))
		{
			FriendItemData friendItemData = row.oData as FriendItemData;
			if (friendItemData != null)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 1, WideString.ToWideString(friendItemData.name), 0);
			}
		}
	}

	/// <summary>
	/// Unpacks args[0] as the button list and args[1] as the player info, matching the order passed
	/// in OnButtonClickAction.
	/// </summary>
	private void CallOnButtonClickAction(IView view, params object[] args)
	{
		if (args != null)
		{
			List<SystemBtnItem> buttons = args[0] as List<SystemBtnItem>;
			Information data = args[1] as Information;
			SystemBtnList systemBtnList = view as SystemBtnList;
			if (systemBtnList != null)
			{
				systemBtnList.SetButtonList(buttons);
				systemBtnList.ShowInfo(data);
			}
		}
	}

	private void OnButtonClickAction(GameObject go)
	{
		UIGridItem row = NGUITools.FindInParents<UIGridItem>(go);
		if (row == null)
		{
			return;
		}
		FriendItemData friendItemData = row.oData as FriendItemData;
		if (friendItemData != null)
		{
			List<SystemBtnItem> buttons = new List<SystemBtnItem>();
			// Every menu starts with the info button. The rest depends on the current tab: friends
			// add chat, team, delete, copy, flower and add partner; enemies add delete, copy and
			// search; nearby adds chat, team, add, copy and flower; recommend or search adds chat,
			// team, add and copy.
			buttons.Add(new SystemBtnItem(TextManager.GetString("UI50010"), OnButtonClickInfo, friendItemData));
			if (m_curType == Type.Friend)
			{
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50020"), OnButtonClickInviteTeam, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50012"), OnButtonClickDelFriend, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI330001"), OnButtonClickCopyName, friendItemData.name));
				// Overseas builds offer flowers only when the config switch is on; other builds
				// always offer them.
				if (Language.IS_Voerseas)
				{
					if (Config.functionBtn_SendFlower)
					{
						buttons.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, friendItemData));
					}
				}
				else
				{
					buttons.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, friendItemData));
				}
				// The add-partner entry is offered only when the name is not already in the
				// partner record.
				if (!Singleton<ObjManager>.Instance.Get<PartnerRecord>().ContainsPartnerByName(friendItemData.name))
				{
					buttons.Add(new SystemBtnItem(TextManager.GetString("UI50040"), OnButtonClickAddPartner, friendItemData.name));
				}
			}
			else if (m_curType == Type.Enemy)
			{
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50013"), OnButtonClickDelEnemy, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI330001"), OnButtonClickCopyName, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI330002"), OnSearchEnemyClick, friendItemData.name));
			}
			else if (m_curType == Type.Nearby)
			{
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50020"), OnButtonClickInviteTeam, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50021"), OnButtonClickAddFriend, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI330001"), OnButtonClickCopyName, friendItemData.name));
				if (Language.IS_Voerseas)
				{
					if (Config.functionBtn_SendFlower)
					{
						buttons.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, friendItemData));
					}
				}
				else
				{
					buttons.Add(new SystemBtnItem(TextManager.GetUIString("give_flower"), OnClickSendFlower, friendItemData));
				}
			}
			else if (m_curType == Type.Recommend || m_curType == Type.Search)
			{
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50011"), OnButtonClickChat, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50020"), OnButtonClickInviteTeam, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI50021"), OnButtonClickAddFriend, friendItemData.name));
				buttons.Add(new SystemBtnItem(TextManager.GetString("UI330001"), OnButtonClickCopyName, friendItemData.name));
			}
			Information data = new Information(friendItemData.name, friendItemData.country, friendItemData.level, friendItemData.guildname, friendItemData.sex, friendItemData.job);
			if (!GUIManager.HasView<SystemBtnList>())
			{
				GUIManager.ShowView<SystemBtnList>();
			}
			GUIManager.CallViewFunc<SystemBtnList>(CallOnButtonClickAction, buttons, data);
		}
	}

	public void OpenTeacherPupilView(TeacherPupilEm rela)
	{
		OnTabPanel(Type.None);
		clearEnemyBtn.gameObject.SetActive(false);
		if (partnerExecutor != null)
		{
			partnerExecutor.Hide();
		}
		if (m_back != null)
		{
			m_back.SetActive(false);
		}
		// A player without a teacher or pupil gets the default teacher view; otherwise the view is
		// updated for the given relation.
		if (rela == TeacherPupilEm.TeacherPupilEm_NoTeacherOrPupil)
		{
			if (tpView != null)
			{
				tpView.OnShow();
			}
		}
		else if (tpView != null)
		{
			tpView.OnUpdate(rela);
		}
		// Marks the teacher view as open so a later InitView does not reset to the friend tab.
		mbOpenParter = false;
		mbOpenTeacherPupil = true;
	}

	public void OpenPartner()
	{
		// The flag is set before selecting tab 2 so InitView keeps the partner view.
		mbOpenParter = true;
		mbOpenTeacherPupil = false;
		if (leftgrid != null)
		{
			leftgrid.SetSelect(2);
		}
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender == m_CloseBtn)
		{
			// The back navigation runs before the panel is destroyed.
			GUIBackManager.ShowBack();
			GUIManager.DestroyView<FriendsPanel>();
		}
		else if (sender == clearEnemyBtn.gameObject)
		{
			string promptText = string.Empty;
			promptText = TextManager.GetUIString("UI50125");
			PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptType.layer = 3;
			promptType.title = TextManager.GetUIString("UI50022");
			promptType.content = promptText;
			promptType.style = PromptType.Style.CANCEL;
			promptType.callback_ok = ConfirmClear;
			// An existing prompt is destroyed first so a fresh one opens with this clear-all
			// prompt. Its OK runs ConfirmClear, which sends sub-code 13.
			if (GUIManager.HasView<SystemPrompt>())
			{
				GUIManager.DestroyView<SystemPrompt>();
			}
			GUIManager.ShowView<SystemPrompt>(promptType);
		}
		else if (sender.name.Equals("btnSearch"))
		{
			// An empty search box sends nothing. Otherwise the search is sent as sub-code 8 with
			// the text, and the panel enters Search mode so the next record update fills grid2.
			if (m_input.value == string.Empty)
			{
				return;
			}
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 8, WideString.ToWideString(m_input.value));
			m_curType = Type.Search;
			m_input.value = string.Empty;
		}
		else if (partnerExecutor != null && partnerExecutor.mainTrans.gameObject.activeSelf)
		{
			partnerExecutor.OnClick(sender, param);
		}
		else if (tpView != null && tpView.Active)
		{
			tpView.OnClick(sender);
		}
	}

	private void ConfirmClear(PromptType data)
	{
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FRIEND, 13);
	}

	/// <summary>
	/// Record update callback shared by all four records. It refreshes only when the record's type
	/// matches the open tab, or in Search mode where any update is shown.
	/// </summary>
	private void UpdateGrid(BasicRec record)
	{
		if ((int)m_curType == record.type || m_curType == Type.Search)
		{
			m_list.Clear();
			m_list.AddRange(record.List);
			if (m_curType == Type.Friend)
			{
				m_list.Sort(CompareFunc);
			}
			if (m_curType == Type.Enemy)
			{
				m_list.Reverse();
			}
			if (m_curType == Type.Search && grid2 != null)
			{
				grid2.UpdateCustomDataListAll(m_list);
			}
			// The recommend tab prepends pending friend applications before the recommendations
			// and routes them through SetGridList to grid2.
			if (m_curType == Type.Recommend)
			{
				List<object> recommendRows = new List<object>();
				if (friendApplyRecord != null && friendApplyRecord.Data != null)
				{
					for (int i = 0; i < friendApplyRecord.Data.Count; i++)
					{
						if (friendApplyRecord.Data[i].applyType == 0)
						{
							recommendRows.Add(friendApplyRecord.Data[i]);
						}
					}
				}
				recommendRows.AddRange(record.List);
				SetGridList(recommendRows, Type.Recommend);
			}
			if (grid != null)
			{
				grid.UpdateCustomDataListAll(m_list);
			}
		}
		// The count label follows friend, enemy and nearby updates. For nearby, SetMenuShow only
		// reactivates the label and leaves its text as it was.
		if (m_curType == Type.Friend || m_curType == Type.Enemy || m_curType == Type.Nearby)
		{
			if ((int)m_curType == record.type)
			{
				SetMenuShow(record);
			}
		}
	}

	/// <summary>
	/// Friend and enemy tabs need the record for their count. With 12 friends the UI50028 format
	/// receives 12. The blacklist shows used over ceiling, for example 3/50.
	/// </summary>
	private void SetMenuShow(BasicRec record = null)
	{
		if (m_count == null)
		{
			return;
		}
		m_count.gameObject.SetActive(true);
		string Key = string.Empty;
		if (m_curType == Type.Friend)
		{
			Key = "UI50028";
			object[] args = new object[1] { record.List.Count };
			m_count.text = string.Format(TextManager.GetUIString(Key), args);
		}
		else if (m_curType == Type.Black)
		{
			Key = "UI50003";
			if (BlackNameInfo.isListNull())
			{
				m_count.text = UtilTools.StringBuilder(TextManager.GetUIString(Key), ":", "0", "/", BlackNameInfo.ICeilBlacknameRange);
			}
			else
			{
				m_count.text = UtilTools.StringBuilder(TextManager.GetUIString(Key), ":", BlackNameInfo.mAllStrDataList.Count, "/", BlackNameInfo.ICeilBlacknameRange);
			}
		}
		else if (m_curType == Type.Enemy)
		{
			Key = "UI50030";
			object[] args = new object[1] { record.List.Count };
			m_count.text = string.Format(TextManager.GetUIString(Key), args);
		}
	}

	private void OnTabPanel(Type type)
	{
		// Reselecting the same list tab is ignored; None always runs so panels are hidden each
		// time.
		if (m_curType == type && m_curType != Type.None)
		{
			return;
		}
		m_curType = type;
		m_count.gameObject.SetActive(false);
		if (grid != null)
		{
			grid.ClearCustomGrid();
		}
		// None and Partner hide both list panels; Recommend shows the search bar with grid2; every
		// other type shows the main grid.
		if (type == Type.None)
		{
			m_curType = Type.None;
			m_search.SetActive(false);
			m_uiPanel.gameObject.SetActive(false);
			m_uiPanel2.gameObject.SetActive(false);
		}
		else if (type == Type.Recommend)
		{
			m_search.SetActive(true);
			m_uiPanel.gameObject.SetActive(false);
			m_uiPanel2.gameObject.SetActive(true);
		}
		else if (type == Type.Partner)
		{
			m_search.SetActive(false);
			m_uiPanel.gameObject.SetActive(false);
			m_uiPanel2.gameObject.SetActive(false);
		}
		else
		{
			m_search.SetActive(false);
			m_uiPanel.gameObject.SetActive(true);
			m_uiPanel2.gameObject.SetActive(false);
		}
		switch (type)
		{
		case Type.Friend:
			if (friendRecord != null)
			{
				SetGridList(friendRecord.List, type);
				SetMenuShow(friendRecord);
			}
			clearEnemyBtn.gameObject.SetActive(false);
			break;
		case Type.Recommend:
			if (recommendRecord != null)
			{
				List<object> recommendRows = new List<object>();
				for (int i = 0; i < friendApplyRecord.Data.Count; i++)
				{
					if (friendApplyRecord.Data[i].applyType == 0)
					{
						recommendRows.Add(friendApplyRecord.Data[i]);
					}
				}
				recommendRows.AddRange(recommendRecord.List);
				SetGridList(recommendRows, type);
			}
			clearEnemyBtn.gameObject.SetActive(false);
			break;
		case Type.Black:
			SetMenuShow();
			if (BlackNameInfo.mAllStrDataList != null)
			{
				List<object> blackRows = new List<object>();
				for (int j = 0; j < BlackNameInfo.mAllStrDataList.Count; j++)
				{
					blackRows.Add(BlackNameInfo.mAllStrDataList[BlackNameInfo.mAllStrDataList.GetKey(j)]);
				}
				SetGridList(blackRows, type);
			}
			clearEnemyBtn.gameObject.SetActive(false);
			break;
		case Type.Enemy:
			if (enemyRecord != null)
			{
				SetGridList(enemyRecord.List, type);
				SetMenuShow(enemyRecord);
			}
			// The clear-all button is only visible on the enemy tab.
			clearEnemyBtn.gameObject.SetActive(true);
			break;
		case Type.Nearby:
			if (nearbyRecord != null)
			{
				SetGridList(nearbyRecord.List, type);
			}
			clearEnemyBtn.gameObject.SetActive(false);
			break;
		case Type.FaceBook:
			clearEnemyBtn.gameObject.SetActive(false);
			OnShowFaceBookShare();
			break;
		}
	}

	/// <summary>
	/// A null list leaves the grid unchanged. The sort, reverse and target grid depend on
	/// m_curType, so callers must set the tab type before calling.
	/// </summary>
	private void SetGridList(List<object> list, Type type)
	{
		if (list == null)
		{
			return;
		}
		m_list.Clear();
		m_list.AddRange(list);
		if (m_curType == Type.Friend)
		{
			m_list.Sort(CompareFunc);
		}
		if (m_curType == Type.Enemy)
		{
			m_list.Reverse();
		}
		if (m_curType == Type.Recommend)
		{
			grid2.UpdateCustomDataListAll(m_list);
		}
		else
		{
			grid.UpdateCustomDataListAll(m_list);
		}
	}

	/// <summary>
	/// Orders higher online values first. Equal values return 0 and List.Sort is not stable, so
	/// friends with the same online state may change relative order.
	/// </summary>
	private static int CompareFunc(object a, object b)
	{
		FriendItemData first = a as FriendItemData;
		FriendItemData second = b as FriendItemData;
		if (first.online < second.online)
		{
			return 1;
		}
		if (first.online > second.online)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Drops UI references and clears both lists; tpView gets its own destroy before the base view
	/// is torn down.
	/// </summary>
	public override void OnDestroy()
	{
		m_CloseBtn = null;
		partnerExecutor = null;
		transPartnerPart = null;
		m_uiPanel = null;
		m_uiPanel2 = null;
		grid = null;
		grid2 = null;
		m_count = null;
		m_search = null;
		m_input = null;
		if (m_list != null)
		{
			m_list.Clear();
		}
		leftgrid = null;
		LeftTabs.Clear();
		if (tpView != null)
		{
			tpView.OnDestroy();
		}
		base.OnDestroy();
	}
}
