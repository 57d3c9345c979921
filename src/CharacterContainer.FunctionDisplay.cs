/*
 * Drives the function-button area of the character container. It switches between the main
 * function panel and a default layout that opens panels for the current scene mode, lays out the
 * main function buttons in a grid, and slides and toggles the activity-button side panel. It also
 * updates activity buttons from nation-war countdown and election events. The fade methods share
 * the integer flag: 0 means the default layout is shown, 1 means a 0.3 second tween is running,
 * and 2 means the main panel is at its display position. bPop records whether the activity panel
 * is popped open and is read by most activity-button updates.
 */
using System;
using UnityEngine;

public partial class CharacterContainer : MainViewContainer
{
	/// <summary>
	/// Passed to GUIManager.CallViewFunc when DefaultFunctionDisPlay(false) runs in DailyFight
	/// mode. It asks the daily fight view to hide its extra view; a view that is not a
	/// DailyFightPanel is ignored.
	/// </summary>
	private void OnCallDailyFightPanel1(IView view, params object[] args)
	{
		DailyFightPanel dailyFightPanel = view as DailyFightPanel;
		if (dailyFightPanel != null)
		{
			dailyFightPanel.HideOrOpenDailyFightView(false);
		}
	}

	/// <summary>
	/// Tower-defence counterpart of OnCallDailyFightPanel1, used by the false branch of
	/// DefaultFunctionDisPlay to hide the tower top view.
	/// </summary>
	private void OnCallTowerDefensePanel1(IView view, params object[] args)
	{
		TowerDefensePanel towerDefensePanel = view as TowerDefensePanel;
		if (towerDefensePanel != null)
		{
			towerDefensePanel.HideOrOpenTowerTopView(false);
		}
	}

