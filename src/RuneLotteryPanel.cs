/*
 * A slot-machine style lottery view. The lever or the confirmed ten-draw prompt first checks free
 * bag slots, remaining uses and ingot cost. It then starts a lever animation on repeating timers
 * and sends a lottery request. When callback 614 arrives, rows are read from the role's result
 * record and each row's three symbol parts are shuffled. A 0.6 s timer then sets the three reels'
 * stop flags one by one, and each reel keeps tweening until its flag lands it on its result. After
 * the third reel stops, the single or ten-row reward popup opens, and a 15-second timer destroys
 * the panel if rolling never ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuneLotteryPanel : IView
{
	/// <summary>
	/// Tween group name shared by every reel and popup tween started here.
	/// </summary>
	private const string TweenIndex = "RuneLotteryPanel";
	/// <summary>
	/// Pool id used when popping the PromptType that OnCallSystemText fills.
	/// </summary>
	private const int PromptTypeId = 2020;

	private GameObject mBgBox;
	private GameObject mClose;
	private GameObject mPreView;
	private GameObject mTenTimes;
	private UISprite mRoll;
	private GameObject mRollBg;
	private UILabel mCost;
	private UILabel mAllMoney;
	private UILabel mTimes;
	private GameObject mHelp;
	private GameObject mOneReward;
	private GameObject mTenReward;
	private UIPanel mTenrewardPanel;
	private GameObject mOneCloseBtn;
	private GameObject mTenCloseBtn;
	private GameObject mPanelbg;
	private GameObject mOneRewardBox;
	private UIGrid mTenRewardGrid;
	/// <summary>
	/// Set by sendLotteryMsg and cleared only in showRewardIcon; while set, new draws and the close
	/// button are refused and protectStopRolling still acts.
	/// </summary>
	private bool mInRolling;
	/// <summary>
	/// Lever frame counter for rollAni, stepping 0 to 4.
	/// </summary>
	private int rollState;
	/// <summary>
	/// Index of the reel that the next stopRolling tick stops.
	/// </summary>
	private int rollIndex;
	/// <summary>
	/// Draws already used, read from the role property FuWenLotteryNum; it also indexes mRollCost.
	/// </summary>
	private int mUseTimes;
	/// <summary>
	/// Use limit taken from callback 615; stays 0 until that reply arrives.
	/// </summary>
	private int mMaxUse;
	private GameObject[] mPoint = new GameObject[3];
	/// <summary>
	/// Filled in OnStart with each reel's resting position; every spin starts from and offsets
	/// against these.
	/// </summary>
	private Vector3[] defaultPos = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };
	/// <summary>
	/// Per-reel flag read by objStartRolling at the start of each cycle; true makes that cycle the
	/// landing one.
	/// </summary>
	private bool[] mStopFlag = new bool[3];
	/// <summary>
	/// Per-reel symbol index 0..2 taken from the shown result and turned into a landing offset by
	/// getEndPos.
	/// </summary>
	private int[] rollResult = new int[3];
	/// <summary>
	/// Rows of the last draw; a count of 1 or 10 decides which popup opens.
	/// </summary>
	private List<RuneResultInfo> mResultInfo = new List<RuneResultInfo>();
	/// <summary>
	/// Price per draw, indexed by draws used so far; once past the end, the last entry is reused.
	/// </summary>
	private List<int> mRollCost = new List<int>();

	public RuneLotteryPanel() : base("RuneLotteryPanel")
	{
		isPop = true;
		isDefault = true;
		isBgReceiveEvent = true;
		isShowBlackBg = true;
	}

	/// <summary>
	/// Besides nulling fields, kills the same five named timers as OnHide and removes both
	/// callbacks, so no pending timer or server reply reaches the cleared fields.
	/// </summary>
	override public void OnDestroy()
	{
		base.OnDestroy ();
		
		mBgBox = null;
		mClose = null;
		mPreView = null;
		mTenTimes = null;
		mRoll = null;
		mCost = null;
		mTimes = null;
		mHelp = null;
		mPoint [0] = null;
		mPoint [1] = null;
		mPoint [2] = null;
		mOneReward = null;
		mTenReward = null;
		mTenRewardGrid = null;
        mTenrewardPanel = null;
		mOneRewardBox = null;
		mOneCloseBtn = null;
		mTenCloseBtn = null;
		mPanelbg = null;
        mAllMoney = null;
        mRollBg = null;
		if(mResultInfo != null)
		{
			mResultInfo.Clear();
			mResultInfo = null;
		}

		if(mRollCost != null)
		{
			mRollCost.Clear();
			mRollCost = null;
		}

		TimerManager.DestroyTimer ("rollAni");
		TimerManager.DestroyTimer ("stopRolling");
		TimerManager.DestroyTimer ("showResult");
		TimerManager.DestroyTimer ("showRewardIcon");
		TimerManager.DestroyTimer ("protectStopRolling");

		CustomSystem.UnRegistCustomCallback (614, OnLotterySuccess);
		CustomSystem.UnRegistCustomCallback (615, OnRefreshVipTimes);
	}

	override public void OnStart()
	{
		mBgBox = GetChild("bgBox");
		mClose = GetChild("close");
		mPreView = GetChild("reward");
		mTenTimes = GetChild("ten");
		mRoll = GetChild<UISprite>("back3/start/gan");
		mRollBg = GetChild ("back3/start");
		mCost = GetChild<UILabel>("back3/costNum");
		mTimes = GetChild<UILabel>("back3/times");
		mHelp = GetChild("back3/help");
		mPoint[0] = GetChild("back3/Panel/point1");
		mPoint[1] = GetChild("back3/Panel/point2");
		mPoint[2] = GetChild("back3/Panel/point3");
        mAllMoney = GetChild<UILabel>("back1/Label");

		// Captured before any tween moves the reels.
		defaultPos [0] = mPoint [0].transform.localPosition;
		defaultPos [1] = mPoint [1].transform.localPosition;
		defaultPos [2] = mPoint [2].transform.localPosition;

		mOneReward = GetChild ("rewardPanel/one");
		mOneReward.SetActive (false);
		mOneCloseBtn = GetChild ("rewardPanel/one/close");
		mOneRewardBox = GetChild ("rewardPanel/one/reward");

		mTenReward = GetChild ("rewardPanel/ten");
		mTenReward.SetActive (false);
        mTenrewardPanel = GetChild<UIPanel>("rewardPanel/ten/rewardList");
		mTenCloseBtn = GetChild ("rewardPanel/ten/close");
		mPanelbg = GetChild ("back1");

		mTenRewardGrid = GetChild<UIGrid> ("rewardPanel/ten/rewardList/Grid");
		// The row-fill and click callbacks are bound here; rows are only added later in
		// showRewardIcon.
		mTenRewardGrid.enabled = true;
		mTenRewardGrid.BindCustomCallBack (OnUpdateDataRow);
		mTenRewardGrid.fnonClickSubItem = ClickSubItem;
		mTenRewardGrid.StartCustom ();
	}

	/// <summary>
	/// Fills one ten-draw row: a label with the row's 1-based position, three symbol sprites and
	/// the item icon found in the bag by uniqueID.
	/// </summary>
	public void OnUpdateDataRow(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		UIGridItem uiGrid = item;
		RuneResultInfo info = uiGrid.oData as RuneResultInfo;
		UILabel label			= uiGrid.mScripts [0] as UILabel;
		UISprite onePicBg		= uiGrid.mScripts [1] as UISprite;
		UISprite twoPicBg		= uiGrid.mScripts [2] as UISprite;
		UISprite threePicBg		= uiGrid.mScripts [3] as UISprite;
		UISprite backBg			= uiGrid.mScripts [4] as UISprite;

		// IndexOf looks up this row's object in mResultInfo, so the third result is labelled with
		// 3.
		label.text = TextManager.GetString ("UIRune004", (mResultInfo.IndexOf (info) + 1).ToString ());

		string[] names = info.resultPic.Split (',');
		// A resultPic without exactly three parts, such as the empty string from changOrder,
		// leaves the row with only its label.
		if(names == null || names.Length != 3)
		{
			return;
		}

		// Each part is parsed as an index into this three-name sprite table.
		string[] result = new string[]{"pingguo","li","chengzi"};
		onePicBg.spriteName = result [UtilTools.IntParse (names[0])];
		twoPicBg.spriteName = result [UtilTools.IntParse (names[1])];
		threePicBg.spriteName = result [UtilTools.IntParse (names[2])];


		PackItemInfo tmpItem = PackageDataManager.Instance.GetItemByUID (info.uniqueID);
		if(tmpItem == null)
		{
			return;
		}
		// The icon is drawn only when the bag still holds the item.
		ItemObjectShow.SingleItemShow(tmpItem, backBg.transform , 0, null, false, 0f, 0f);
	}

	/// <summary>
	/// Opens the rune tips for a clicked grid row; does nothing if the row data or the bag item is
	/// missing.
	/// </summary>
	public void ClickSubItem(UIGridItem item, GameObject subItem)
	{
		RuneResultInfo info	= item.oData as RuneResultInfo;
		if(info == null)
		{
			return;
		}

		PackItemInfo i = PackageDataManager.Instance.GetItemByUID (info.uniqueID);
		if(i == null)
		{
			return;
		}
		GUIManager.ShowView<RuneTipsPanel> (); 
		GUIManager.CallViewFunc<RuneTipsPanel> (OnCallRuneTipsPanel, i);
	}



	override public void OnShow()
	{
		base.OnShow ();
		// Adds the effect under the lever, then registers the callbacks that OnHide removes.
		UtilTools.InstantiateUIEffectLayer(mRollBg.transform, "UI_laohuji", new Vector3(180f,170f,180f), 
			new Vector3(-2f,7f,0f), null, LayerMask.NameToLayer("UI"), 1);
		CustomSystem.RegistCustomCallback (614, OnLotterySuccess);
		CustomSystem.RegistCustomCallback (615, OnRefreshVipTimes);
	
		//进行信息刷新  
		loadRollCost ();
		// The reply arrives as callback 615 and sets mMaxUse.
		GameCommand.SendCustom (CustomHeader.CLIENT_CUSTOMMSG_FUWEN_LOTTERY_VIP_NUMS, new object[] { });
		OnFuwenNumChanged ();
		RefreshValues();
	}

	/// <summary>
	/// Argument 2 is the use limit; the label shows "used/max".
	/// </summary>
	void OnRefreshVipTimes(SysUtils.VarList args)
	{
		mMaxUse = args.GetInt (2);
		mTimes.text = TextManager.GetString ("UIRune003", UtilTools.StringBuilder(mUseTimes.ToString(),"/",mMaxUse.ToString()));
	}

	/// <summary>
	/// Parses the comma list from config, so "10,20,30" gives [10,20,30]; a missing entry leaves
	/// mRollCost unchanged.
	/// </summary>
	void loadRollCost()
	{
		string costConfig = GameConfigManager.GetConfigDataById ("RuneLotteryCost");
		if (costConfig == null)
			return;
		string[] strContent = costConfig.Split (',');

		if (strContent == null)
			return;

		// Cleared first so repeated calls replace the table instead of appending to it.
		mRollCost.Clear();
		for (int i = 0; i < strContent.Length; ++i)
		{
			mRollCost.Add (UtilTools.IntParse (strContent [i]));
		}
	}

	/// <summary>
	/// Rereads the used count, updates the label, then shows the price of the next single draw.
	/// </summary>
	void OnFuwenNumChanged()
	{
		CGameObject gameObj	= ObjectManager.mRole;
		if (gameObj != null) 
		{
			if (gameObj.mDataObject != null)
            {
				gameObj.mDataObject.QueryPropInt ("FuWenLotteryNum", ref mUseTimes);
				mTimes.text = TextManager.GetString ("UIRune003", UtilTools.StringBuilder(mUseTimes.ToString(),"/",mMaxUse.ToString()));

				int cost = 0;
				//decide round cost
				if (mRollCost == null || mRollCost.Count < 1)
				{
					loadRollCost ();
					if (mRollCost == null || mRollCost.Count < 1)
						return;
				}

				// With table [10,20,30], 1 use gives 20 and 5 uses gives 30, the last entry.
				if (mUseTimes > mRollCost.Count - 1)
				{
					cost = mRollCost [mRollCost.Count - 1];
				}
				else
				{
					cost = mRollCost [mUseTimes];
				}

				mCost.text = cost.ToString ();
			}
		}
	}

	/// <summary>
	/// Callback 614: argument 2 is the row count; per row, column 0 holds the symbol string, 1 the
	/// config id and 2 the bag unique id.
	/// </summary>
	void OnLotterySuccess(SysUtils.VarList args)
	{
		//loading result
		if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
			return;
		if(ObjectManager.mRole.mDataObject.GetGameRecordByName ("fuwen_lottery_result_rec") == null)
			return;

	
		if (mResultInfo == null)
			mResultInfo = new List<RuneResultInfo> ();
		mResultInfo.Clear ();
		ZenvaLor.GameRecord gameRecord = ObjectManager.mRole.mDataObject.GetGameRecordByName ("fuwen_lottery_result_rec");
		for (int i = 0; i < args.GetInt(2); ++i) 
		{
			RuneResultInfo info = new RuneResultInfo ();

			string tmp = gameRecord.GetString (i, 0);
			info.resultPic = changOrder (tmp);
			info.configID		= gameRecord.GetString (i, 1);
			info.uniqueID		= gameRecord.GetString (i, 2); 

			mResultInfo.Add (info);
		}
		// showResult runs after a 0.1 s delay.
		TimerManager.AddDelayTimer ("showResult",0.1f , showResult);
		
	}

	/// <summary>
	/// Returns the three comma parts in random order, picking one of three, then one of the
	/// remaining two, then the last; "0,1,2" may become "2,0,1". Any other part count gives an
	/// empty string.
	/// </summary>
	string changOrder(string str)
	{
		string[] res = str.Split (',');
		if (res == null || res.Length != 3)
			return string.Empty;
		List<string> result = new List<string> ();
		result.Clear ();
		for(int i = 0 ; i < 3 ; i++)
		{
			result.Add (res [i]);
		}

 		string returnStr = string.Empty;
		// The int form of Unity's Random.Range excludes its maximum, so this yields 0, 1 or 2.
		int index = Random.Range (0, 3);
		if(index > 2)
			return string.Empty;
		returnStr += UtilTools.StringBuilder (result [index], ",");
	
		result.RemoveAt (index);

		int index2 = Random.Range (0, 2);
		if (index2 > 1)
			return string.Empty;
		returnStr += UtilTools.StringBuilder (result [index2], ",");

		result.RemoveAt (index2);

		if (result.Count < 1)
			return string.Empty;
		returnStr += result [0];

		return returnStr;
	}

	/// <summary>
	/// Loads reel targets from the single result or from the tenth of ten; any other count leaves
	/// rollResult as it was. It then restarts the stop timer, which stops one reel per 0.6 s tick.
	/// </summary>
	void showResult()
	{
		if (mResultInfo.Count == 1)
		{
			string tmp = mResultInfo [0].resultPic;
			string[] res = tmp.Split (',');

			if (res == null || res.Length != 3)
				return;

			for (int i = 0; i < 3; ++i)
			{
				rollResult[i] = UtilTools.IntParse (res[i]);
			}
		}
		else if(mResultInfo.Count == 10)
		{
			string tmp = mResultInfo [9].resultPic;
			string[] res = tmp.Split (',');

			if (res == null || res.Length != 3)
				return;
			
			for (int i = 0; i < 3; ++i)
			{
				rollResult[i] = UtilTools.IntParse (res[i]);
			}
		}
		//swich ani
		rollIndex = 0;
	
		TimerManager.DestroyTimer("stopRolling");
		TimerManager.AddTimerRepeat ("stopRolling", 0.6f, stopRolling);

	}


	/// <summary>
	/// Kills every timer and removes the callbacks; OnShow registers them again.
	/// </summary>
	override public void OnHide()
	{
		base.OnHide ();
		TimerManager.DestroyTimer ("rollAni");
		TimerManager.DestroyTimer ("stopRolling");
		TimerManager.DestroyTimer ("showResult");
		TimerManager.DestroyTimer ("showRewardIcon");
		TimerManager.DestroyTimer ("protectStopRolling");

		CustomSystem.UnRegistCustomCallback (614, OnLotterySuccess);
		CustomSystem.UnRegistCustomCallback (615, OnRefreshVipTimes);
	}

	/// <summary>
	/// Each 0.05 s tick shows lever frames 1, 2, 3, 2, then 1; on state 4 the timer kills itself
	/// and the reels start.
	/// </summary>
	void rollAni()
	{
		if (rollState == 0)
		{
			mRoll.spriteName = "1";
		}
		else if (rollState == 1)
		{
			mRoll.spriteName = "2";
		}
		else if (rollState == 2)
		{
			mRoll.spriteName = "3";
		}
		else if (rollState == 3)
		{
			mRoll.spriteName = "2";
		}
		else if (rollState == 4)
		{
			mRoll.spriteName = "1";
			
			TimerManager.DestroyTimer ("rollAni");
			startRolling();
			return;
		}
		rollState ++;
	}

	void startRolling()
	{
		objStartRolling (0);
		objStartRolling (1);
		objStartRolling (2);
	}

	/// <summary>
	/// While the reel's flag is false, it tweens 330 units down over 0.37 s, snaps back and repeats
	/// from the callback. Once the flag is set, the next cycle goes to the result offset and stops.
	/// A reel can therefore land up to one cycle after being flagged, and reel 2 landing triggers
	/// rollingOver.
	/// </summary>
	void objStartRolling(int index)
	{
		if (mStopFlag[index] == false)
		{
			Vector3 newPos = defaultPos[index] + new Vector3 (0 ,-330 ,0);

			CTweenPosition tp =TweenerManager.Instance.BeginPosition (mPoint[index], 0.37f , newPos , TweenIndex , 0f);
			tp.callback = ()=>{
				// Stops the loop if the reel object is gone.
				if(mPoint[index] == null || mPoint[index].transform == null)
				{
					return;
				}

				mPoint[index].transform.localPosition = defaultPos[index];
				objStartRolling (index);
			};
		}
		else
		{
			Vector3 newPos = defaultPos[index] + getEndPos (index);

			CTweenPosition tp = TweenerManager.Instance.BeginPosition (mPoint[index], 0.37f , newPos , TweenIndex , 0f);
			tp.callback = ()=>{
				if(index == 2)
				{
					rollingOver();
				}};
		}

	}

	/// <summary>
	/// Landing offset in steps of -110; the step count for a symbol differs by reel. For rollResult
	/// {1,1,1} the offsets are -220, -330 and -110. Any other symbol keeps a single step.
	/// </summary>
	Vector3 getEndPos(int index)
	{
		int step = rollResult [index];
		Vector3 forward = new Vector3 (0f, -110f, 0f);

		if (index == 0)
		{
			if (step == 0)
			{
				forward *= 3.0f;
			}
			else if (step == 1)
			{
				forward *= 2.0f;
			}
			else if (step == 2)
			{
				forward *= 1.0f;
			}
		}
		else if (index == 1)
		{
			if (step == 0)
			{
				forward *= 1.0f;
			}
			else if (step == 1)
			{
				forward *= 3.0f;
			}
			else if (step == 2)
			{
				forward *= 2.0f;
			}
		}
		else if (index == 2)
		{
			if (step == 0)
			{
				forward *= 2.0f;
			}
			else if (step == 1)
			{
				forward *= 1.0f;
			}
			else if (step == 2)
			{
				forward *= 3.0f;
			}
		}

		return forward;

	}

	/// <summary>
	/// One call per 0.6 s tick flags one reel. After reel 2 is flagged the timer destroys itself,
	/// and the guard ignores any later tick.
	/// </summary>
	void stopRolling()
	{
		if (rollIndex > 2)
			return;
		mStopFlag [rollIndex] = true;

		if (rollIndex == 2)
		{
			TimerManager.DestroyTimer("stopRolling");
			return;
		}

		rollIndex ++;
	}

	void rollingOver()
	{
		// Pauses 0.4 s after the last reel lands.
		TimerManager.AddDelayTimer ("showRewardIcon", 0.4f, showRewardIcon);
	}

	/// <summary>
	/// Tells WingPanel of the pack change and plays the effect. It then ends the rolling state and
	/// cancels the watchdog, refreshes count, cost and ingots, and scales the matching popup from
	/// 0.1 to full size over 0.2 s.
	/// </summary>
	void showRewardIcon()
	{
		//向符文面板返回一个符文变化的通知
		if (GUIManager.HasView<WingPanel> () && GUIManager.GetViewRuning<WingPanel> ("WingPanel") != null)
		{
			GUIManager.GetViewRuning<WingPanel> ("WingPanel").OnPackChange ();
		}

		UtilTools.InstantiateUIEffectLayer (mBgBox.transform, "UI_choujiang_Gbi_2", Vector3.one * 390f, Vector3.zero, null, LayerMask.NameToLayer ("UI"), 1);

		mInRolling = false;		
		TimerManager.DestroyTimer ("protectStopRolling");

		OnFuwenNumChanged ();
		RefreshValues ();

		if (mResultInfo.Count == 1)
		{
			mOneReward.SetActive (true);
			mOneReward.transform.localScale = Vector3.one * 0.1f;
			mTenReward.SetActive (false);
			PackItemInfo info = PackageDataManager.Instance.GetItemByUID (mResultInfo [0].uniqueID);
			ItemObjectShow.SingleItemShow (info, mOneRewardBox.transform, 0, null, false, 0f, 0f);
			TweenerManager.Instance.BeginScale(mOneReward, 0.2f, Vector3.one, TweenIndex, 0f);
		}
		else if(mResultInfo.Count == 10)
		{
			mOneReward.SetActive (false);
			mTenReward.SetActive (true);
			mTenReward.transform.localScale = Vector3.one * 0.1f;
			List<object>dataList = new List<object> ();
			dataList.Clear ();
			for (int i = 0; i < 10; ++i)
			{
				dataList.Add (mResultInfo [i]);
			}
			// Each added object becomes a row filled by OnUpdateDataRow.
			mTenRewardGrid.AddCustomDataList (dataList);
            if (mTenrewardPanel != null)
                mTenrewardPanel.Refresh();

			TweenerManager.Instance.BeginScale (mTenReward, 0.2f, Vector3.one, TweenIndex, 0f);
		}
		else
		{
			mOneReward.SetActive (false);
			mTenReward.SetActive (false);
		}
	
	}
	
	/// <summary>
	/// Puts the single string argument into a pooled OK prompt and adds it to the SystemText view.
	/// </summary>
	void OnCallSystemText(IView view ,params System.Object[] args)
	{
		if(args == null || args.Length != 1)
			return;
		
		PromptType type		= PoolManager.PopObject<PromptType> (PromptTypeId);
		type.top			= false;
		type.content		= (string)args [0];
		type.style			= PromptType.Style.OK;
		
		SystemText systemText		= view as SystemText;
		if(systemText != null)
			systemText.AddText (type);
	}
	
	/// <summary>
	/// Watchdog armed 15 s after each request; if the roll still hasn't finished, it shows a
	/// message and destroys this panel.
	/// </summary>
	void protectStopRolling()
	{
		if (mInRolling == true)
		{			
			if (GUIManager.HasView<SystemText> () == false)
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UIRune005")); 
			GUIManager.DestroyView<RuneLotteryPanel>();
		}
	}

	void RefreshValues()
	{
		long MIngot = 0;
	
		MIngot = Instance.Get<MoneyData>().MIngot;
	
		mAllMoney.text = MIngot.ToString ();
	}
	
	/// <summary>
	/// type is the draw count, 1 or 10. The checks run in this order: free bag slots, remaining
	/// uses, then ingots. Each failure shows a message and returns false, and the slot check is
	/// skipped when there is no bag data.
	/// </summary>
	bool checkLotteryAvailable(int type)
	{

		//检测空格子数量
		PackageItemData Data = PackageDataManager.Instance.GetPackageItemData(DataViewRecordNameDefine.VIEWPORT_ITEM_BOX);
		if (null != Data)
		{
			if (Data.FreePackBoxCount < type)
			{
				if (GUIManager.HasView<SystemText> () == false)
				{
					GUIManager.ShowView<SystemText>();
				}
				GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI600042")); 
				return false;	
			}
		}
		//free times
		if (mUseTimes + type > mMaxUse)
		{			
			if (GUIManager.HasView<SystemText> () == false)
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UIRune006")); 
			return false;
		}

		int cost = 0;
		// ingots limit
		if (mRollCost == null || mRollCost.Count < 1)
		{
			loadRollCost ();
			if (mRollCost == null || mRollCost.Count < 1)
				return false;
		}

		if (type == 1)
		{
			if (mUseTimes > mRollCost.Count - 1)
			{
				cost = mRollCost [mRollCost.Count - 1];
			}
			else
			{
				cost = mRollCost [mUseTimes];
			}

		}
		else if (type == 10)
		{
			// Ten-draw cost sums the next ten prices; with table [10,20,30] and no uses, that is
			// 10+20+30×8 = 270.
			for (int i = 0; i < 10; ++i)
			{
				if (mUseTimes + i > mRollCost.Count - 1)
				{
					cost += mRollCost [mRollCost.Count - 1];
				}
				else
				{
					cost += mRollCost [mUseTimes + i];
				}
			}
		}

		if (Instance.Get<MoneyData>().MIngot < cost)
		{
			if (GUIManager.HasView<SystemText> () == false)
			{
				GUIManager.ShowView<SystemText>();
			}
			GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UI110021"));
			return false;
		}
		return true;

	}
	
	/// <summary>
	/// Ignored while a roll is running. Otherwise it resets the lever and reel flags, starts the
	/// lever animation, sends the request and arms the 15 s watchdog.
	/// </summary>
	void sendLotteryMsg(int type)
	{
		if (mInRolling == false)
		{
			rollState = 0;
			mInRolling = true;
			mStopFlag[0] = false;
			mStopFlag[1] = false;
			mStopFlag[2] = false;
			TimerManager.DestroyTimer("rollAni");
			TimerManager.AddTimerRepeat ("rollAni", 0.05f, rollAni);
			
			
			GameCommand.SendCustom (CustomHeader.CLIENT_CUSTOMMSG_FUWEN_LOTTERY, new object[] { type });
			TimerManager.AddDelayTimer ("protectStopRolling", 15f ,protectStopRolling);
		}
	}
	
	/// <summary>
	/// Hides any open result popup, emptying the grid when the ten-result popup was shown.
	/// </summary>
	void clearResult()
	{
		if(mOneReward.activeSelf)
		{
			mOneReward.SetActive(false);
		}
		
		if(mTenReward.activeSelf)
		{
			mTenRewardGrid.ClearCustomData();
			mTenReward.SetActive(false);
		}
	}
	
	override public void OnClick (GameObject sender, System.Object param)
	{
		// Any background or popup close button only dismisses the results; the checks below still
		// run.
		if (sender == mBgBox || sender == mPanelbg || sender == mOneCloseBtn || sender == mTenCloseBtn)
		{
			clearResult();
		}
		
		if(sender == mClose)
		{
            // Closing is refused while a roll is running.
            if (mInRolling)
            {
                if (GUIManager.HasView<SystemText>() == false)
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText, TextManager.GetString("UIRune007")); 
            }
            else
            {
                GUIManager.DestroyView<RuneLotteryPanel>();
            }
		}
		else if(sender == mRoll.gameObject)
		{
			clearResult();
			if(mInRolling == true)
			{
				return;
			}
			if(checkLotteryAvailable(1))
			{
				sendLotteryMsg(1);
			}

		}
		else if(sender == mPreView)
		{
			if(mTenReward.activeSelf)
			{
				clearResult();
				return;
			}
			if (GUIManager.HasView<RunePreViewPanel> () == false)
			{
				GUIManager.ShowView<RunePreViewPanel> ();
			}
		}
		else if(sender == mTenTimes)
		{
			// While the ten-result popup is open, this click only dismisses it.
			if(mTenReward.activeSelf)
			{
				clearResult();
				return;
			}
			clearResult();			
			if(mInRolling == true)
			{
				return;
			}

			// Same ten-price sum as checkLotteryAvailable, used here only for the prompt text; the
			// real checks run in ConfirmLottery.
			int cost = 0;
			//decide round cost
			if (mRollCost == null || mRollCost.Count < 1)
			{
				loadRollCost ();
				if (mRollCost == null || mRollCost.Count < 1)
					return;
			}
			for (int i = 0; i < 10; ++i)
			{
				if (mUseTimes + i > mRollCost.Count - 1)
				{
					cost += mRollCost [mRollCost.Count - 1];
				}
				else
				{
					cost += mRollCost [mUseTimes + i];
				}
			}

			string content = string.Empty;
			content = TextManager.GetString ("UIRune008",cost);				
			PromptType data = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			data.layer 		= 3;
			data.title		= TextManager.GetUIString("UI50022");
			data.content	= content;
			data.style		= PromptType.Style.CANCEL;
			// Confirming runs the full check before sending.
			data.callback_ok	= ConfirmLottery;
			GUIManager.ShowView<SystemPrompt>(data);
		}
		else if(sender == mHelp)
		{
			clearResult();
			GUIManager.ShowView<HelpPanel>("RuneLotteryPanelInfo");
		}
		else if(sender == mOneRewardBox)
		{
			// Tips open only after a single draw.
			if(mResultInfo == null || mResultInfo.Count != 1)
			{
				return;
			}

			PackItemInfo i = PackageDataManager.Instance.GetItemByUID (mResultInfo[0].uniqueID);
			GUIManager.ShowView<RuneTipsPanel> (); 
			GUIManager.CallViewFunc<RuneTipsPanel> (OnCallRuneTipsPanel, i);
		}
	}

	/// <summary>
	/// Passes the single item argument to the tips panel's InitTipsPanel together with 4.
	/// </summary>
	public void OnCallRuneTipsPanel(IView view ,params System.Object[] args)
	{
		if(args == null || args.Length != 1)
			return;

		PackItemInfo item		= (PackItemInfo)args [0];
		
		RuneTipsPanel runeTips  = view as RuneTipsPanel;
		if(runeTips != null)
			runeTips.InitTipsPanel(item, 4);
	}

	void ConfirmLottery (PromptType data)
    {
		if (checkLotteryAvailable (10))
		{
			sendLotteryMsg (10);
		}
    }





	/// <summary>
	/// One result row: resultPic holds the shuffled "a,b,c" symbol indices, and configID and
	/// uniqueID are kept as record strings.
	/// </summary>
	public class RuneResultInfo
	{
		public string resultPic;
		public string configID;
		public string uniqueID;
	}
}
