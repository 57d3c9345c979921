/*
 * Drives the in-battle side panel for the cross-server resource war. It switches between three
 * sub-panels (arrest ranking, progress, loot ranking), shows the room's online count and a
 * countdown, and offers quit, room-switch and walk-to-NPC buttons. OnShow subscribes three
 * handlers to CrossResourceWarManager's static callbacks, and OnHide and OnDestroy remove them, so
 * server pushes reach the panel only while it is shown. Setting CurrentTabIndex runs ShowPackTag
 * and OnTabChange, which build each sub-panel on first use and hide the others. The countdown runs
 * on a TimerManager timer keyed by NAME.
 */
using System;
using UnityEngine;
using System.Text;
using SysUtils;

public class CrossResourceWarMainPanel : IView
{
	/// <summary>
	/// Sizes TabSprites and TabLabels and bounds the valid tab indexes 0 to 2, which
	/// CurrentTabIndex and ShowPackTag both check.
	/// </summary>
	private const int TabCount = 3;
	/// <summary>
	/// Serves both as the view name passed to the base constructor and as the TimerManager key, so
	/// the countdown is created and destroyed under the same name.
	/// </summary>
	private static string NAME = "CrossResourceWarMainPanel";
	private GameObject MArrestRankRoot;
	private GameObject MLootRankRoot;
	private GameObject ProgressRoot;
	private GameObject bg;
	private GameObject mHideBtn;
	private GameObject tweenposition;
	private GameObject mFubenHelp;
	private UILabel mlblOnline;
	private UILabel mlblTime;
	private GameObject mbtnChangeRoom;
	private GameObject mbtnTurnInLeft;
	private GameObject mbtnTurnInMid;
	private GameObject mbtnTurnInRight;
	private GameObject m_quit;
	private bool mHide;

	private UISprite[] TabSprites = new UISprite[TabCount];
	private UILabel[] TabLabels = new UILabel[TabCount];
	private int mLastIndex = 1; //此界面上一次打开的是哪个子界面
	/// <summary>
	/// Starts at -1 so that the first assignment of 1 in OnStart counts as a change and triggers
	/// OnTabChange.
	/// </summary>
	private int currenttabindex = -1;
	private float fminArrowDistance = 15f;

	public CrossResourceArrestRankPanel mArrestRankPanel;
	public CrossResourceWarProgressPanel mProgressPanel;
	public CrossResourceLootRankPanel mLootRankPanel;

	public CrossResourceWarMainPanel()
		: base(NAME)
	{
		isDefault = true;
		bAdaptUIZ = true;
		uiFlag = 0;
	}

	/// <summary>
	/// 控制当前显示的面板
	/// Panel Index: 0(悬赏通告), 1(任务进度), 2(资源拾取)
	/// </summary>
	/// <value>The index of the active tab.</value>
	public int CurrentTabIndex
	{
		get { return this.currenttabindex; }
		// Out-of-range values and the current index are ignored, so OnTabChange runs only on a
		// real switch; the old index is saved in mLastIndex before the new one is stored.
		set
		{
			if (value > -1 && value < TabCount
				&& this.currenttabindex != value)
			{
				this.mLastIndex = this.currenttabindex;
				this.currenttabindex = value;
				this.OnTabChange();
			}
		}
	}

	public override void OnStart()
	{
		TabSprites[0] = this.GetChild<UISprite>("Anchor/Root/panel/Tab/ArrestTab");
		TabSprites[1] = this.GetChild<UISprite>("Anchor/Root/panel/Tab/ExploitTab");
		TabSprites[2] = this.GetChild<UISprite>("Anchor/Root/panel/Tab/LootTab");
		TabLabels[0] = this.GetChild<UILabel>("Anchor/Root/panel/Tab/ArrestTab/Label");
		TabLabels[1] = this.GetChild<UILabel>("Anchor/Root/panel/Tab/ExploitTab/Label");
		TabLabels[2] = this.GetChild<UILabel>("Anchor/Root/panel/Tab/LootTab/Label");
		bg = GetChild("Anchor/Root/panel/Bg");

		tweenposition = GetChild("Anchor/Root/panel");
		mHideBtn = GetChild("Anchor/HideBtn");

		MArrestRankRoot = GetChild("Anchor/Root/panel/ArrestRank");
		MLootRankRoot = GetChild("Anchor/Root/panel/LootRank");
		ProgressRoot = GetChild("Anchor/Root/panel/Progress");
		mFubenHelp = GetChild("Anchor/Root/panel/Progress/Help");

		m_quit = GetChild("AnchorRight/quit");
		mbtnTurnInLeft = GetChild("Anchor/Root/panel/Progress/btnTurnInLeft");
		mbtnTurnInMid = GetChild("Anchor/Root/panel/Progress/btnTurnInMId");
		mbtnTurnInRight = GetChild("Anchor/Root/panel/Progress/btnTurnInRight");

		mlblOnline = GetChild<UILabel>("AnchorRight/TimeLeft/lblonline");
		mlblTime = GetChild<UILabel>("AnchorRight/TimeLeft/lblTime");
		mbtnChangeRoom = GetChild("AnchorRight/btnChangeRoom");

		CurrentTabIndex = 1;
	}

