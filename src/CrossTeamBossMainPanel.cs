/*
 * Drives the cross-server team boss battle HUD. Three tabs switch between a damage rank sub-panel,
 * a dungeon info sub-panel and a separately managed skill view, and spectator mode hides the
 * controls. OnShow subscribes four CrossTeamBossData callbacks, and OnHide and OnDestroy remove
 * them, so the handlers run only while the panel is shown. The look callback opens air-wall
 * collisions from the boss's progress point onward, and progress callbacks close walls behind it,
 * both through one CrossFightPassControl filled from a config asset in OnConfigLoaded. The
 * remaining callbacks update the online count, the average fight value and a countdown view.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossTeamBossMainPanel : IView {
 
	/// <summary>
	/// Tab order is 0 rank, 1 dungeon, 2 skill; both arrays and every range check in this class use
	/// this count.
	/// </summary>
	private const int TabCount = 3;

	private UISprite[] TabSprites = new UISprite[TabCount];
	private UILabel[] TabLabels = new UILabel[TabCount];
	private GameObject MRankRoot;
	private GameObject FubenRoot;
	private GameObject bg;
	private GameObject mHideBtn;
	private GameObject tweenposition;
	private GameObject mFubenHelp;
	private GameObject bWatchGameObject;
	private UILabel mlblOnline;
	private UILabel mlblDiff;
	private UILabel mAveFightValue;
	private GameObject mbtnCallIn;
	
	private GameObject m_quit;//关闭按钮
	private HurtRankPanel mRankPanel;
	private FubenPanel mFubenPanel;
	/// <summary>
	/// Tab that was active before the current one; HideSkillPanel returns to it when the skill view
	/// closes.
	/// </summary>
	private int mLastIndex = 1;
	/// <summary>
	/// Starts at -1, meaning no tab yet, so the first valid assignment to CurrentTabIndex always
	/// reaches OnTabChange.
	/// </summary>
	private int currenttabindex = -1;
	/// <summary>
	/// True while HideOrActive has slid the tab panel off to the side.
	/// </summary>
	private bool mHide = false;
	/// <summary>
	/// Taken from the look callback, shown in mlblDiff and passed to the info panel that the help
	/// button opens.
	/// </summary>
	private int nDifficulty = 1;				// 最后一个难度
	/// <summary>
	/// Prevents the look callback from opening walls again after the first time. Reset in OnHide
	/// and OnDestroy, so showing the panel again rebuilds them.
	/// </summary>
	private bool bCreatAirWall = false;			// 只加一次空气墙
	/// <summary>
	/// Wall-list index at which CreatAirWall opened the walls; BattleProgress starts closing walls
	/// from here.
	/// </summary>
	private int nCurrProgressIndex;
	private UIGrid mGridFuben;

	private float fminArrowDistance = 15f;		// 距离15米就显示箭头提示。
	
	public CrossTeamBossMainPanel() : base("CrossTeamBossMainPanel") {
		this.isDefault = true;
		this.bAdaptUIZ = true;
		this.uiFlag = UIFlag.MapScene;
	}

	//空气墙碰撞配置
	private CrossFightPassControl crossfightpasscontrol = new CrossFightPassControl();
	
	public int CurrentTabIndex {
		get { return currenttabindex; }
		// Values outside 0..2 and repeats of the current tab are ignored, so OnTabChange runs only
		// on a real change. Example: moving from 1 to 2 stores 1 in mLastIndex, which
		// HideSkillPanel later restores.
		set {
			if (value > -1 && value < TabCount && currenttabindex != value) {
				mLastIndex = currenttabindex;
				currenttabindex = value;
				OnTabChange();
			}
		}
	}

	public override void OnStart() {
		TabSprites[0] = GetChild<UISprite>("Anchor/Root/panel/Tab/RankTab");
		TabSprites[1] = GetChild<UISprite>("Anchor/Root/panel/Tab/FubenTab");
		TabSprites[2] = GetChild<UISprite>("Anchor/Root/panel/Tab/SkillTab");
		TabLabels[0] = GetChild<UILabel>("Anchor/Root/panel/Tab/RankTab/Label");
		TabLabels[1] = GetChild<UILabel>("Anchor/Root/panel/Tab/FubenTab/Label");
		TabLabels[2] = GetChild<UILabel>("Anchor/Root/panel/Tab/SkillTab/Label");
		bg = GetChild("Anchor/Root/panel/Bg");
		tweenposition = GetChild("Anchor/Root/panel");
		mHideBtn = GetChild("Anchor/HideBtn");
		MRankRoot = GetChild("Anchor/Root/panel/Rank");
		FubenRoot = GetChild("Anchor/Root/panel/Fuben");
		mFubenHelp = GetChild("Anchor/Root/panel/Fuben/Help");
		m_quit = GetChild("AnchorRight/quit");
		mlblOnline = GetChild<UILabel>("AnchorRight/TimeLeft/lblonline");
		mlblDiff = GetChild<UILabel>("AnchorRight/TimeLeft/lbldiff");
		mAveFightValue = GetChild<UILabel>("AnchorRight/TimeLeft/aveFightValue");
		mbtnCallIn = GetChild("AnchorRight/btnCallIn");


		// Only guild positions 0 and 1 see the call-in button; if the role or the button is
		// missing, the button is left as it is.
		if (ObjectManager.mRole != null && mbtnCallIn != null) {
			// 军团长和副军团长可以进行召唤
			if (ObjectManager.mRole.miGuildPosition == 0 || ObjectManager.mRole.miGuildPosition == 1) {
				mbtnCallIn.SetActive(true);
			} else {
				mbtnCallIn.SetActive(false);
			}
		}

		// Hidden here first, then UpdateWatching sets it from the spectator state.
		bWatchGameObject = GetChild("AnchorCenter/Watching");
		bWatchGameObject.SetActive(false);
		UpdateWatching();
	}

	/// <summary>
	/// Shows or hides five containers of the player's main HUD, but only if that view is running;
	/// spectators get them hidden.
	/// </summary>
	void HideMainView(bool active) { 
		if (GUIManager.HasView<PlayerMainViewPanel>()) { 
			var p = GUIManager.GetViewRuning<PlayerMainViewPanel>(GETViewName.PlayerMainViewPanel);
			if (p != null) { 
				p.GetViewContainer(PlayerMainContainer.LeftTab).Active = active;
				p.GetViewContainer(PlayerMainContainer.RightTab).Active = active;
				p.GetViewContainer(PlayerMainContainer.SkillControlPanel).Active = active;
				p.GetViewContainer(PlayerMainContainer.FunctionPromptUnit).Active = active;
				p.GetViewContainer(PlayerMainContainer.CharacterUnit).Active = active;
			}
		}
	}

	/// <summary>
	/// Applies spectator state. While watching, the skill view is destroyed, the watching marker
	/// shown, and the hide button, tab panel and main HUD hidden, with the rank tab selected;
	/// otherwise the skill tab is selected.
	/// </summary>
	public void UpdateWatching() { 
		if (GuildCrossManager.IsLeagueWarWatch&&GUIManager.HasView<CrossTeamSkillPanel>()) {
			GUIManager.DestroyView<CrossTeamSkillPanel>();
		}
		LogSystem.Log("CrossTeamBossMainPanel, UpdateWatching IsLeagueWarWatch=", GuildCrossManager.IsLeagueWarWatch);
		bWatchGameObject.SetActive(GuildCrossManager.IsLeagueWarWatch);
		mHideBtn.SetActive(!GuildCrossManager.IsLeagueWarWatch);
		tweenposition.SetActive(!GuildCrossManager.IsLeagueWarWatch);
		HideMainView(!GuildCrossManager.IsLeagueWarWatch);
		CurrentTabIndex = GuildCrossManager.IsLeagueWarWatch?0:2;
	}

	public override void OnShow() {
		base.OnShow();
		// Opens on the skill tab; this is a no-op if that tab is already current.
		CurrentTabIndex = 2;
		CrossTeamBossData.crossTeamBattleLookCallBack.AppendCalls(CreatAirWall);	// 动态显示空气墙
		CrossTeamBossData.crossTeamBattleCountDownCallBakc.AppendCalls(OnResolveTimeState);	// 跨服组队副本倒计时
		CrossTeamBossData.crossTeamBattleProgressCallBack.AppendCalls(BattleProgress);		// 推进
		CrossTeamBossData.crossTeamBattleOnlineCount.AppendCalls(SetOnlineCount);
		// Subscribing before this query lets its reply reach the handlers registered above.
		CrossTeamBossData.QueryGuildBattleLook();				// 查看协助数据
	}
	
	/// <summary>
	/// Rank and dungeon sub-panels are built lazily on first selection, then shown while the other
	/// one is hidden. The skill tab instead opens CrossTeamSkillPanel as its own view, except for
	/// spectators.
	/// </summary>
	private void OnTabChange() {
		ShowPackTag(CurrentTabIndex);
		switch (CurrentTabIndex) {
		case 0:
			if (mRankPanel == null) { 
				mRankPanel = new HurtRankPanel(MRankRoot);
				mRankPanel.OnStart();
			} mRankPanel.OnShow();
			if (mFubenPanel != null) { 
				mFubenPanel.OnHide();
			}
			break;
		case 1:
			if (mFubenPanel == null) { 
				mFubenPanel = new FubenPanel(FubenRoot);
				mFubenPanel.OnStart();
			} mFubenPanel.OnShow();
			if (mRankPanel != null) { 
				mRankPanel.OnHide();
			}
			break;
		case 2:
			if (!GuildCrossManager.IsLeagueWarWatch && !GUIManager.HasView<CrossTeamSkillPanel>()) {
				GUIManager.ShowView<CrossTeamSkillPanel>();
			}
			break;
		}
	}

	/// <summary>
	/// Highlights the chosen tab sprite and hides the background for the skill tab. Any open skill
	/// view is destroyed first, and the panel is slid back in if it was hidden, so OnTabChange
	/// opens a fresh skill view.
	/// </summary>
	private void ShowPackTag(int tag) {
		if (tag < 0 || tag >= TabCount)
			return;
		for (int i = 0; i < TabCount; ++i) {
			TabSprites[i].spriteName = i == tag ? "anniu2" : "anniu1";
		}
		bg.SetActive(tag != 2);
		if (GUIManager.HasView<CrossTeamSkillPanel>()) {
			if (mHide) {
				HideOrActive();
			}
			GUIManager.DestroyView<CrossTeamSkillPanel>();
		}
		switch (tag) {
		case 0:
			FubenRoot.SetActive(false);
			MRankRoot.SetActive(true);
			break;
		case 1:
			MRankRoot.SetActive(false);
			FubenRoot.SetActive(true);
			break;
		case 2:
			break;
		}
	}

	public override void OnHide() {
		base.OnHide();
		CrossTeamBossData.crossTeamBattleLookCallBack.RemoveCalls(CreatAirWall);
		CrossTeamBossData.crossTeamBattleCountDownCallBakc.RemoveCalls(OnResolveTimeState);
		CrossTeamBossData.crossTeamBattleProgressCallBack.RemoveCalls(BattleProgress);
		CrossTeamBossData.crossTeamBattleOnlineCount.RemoveCalls(SetOnlineCount);

		// Every wall in the list is closed here, whatever the progress point.
		Guild_pve_boss_progressDataVo[] walllist = CrossTeamBossData.GetAirWallList();
		for (int i = 0; i < walllist.Length; i++) {
			crossfightpasscontrol.CloseCollisition(walllist[i].WallAirID.ToString());
		}
		bCreatAirWall = false;
	}
    
	public override void OnClick(GameObject sender, object param) {
		// Tab sprites are checked first; a tab click sets CurrentTabIndex and then runs through
		// the button chain without matching anything.
		for (int i = 0; i < TabSprites.Length; ++i) {
			if (sender.Equals(TabSprites[i].gameObject)) {
				CurrentTabIndex = i;
				break;
			}
		}
		if (sender.Equals(mHideBtn)) {
			HideOrActive();
		} else if (sender.Equals(mFubenHelp)) {
			if (!GUIManager.HasView<CrossTeamBossInfoPanel>()) {
				GUIManager.ShowView<CrossTeamBossInfoPanel>(nDifficulty);
			}
		} 
		else if(sender.Equals(m_quit.gameObject))
		{
		    // Quit asks for confirmation, and only OK sends the leave request.
		    string str = TextManager.GetString("UIGuildPVE8");
			
			PromptType data = PoolManager.PopObject<PromptType> ( (int)PoolObjType.PromptType);
			data.layer = 3;
			data.title = TextManager.GetUIString("UI50022");
			data.content = str;
			data.style = PromptType.Style.CANCEL;
			data.callback_ok = delegate(PromptType type) {
			  CrossTeamBossData.QueryGuildBattleLeave();
			};
			GUIManager.ShowView<SystemPrompt>(data);
		}
		else if(sender.Equals(mbtnCallIn)) {
			// Call-in also asks first; ConfirmCallIn sends the request on OK.
			string str = TextManager.GetString("UIGuildPVE9");
			PromptType data = PoolManager.PopObject<PromptType>((int)PoolObjType.PromptType);
			data.layer = 3;
			data.title = TextManager.GetUIString("UI50022");
			data.content = str;
			data.style = PromptType.Style.CANCEL;
			data.callback_ok = ConfirmCallIn;
			GUIManager.ShowView<SystemPrompt>(data);
		}
	}

	/// <summary>
	/// Called by CrossTeamSkillPanel when it closes. Returns to the previous tab, or to tab 1 when
	/// there is none, e.g. mLastIndex is -1 after the very first selection.
	/// </summary>
	public void HideSkillPanel() {
		if (mLastIndex > -1 && mLastIndex < TabCount) {
			CurrentTabIndex = mLastIndex;
		} else {
			CurrentTabIndex = 1;
		}
	}

	/// <summary>
	/// Toggles the slide-out. The hide button is mirrored on x, and the panel tweens over 0.6 s
	/// with ease-in-out from x 20 to -360 when hiding, and back again when showing.
	/// </summary>
	private void HideOrActive() {
		mHide = !mHide;
		mHideBtn.transform.localScale = mHide ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1);
		if (mHide) {
			CTweenPosition twrp = TweenerManager.Instance.BeginPosition(tweenposition.gameObject, 0.6f, new Vector3(20, 0, 0));
			twrp.method = CTweener.Method.EaseInOut;
			twrp.from = new Vector3(20, 0, 0);
			twrp.to = new Vector3(-360, 0, 0);
			twrp.PlayForward();
		} else {
			CTweenPosition twrp = TweenerManager.Instance.BeginPosition(tweenposition.gameObject, 0.6f, new Vector3(-360, 0, 0));
			twrp.method = CTweener.Method.EaseInOut;
			twrp.from = new Vector3(-360, 0, 0);
			twrp.to = new Vector3(20, 0, 0);
			twrp.PlayForward();
		}
	}

	/// <summary>
	/// Handles the look reply: payload int 5 is the difficulty and string 8 a comma-separated list
	/// of boss names. Walls from the boss's progress index to the end of the list are opened; with
	/// 4 walls and index 1, walls 1, 2 and 3 open. Early returns leave the flag unset, so a later
	/// reply can still build them.
	/// </summary>
	private void CreatAirWall(params object[] list) { 
		if (bCreatAirWall) { 
			return;
		}
		if (list == null) {
			return;
		}
		SysUtils.VarList vars = list[0] as SysUtils.VarList;
		if (vars == null) {
			return;
		}
		var walllist = CrossTeamBossData.GetAirWallList();
		if (walllist == null || walllist.Length < 1) {
			return;
		}
		nDifficulty = vars.GetInt(5);
		if (mlblDiff != null) {
			mlblDiff.text = nDifficulty.ToString();;
		}
		string strbossname = vars.GetString(8);
		char[] split = {','};
		string[] strnames = strbossname.Split(split);
		List<string> ls = new List<string>(strnames);
		DisplayArrow(ls, fminArrowDistance);
		int index = CrossTeamBossData.GetAirWallIndexByBossName(ls);
		nCurrProgressIndex = index;
		for (int i = index; i < walllist.Length; ++i) {
			crossfightpasscontrol.OpenCollisition(walllist[i].WallAirID.ToString());
		}
		bCreatAirWall = true;
	}

	/// <summary>
	/// Looks up the world position for the boss names and passes it to the role's arrow prompt with
	/// the given distance. Does nothing when there is no position or no role.
	/// </summary>
	private void DisplayArrow(List<string> bossList, float fminArrowDistance) {
		Guild_battle_monsterDataVo guildBattleMonsterVo = CrossTeamBossData.GetBossProgressPos(bossList);
		if (guildBattleMonsterVo != null && ObjectManager.mRole != null) {
			ObjectManager.mRole.DisplayArrow(new Vector3(guildBattleMonsterVo.X, guildBattleMonsterVo.Y, guildBattleMonsterVo.Z), 1, fminArrowDistance);
		}
	}

	private void HideArrow() {
		if (ObjectManager.mRole != null) {
			ObjectManager.mRole.HideArrowPrompt();
		}
	}

	/// <summary>
	/// Handles a progress event: payload string 3 holds the boss names, which are mapped to a wall
	/// index. Walls from nCurrProgressIndex up to but not including that index are closed; from 1
	/// to 3, walls 1 and 2 close. Nothing closes unless the new index is ahead.
	/// </summary>
	private void BattleProgress(params object[] list) { 
		if (list == null) {
			return;
		}
		SysUtils.VarList vars = list[0] as SysUtils.VarList;
		if (vars == null) {
			return;
		}
		var walllist = CrossTeamBossData.GetAirWallList();
		if (walllist == null || walllist.Length < 1) {
			return;
		}
		int index = 3;
		string strbossname = vars.GetString(index++);
		char[] split = { ',' };
		string[] strnames = strbossname.Split(split);
		List<string> ls = new List<string>(strnames);
		DisplayArrow(ls, fminArrowDistance);
		int windex = CrossTeamBossData.GetAirWallIndexByBossName(ls);
		if (nCurrProgressIndex >= windex) {
			return;
		}
		for (int i = nCurrProgressIndex; i < windex; ++i) {
			crossfightpasscontrol.CloseCollisition(walllist[i].WallAirID.ToString());
		}
	}

	/// <summary>
	/// Payload int 3 is the online count and int 4 the total fight value. The average is floored,
	/// e.g. 12345 over 5 gives 2469, and left unchanged when the count is 0 to avoid dividing by
	/// zero.
	/// </summary>
	private void SetOnlineCount(params object[] list) {
		if (list == null) {
			return;
		}
		SysUtils.VarList vars = list[0] as SysUtils.VarList;
		if (vars == null) {
			return;
		} 
		int online = vars.GetInt(3);
		// Held as float so the division keeps its fraction until FloorToInt.
		float totalfightvalue = vars.GetInt(4);
		if (mlblOnline != null) {
			mlblOnline.text = online.ToString();
		}
		if (mAveFightValue != null && online != 0) {
			mAveFightValue.text = Mathf.FloorToInt(totalfightvalue / online).ToString();
		}
	}

	/// <summary>
	/// Payload int64 3 is the finish time, compared with GameDefine.GetTotleSeconds; the remaining
	/// seconds are narrowed to int. Any existing countdown view is destroyed first, so the new one
	/// opens with fresh data.
	/// </summary>
	private void OnResolveTimeState(params object[] list) { 
		if (list == null) {
			return;
		}
		SysUtils.VarList vars = list[0] as SysUtils.VarList;
		if (vars == null) {
			return;
		}
		int index = 3;
		long nFinishTimeSec = vars.GetInt64(index++);
		long nCurCountSec = GameDefine.GetTotleSeconds();
		int leftsec = (int)(nFinishTimeSec - nCurCountSec);
		if (GUIManager.HasView<CountDownPanel>()) {
			GUIManager.DestroyView<CountDownPanel>();
		}
		GUIManager.ShowView<CountDownPanel>(CountDownPanel.CountDownData.GetData(leftsec));
	}

	private void ConfirmCallIn(PromptType data) {
		CrossTeamBossData.QueryGuildBattleCallIn();
	}

	public override void OnCreate(object arge) {
		// Requests the wall collision config; OnConfigLoaded receives the asset.
		SetConfig(UtilTools.StringBuilder(ResourceDefine.XMLPath, "CrossFightPassConfig"));
	}

	//加载碰撞信息数据文件
	public override void OnConfigLoaded(VarStore store) {
		// Store slot 1 holds the asset; store.Collect runs whether or not the asset is present.
		TextAsset asset = store[1] as TextAsset;
		store.Collect();
		if (asset != null) {
			crossfightpasscontrol.Init(asset.bytes);
		}
	}

	/// <summary>
	/// Clears references and repeats OnHide's unsubscription and wall closing, so teardown also
	/// happens without a prior OnHide.
	/// </summary>
	public override void OnDestroy() {
		base.OnDestroy();
		TabSprites = null;
		TabLabels = null;
		MRankRoot = null;
		FubenRoot = null;
		bg = null;
		mHideBtn = null;
		tweenposition = null;
		mFubenHelp = null;
		bWatchGameObject = null;
		mlblOnline = null;
		mlblDiff = null;
		mAveFightValue = null;
		mbtnCallIn = null;
		m_quit = null;
		
		mRankPanel = null;
		mFubenPanel = null;
		mHide = false;
		
		bCreatAirWall = false;
		CrossTeamBossData.crossTeamBattleLookCallBack.RemoveCalls(CreatAirWall);
		CrossTeamBossData.crossTeamBattleCountDownCallBakc.RemoveCalls(OnResolveTimeState);
		CrossTeamBossData.crossTeamBattleProgressCallBack.RemoveCalls(BattleProgress);
		CrossTeamBossData.crossTeamBattleOnlineCount.RemoveCalls(SetOnlineCount);

		Guild_pve_boss_progressDataVo[] walllist = CrossTeamBossData.GetAirWallList();
		for (int i = 0; i < walllist.Length; i++) {
			crossfightpasscontrol.CloseCollisition(walllist[i].WallAirID.ToString());
		}
	}
}