	/// <summary>
	/// With true, it hides the main function object and activity root, shows the default object,
	/// and opens the panel for the current mode. With false, it shows the main object again and
	/// hides or destroys that mode's panel. Most panels are opened only when GUIManager.HasView is
	/// false, so repeated calls do not stack duplicates.
	/// </summary>
	private void DefaultFunctionDisPlay(bool result)
	{
		if (result)
		{
			if (mainFunctionObj != null)
			{
				mainFunctionObj.SetActive(false);
			}
			if (defaultFunctionObj != null)
			{
				defaultFunctionObj.SetActive(true);
			}
			if (activeFunctionRoot != null)
			{
				activeFunctionRoot.SetActive(false);
			}
			// The auto-broadcast panel opens only for scene modes registered with
			// AutoBroadcastConfigManager. It receives the mode as an int argument.
			if (AutoBroadcastConfigManager.IsContainAutoBradcastScene((int)mode) && !GUIManager.HasView<AutoBroadcastPanel>())
			{
				GUIManager.ShowView<AutoBroadcastPanel>((int)mode);
			}
			if (mode == SceneMode.DailyFight)
			{
				if (!GUIManager.HasView<DailyFightPanel>())
				{
					GUIManager.ShowView<DailyFightPanel>();
				}
				// This runs on every call, so both a newly shown panel and one already open get
				// the callback.
				GUIManager.CallViewFunc<DailyFightPanel>(OnCallDailyFightPanel);
			}
			else if (mode == SceneMode.PetSecret || mode == SceneMode.ScreenSecret || mode == SceneMode.AwardSecret)
			{
				if (!GUIManager.HasView<SecretPanel>())
				{
					GUIManager.ShowView<SecretPanel>();
				}
			}
			else if (mode == SceneMode.TeamWork)
			{
				if (!GUIManager.HasView<TeamWorkTimePanel>())
				{
					GUIManager.ShowView<TeamWorkTimePanel>();
				}
			}
			else if (mode == SceneMode.WorldTower)
			{
				if (!GUIManager.HasView<WorldTowerTimePanel>())
				{
					GUIManager.ShowView<WorldTowerTimePanel>();
				}
				// The panel is fetched by name twice so its countdown can be shown in the default
				// layout. The false branch keeps the panel open and only turns the countdown off.
				if (GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel") != null)
				{
					GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel").setTimeCountShow(true);
				}
			}
			else if (mode == SceneMode.LimitScene)
			{
				if (!GUIManager.HasView<LimitPetTimePanel>())
				{
					GUIManager.ShowView<LimitPetTimePanel>();
				}
				if (GUIManager.GetViewRuning<LimitPetTimePanel>("LimitPetTimePanel") != null)
				{
					GUIManager.GetViewRuning<LimitPetTimePanel>("LimitPetTimePanel").setTimeCountShow(true);
				}
			}
			else if (mode == SceneMode.GuildTowerDenfese)
			{
				// A newly shown panel gets no callback, while an already open one is handed
				// OnCallTowerDefensePanel.
				if (!GUIManager.HasView<TowerDefensePanel>())
				{
					GUIManager.ShowView<TowerDefensePanel>();
				}
				else
				{
					GUIManager.CallViewFunc<TowerDefensePanel>(OnCallTowerDefensePanel);
				}
			}
			else if (mode == SceneMode.Athletics)
			{
				if (!GUIManager.HasView<AthieticsWindowPanel>())
				{
					GUIManager.ShowView<AthieticsWindowPanel>();
				}
			}
			else if (mode != SceneMode.SpeGuide)
			{
				if (mode == SceneMode.CrossFight)
				{
					if (!GUIManager.HasView<CrossServerFightWindowPanel>())
					{
						GUIManager.ShowView<CrossServerFightWindowPanel>();
					}
				}
				else if (mode == SceneMode.CrossGuild)
				{
					// While league-war watching is on, nothing is opened. Otherwise the fight
					// panel is opened and any watch-match panel is destroyed.
					LogSystem.LogWarning("IsLeagueWarWatch:", GuildCrossManager.IsLeagueWarWatch);
					if (!GuildCrossManager.IsLeagueWarWatch)
					{
						if (!GUIManager.HasView<CrossGuildFightPanel>())
						{
							GUIManager.ShowView<CrossGuildFightPanel>();
						}
						if (GUIManager.HasView<CrossLeagueWatchMatchPanel>())
						{
							GUIManager.DestroyView<CrossLeagueWatchMatchPanel>();
						}
					}
				}
				else if (mode == SceneMode.NianShou)
				{
					if (!GUIManager.HasView<NianShouRankPanel>())
					{
						GUIManager.ShowView<NianShouRankPanel>();
					}
					// NianShou re-enables the activity root that was hidden above, subject to the
					// dig-treasure state check in SetActiveFunctionRoot.
					SetActiveFunctionRoot();
				}
				else if (mode == SceneMode.CVCWar)
				{
					// The CVC fight panel is always rebuilt and never reused, so it reopens with
					// fresh state on each display.
					if (GUIManager.HasView<CVCWarFight>())
					{
						GUIManager.DestroyView<CVCWarFight>();
					}
					GUIManager.ShowView<CVCWarFight>();
				}
				else if (mode == SceneMode.MonsterChallenge)
				{
					if (!GUIManager.HasView<ChallengePanel>())
					{
						GUIManager.ShowView<ChallengePanel>();
					}
				}
				else if (mode == SceneMode.ManorWar)
				{
					if (!GUIManager.HasView<ManorPointPanel>())
					{
						GUIManager.ShowView<ManorPointPanel>();
					}
				}
				else if (GameSceneManager.bStationScene)
				{
					// The guild build panel opens only while its static isShowActivity flag is
					// set.
					if (GuildBuildLeftPanel.isShowActivity && !GUIManager.HasView<GuildBuildLeftPanel>())
					{
						GUIManager.ShowView<GuildBuildLeftPanel>();
					}
					SetActiveFunctionRoot();
				}
				else if (mode == SceneMode.OneOnOne)
				{
					if (!GUIManager.HasView<OneOnOneBattlegroundPanel>())
					{
						GUIManager.ShowView<OneOnOneBattlegroundPanel>();
					}
				}
				else if (mode == SceneMode.MapMath)
				{
					if (!GUIManager.HasView<MapMatchCrossServerPanel>())
					{
						GUIManager.ShowView<MapMatchCrossServerPanel>();
					}
				}
				else if (mode == SceneMode.GuildTeam)
				{
					if (!GUIManager.HasView<CrossTeamBossMainPanel>())
					{
						GUIManager.ShowView<CrossTeamBossMainPanel>();
					}
				}
				else if (mode == SceneMode.CrossResourceWar)
				{
					if (!GUIManager.HasView<CrossResourceWarMainPanel>())
					{
						GUIManager.ShowView<CrossResourceWarMainPanel>();
					}
				}
				else
				{
					// Modes without a dedicated panel just restore the activity root.
					SetActiveFunctionRoot();
				}
			}
			// Runs after every true call, whatever the mode.
			bufferGrid.Reposition();
		}
		else
		{
			if (mainFunctionObj != null)
			{
				mainFunctionObj.SetActive(true);
			}
			if (defaultFunctionObj != null)
			{
				defaultFunctionObj.SetActive(false);
			}
			// Reverse path: the main panel is visible again, so each mode's overlay is hidden,
			// destroyed or told to collapse.
			if (mode == SceneMode.DailyFight)
			{
				if (GUIManager.HasView<DailyFightPanel>())
				{
					GUIManager.CallViewFunc<DailyFightPanel>(OnCallDailyFightPanel1);
				}
			}
			else if (mode == SceneMode.PetSecret || mode == SceneMode.ScreenSecret || mode == SceneMode.AwardSecret)
			{
				if (GUIManager.HasView<SecretPanel>())
				{
					// The secret panel is hidden by name rather than destroyed, so it keeps its
					// state for the next true call.
					GUIManager.HideView<SecretPanel>("SecretPanel");
				}
			}
			else if (mode == SceneMode.Athletics)
			{
				if (GUIManager.HasView<AthieticsWindowPanel>())
				{
					GUIManager.DestroyView<AthieticsWindowPanel>();
				}
			}
			else if (mode == SceneMode.GuildTowerDenfese)
			{
				if (GUIManager.HasView<TowerDefensePanel>())
				{
					GUIManager.CallViewFunc<TowerDefensePanel>(OnCallTowerDefensePanel1);
				}
			}
			else if (mode == SceneMode.TeamWork)
			{
				if (GUIManager.HasView<TeamWorkTimePanel>())
				{
					GUIManager.DestroyView<TeamWorkTimePanel>();
				}
			}
			else if (mode == SceneMode.WorldTower)
			{
				// As on the true side, the world tower panel is opened if absent. It stays up in
				// both layouts and only its countdown is switched off.
				if (!GUIManager.HasView<WorldTowerTimePanel>())
				{
					GUIManager.ShowView<WorldTowerTimePanel>();
				}
				if (GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel") != null)
				{
					GUIManager.GetViewRuning<WorldTowerTimePanel>("WorldTowerTimePanel").setTimeCountShow(false);
				}
			}
			else if (mode == SceneMode.LimitScene)
			{
				if (!GUIManager.HasView<LimitPetTimePanel>())
				{
					GUIManager.ShowView<LimitPetTimePanel>();
				}
				if (GUIManager.GetViewRuning<LimitPetTimePanel>("LimitPetTimePanel") != null)
				{
					GUIManager.GetViewRuning<LimitPetTimePanel>("LimitPetTimePanel").setTimeCountShow(false);
				}
			}
			else if (mode == SceneMode.Athletics)
			{
				if (!GUIManager.HasView<AthieticsWindowPanel>())
				{
					GUIManager.DestroyView<AthieticsWindowPanel>();
				}
			}
			else if (mode == SceneMode.CrossFight)
			{
				if (GUIManager.HasView<CrossServerFightWindowPanel>())
				{
					GUIManager.DestroyView<CrossServerFightWindowPanel>();
				}
			}
			else if (mode == SceneMode.CVCWar)
			{
				if (GUIManager.HasView<CVCWarFight>())
				{
					GUIManager.DestroyView<CVCWarFight>();
				}
			}
			else if (mode == SceneMode.MonsterChallenge)
			{
				if (GUIManager.HasView<ChallengePanel>())
				{
					// The panel's static IsDestroy flag is cleared before it is hidden by name
					// instead of being destroyed.
					ChallengePanel.IsDestroy = false;
					GUIManager.HideView<ChallengePanel>("ChallengePanel");
				}
			}
			else if (mode == SceneMode.ManorWar)
			{
				if (GUIManager.HasView<ManorPointPanel>())
				{
					GUIManager.DestroyView<ManorPointPanel>();
				}
			}
			else if (mode == SceneMode.OneOnOne)
			{
				if (GUIManager.HasView<OneOnOneBattlegroundPanel>())
				{
					GUIManager.DestroyView<OneOnOneBattlegroundPanel>();
				}
			}
			else if (mode == SceneMode.MapMath)
			{
				if (GUIManager.HasView<MapMatchCrossServerPanel>())
				{
					GUIManager.DestroyView<MapMatchCrossServerPanel>();
				}
			}
			else if (mode == SceneMode.GuildTeam)
			{
				if (GUIManager.HasView<CrossTeamBossMainPanel>())
				{
					GUIManager.DestroyView<CrossTeamBossMainPanel>();
				}
			}
			else if (mode == SceneMode.CrossResourceWar)
			{
				if (GUIManager.HasView<CrossResourceWarMainPanel>())
				{
					GUIManager.DestroyView<CrossResourceWarMainPanel>();
				}
			}
			else if (activeFunctionRoot != null)
			{
				activeFunctionRoot.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the activity root unless the role's DigTreasureState is above 1. If the role or its
	/// data object is missing, state stays 0 and the root is shown. For example, state 2 hides it,
	/// while 0 or 1 shows it.
	/// </summary>
	private void SetActiveFunctionRoot()
	{
		if (activeFunctionRoot != null)
		{
			int state = 0;
			if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
			{
				ObjectManager.mRole.mDataObject.QueryPropInt("DigTreasureState", ref state);
			}
			if (state > 1)
			{
				activeFunctionRoot.SetActive(false);
			}
			else
			{
				activeFunctionRoot.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sets flag to 1 and shows the main object immediately through DefaultFunctionDisPlay(false).
	/// It then tweens the object to FunctionDisPlayV3 with ease-in. A timer of the same 0.3 seconds
	/// sets flag to 2 when the move should be done.
	/// </summary>
	private void OnFadeMainFunctionIn()
	{
		if (!(mainFunctionObj == null))
		{
			flag = 1;
			DefaultFunctionDisPlay(false);
			CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(mainFunctionObj, 0.3f, FunctionDisPlayV3, string.Empty, 0f);
			cTweenPosition.method = CTweener.Method.EaseIn;
			// The timer is named so that ForcedSetPos can cancel it by that name while a fade-in
			// is still running.
			TimerManager.AddTimer("OnFadeMainFunctionIn", 0.3f, OnFadeMainFunctionInTimer);
		}
	}

	private void OnFadeMainFunctionInTimer()
	{
		flag = 2;
	}

	/// <summary>
	/// Reverse of the fade-in: flag goes to 1 and the object tweens to FunctionDefaultV3. The
	/// display objects are not switched until the timer fires 0.3 seconds later.
	/// </summary>
	private void OnFadeMainFunctionOut()
	{
		if (!(mainFunctionObj == null))
		{
			flag = 1;
			CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(mainFunctionObj, 0.3f, FunctionDefaultV3, string.Empty, 0f);
			cTweenPosition.method = CTweener.Method.EaseOut;
			TimerManager.AddTimer("OnFadeMainFunctionOut", 0.3f, OnFadeMainFunctionOutTimer);
		}
	}

	private void OnFadeMainFunctionOutTimer()
	{
		// The default layout is shown only after the slide-out finishes, so the main object stays
		// visible while it moves.
		flag = 0;
		DefaultFunctionDisPlay(true);
	}

	/// <summary>
	/// Jumps the main panel to a final state without waiting for the fade tweens. state 5 instead
	/// calls SetSkillFunc, but only when the panel is not in the default state (flag not 0).
	/// </summary>
	public void ForcedSetPos(bool result, bool active = true, int state = -1)
	{
		if (state == 5)
		{
			if (flag == 0)
			{
				return;
			}
			SetSkillFunc();
		}
		else
		{
			// The main panel is already fully shown, so a request to show it (result false) has
			// nothing to do.
			if (flag == 2 && !result)
			{
				return;
			}
			// A tween is in flight. Any TweenPosition component on the main object is removed and
			// the fade-in timer is cancelled, so neither can move the object or set flag after the
			// snap.
			if (flag == 1)
			{
				TweenPosition oldTween = mainFunctionObj.GetComponent<TweenPosition>();
				if (oldTween != null)
				{
					UnityEngine.Object.Destroy(oldTween);
				}
				TimerManager.DestroyTimer("OnFadeMainFunctionIn");
			}
			// With result true, rebuilding is left to InitFunction and flag is not changed here.
			if (result)
			{
				InitFunction(true, active);
				return;
			}
			// Snaps straight to the display position, shows the main layout, and records the shown
			// state as flag 2.
			mainFunctionObj.transform.localPosition = FunctionDisPlayV3;
			DefaultFunctionDisPlay(false);
			flag = 2;
		}
	}

	/// <summary>
	/// Hides both the pop toggle and the activity root, leaving bPop and the button statuses as
	/// they are.
	/// </summary>
	private void HideAllActiveBtns()
	{
		if (pop != null)
		{
			pop.gameObject.SetActive(false);
		}
		if (activeFunctionRoot != null)
		{
			activeFunctionRoot.SetActive(false);
		}
	}

	/// <summary>
	/// Lays out the main buttons first, then the activity side. The pop toggle is shown only when
	/// CanDisPlayActivityFunction finds at least one activity button to display. After that, button
	/// statuses are recomputed and the panel is reopened or closed with the current bPop.
	/// </summary>
	private void RefFunctionObjDisPlay()
	{
		RefMainFunctionObjDisPlay();
		if (CanDisPlayActivityFunction())
		{
			if (pop != null)
			{
				pop.gameObject.SetActive(true);
			}
			GetActivityFunctionDisplayInfo();
			OpenOrCloseActivityFunctionObj(bPop);
		}
		else
		{
			if (pop != null)
			{
				pop.gameObject.SetActive(false);
			}
			HideActivityBtns();
		}
	}

	/// <summary>
	/// Unlocked buttons are laid out in a grid of maxCountByMain per row, by row, column and
	/// placedCount, the count placed so far. For example, with maxCountByMain 4, the 5th placed
	/// button gets placedCount 4, so row 1 and column 0, at start.x and start.y - m_h.
	/// </summary>
	public void RefMainFunctionObjDisPlay()
	{
		int row = 0;
		int column = 0;
		int placedCount = 0;
		for (int i = 0; i < functionButtons.Count; i++)
		{
			if (functionButtons[i] == null)
			{
				continue;
			}
			// In SpeGuide mode only buttons marked Spe are shown. Each is placed at the start
			// position and the grid counters are not touched.
			if (mode == SceneMode.SpeGuide)
			{
				if (functionButtons[i].Spe)
				{
					// On overseas builds, Config flags can hide the Lover and Shapechange buttons.
					// Any other Spe button is shown at the start position.
					if (Language.IS_Voerseas)
					{
						if (!Config.functionBtn_LoveMain && functionButtons[i].LockType == FunctionType.Lover)
						{
							functionButtons[i].SetActive(false);
						}
						else if (Config.functionBtn_TheFirstMyth && functionButtons[i].LockType == FunctionType.Shapechange)
						{
							functionButtons[i].SetActive(false);
						}
						else
						{
							functionButtons[i].SetActive(true);
							Vector3 localV = Vector3.zero;
							localV.x = mianFunctionUnitStartPos.x;
							localV.y = mianFunctionUnitStartPos.y;
							functionButtons[i].SetLocalPosition(localV);
						}
					}
					else
					{
						functionButtons[i].SetActive(true);
						Vector3 localV2 = Vector3.zero;
						localV2.x = mianFunctionUnitStartPos.x;
						localV2.y = mianFunctionUnitStartPos.y;
						functionButtons[i].SetLocalPosition(localV2);
					}
				}
				else
				{
					functionButtons[i].SetActive(false);
				}
				continue;
			}
			// Buttons whose function is not open are hidden and skipped, so they take no grid
			// cell.
			if (!FunctionUnLockDataManager.CheckActivityOpenStatus(functionButtons[i].LockType))
			{
				functionButtons[i].SetActive(false);
				continue;
			}
			// The row is moved forward before placing the button, once placedCount reaches a multiple of
			// maxCountByMain.
			if (row < placedCount / maxCountByMain)
			{
				row = placedCount / maxCountByMain;
				column = 0;
			}
			// On overseas builds, the Lover button is hidden when functionBtn_LoveMain is off and
			// the Shapechange button when functionBtn_TheFirstMyth is off. Every other unlocked
			// button is placed in the grid.
			if (Language.IS_Voerseas)
			{
				if (!Config.functionBtn_LoveMain && functionButtons[i].LockType == FunctionType.Lover)
				{
					functionButtons[i].SetActive(false);
				}
				else if (!Config.functionBtn_TheFirstMyth && functionButtons[i].LockType == FunctionType.Shapechange)
				{
					functionButtons[i].SetActive(false);
				}
				else
				{
					functionButtons[i].SetActive(true);
					Vector3 localV3 = Vector3.zero;
					localV3.x = mianFunctionUnitStartPos.x + m_w * column;
					localV3.y = mianFunctionUnitStartPos.y - m_h * row;
					functionButtons[i].SetLocalPosition(localV3);
					// Hidden buttons do not advance column or placedCount, so they leave no gap in the
					// grid.
					column++;
					placedCount++;
				}
			}
			else
			{
				functionButtons[i].SetActive(true);
				Vector3 localV4 = Vector3.zero;
				localV4.x = mianFunctionUnitStartPos.x + m_w * column;
				localV4.y = mianFunctionUnitStartPos.y - m_h * row;
				functionButtons[i].SetLocalPosition(localV4);
				column++;
				placedCount++;
			}
		}
	}

	/// <summary>
	/// Walks mDicBtnTypeMap by index and sets each activity button's status. Entries are skipped
	/// when their function type is Invalid, their FunBtnData is missing or null, or checkOpen is
	/// set. Skipped entries keep whatever status they had before.
	/// </summary>
	private void GetActivityFunctionDisplayInfo()
	{
		FunBtnDefine key = FunBtnDefine.Invalid;
		FunctionType value = FunctionType.Invalid;
		FunBtnData value2 = null;
		for (int i = 0; i < mDicBtnTypeMap.Count; i++)
		{
			key = mDicBtnTypeMap.GetKey(i);
			if (!mDicBtnTypeMap.TryGetValue(key, out value))
			{
				continue;
			}
			if (value == FunctionType.Invalid)
			{
				continue;
			}
			if (!mDicFunBtnData.TryGetValue(key, out value2))
			{
				continue;
			}
			if (value2 == null)
			{
				continue;
			}
			if (value2.checkOpen)
			{
				continue;
			}
			// The first-charge button is shown only while PayAlready is 0 and its activity is
			// open. A missing role hides it.
			if (key == FunBtnDefine.ShouChong)
			{
				if (ObjectManager.mRole == null || ObjectManager.mRole.mDataObject == null)
				{
					SetActivityBtnStatus(key, false);
					continue;
				}
				// If PayAlready is left at -1, the button is hidden.
				int state = -1;
				ObjectManager.mRole.mDataObject.QueryPropInt("PayAlready", ref state);
				if (state == 0)
				{
					if (FunctionUnLockDataManager.CheckActivityOpenStatus(value))
					{
						SetActivityBtnStatus(key, true);
					}
					else
					{
						SetActivityBtnStatus(key, false);
					}
				}
				else
				{
					SetActivityBtnStatus(key, false);
				}
			}
			else if (key == FunBtnDefine.ShoujiBangDing)
			{
				if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
				{
					int state2 = -1;
					ObjectManager.mRole.mDataObject.QueryPropInt("PhoneBindState", ref state2);
					if (state2 == 0)
					{
						if (FunctionUnLockDataManager.CheckActivityOpenStatus(value))
						{
							if (Config.bEditor || Config.bMac || Config.bWin)
							{
								SetActivityBtnStatus(key, false);
							}
							else if (Config.bAppStore)
							{
								SetActivityBtnStatus(key, false);
							}
							else
							{
								SetActivityBtnStatus(key, false);
							}
						}
						else
						{
							SetActivityBtnStatus(key, false);
						}
					}
					else
					{
						SetActivityBtnStatus(key, false);
					}
				}
			}
			else if (FunctionUnLockDataManager.CheckActivityOpenStatus(value))
			{
				SetActivityBtnStatus(key, true);
			}
			else
			{
				SetActivityBtnStatus(key, false);
			}
		}
	}

	/// <summary>
	/// Applies the same entry filter as GetActivityFunctionDisplayInfo. It returns true as soon as
	/// one entry would be shown, such as an open first-charge button with PayAlready 0 or any other
	/// open activity.
	/// </summary>
	private bool CanDisPlayActivityFunction()
	{
		FunBtnDefine key = FunBtnDefine.Invalid;
		FunctionType value = FunctionType.Invalid;
		FunBtnData value2 = null;
		if (mDicBtnTypeMap == null)
		{
			return false;
		}
		// During a cross war inside the nation-war fight scene, the activity area is never
		// displayed. OpenOrCloseActivityFunctionObj forces bPop to false for the same case.
		if (NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar)
		{
			return false;
		}
		for (int i = 0; i < mDicBtnTypeMap.Count; i++)
		{
			key = mDicBtnTypeMap.GetKey(i);
			if (!mDicBtnTypeMap.TryGetValue(key, out value))
			{
				continue;
			}
			if (value == FunctionType.Invalid)
			{
				continue;
			}
			if (!mDicFunBtnData.TryGetValue(key, out value2))
			{
				continue;
			}
			if (value2 == null)
			{
				continue;
			}
			if (value2.checkOpen)
			{
				continue;
			}
			if (key == FunBtnDefine.ShouChong)
			{
				if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
				{
					int state = -1;
					ObjectManager.mRole.mDataObject.QueryPropInt("PayAlready", ref state);
					if (state == 0 && FunctionUnLockDataManager.CheckActivityOpenStatus(value))
					{
						return true;
					}
				}
			}
			else if (key == FunBtnDefine.ShoujiBangDing)
			{
				if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
				{
					int state2 = -1;
					ObjectManager.mRole.mDataObject.QueryPropInt("PhoneBindState", ref state2);
					if (state2 == 0)
					{
						if (FunctionUnLockDataManager.CheckActivityOpenStatus(value))
						{
							if (Config.bEditor || Config.bWin || Config.bMac)
							{
								return false;
							}
							if (Config.bAppStore)
							{
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
			}
			else if (FunctionUnLockDataManager.CheckActivityOpenStatus(value))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores the requested popped state and snaps the panel without animation. Popped puts the pop
	/// arrow at rotation 0 and the panel at (-270, -55). Closed turns the arrow 180 degrees about y
	/// and moves the panel to (330, -55).
	/// </summary>
	private void OpenOrCloseActivityFunctionObj(bool result)
	{
		bPop = result;
		if (NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar)
		{
			bPop = false;
		}
		if (bPop)
		{
			if (pop != null)
			{
				pop.transform.localEulerAngles = Vector3.zero;
			}
			if (activeFuntionObj != null)
			{
				// A running TweenPosition is removed first, so it cannot keep moving the panel
				// after the snap.
				TweenPosition oldTween = activeFuntionObj.GetComponent<TweenPosition>();
				if (oldTween != null)
				{
					UnityEngine.Object.Destroy(oldTween);
				}
				Vector3 localPosition = Vector3.zero;
				localPosition.x = -270f;
				localPosition.y = -55f;
				activeFuntionObj.transform.localPosition = localPosition;
				bTweenEffect = false;
			}
		}
		else
		{
			if (pop != null)
			{
				Vector3 localEulerAngles = Vector3.zero;
				localEulerAngles.y = 180f;
				pop.transform.localEulerAngles = localEulerAngles;
			}
			if (activeFuntionObj != null)
			{
				TweenPosition oldTween = activeFuntionObj.GetComponent<TweenPosition>();
				if (oldTween != null)
				{
					UnityEngine.Object.Destroy(oldTween);
				}
				Vector3 localPosition2 = Vector3.zero;
				localPosition2.x = 330f;
				localPosition2.y = -55f;
				activeFuntionObj.transform.localPosition = localPosition2;
				bTweenEffect = false;
			}
		}
		// The star effects, button positions and child-button panel are refreshed after the move,
		// so they match the new bPop.
		SetXingActive();
		ResetActivityBtnPos();
		ShowChildBtnPanel(false, FunBtnDefine.Invalid, true);
	}

	/// <summary>
	/// Tween callback for both slides. It turns the pop arrow a further 180 degrees about y so it
	/// points the other way, then clears bTweenEffect.
	/// </summary>
	private void OnSiderOnFinished()
	{
		if (pop != null)
		{
			Vector3 eulerAngles = pop.gameObject.transform.localRotation.eulerAngles;
			eulerAngles.y += 180f;
			pop.gameObject.transform.localRotation = Quaternion.Euler(eulerAngles);
			bTweenEffect = false;
		}
	}

	/// <summary>
	/// Slides the activity panel 600 units left over 1 second. From the closed position x 330 this
	/// ends at -270, the popped position. bPop is not changed here, and SetXingActive runs after
	/// 0.65 seconds with whatever bPop holds then.
	/// </summary>
	public void EffectMoveOut()
	{
		if (activeFuntionObj != null)
		{
			Vector3 localPosition = activeFuntionObj.transform.localPosition;
			localPosition.x -= 600f;
			CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(activeFuntionObj, 1f, localPosition, string.Empty, 0f);
			cTweenPosition.steeperCurves = true;
			cTweenPosition.method = CTweener.Method.EaseInOut;
			cTweenPosition.PlayForward();
			cTweenPosition.callback = OnSiderOnFinished;
			TimerManager.AddDelayTimer("CharacterContainer_Xing_Out", 0.65f, SetXingActive);
		}
	}

	/// <summary>
	/// Slides the panel 600 units right over 1 second, for example from -270 back to 330. The star
	/// effects are updated after 0.35 seconds, and the child-button panel is closed straight away
	/// even when activeFuntionObj is null.
	/// </summary>
	public void EffectMoveIn()
	{
		if (activeFuntionObj != null)
		{
			Vector3 localPosition = activeFuntionObj.transform.localPosition;
			localPosition.x += 600f;
			CTweenPosition cTweenPosition = TweenerManager.Instance.BeginPosition(activeFuntionObj, 1f, localPosition, string.Empty, 0f);
			cTweenPosition.steeperCurves = true;
			cTweenPosition.method = CTweener.Method.EaseInOut;
			cTweenPosition.PlayForward();
			cTweenPosition.callback = OnSiderOnFinished;
			TimerManager.AddDelayTimer("CharacterContainer_Xing_In", 0.35f, SetXingActive);
		}
		ShowChildBtnPanel(false, FunBtnDefine.Invalid, false);
	}

	/// <summary>
	/// The star and limit-pet effect objects are shown exactly when bPop is true; missing objects
	/// are skipped.
	/// </summary>
	private void SetXingActive()
	{
		if (bPop)
		{
			if (UI_xingxing_0827 != null)
			{
				UI_xingxing_0827.SetActive(true);
			}
			if (UI_LimitPet != null)
			{
				UI_LimitPet.SetActive(true);
			}
			return;
		}
		if (UI_xingxing_0827 != null)
		{
			UI_xingxing_0827.SetActive(false);
		}
		if (UI_LimitPet != null)
		{
			UI_LimitPet.SetActive(false);
		}
	}

	/// <summary>
	/// result carries the charge state, with 0 meaning nothing has been paid yet. The status needs
	/// both result 0 and the first-charge activity to be open.
	/// </summary>
	private void OnFristChargeChange(int result)
	{
		if (FunctionUnLockDataManager.CheckActivityOpenStatus(FunctionType.ShouChong) && result == 0)
		{
			SetActivityBtnStatus(FunBtnDefine.ShouChong, true);
		}
		else
		{
			SetActivityBtnStatus(FunBtnDefine.ShouChong, false);
		}
		// The button is only shown or hidden right away while the panel is popped. Otherwise the
		// stored status is used the next time it opens.
		if (bPop)
		{
			if (result == 0)
			{
				ShowActivityBtn(FunBtnDefine.ShouChong, true, true);
			}
			else
			{
				ShowActivityBtn(FunBtnDefine.ShouChong, false, true);
			}
		}
	}

	/// <summary>
	/// Handles the nation-war countdown event. It requires the GuoZhanOpen function, an active
	/// container, and exactly one argument holding the seconds left as a boxed int. Zero or fewer
	/// seconds ends the battle display.
	/// </summary>
	private void OnNaitonWarCountDownCallBack(params object[] args)
	{
		if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuoZhanOpen))
		{
			return;
		}
		if (!base.Active)
		{
			return;
		}
		if (args == null || args.Length != 1)
		{
			return;
		}
		int secondsLeft = (int)args[0];
		if (secondsLeft <= 0)
		{
			SetBattleEnd();
			return;
		}
		SetBattleCountDown(secondsLeft);
	}

	/// <summary>
	/// Does nothing once the war has ended or closed. Otherwise it enables the nation-war button
	/// and picks its sprite by whether this is a cross war. It then clears the NATIONWAR prompt and
	/// starts a count timer that calls OnBattleTimeUpdate.
	/// </summary>
	private void SetBattleCountDown(int count)
	{
		if (!NationData.NationWarEndOrClose())
		{
			SetActivityBtnStatus(FunBtnDefine.GuoZhan, true);
			UISprite activityBtn = GetActivityBtn(FunBtnDefine.GuoZhan);
			if (activityBtn != null)
			{
				if (ActiveFunctionPrompt.bIsCrossWar)
				{
					activityBtn.spriteName = "qunxiongzhulu";
				}
				else
				{
					activityBtn.spriteName = "guozhan";
				}
			}
			ActiveFunctionPrompt.SetFunctionValue(ActivePromptEm.NATIONWAR, false);
			if (bPop)
			{
				ShowActivityBtn(FunBtnDefine.GuoZhan, true, true);
			}
			// The timer is named so that SetBattleEnd and OnBattleTimeUpdate can stop it by that
			// name.
			TimerManager.AddTimerCount("SetBattleCountDown", count, OnBattleTimeUpdate);
		}
	}

	/// <summary>
	/// Stops the countdown timer and hides the nation-war button, immediately if the panel is
	/// popped.
	/// </summary>
	private void SetBattleEnd()
	{
		TimerManager.DestroyTimer("SetBattleCountDown");
		SetActivityBtnStatus(FunBtnDefine.GuoZhan, false);
		if (bPop)
		{
			ShowActivityBtn(FunBtnDefine.GuoZhan, false, true);
		}
	}

	/// <summary>
	/// Only positive counts update the label. In the ready phase it shows text nw_nationwar_101
	/// with the formatted time, and in the started phase nw_nationwar_102. In any other phase it
	/// stops the timer, hides the button and sets the label to an empty string.
	/// </summary>
	private void OnBattleTimeUpdate(int count, params object[] args)
	{
		if (count > 0)
		{
			string countDownText = string.Empty;
			if (NationData.NationWarReady())
			{
				countDownText = TextManager.GetString("nw_nationwar_101", GameDefine.ConvertSecsToTime(count));
			}
			else if (NationData.NationWarStart())
			{
				countDownText = TextManager.GetString("nw_nationwar_102", GameDefine.ConvertSecsToTime(count));
			}
			else
			{
				TimerManager.DestroyTimer("SetBattleCountDown");
				SetActivityBtnStatus(FunBtnDefine.GuoZhan, false);
				ShowActivityBtn(FunBtnDefine.GuoZhan, false, true);
			}
			mNwLabel.text = countDownText;
		}
	}

	/// <summary>
	/// Handles the election state event, which needs two arguments: a VarList and the int index of
	/// the state inside it. The election button is enabled while the state is at or after
	/// NATION_OFFICIAL_nominate and before NATION_OFFICIAL_end_vote. It is shown or hidden right
	/// away only if the panel is popped.
	/// </summary>
	private void OnNaitonSelectionStateCallBack(params object[] args)
	{
		if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuoWangXuanJu))
		{
			return;
		}
		if (!base.Active)
		{
			return;
		}
		if (args == null || args.Length != 2)
		{
			return;
		}
		SysUtils.VarList varList = args[0] as SysUtils.VarList;
		if (varList == null)
		{
			return;
		}
		int stateIndex = (int)args[1];
		NationData.ENationOfficialState eNationOfficialState = (NationData.ENationOfficialState)varList.GetInt(stateIndex++);
		if (eNationOfficialState >= NationData.ENationOfficialState.NATION_OFFICIAL_nominate && eNationOfficialState < NationData.ENationOfficialState.NATION_OFFICIAL_end_vote)
		{
			SetActivityBtnStatus(FunBtnDefine.GuoWangXuanJu, true);
			if (bPop)
			{
				ShowActivityBtn(FunBtnDefine.GuoWangXuanJu, true, true);
			}
		}
		else
		{
			SetActivityBtnStatus(FunBtnDefine.GuoWangXuanJu, false);
			if (bPop)
			{
				ShowActivityBtn(FunBtnDefine.GuoWangXuanJu, false, true);
			}
		}
	}
}