	public override void OnShow()
	{
		base.OnShow();
		// Resets to the progress tab on every show; if tab 1 is already selected, the setter does
		// nothing.
		this.CurrentTabIndex = 1;
		// These three subscriptions must be balanced by OnHide, which removes the same handlers.
		CrossResourceWarManager.crossResourceWarRoomProgressCallBack.AppendCalls(SetMainInfo);
		CrossResourceWarManager.crossResourceWarRoomReliveTimeCallBack.AppendCalls(OnResolveTimeState);
		CrossResourceWarManager.crossResourceWarRoomPlayerCallBack.AppendCalls(SetRoomPlayerCount);
	}

	/// <summary>
	/// Handles the room player-count push; the count is read at index 3, the first payload slot
	/// after the command id at 1 and the sub-type at 2 that CrossResouceWarListen reads.
	/// </summary>
	void SetRoomPlayerCount(params object[] list)
	{
		if (list == null)
		{
			return;
		}
		VarList args = list[0] as VarList;
		if (list == null)
		{
			return;
		}
		int nPos = 3;

		this.mlblOnline.text = args.GetInt(nPos++).ToString();
	}

	//接收服务端的信息刷新界面
	void SetMainInfo(params object[] list)
	{
		if (list == null)
		{
			return;
		}
		VarList args = list[0] as VarList;
		if (list == null)
		{
			return;
		}
		// The start index is the enum value RC_SUB_MAIN_INFO, which is 6, so the online count is
		// read at index 6 and the remaining seconds at index 7.
		int nPos = (int)CrossResourceWarManager.R2C_CrossResourceWar_RoomMsg.RC_SUB_MAIN_INFO;
		this.mlblOnline.text = args.GetInt(nPos++).ToString();
		// Once the countdown timer exists, later progress pushes only refresh the online count;
		// the timer keeps its first end time until OnHide or OnDestroy destroy it.
		if (TimerManager.IsHaveTimer(NAME))
		{
			return;
		}
		// Turns the remaining seconds into an absolute end time, which timeLeft turns back into
		// seconds: 90 seconds at Time.time 100 gives 190, and (int)(190 - 100) = 90.
		float nEndtime = args.GetInt(nPos++) + Time.time;
		this.timeLeft(nEndtime);
	}

	/// <summary>
	/// Passed to TimerManager.AddTimerCount as the callback; it formats the count it receives as a
	/// time string in mlblTime.
	/// </summary>
	public void setLbtime(int count, params object[] args)
	{
		this.mlblTime.text = GameDefine.ConvertSecsToTime(count);
	}

	public void timeLeft(float end_time)
	{
		// An end time at or before now starts no timer, so the time label keeps its previous text.
		if (end_time > Time.time)
		{
			int left_secs = (int)(end_time - Time.time);
			TimerManager.AddTimerCount(NAME, left_secs, setLbtime);
		}
	}

	//如果点的不是选中的tab，则将上次选中的tab隐藏，把真正点击的tab界面显示
	void OnTabChange()
	{
		// Sprites and root objects are switched first. Each sub-panel is then created lazily with
		// its own root GameObject; OnStart runs only on creation, while OnShow runs on every
		// switch to that tab.
		this.ShowPackTag(CurrentTabIndex);
		switch (CurrentTabIndex)
		{
			case 0:
				if (mArrestRankPanel == null)
				{
					mArrestRankPanel = new CrossResourceArrestRankPanel(MArrestRankRoot);
					mArrestRankPanel.OnStart();
				}
				mArrestRankPanel.OnShow();
				// Only sub-panels that were already created are hidden; a tab never opened has no
				// object yet.
				if (mProgressPanel != null)
				{
					mProgressPanel.OnHide();
				}

				if (mLootRankPanel != null)
				{
					mLootRankPanel.OnHide();
				}
				break;
			case 1:
				if (mProgressPanel == null)
				{
					mProgressPanel = new CrossResourceWarProgressPanel(ProgressRoot);
					mProgressPanel.OnStart();
				}
				mProgressPanel.OnShow();
				if (mArrestRankPanel != null)
				{
					mArrestRankPanel.OnHide();
				}
				if (mLootRankPanel != null)
				{
					mLootRankPanel.OnHide();
				}
				break;
			case 2:
				if (mLootRankPanel == null)
				{
					mLootRankPanel = new CrossResourceLootRankPanel(MLootRankRoot);
					mLootRankPanel.OnStart();
				}
				mLootRankPanel.OnShow();
				if (mProgressPanel != null)
				{
					mProgressPanel.OnHide();
				}
				if (mArrestRankPanel != null)
				{
					mArrestRankPanel.OnHide();
				}
				break;
		}
	}

