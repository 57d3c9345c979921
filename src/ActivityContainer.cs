/*
 * Shows the guild activity schedule as a scrolling grid of activity rows, one list per weekday,
 * with extra controls and a difficulty picker for the PVE activity. OnStart looks up the child
 * widgets once and binds the grid callbacks, so it must run before OnShow. OnShow loads today's
 * activities, highlights today's tab, subscribes to role and data callbacks and sends the status
 * queries; OnHide and OnClosed remove the same subscriptions. Server replies for PVE write into
 * the unit returned by GetActivityUnit and then redraw it with UpdateCustomData. nSelectedIndex,
 * the chosen 1-based difficulty, is shared by the picker, the open request, the open reply and the
 * PVE help panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using SysUtils;
using ZenvaLor.Interface;

public class ActivityContainer : GuildContainer
{
	/// <summary>
	/// Set to PVE only when a PVE Enter button is clicked. OpenDiffView, OnUpdateDataRow and
	/// OnClickItem act only while it is PVE, so the picker stays empty until then.
	/// </summary>
	GuildActivityData.GuildActivityMode curActivity = GuildActivityData.GuildActivityMode.NULL;
	/// <summary>
	/// OnDragFinished shows the scroll arrows only when the grid holds more rows than this.
	/// </summary>
	private const int SHOWMAXNUM = 3;
	/// <summary>
	/// Fills the two weekday lists in Monday-to-Sunday order, so index 0 is Monday. OnShow's
	/// day-index conversion and the fixed indices in OnClick both depend on this order.
	/// </summary>
	public override void OnStart ()
	{  
		mLeftArrow = GetChild<UISprite>("Arrows/left");
		mLeftArrow.gameObject.SetActive(false);
		mRightArrow = GetChild<UISprite>("Arrows/right");
		mRightArrow.gameObject.SetActive(false);
		mScrowView = GetChild<UIScrollView>("ScrollView");
		// Arrows start hidden and are first updated when a drag ends.
		mScrowView.onDragFinished = this.OnDragFinished;
		mScrollBar = GetChild<UIScrollBar>("ScrollBar");
		mScrollBar.value = 0f;

		mobjMonday = GetChild<UIButton>("Week/Monday");
		m_btnWeekDayList.Add(mobjMonday);
		mobjTuesday = GetChild<UIButton>("Week/Tuesday");
		m_btnWeekDayList.Add(mobjTuesday);
		mobjWednesday = GetChild<UIButton>("Week/Wednesday");
		m_btnWeekDayList.Add(mobjWednesday);
		mobjThursday = GetChild<UIButton>("Week/Thursday");
		m_btnWeekDayList.Add(mobjThursday);
		mobjFriday = GetChild<UIButton>("Week/Friday");
		m_btnWeekDayList.Add(mobjFriday);
		mobjSaturday = GetChild<UIButton>("Week/Saturday");
		m_btnWeekDayList.Add(mobjSaturday);
		mobjSunday = GetChild<UIButton>("Week/Sunday");
		m_btnWeekDayList.Add(mobjSunday);

		GameObject ObjC = GetChild("Week/Monday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);
		ObjC = GetChild("Week/Tuesday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);
		ObjC = GetChild("Week/Wednesday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);
		ObjC = GetChild("Week/Thursday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);
		ObjC = GetChild("Week/Friday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);
		ObjC = GetChild("Week/Saturday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);
		ObjC = GetChild("Week/Sunday/Highlight");
		m_btnWeekHihtlightDayList.Add(ObjC);

		activityGrid = GetChild<UIGrid>("ScrollView/Grid");
		activityGrid.enabled = true;
		// OnActicityUpdateData draws each row. Clicks on named child objects inside a row are
		// routed to OnClickGridItem by name.
		activityGrid.BindCustomCallBack(OnActicityUpdateData);
		activityGrid.fnonClickSubItem = OnClickGridItem;
		activityGrid.StartCustom();

		openView = GetChild("DiffView");
		openClosedBtn = GetChild<UIButton>("DiffView/closedBtn");
		openGrid = GetChild<UIGrid>("DiffView/ScrollView/Grid");
		// Both difficulty grids share the same row renderer and selection handler, and both are
		// skipped if their path is absent.
		if(openGrid != null)
		{
			openGrid.StartCustom();
			openGrid.BindCustomCallBack(this.OnUpdateDataRow);
			openGrid.SelectItem = this.OnClickItem;
		}

		openViewWithGuildTeam = GetChild("DiffViewGuildTeam");
		openClosedBtnWithGuildTeam = GetChild<UIButton>("DiffViewGuildTeam/closedBtn");
		openGridWithGuildTeam = GetChild<UIGrid>("DiffViewGuildTeam/ScrollView/Grid");
		openSureBtnWithGuildTeam = GetChild<UIButton>("DiffViewGuildTeam/SureBtn");
		lblPower = GetChild<UILabel>("DiffViewGuildTeam/lblPower");
		if(openGridWithGuildTeam != null)
		{
			openGridWithGuildTeam.StartCustom();
			openGridWithGuildTeam.BindCustomCallBack(this.OnUpdateDataRow);
			openGridWithGuildTeam.SelectItem = this.OnClickItem;
		}
	}

    /// <summary>
    /// Hides the plain difficulty view, replaces the row data with today's activities, and then
    /// subscribes and queries. Subscribing before querying means the handlers are attached by the
    /// time the requests go out.
    /// </summary>
    public override void OnShow ()
    {
        base.OnShow ();
		if (openView != null) 
		{
			openView.SetActive(false);
		}
		activityDataList.Clear();
		long dwSeconds = GameDefine.GetTotleSeconds();
		DateTime dateTime = GameDefine.ConvertSecsToDateTime(dwSeconds);
		List<GuildActivityData.GuildActivityUnit> todayActivityList = GuildDataManager.activityData.GetActivityUnitByWeedDay(dateTime.DayOfWeek);

		// DayOfWeek runs from Sunday as 0 to Saturday as 6, but the tab lists start at Monday.
		// Subtracting one and wrapping -1 to 6 maps Wednesday (3) to 2 and Sunday (0) to 6.
		int todayindex = (int)(dateTime.DayOfWeek);
		todayindex--;
		if(todayindex == -1)
		{
			todayindex = 6;
		}
		ShowTabClickEffect(todayindex);
		SetHighlightTabClickEffect(todayindex, m_btnWeekHihtlightDayList);		
		activityDataList.AddRange(todayActivityList.ToArray());
		activityGrid.AddCustomDataList(activityDataList);        
		// Every subscription made here is removed again in OnHide and OnClosed.
		BindPropManager.BindProp(ObjectManager.mRole, "GuildPosition", this.OnPlayerGuildPostChanged);
		GuildDataManager.GuildActivityDiffCallBack.AppendCalls(OnGuildActivityDiff);
		GuildDataManager.GuildActivityOpenPromptCallBack.AppendCalls(this.OnGuildOpenOrCloseCallBack);		
		CrossTeamBossData.crossTeamBattleLookCallBack.AppendCalls(this.OnCrossTeamBattleLookCallBack);
		CrossTeamBossData.crossTeamBattleOpenCallBack.AppendCalls(this.OnCrossTeamBattleOpenCallBack);
		GuildDataManager.QueryTowerDiff();
		GuildDataManager.QueryTianMoActivity();
		CrossTeamBossData.QueryGuildBattleLook();
    }

	/// <summary>
	/// Draws one activity row from mScripts by fixed index 0–16, and index 10 is not read here.
	/// Non-PVE rows hide all PVE-only controls. After that the shared parts are set to their open
	/// defaults and then overridden according to the activity's state.
	/// </summary>
	private void OnActicityUpdateData(UIGridItem item)
	{
		if(item != null && item.oData != null)
		{
			GuildActivityData.GuildActivityUnit activityunit = item.oData as GuildActivityData.GuildActivityUnit;
			if(activityunit == null)
				return;
			
			UILabel ScriptLabel = item.mScripts[0] as UILabel;
			UITexture ScriptTexture = item.mScripts[1] as UITexture;
			UILabel ScriptTitle = item.mScripts[2] as UILabel;
			UILabel ScriptContent = item.mScripts[3] as UILabel;
			UILabel ScriptTime = item.mScripts[4] as UILabel;
			UIButton ScriptButton = item.mScripts[5] as UIButton;
			UISprite ScriptAwardSprite = item.mScripts[6] as UISprite;
			UISprite ScriptHelpSprite = item.mScripts[7] as UISprite;
			UILabel ScriptPowerLabel = item.mScripts[8] as UILabel;
            UILabel NoticeLab = item.mScripts[9] as UILabel;
            UIButton btnAward = item.mScripts[11] as UIButton;
			UILabel lblProgress = item.mScripts[12] as UILabel;
			UIButton btnCallIn = item.mScripts[13] as UIButton;
			UILabel lblJoin = item.mScripts[14] as UILabel;
			UIButton btnReset = item.mScripts[15] as UIButton;
			UISprite sptFlag = item.mScripts[16] as UISprite;
			// PVE rows show the reset button, the flag and the count label. The award button
			// follows the Reset flag and the call-in button follows the CallIn flag.
			if(activityunit.type == GuildActivityData.GuildActivityMode.PVE)
			{
				btnReset.gameObject.SetActive(true);
				sptFlag.gameObject.SetActive(true);
				ScriptPowerLabel.gameObject.SetActive(true);
				if(activityunit.Reset)
				{
					btnAward.gameObject.SetActive(true);
				}
				else
				{
					btnAward.gameObject.SetActive(false);
				}
				ScriptPowerLabel.text = TextManager.GetString("UIGuildPVE5", activityunit.nCount);
				if(activityunit.CallIn)
				{
					btnCallIn.gameObject.SetActive(true);
				}
				else
				{
					btnCallIn.gameObject.SetActive(false);
				}
				// Progress appears only while the activity is running and a progress string such
				// as "2/5" has arrived from the look reply.
				if(string.IsNullOrEmpty(activityunit.strProgress) || !activityunit.Activity)
				{
					lblProgress.gameObject.SetActive(false);
				}
				else
				{
					lblProgress.gameObject.SetActive(true);
					lblProgress.text = TextManager.GetString("UIGuildPVE7", activityunit.strProgress);
				}
				// The join and requirement labels are shown only while the activity is running.
				// They show the chosen difficulty against the total number of difficulties, plus
				// the power needed for that difficulty.
				if(ScriptTime != null)
				{
					if(activityunit.Activity)
					{
						lblJoin.text = TextManager.GetString("UIGuildPVE11", activityunit.nDifficulty, GuildDataManager.activityData.GetDiffCount());
						lblJoin.gameObject.SetActive(true);
						NoticeLab.text = TextManager.GetString("UIGuildPVE1", GuildDataManager.activityData.GetDifficultPower(activityunit.nDifficulty));
						NoticeLab.gameObject.SetActive(true);
					}
					else
					{
						NoticeLab.gameObject.SetActive(false);
						lblJoin.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				ScriptPowerLabel.gameObject.SetActive(false);
                NoticeLab.gameObject.SetActive(false);
                btnAward.gameObject.SetActive(false);
				lblProgress.gameObject.SetActive(false);
				btnCallIn.gameObject.SetActive(false);
				lblJoin.gameObject.SetActive(false);
				btnReset.gameObject.SetActive(false);
				sptFlag.gameObject.SetActive(false);
			}
			// The help sprite is visible only on GVG rows, and only when Config.isPickGuildReward
			// is set.
			if(activityunit.type == GuildActivityData.GuildActivityMode.GVG)
			{
				if(Config.isPickGuildReward)
				{
					ScriptHelpSprite.gameObject.SetActive(true);
				}
				else
				{
					ScriptHelpSprite.gameObject.SetActive(false);
				}
			}
			else
			{
				ScriptHelpSprite.gameObject.SetActive(false);
			}
			if(ScriptTexture != null)
			{
				UtilTools.SetMainTexture(ScriptTexture, activityunit.GetTexturePath());
			}
			if(ScriptTitle != null)
			{
				ScriptTitle.text = activityunit.name;
			}
			if(ScriptContent != null)
			{
				ScriptContent.text = activityunit.GetActivityList();
			}
			// Stretches the award background to the content label's height plus 15.
			ScriptAwardSprite.height = ScriptContent.height + 15;
			if(ScriptTime != null)
			{
				if(activityunit.Activity)
				{
					ScriptTime.text = TextManager.GetUIString("UI13029");
				}
				else
				{
					ScriptTime.text = TextManager.GetUIString("UI90019");
				}
			}
			// Restores the open defaults first, so the state branch below only has to override
			// them on this row.
			if(ScriptLabel != null)
			{
				ScriptLabel.gameObject.SetActive(true);
			}
			if(ScriptButton != null)
			{
				ScriptButton.isEnabled = true;
			}
			if(ScriptTexture != null)
			{
				ScriptTexture.color = ColorDefine.White;
			}	
			GuildActivityData.ActivityState activityState = activityunit.GetActivityState(activityunit.openLevel);
			// Locked rows show the opening-level text, hide the PVE extras again, disable the
			// button and grey the texture.
			if(activityState == GuildActivityData.ActivityState.NonOpen || activityState == GuildActivityData.ActivityState.UnKnow)
			{
				if(ScriptLabel)
				{
					ScriptLabel.gameObject.SetActive(true);
					ScriptLabel.text = TextManager.GetString("UI90022", activityunit.openLevel);
					if(activityunit.type == GuildActivityData.GuildActivityMode.PVE)
					{
						ScriptPowerLabel.gameObject.SetActive(false);
                        NoticeLab.gameObject.SetActive(false);
                        btnAward.gameObject.SetActive(false);
						lblProgress.gameObject.SetActive(false);
						btnCallIn.gameObject.SetActive(false);
						lblJoin.gameObject.SetActive(false);
					}
				}
				if(ScriptButton != null)
				{
					ScriptButton.isEnabled = false;
				}
				if(ScriptTexture != null)
				{
					ScriptTexture.color = ColorDefine.Grey;
				}
			}
			else
			{
				if(ScriptLabel)
				{
					ScriptLabel.gameObject.SetActive(false);
				}
				if(ScriptTexture != null)
				{
					ScriptTexture.color = ColorDefine.White;
				}
				// Open rows enable the button. Any other unlocked state disables it, except on GVG
				// rows, where it stays enabled from the defaults above.
				if(activityState == GuildActivityData.ActivityState.Open)
				{
					if(ScriptButton != null)
					{
						ScriptButton.isEnabled = true;
					}
				}
				else
				{
					if(activityunit.type != GuildActivityData.GuildActivityMode.GVG)
					{
						if(ScriptButton != null)
						{
							ScriptButton.isEnabled = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatches on the clicked child's name, then on the row's activity type.
	/// </summary>
	private void OnClickGridItem(UIGridItem gridItemData, GameObject subItem)
	{
		GuildActivityData.GuildActivityUnit activityunit  = gridItemData.oData as GuildActivityData.GuildActivityUnit;
		if(subItem.name == "EnterBtn")
		{
			switch(activityunit.type)
			{
				// Dinner fetches its unit again and needs the Open state. Outside the station
				// scene it enters the station; inside it, it walks to the wine-jar position read
				// from config.
				case GuildActivityData.GuildActivityMode.DINNER:
					GuildActivityData.GuildActivityUnit activeunit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.DINNER);
					GuildActivityData.ActivityState activestate = activeunit.GetActivityState(activeunit.openLevel);
					if(activestate != GuildActivityData.ActivityState.Open)
					{
						SystemText.ShowNoneSystemText(TextManager.GetUIString("UI460013"));
						return;
					}
					if(!GameSceneManager.bStationScene)
					{
						GuildDataManager.EnterGuildDineStation();
					}
					else
					{
						string jarPos = GameConfigManager.GetConfigDataById("GuildWineJar");
						Vector4 WineJarPos = UtilTools.ParseVector4(jarPos);
						// The cast to Vector3 drops the fourth component of the parsed config
						// value.
						FindRoadTool.FindPath(GameSceneManager.sceneID.ToString(), (Vector3)WineJarPos, 2f);
					}
					break;
				// GVG blocks only the NonOpen and UnKnow states, unlike Dinner, which requires
				// Open.
				case GuildActivityData.GuildActivityMode.GVG:
					GuildActivityData.GuildActivityUnit Listunit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.GVG);
					GuildActivityData.ActivityState Liststate = Listunit.GetActivityState(Listunit.openLevel);
					if(Liststate == GuildActivityData.ActivityState.NonOpen || Liststate == GuildActivityData.ActivityState.UnKnow)
					{
						SystemText.ShowNoneSystemText(TextManager.GetUIString("UI460013"));
						return;
					}
					if(!GUIManager.HasView<GuildCrossPanel>())
						GUIManager.ShowView<GuildCrossPanel>();
					break;
				case GuildActivityData.GuildActivityMode.ManorWar:
					
					if(!GUIManager.HasView<ManorChoosePanel>())
						GUIManager.ShowView<ManorChoosePanel>();
					break;
				// curActivity must be set before OpenDiffView, which switches on it. An idle
				// activity opens the difficulty picker if the role's guild position allows it; a
				// running one sends an enter request instead.
				case GuildActivityData.GuildActivityMode.PVE:
					curActivity = GuildActivityData.GuildActivityMode.PVE;
					if(!activityunit.Activity)
					{
						if(activityunit.OpenActivity((GuildData.GuildPosition)ObjectManager.mRole.miGuildPosition))
						{
							this.OpenDiffView(openViewWithGuildTeam, openGridWithGuildTeam);
						}
						else
						{
							SystemText.ShowNoneSystemText(TextManager.GetString("sys_GUILD_DEFEND_0020"));
						}
					}
					else
					{
						CrossTeamBossData.QueryGuildBattleEnter();
					}
					break;
			}
		}
		else if(subItem.name == "Help")
		{
			switch(activityunit.type)
			{
				case GuildActivityData.GuildActivityMode.DINNER:
					GUIManager.ShowView<HelpPanel>("GuildPartyHelpPanel");
					break;
				case GuildActivityData.GuildActivityMode.GVG:
					GUIManager.ShowView<HelpPanel>("GuildGVGHelpPanel");
					break;
				case GuildActivityData.GuildActivityMode.ManorWar:
					GUIManager.ShowView<HelpPanel>("GuildManorWarHelpPanel");
					break;
				case GuildActivityData.GuildActivityMode.PVE:
					// Passes the chosen difficulty to the info panel once one has been picked; -1
					// means none has been picked yet.
					if(!GUIManager.HasView<CrossTeamBossInfoPanel>())
					{
						if(nSelectedIndex == -1)
						{
							GUIManager.ShowView<CrossTeamBossInfoPanel>();
						}
						else
						{
							GUIManager.ShowView<CrossTeamBossInfoPanel>(nSelectedIndex);
						}						
					}
					break;
			}
		}
		else if(subItem.name == "btnReset")
		{
			switch(activityunit.type)
			{
				// Asks for confirmation first; ConfirmReset sends the reset only if OK is pressed.
				case GuildActivityData.GuildActivityMode.PVE:					
					string content = TextManager.GetString("UIWorldTower012");
					PromptType promptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
					promptData.layer = 3;
					promptData.title = TextManager.GetUIString("UI50022");
					promptData.content = content;
					promptData.style = PromptType.Style.CANCEL;
					promptData.callback_ok = ConfirmReset;
					GUIManager.ShowView<SystemPrompt>(promptData);
					break;
			}
		}
		else if(subItem.name == "btnCallIn")
		{
			// This branch has no activity-type switch; in OnActicityUpdateData only PVE rows make
			// the call-in button visible.
			string content = TextManager.GetString("UIGuildPVE9");
			PromptType promptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			promptData.layer = 3;
			promptData.title = TextManager.GetUIString("UI50022");
			promptData.content = content;
			promptData.style = PromptType.Style.CANCEL;
			promptData.callback_ok = ConfirmCallIn;
			GUIManager.ShowView<SystemPrompt>(promptData);
		}
		else if(subItem.name == "btnAward")
		{
			if(!GUIManager.HasView<GuidBattleAwardPanel>())
			{
				GUIManager.ShowView<GuidBattleAwardPanel>();
			}
		}
	}
	
	/// <summary>
	/// The prompt data is not used; the OK press alone triggers the request.
	/// </summary>
	private void ConfirmCallIn(PromptType data)
	{
		CrossTeamBossData.QueryGuildBattleCallIn();
	}

	private void ConfirmReset(PromptType data)
	{
		CrossTeamBossData.QueryGuildBattleReset();
	}

	/// <summary>
	/// Checks the picker buttons first, then the weekday tabs. Tab indices 0–6 match the order of
	/// the highlight list. The tabs only move the highlight; ShowTabClickEffect runs only in
	/// OnShow.
	/// </summary>
	public override void OnClick (GameObject go)
	{
		if(go == openClosedBtn.gameObject)
		{
			this.ClosedDiffView(openView);
		}
		else if(go == openClosedBtnWithGuildTeam.gameObject)
		{
			this.ClosedDiffView(openViewWithGuildTeam);
		}
		else if(go == openSureBtnWithGuildTeam.gameObject)
		{
			// Sends the currently chosen difficulty. OnCrossTeamBattleOpenCallBack stores
			// nSelectedIndex as the unit's difficulty, so it should not change before the reply
			// arrives.
			CrossTeamBossData.QueryGuildBattleOpen(nSelectedIndex);
			this.ClosedDiffView(openViewWithGuildTeam);
		}
		else
		if(go == mobjMonday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Monday);
			SetHighlightTabClickEffect(0, m_btnWeekHihtlightDayList);
		}
		else if(go == mobjTuesday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Tuesday);
			SetHighlightTabClickEffect(1, m_btnWeekHihtlightDayList);
		}
		else if(go == mobjWednesday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Wednesday);
			SetHighlightTabClickEffect(2, m_btnWeekHihtlightDayList);
		}
		else if(go == mobjThursday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Thursday);
			SetHighlightTabClickEffect(3, m_btnWeekHihtlightDayList);
		}
		else if(go == mobjFriday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Friday);
			SetHighlightTabClickEffect(4, m_btnWeekHihtlightDayList);
		}
		else if(go == mobjSaturday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Saturday);
			SetHighlightTabClickEffect(5, m_btnWeekHihtlightDayList);
		}
		else if(go == mobjSunday.gameObject)
		{
			ShowActivityByWeedDay(DayOfWeek.Sunday);
			SetHighlightTabClickEffect(6, m_btnWeekHihtlightDayList);
		}	
	}

	/// <summary>
	/// Removes the subscriptions made in OnShow and empties the activity grid.
	/// </summary>
	public override void OnHide ()
	{
		base.OnHide();
		BindPropManager.UnBindProp(ObjectManager.mRole, "GuildPosition", this.OnPlayerGuildPostChanged);
		GuildDataManager.GuildActivityDiffCallBack.RemoveCalls(OnGuildActivityDiff);
		GuildDataManager.GuildActivityOpenPromptCallBack.RemoveCalls(this.OnGuildOpenOrCloseCallBack);		
		CrossTeamBossData.crossTeamBattleOpenCallBack.RemoveCalls(this.OnCrossTeamBattleOpenCallBack);
		CrossTeamBossData.crossTeamBattleLookCallBack.RemoveCalls(this.OnCrossTeamBattleLookCallBack);
		if(activityGrid != null)
		{
			activityGrid.ClearCustomGrid();	
		}	
	}

    /// <summary>
    /// Removes the subscriptions again only when the base close succeeds, but returns true either
    /// way.
    /// </summary>
    public override bool OnClosed()
    {
        if (base.OnClosed())
        {
			BindPropManager.UnBindProp(ObjectManager.mRole, "GuildPosition", this.OnPlayerGuildPostChanged);
			GuildDataManager.GuildActivityDiffCallBack.RemoveCalls(OnGuildActivityDiff);
			CrossTeamBossData.crossTeamBattleLookCallBack.RemoveCalls(this.OnCrossTeamBattleLookCallBack);
			GuildDataManager.GuildActivityOpenPromptCallBack.RemoveCalls(this.OnGuildOpenOrCloseCallBack);		
			CrossTeamBossData.crossTeamBattleOpenCallBack.RemoveCalls(this.OnCrossTeamBattleOpenCallBack);
        }

        return true;
    }

	/// <summary>
	/// Replaces the shared row list with the chosen day's activities and hands it to the grid.
	/// </summary>
	private void ShowActivityByWeedDay(DayOfWeek day)
	{
		activityDataList.Clear();
		List<GuildActivityData.GuildActivityUnit>	WeekdayActivityList = GuildDataManager.activityData.GetActivityUnitByWeedDay(day);
		activityDataList.AddRange(WeekdayActivityList.ToArray());
		activityGrid.AddCustomDataList(activityDataList);
	}

	/// <summary>
	/// Hides every highlight, then shows the one at index if it is within the list.
	/// </summary>
	void SetHighlightTabClickEffect(int index, List<GameObject> list)
	{
		if(list == null) return;
		for(int i = 0; i < list.Count; i++)
		{
			list[i].SetActive(false);
		}

		if(index < list.Count)
			list[index].SetActive(true);
	}

	/// <summary>
	/// Tabs before tabIndex get sprite "3" and the tab itself gets "1"; later tabs keep their
	/// sprite. For Thursday (index 3), Monday to Wednesday get "3" and Thursday gets "1".
	/// </summary>
	void ShowTabClickEffect(int tabIndex)
	{
		if(m_btnWeekDayList == null) return;

		for(int i=0;i < tabIndex;++i)		
			m_btnWeekDayList[i].normalSprite = "3";

		if(tabIndex < m_btnWeekDayList.Count)
		m_btnWeekDayList[tabIndex].normalSprite = "1";
	}		

	/// <summary>
	/// A negative guild position skips the redraw; otherwise the current day's rows are redrawn so
	/// position-dependent content updates.
	/// </summary>
	void OnPlayerGuildPostChanged(IGameSceneObj sceneObj)
    {
        if (ObjectManager.mRole.miGuildPosition < 0)
        {
            return;
        }
        activityGrid.UpdateCustomDataList(activityDataList);
    }

	/// <summary>
	/// Empty handlers that serve only as subscription targets for OnShow and OnHide.
	/// </summary>
	void OnGuildActivityDiff(params object[] args)
	{
	}

	void OnGuildOpenOrCloseCallBack(params object[] args)
	{
	}

	/// <summary>
	/// Open reply: args[0] is a VarList whose entry 3 is the count. The PVE unit is marked running
	/// at the difficulty chosen in the picker, then its row is redrawn.
	/// </summary>
	void OnCrossTeamBattleOpenCallBack(params object[] args)
	{
		if(args == null)
			return;
		VarList data = args[0] as VarList;
		if(data == null)
			return;
		GuildActivityData.GuildActivityUnit unit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.PVE);
		if(unit == null)
			return;
		unit.Activity = true;
		unit.nCount = data.GetInt(3);
		unit.nDifficulty = nSelectedIndex;
		activityGrid.UpdateCustomData(unit);
	}

	/// <summary>
	/// Look reply: VarList entries 3–7 hold count, running flag (1 is true), difficulty, done and
	/// total. Done 2 and total 5 give the progress string "2/5".
	/// </summary>
	void OnCrossTeamBattleLookCallBack(params object[] args)
	{
		if(args == null)
			return;
		VarList data = args[0] as VarList;
		if(data == null)
			return;
		GuildActivityData.GuildActivityUnit unit = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.PVE);
		if(unit == null)
			return;
		int i = 3;
		unit.nCount = data.GetInt(i++);
		unit.Activity = (data.GetInt(i++) == 1);
		unit.nDifficulty = data.GetInt(i++);
		int iCount = data.GetInt(i++);
		int iTotle = data.GetInt(i++);
		unit.strProgress = UtilTools.StringBuilder(iCount, "/", iTotle);
		activityGrid.UpdateCustomData(unit);
	}

	/// <summary>
	/// Does nothing if either argument is missing or the view is already visible, so an open picker
	/// is not rebuilt. Otherwise it fills the grid with difficulties 1..GetDiffCount; the list is
	/// empty when curActivity is not PVE.
	/// </summary>
	private void OpenDiffView(GameObject view, UIGrid grid)
	{
		if(view == null)
			return;
		if(grid == null)
			return;
		if(view.activeSelf)
			return;
		view.SetActive(true);
		List<object> lsDiff = new List<object>();
		int iDiffCount = 0;
		switch(curActivity)
		{
			case GuildActivityData.GuildActivityMode.PVE:
				// Shows the power needed for the chosen difficulty, or for difficulty 1 while
				// nSelectedIndex is still -1.
				if(nSelectedIndex > 0)
				{
					lblPower.text = TextManager.GetString("UIGuildPVE1", GuildDataManager.activityData.GetDifficultPower(nSelectedIndex));
				}
				else
				{
					lblPower.text = TextManager.GetString("UIGuildPVE1", GuildDataManager.activityData.GetDifficultPower(1));
				}
				iDiffCount = GuildDataManager.activityData.GetDiffCount();
				break;
		}
		for(int i = 1; i <= iDiffCount; i++)
		{
			lsDiff.Add(i);
		}
		// The grid is restarted before the new list is added.
		grid.StartCustom();
		grid.AddCustomDataList(lsDiff);
	}

	private void ClosedDiffView(GameObject View)
	{
		if(View == null)
			return;
		if(View.activeSelf == false)
			return;
		View.SetActive(false);
	}

	/// <summary>
	/// Each row's oData is a boxed int difficulty. The first time row 1 is drawn with nothing
	/// chosen, it is flagged and becomes the selection. The difficulty number is then laid out from
	/// up to three sprites at y = -17.
	/// </summary>
	public void OnUpdateDataRow(UIGridItem item)
	{
		if(item == null || item.mScripts == null || item.mScripts.Length < 5)	return;
		int diff = (int)item.oData;
		if(nSelectedIndex == -1 && diff == 1 && curActivity == GuildActivityData.GuildActivityMode.PVE)
		{
			mLastGridItem = item;
			UISprite flag = item.mScripts[5] as UISprite;
			if(flag != null)
			{
				flag.gameObject.SetActive(true);
				nSelectedIndex = 1;
			}
		}
		UISprite tenPlaceSprite = item.mScripts[0] as UISprite;
		UISprite unitPlaceSprite = item.mScripts[1] as UISprite;
		UISprite addSprite = item.mScripts[2] as UISprite;
		UILabel lblratio = item.mScripts[3] as UILabel;
		if(lblratio != null)
		{
			lblratio.text = TextManager.GetString("sys_GUILD_DEFEND_0016", GuildDataManager.activityData.DifficultRatio(diff));
		}
		// Below 10, one digit is centred. At 10, only the "+" sprite is centred. From 11 to 19,
		// "+" sits at -12.5 and the units digit at 12.5, so 13 shows "+","3".
		if(diff < 10)
		{
			if(tenPlaceSprite != null)
			{
				tenPlaceSprite.gameObject.SetActive(false);
			}
			if(unitPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = 0;
				localpos.y = -17;
				localpos.z = 0;
				unitPlaceSprite.transform.localPosition = localpos;
				unitPlaceSprite.gameObject.SetActive(true);
				unitPlaceSprite.spriteName = diff.ToString();
			}
			if(addSprite != null)
			{
				addSprite.gameObject.SetActive(false);
			}
		}
		else if(diff == 10)
		{
			if(tenPlaceSprite != null)
			{
				tenPlaceSprite.gameObject.SetActive(false);
			}
			if(unitPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = 0;
				localpos.y = -17;
				localpos.z = 0;
				unitPlaceSprite.transform.localPosition = localpos;
				unitPlaceSprite.gameObject.SetActive(true);
				unitPlaceSprite.spriteName = "+";
			}
			if(addSprite != null)
			{
				addSprite.gameObject.SetActive(false);
			}
		}
		else if(diff < 20)
		{
			if(tenPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = -12.5f;
				localpos.y = -17;
				localpos.z = 0;
				tenPlaceSprite.transform.localPosition = localpos;
				tenPlaceSprite.gameObject.SetActive(true);
				tenPlaceSprite.spriteName = "+";
			}
			if(unitPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = 12.5f;
				localpos.y = -17;
				localpos.z = 0;
				unitPlaceSprite.transform.localPosition = localpos;
				unitPlaceSprite.gameObject.SetActive(true);
				unitPlaceSprite.spriteName = (diff % 10).ToString();
			}
			if(addSprite != null)
			{
				addSprite.gameObject.SetActive(false);
			}
		}
		else if(diff % 10 == 0)
		{
			if(tenPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = -12.5f;
				localpos.y = -17;
				localpos.z = 0;
				tenPlaceSprite.transform.localPosition = localpos;
				tenPlaceSprite.gameObject.SetActive(true);
				tenPlaceSprite.spriteName = (diff / 10).ToString();
			}
			if(unitPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = 12.5f;
				localpos.y = -17;
				localpos.z = 0;
				unitPlaceSprite.transform.localPosition = localpos;
				unitPlaceSprite.gameObject.SetActive(true);
				unitPlaceSprite.spriteName = "+";
			}
			if(addSprite != null)
			{
				addSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			if(tenPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = -25;
				localpos.y = -17;
				localpos.z = 0;
				tenPlaceSprite.transform.localPosition = localpos;
				tenPlaceSprite.gameObject.SetActive(true);
				tenPlaceSprite.spriteName = (diff / 10).ToString();
			}
			if(unitPlaceSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = 0;
				localpos.y = -17;
				localpos.z = 0;
				unitPlaceSprite.transform.localPosition = localpos;
				unitPlaceSprite.gameObject.SetActive(true);
				unitPlaceSprite.spriteName = "+";
			}
			if(addSprite != null)
			{
				UnityEngine.Vector3 localpos = UnityEngine.Vector3.zero;
				localpos.x = 25;
				localpos.y = -17;
				localpos.z = 0;
				addSprite.transform.localPosition = localpos;
				addSprite.gameObject.SetActive(true);
				addSprite.spriteName = (diff % 10).ToString();
			}
		}
	}

	/// <summary>
	/// Grid indices are 0-based, so difficulty = index + 1. Reselecting the same difficulty returns
	/// early. Otherwise the power label is updated and the flag moves from the previous row to the
	/// row now selected in the team grid.
	/// </summary>
	public void OnClickItem(int index,bool active,bool select)
	{
		if(!active || !select)	return;
		switch(this.curActivity)
		{
			case GuildActivityData.GuildActivityMode.PVE:
				if(nSelectedIndex == index + 1)
				{
					return;
				}
				nSelectedIndex = index + 1;
				lblPower.text = TextManager.GetString("UIGuildPVE1", GuildDataManager.activityData.GetDifficultPower(nSelectedIndex));
				if(mLastGridItem != null)
				{
					mLastGridItem.mScripts[5].gameObject.SetActive(false);
				}
				mLastGridItem = this.openGridWithGuildTeam.GetSelectedGridItem();
				if(mLastGridItem == null)
					return;
				UISprite flag = mLastGridItem.mScripts[5] as UISprite;
				if(flag != null)
				{
					flag.gameObject.SetActive(true);
				}
				break;
		}
	}

	/// <summary>
	/// Exact scrollbar values of 0 and 1 mean the start and the end. With 5 rows at value 0, only
	/// the right arrow shows; between the ends both arrows show.
	/// </summary>
	private void OnDragFinished()
	{
		if(activityGrid.mDataSource.Count > SHOWMAXNUM)
		{
			if(mScrollBar.value == 0f)
			{
				mRightArrow.gameObject.SetActive(true);
				mLeftArrow.gameObject.SetActive(false);
			}
			else if(mScrollBar.value == 1f)
			{
				mRightArrow.gameObject.SetActive(false);
				mLeftArrow.gameObject.SetActive(true);
			}
			else
			{
				mRightArrow.gameObject.SetActive(true);
				mLeftArrow.gameObject.SetActive(true);
			}
		}
		else
		{
			mRightArrow.gameObject.SetActive(false);
			mLeftArrow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Drops the references to the plain difficulty view's widgets.
	/// </summary>
	void OnDestroy()
	{
		openView = null;
		openClosedBtn = null;
		openGrid = null;
	}

    private GameObject openView;
    private UIButton openClosedBtn;
	private UIGrid openGrid;
	private GameObject openViewWithGuildTeam;
    private UIButton openClosedBtnWithGuildTeam;
	private UIGrid openGridWithGuildTeam;
	private UIButton openSureBtnWithGuildTeam;
	private UILabel lblPower;
	/// <summary>
	/// The difficulty row whose flag is currently shown, so the next selection can hide it.
	/// </summary>
	private UIGridItem mLastGridItem;
	private UISprite mLeftArrow;
	private UISprite mRightArrow;
	private UIScrollView mScrowView;
	private UIScrollBar mScrollBar;
    private UIButton mobjMonday;
    private UIButton mobjTuesday;
    private UIButton mobjWednesday;
    private UIButton mobjThursday;
    private UIButton mobjFriday;
    private UIButton mobjSaturday;
    /// <summary>
    /// Both weekday lists are indexed with Monday as 0, filled in OnStart.
    /// </summary>
    private List<UIButton> m_btnWeekDayList = new List<UIButton>();
    private UIButton mobjSunday;
    private List<GameObject> m_btnWeekHihtlightDayList = new List<GameObject>();

    /// <summary>
    /// -1 means no difficulty has been chosen yet; otherwise it holds a 1-based difficulty.
    /// </summary>
    private int nSelectedIndex = -1;
	private int diff = 1;
	private UIGrid activityGrid;

	/// <summary>
	/// Rows for the weekday currently shown. It is refilled by OnShow and ShowActivityByWeedDay and
	/// redrawn by OnPlayerGuildPostChanged.
	/// </summary>
	private List<object> activityDataList = new List<object>();
}