	/// <summary>
	/// 显示指定Tab
	/// </summary>
	/// <param name="tag"></param>
	private void ShowPackTag(int tag)
	{
		if (tag < 0 || tag >= TabCount)
		{
			return;
		}
		for (int i = 0; i < TabCount; ++i)
		{
			// Every tab sprite is reset on each call, so exactly one tab shows the selected
			// sprite.
			this.TabSprites[i].spriteName = (i == tag) ? "anniu2" : "anniu1";
		}

		// Activates only the root of the chosen tab; for an out-of-range tag the method has
		// already returned and nothing changes.
		switch (tag)
		{
			case 0:
				this.ProgressRoot.SetActive(false);
				this.MArrestRankRoot.SetActive(true);
				this.MLootRankRoot.SetActive(false);
				break;
			case 1:
				this.MArrestRankRoot.SetActive(false);
				this.ProgressRoot.SetActive(true);
				this.MLootRankRoot.SetActive(false);
				break;
			case 2:
				this.ProgressRoot.SetActive(false);
				this.MArrestRankRoot.SetActive(false);
				this.MLootRankRoot.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Removing the handlers and destroying the timer here means the next show starts a fresh
	/// countdown from the next progress push.
	/// </summary>
	public override void OnHide()
	{
		base.OnHide();
		CrossResourceWarManager.crossResourceWarRoomProgressCallBack.RemoveCalls(SetMainInfo);
		CrossResourceWarManager.crossResourceWarRoomReliveTimeCallBack.RemoveCalls(OnResolveTimeState);
		CrossResourceWarManager.crossResourceWarRoomPlayerCallBack.RemoveCalls(SetRoomPlayerCount);
		TimerManager.DestroyTimer(NAME);
	}

	public override void OnClick(GameObject sender, object param)
	{
		// A click is matched against each tab sprite's GameObject and sets CurrentTabIndex;
		// clicking the tab that is already selected changes nothing.
		for (int i = 0; i < this.TabSprites.Length; ++i)
		{
			if (sender.Equals(this.TabSprites[i].gameObject))
			{
				this.CurrentTabIndex = i;
				break;
			}
		}
		if (sender.Equals(mHideBtn))
		{
			HideOrActive();
		}
		else if (sender.Equals(m_quit.gameObject))
		{
			string sMainTip = TextManager.GetString("UI_CrossResourceWar29");

			// The prompt object is taken from a pool, and only its OK callback is set, so the
			// leave-room request is sent only after confirmation.
			PromptType prompt_para = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			prompt_para.layer = 3;
			prompt_para.title = TextManager.GetUIString("UI50022");
			prompt_para.content = sMainTip;
			prompt_para.style = PromptType.Style.CANCEL;
			prompt_para.callback_ok = delegate(PromptType type)
			{
				CrossResourceWarManager.QueryLeaveRoom();
			};
			GUIManager.ShowView<SystemPrompt>(prompt_para);
		}
		else if (sender.Equals(mbtnChangeRoom))
		{
			string sMainTip = TextManager.GetString("UI_CrossResourceWar30");

			PromptType prompt_para = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			prompt_para.layer = 3;
			prompt_para.title = TextManager.GetUIString("UI50022");
			prompt_para.content = sMainTip;
			prompt_para.style = PromptType.Style.CANCEL;
			// Same confirmation flow as quitting, with OK sending the switch-room request.
			prompt_para.callback_ok = delegate(PromptType type)
			{
				CrossResourceWarManager.QuerySwitchRoom();
			};
			GUIManager.ShowView<SystemPrompt>(prompt_para);
		}
		else if (sender.Equals(mbtnTurnInLeft))
		{
			// The left, middle and right buttons map to NPC config IDs 1, 2 and 3, which FindNpc
			// looks up.
			this.FindNpc(1);
		}
		else if (sender.Equals(mbtnTurnInMid))
		{
			this.FindNpc(2);
		}
		else if (sender.Equals(mbtnTurnInRight))
		{
			this.FindNpc(3);
		}
	}

	/// <summary>
	/// Looks up the NPC's configured position and walks the player there. A missing config entry,
	/// or a PosID with fewer than three comma-separated parts, ends the method without moving.
	/// </summary>
	void FindNpc(int id)
	{
		CrossresourcewarnpcinfoDataVo nInfo = CrossResourceWarManager.GetNpcInfo(id);
		if (nInfo == null)
		{
			return;
		}
		string[] sPos = nInfo.PosID.Split(',');
		if (sPos == null || sPos.Length < 3)
		{
			return;
		}
		// The first three parts become x, y and z (for example "10,0,25" gives (10, 0, 25)); any
		// further parts are ignored.
		Vector3 nGoalPos = new Vector3(
			UtilTools.IntParse(sPos[0], 0),
			UtilTools.IntParse(sPos[1], 0),
			UtilTools.IntParse(sPos[2], 0));
		// 关闭挂机
		HangUpManager.CloseHangup();
		// 找路
		FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), nGoalPos, nInfo.Range, delegate() { });
	}

	//显示任务大题 +tween
	void HideOrActive()
	{
		// Flips the hidden state; while hidden, the button is mirrored on x by a -1 scale.
		mHide = !mHide;
		mHideBtn.transform.localScale = mHide ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
		if (mHide)
		{
			// Hiding slides the panel from x 20 to x -360 over 0.6 seconds with ease-in-out;
			// showing plays the same tween in reverse.
			CTweenPosition tpos = TweenerManager.Instance.BeginPosition(tweenposition.gameObject, 0.6f, new Vector3(20f, 0, 0), "", 0.0f);
			tpos.method = CTweener.Method.EaseInOut;
			tpos.from = new Vector3(20f, 0, 0);
			tpos.to = new Vector3(-360f, 0, 0);
			tpos.PlayForward();
		}
		else
		{
			CTweenPosition tpos = TweenerManager.Instance.BeginPosition(tweenposition.gameObject, 0.6f, new Vector3(-360f, 0, 0), "", 0.0f);
			tpos.method = CTweener.Method.EaseInOut;
			tpos.from = new Vector3(-360f, 0, 0);
			tpos.to = new Vector3(20f, 0, 0);
			tpos.PlayForward();
		}
	}

	/// <summary>
	/// Handles the relive-time push. The remaining time at index 3 replaces any open CountDownPanel
	/// with a new one, so repeated pushes restart the countdown rather than stacking panels.
	/// </summary>
	void OnResolveTimeState(params object[] list)
	{
		if (list == null)
		{
			return;
		}
		VarList args = list[0] as VarList;
		if (list == null)
		{
			return;
		}
		int nPos = 3;
		int nleftTime = args.GetInt(nPos++);
		if (GUIManager.HasView<CountDownPanel>())
		{
			GUIManager.DestroyView<CountDownPanel>();
		}
		GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(nleftTime, true));
	}


	/// <summary>
	/// Repeats OnHide's unsubscription and timer removal so the static callbacks hold no reference
	/// to this panel once it is destroyed.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();
		TabSprites = null;
		TabLabels = null;
		MArrestRankRoot = null;
		ProgressRoot = null;
		MLootRankRoot = null;
		bg = null;
		mHideBtn = null;
		tweenposition = null;
		mFubenHelp = null;
		mlblOnline = null;
		mlblTime = null;
		mbtnChangeRoom = null;
		m_quit = null;
		mHide = false;
		// Only sub-panels that were ever opened exist, so only those get OnDestroy before their
		// references are cleared.
		if (mArrestRankPanel != null)
		{
			mArrestRankPanel.OnDestroy();
		}

		if (mLootRankPanel != null)
		{
			mLootRankPanel.OnDestroy();
		}

		if (mProgressPanel != null)
		{
			mProgressPanel.OnDestroy();
		}

		mLootRankPanel = null;
		mArrestRankPanel = null;
		mProgressPanel = null;
		CrossResourceWarManager.crossResourceWarRoomProgressCallBack.RemoveCalls(SetMainInfo);
		CrossResourceWarManager.crossResourceWarRoomReliveTimeCallBack.RemoveCalls(OnResolveTimeState);
		CrossResourceWarManager.crossResourceWarRoomPlayerCallBack.RemoveCalls(SetRoomPlayerCount);
		TimerManager.DestroyTimer(NAME);
	}
}
