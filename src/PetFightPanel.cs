/*
 * Shows a pop-up with two pet grids: a left list of every pet, with ready pets first in SortCD
 * order and exploring pets after, and a sliding pet list of non-exploring pets padded with empty
 * slots. OnShow subscribes to the pet manager's view events and server message 434, fills both
 * grids and starts a one-second countdown timer, and OnHide undoes each of these. Picking a left
 * row opens the pet list, and picking a different pet there sends a swap of the two. Each left
 * row's button sends a request on the pet or treasure-hunt channel, chosen by the pet's state.
 * Rows in cooldown are redrawn every second from cdRemainSeconds, which the timer decrements.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using SysUtils;
using UnityEngine;

public class PetFightPanel : IView
{
	private const int PET_MAX_COUNT = 20;

	private UIGrid mFastFightGrid;

	private TweenPosition petListTween;

	/// <summary>
	/// Row picked in the left grid, whose mScripts[2] is its highlight; the pet list acts on it,
	/// and it is cleared once a swap is sent.
	/// </summary>
	private UIGridItem lastSelectedItem;

	private UIGrid mPetListGrid;

	/// <summary>
	/// Row picked in the pet list, whose mScripts[1] is its highlight.
	/// </summary>
	private UIGridItem lastSelectedPetItem;

	/// <summary>
	/// IDs of pets whose countdown is running. An ID is added only on the first render of a cooling
	/// row, so cdRemainSeconds is seeded once from the clock and WorkCDTimer counts it down from
	/// there.
	/// </summary>
	private List<string> timerList = new List<string>();

	/// <summary>
	/// After the first UpdateFastFightGrid(bool) call this refers to the manager's own dictionary,
	/// not a copy.
	/// </summary>
	private Dictionary<string, PetInfoVo> petVoDic = new Dictionary<string, PetInfoVo>();

	/// <summary>
	/// Grid index of the left row whose highlight survives redraws; -1 means nothing has been
	/// picked.
	/// </summary>
	private int lastSelectedIndex = -1;

	private List<object> petFightList = new List<object>();

	private List<object> petInfoList = new List<object>();

	public PetFightPanel() : base("PetFightPanel")
	{
		this.isPop = true;
	}

	/// <summary>
	/// Each grid gets its row renderer (the UIGridItem overloads below) and its select handler
	/// before StartCustom.
	/// </summary>
	public override void OnStart()
	{
		this.petListTween = base.GetChild<TweenPosition>("PetList/BgFrame");
		this.mFastFightGrid = base.GetChild<UIGrid>("LeftPart/FightList/UIGrid");
		this.mFastFightGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdateFastFightGrid));
		this.mFastFightGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickFastFightIconItem);
		this.mFastFightGrid.StartCustom();
		this.mPetListGrid = base.GetChild<UIGrid>("PetList/BgFrame/UIGrid");
		this.mPetListGrid.BindCustomCallBack(new UIGrid.OnUpdateDataRow(this.UpdatePetListGrid));
		this.mPetListGrid.SelectItem = new UIGrid.OnSelectEvent(this.ClickPetListIconItem);
		this.mPetListGrid.StartCustom();
	}

	public override void OnShow()
	{
		PetDataManager petDataManager = Instance.Get<PetDataManager>();
		if (petDataManager != null)
		{
			if (petDataManager.onViewAddDelegate != null)
			{
				// Subscriptions made here are removed in OnHide and made again on each show.
				petDataManager.onViewAddDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_add));
			}
			if (petDataManager.onViewRemoveDelegate != null)
			{
				petDataManager.onViewRemoveDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_remove));
			}
			if (petDataManager.onViewChangeDelegate != null)
			{
				petDataManager.onViewChangeDelegate.AppendCalls(new UserDelegate.OnCallBack(this.on_view_object_property_change));
			}
		}
		CustomSystem.RegistCustomCallback(434, new CustomSystem.OnCustom(this.OnPetMessageCallback));
		GUIManager.NormalAddLayer(this);
		// Must run before UpdatePetListGrid, because it is what loads petVoDic from the manager;
		// on a first show the pet list would otherwise read the empty initial dictionary. false
		// adds data to grids that OnHide left empty.
		this.UpdateFastFightGrid(false);
		this.UpdatePetListGrid(false);
		// The same timer name is used by DestroyTimer in OnHide.
		TimerManager.AddTimerRepeat("PetFastWorkCD", 1f, new TimerManager.TimerManagerHandler(this.WorkCDTimer));
	}

	public override void OnHide()
	{
		PetDataManager petDataManager = Instance.Get<PetDataManager>();
		if (petDataManager != null)
		{
			if (petDataManager.onViewAddDelegate != null)
			{
				petDataManager.onViewAddDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_add));
			}
			if (petDataManager.onViewRemoveDelegate != null)
			{
				petDataManager.onViewRemoveDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_remove));
			}
			if (petDataManager.onViewChangeDelegate != null)
			{
				petDataManager.onViewChangeDelegate.RemoveCalls(new UserDelegate.OnCallBack(this.on_view_object_property_change));
			}
		}
		CustomSystem.UnRegistCustomCallback(434, new CustomSystem.OnCustom(this.OnPetMessageCallback));
		this.petFightList.Clear();
		this.petInfoList.Clear();
		// With timerList empty, the next show seeds each countdown again from the clock instead of
		// reusing stale cdRemainSeconds values.
		this.timerList.Clear();
		this.mFastFightGrid.ClearCustomGrid();
		this.mPetListGrid.ClearCustomGrid();
		TimerManager.DestroyTimer("PetFastWorkCD");
	}

	public override void OnDestroy()
	{
		this.mFastFightGrid = null;
		this.petListTween = null;
		if (this.timerList != null)
		{
			this.timerList.Clear();
		}
		// Only the reference is dropped; the shared manager dictionary is not cleared.
		this.petVoDic = null;
		this.lastSelectedItem = null;
		this.mPetListGrid = null;
		this.lastSelectedPetItem = null;
		if (this.petFightList != null)
		{
			this.petFightList.Clear();
		}
		if (this.petInfoList != null)
		{
			this.petInfoList.Clear();
		}
		base.OnDestroy();
	}

	private void UpdateFastFightGrid(bool update)
	{
		this.petFightList.Clear();
		this.petVoDic = Instance.Get<PetDataManager>().petVoDic;
		List<PetInfoVo> readyList = new List<PetInfoVo>();
		List<PetInfoVo> exploringList = new List<PetInfoVo>();
		foreach (KeyValuePair<string, PetInfoVo> pair in this.petVoDic)
		{
			PetInfoVo pet = pair.Value;
			if (this.IsPetExploring(pet.fightState))
			{
				exploringList.Add(pet);
			}
			else
			{
				readyList.Add(pet);
			}
		}
		// Only ready pets are sorted; exploring pets keep the dictionary's enumeration order at
		// the end.
		readyList.Sort(new Comparison<PetInfoVo>(PetDataManager.SortCD));
		for (int i = 0; i < readyList.Count; i++)
		{
			this.petFightList.Add(readyList[i]);
		}
		for (int j = 0; j < exploringList.Count; j++)
		{
			this.petFightList.Add(exploringList[j]);
		}
		// true replaces the grid's whole data list; false appends to it.
		if (update)
		{
			this.mFastFightGrid.UpdateCustomDataListAll(this.petFightList);
		}
		else
		{
			this.mFastFightGrid.AddCustomDataList(this.petFightList);
		}
	}

	/// <summary>
	/// Draws one left row; mScripts slots 0 to 4 hold head, state label, highlight, button label
	/// and quality frame.
	/// </summary>
	private void UpdateFastFightGrid(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		PetInfoVo petInfoVo = item.oData as PetInfoVo;
		UITexture headTexture = item.mScripts[0] as UITexture;
		UILabel stateLabel = item.mScripts[1] as UILabel;
		UISprite selectedSprite = item.mScripts[2] as UISprite;
		UILabel buttonLabel = item.mScripts[3] as UILabel;
		UISprite qualitySprite = item.mScripts[4] as UISprite;
		int index = item.GetIndex();
		// Rows are reused, so the highlight is switched off on any row not at the selected index;
		// it is never switched on here.
		if (this.lastSelectedIndex != index)
		{
			selectedSprite.gameObject.SetActive(false);
		}
		ItemInfo itemInfo = ItemManager.GetItemInfo(petInfoVo.activeItem);
		qualitySprite.spriteName = UtilTools.StringBuilder(new object[]
		{
			"quality",
			itemInfo.iColorLevel.ToString()
		});
		PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfoVo.petID, petInfoVo.starLevel);
		bool needTexture = false;
		// The texture is reloaded only when missing or named differently from headPic, so the
		// per-second redraws of cooling rows do not reload it.
		if (headTexture.mainTexture == null)
		{
			needTexture = true;
		}
		else if (!headTexture.mainTexture.name.Equals(starInfoByIDAndStarLevel.headPic))
		{
			needTexture = true;
		}
		if (needTexture)
		{
			UtilTools.SetMainTexture(headTexture, UtilTools.StringBuilder(new object[]
			{
				ResourceDefine.IconPeteadPath,
				starInfoByIDAndStarLevel.headPic
			}));
		}
		if (petInfoVo.fightState == 1)
		{
			stateLabel.text = TextManager.GetUIString("UI210099");
			buttonLabel.text = TextManager.GetUIString("UI210094");
		}
		else if (this.IsPetExploring(petInfoVo.fightState))
		{
			stateLabel.text = TextManager.GetUIString("UIPExplore030");
			buttonLabel.text = TextManager.GetUIString("UIPExplore009");
		}
		else
		{
			long totleSeconds = GameDefine.GetTotleSeconds();
			// A pet is cooling while now is before lastRestTime + deadCD.
			if (totleSeconds < petInfoVo.lastRestTime + petInfoVo.deadCD)
			{
				if (!CrossServerFightManager.IsCheckCrossFightScene())
				{
					// First render of a cooling pet: seed its remaining time from the clock and
					// register it for the countdown. Later renders just show the ticked value.
					if (!this.timerList.Contains(petInfoVo.petID))
					{
						long remain = petInfoVo.lastRestTime + petInfoVo.deadCD - totleSeconds;
						// Clamp so the countdown never exceeds one full cooldown, e.g. deadCD 300
						// with lastRestTime 20 seconds ahead of now gives 320, cut to 300.
						if (remain > petInfoVo.deadCD)
						{
							remain = petInfoVo.deadCD;
						}
						petInfoVo.cdRemainSeconds = remain;
						this.timerList.Add(petInfoVo.petID);
						stateLabel.text = LabelTool.RedString(PetTool.ConvertToSeconds((int)petInfoVo.cdRemainSeconds));
						buttonLabel.text = TextManager.GetUIString("UI210095");
					}
					else
					{
						stateLabel.text = LabelTool.RedString(PetTool.ConvertToSeconds((int)petInfoVo.cdRemainSeconds));
						buttonLabel.text = TextManager.GetUIString("UI210095");
					}
				}
				else
				{
					// In a cross-server fight scene the button's enclosing sprite is hidden
					// instead of showing the countdown.
					UISprite buttonSprite = NGUITools.FindInParents<UISprite>(buttonLabel.gameObject);
					buttonSprite.gameObject.SetActive(false);
				}
			}
			else
			{
				// Cooldown over by the clock, so any running countdown for this pet stops.
				if (this.timerList.Contains(petInfoVo.petID))
				{
					this.timerList.Remove(petInfoVo.petID);
				}
				stateLabel.text = TextManager.GetUIString("UI210100");
				buttonLabel.text = TextManager.GetUIString("UI210093");
			}
		}
	}

	private void ClickFastFightIconItem(int selectedItem, bool active, bool select)
	{
		// Deselect and inactive events are ignored.
		if (!active || !select)
		{
			return;
		}
		if (this.lastSelectedItem != null)
		{
			this.lastSelectedItem.mScripts[2].gameObject.SetActive(false);
		}
		this.lastSelectedItem = this.mFastFightGrid.GetSelectedGridItem();
		if (this.lastSelectedItem == null)
		{
			return;
		}
		PetInfoVo petInfoVo = this.lastSelectedItem.oData as PetInfoVo;
		// Exploring pets cannot be picked: a tip is shown, the highlight stays off and the pet
		// list does not open.
		if (this.IsPetExploring(petInfoVo.fightState))
		{
			SystemText.ShowMsgTips(TextManager.GetString("UIPExplore040"), PromptType.Style.OK);
		}
		else
		{
			this.lastSelectedItem.mScripts[2].gameObject.SetActive(true);
			this.lastSelectedIndex = this.lastSelectedItem.GetIndex();
			this.PopPetList(true);
		}
	}

	private bool IsPetExploring(int fightState)
	{
		// States 2, 3 and 4 all count as exploring; state 1 is handled on its own by the row and
		// button code.
		return fightState == 2 || fightState == 4 || fightState == 3;
	}

	public override void OnClick(GameObject sender, object param)
	{
		if (sender.name.Equals("OpeButton"))
		{
			// The button sits directly under the grid row that carries the pet data.
			UIGridItem gridItem = sender.transform.parent.GetComponent<UIGridItem>();
			if (gridItem != null)
			{
				PetInfoVo petInfoVo = gridItem.oData as PetInfoVo;
				if (petInfoVo.fightState == 1)
				{
					// deadCD / 60 truncates, so a 90-second cooldown shows as 1.
					string content = string.Format(TextManager.GetUIString("UI210105"), petInfoVo.deadCD / 60);
					PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
					promptType.style = PromptType.Style.CANCEL;
					promptType.layer = 3;
					promptType.title = string.Empty;
					promptType.content = content;
					promptType.callback_ok = new PromptType.CallFunction(this.RestPetConfirm);
					promptType.okParam = petInfoVo;
					GUIManager.ShowView<SystemPrompt>(promptType);
				}
				else if (this.IsPetExploring(petInfoVo.fightState))
				{
					// In a nation war scene with the cross-war flag set, only an OK message with
					// no callback is shown, so nothing is sent.
					if (NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar)
					{
						SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UIPExplore041"), PromptType.Style.OK, null, null, null, null);
					}
					else
					{
						SystemPrompt.ShowMsgBox(TextManager.GetUIString("UI30108"), TextManager.GetString("UIPExplore031"), PromptType.Style.CANCEL, new PromptType.CallFunction(this.ConfimCallbackPet), petInfoVo.uniqueID, null, null);
					}
				}
				else
				{
					long totleSeconds = GameDefine.GetTotleSeconds();
					if (totleSeconds < petInfoVo.lastRestTime + petInfoVo.deadCD)
					{
						if (CrossResourceWarManager.IsCrossResourceWarScene())
						{
							SystemText.ShowMsgTips(TextManager.GetString("sys_info_CrossResourceWar_PetInfo"), PromptType.Style.OK);
						}
						else
						{
							// Cost scales with the share of cooldown left and rounds up, clamped
							// to 1 through clearDCD, e.g. 150 of 600 seconds left with clearDCD 10
							// gives 2.5, so 3.
							int cost = Mathf.CeilToInt((petInfoVo.lastRestTime + petInfoVo.deadCD - totleSeconds) / (float)petInfoVo.deadCD * petInfoVo.clearDCD);
							if (cost > petInfoVo.clearDCD)
							{
								cost = petInfoVo.clearDCD;
							}
							if (cost < 1)
							{
								cost = 1;
							}
							string clearContent = string.Format(TextManager.GetUIString("UI210104"), cost);
							PromptType clearPrompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
							clearPrompt.style = PromptType.Style.CANCEL;
							clearPrompt.layer = 3;
							clearPrompt.title = string.Empty;
							clearPrompt.content = clearContent;
							clearPrompt.callback_ok = new PromptType.CallFunction(this.ConfirmClearCD);
							clearPrompt.okParam = petInfoVo;
							GUIManager.ShowView<SystemPrompt>(clearPrompt);
						}
					}
					else
					{
						// OperateType is set before the request: 3 when onFightPetVo is set, 1
						// otherwise.
						if (Instance.Get<PetDataManager>().onFightPetVo != null)
						{
							Instance.Get<PetDataManager>().OperateType = 3;
						}
						else
						{
							Instance.Get<PetDataManager>().OperateType = 1;
						}
						GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, new object[]
						{
							7,
							petInfoVo.uniqueID
						});
					}
				}
			}
		}
	}

	private void RestPetConfirm(PromptType data)
	{
		PetInfoVo petInfoVo = data.okParam as PetInfoVo;
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, new object[]
		{
			8,
			petInfoVo.uniqueID
		});
	}

	private void ConfirmClearCD(PromptType data)
	{
		PetInfoVo petInfoVo = data.okParam as PetInfoVo;
		long totleSeconds = GameDefine.GetTotleSeconds();
		// Time passes while the prompt is open, so the cooldown is checked again; if it has ended,
		// only an alert is shown.
		if (totleSeconds >= petInfoVo.lastRestTime + petInfoVo.deadCD)
		{
			PetTool.Alert(TextManager.GetUIString("UI210108"));
		}
		else
		{
			// In a CVC war scene the clear request is not sent.
			if (CVCWarManager.IsCVCWarScene())
			{
				SystemText.ShowMsgTips(TextManager.GetUIString("UICVCWar034"), PromptType.Style.OK);
				return;
			}
			Instance.Get<PetDataManager>().OperateType = 2;
			GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, new object[]
			{
				10,
				petInfoVo.uniqueID
			});
		}
	}

	private void ConfimCallbackPet(PromptType data)
	{
		string uniqueID = string.Empty;
		// okParam holds the uniqueID string passed to ShowMsgBox in OnClick.
		uniqueID = (string)data.okParam;
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, new object[]
		{
			4,
			uniqueID,
			0
		});
	}

	private void WorkCDTimer()
	{
		// Walks backwards so RemoveAt does not skip the next entry. Entries are looked up in
		// petVoDic by the IDs stored in timerList.
		for (int i = this.timerList.Count - 1; i >= 0; i--)
		{
			PetInfoVo petInfoVo = this.petVoDic[this.timerList[i]];
			petInfoVo.cdRemainSeconds -= 1L;
			if (petInfoVo.cdRemainSeconds <= 0L)
			{
				this.timerList.RemoveAt(i);
			}
			// The row is redrawn even after removal, so the clock check in the renderer decides
			// whether it shows ready or, if time remains by the clock, starts a fresh countdown.
			this.mFastFightGrid.UpdateCustomData(petInfoVo);
		}
	}

	private void UpdatePetListGrid(bool update)
	{
		this.petInfoList.Clear();
		this.petInfoList = new List<object>(20);
		List<PetInfoVo> availableList = new List<PetInfoVo>();
		foreach (KeyValuePair<string, PetInfoVo> pair in this.petVoDic)
		{
			PetInfoVo pet = pair.Value;
			if (!this.IsPetExploring(pet.fightState))
			{
				availableList.Add(pet);
			}
		}
		availableList.Sort(new Comparison<PetInfoVo>(PetDataManager.SortCD));
		for (int i = 0; i < availableList.Count; i++)
		{
			this.petInfoList.Add(availableList[i]);
		}
		// Padding counts every pet in the dictionary, exploring ones included, so 5 pets with 2
		// exploring give 3 pet entries plus 15 empty slots, and 20 or more pets give no padding.
		for (int j = this.petVoDic.Count; j < 20; j++)
		{
			PetInfoVo petInfoVo = new PetInfoVo();
			petInfoVo.isActivated = false;
			this.petInfoList.Add(petInfoVo);
		}
		if (update)
		{
			this.mPetListGrid.UpdateCustomDataListAll(this.petInfoList);
		}
		else
		{
			this.mPetListGrid.AddCustomDataList(this.petInfoList);
		}
	}

	/// <summary>
	/// Draws one pet list slot; mScripts slots 0 to 2 hold head, highlight and quality frame.
	/// </summary>
	private void UpdatePetListGrid(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		PetInfoVo petInfoVo = item.oData as PetInfoVo;
		UITexture headTexture = item.mScripts[0] as UITexture;
		UISprite selectedSprite = item.mScripts[1] as UISprite;
		UISprite qualitySprite = item.mScripts[2] as UISprite;
		// The highlight is cleared on every redraw, so a refresh of the list drops the visible
		// selection.
		selectedSprite.gameObject.SetActive(false);
		if (petInfoVo.isActivated)
		{
			ItemInfo itemInfo = ItemManager.GetItemInfo(petInfoVo.activeItem);
			qualitySprite.spriteName = UtilTools.StringBuilder(new object[]
			{
				"quality",
				itemInfo.iColorLevel.ToString()
			});
			PetStarUp starInfoByIDAndStarLevel = PetConfigManager.GetStarInfoByIDAndStarLevel(petInfoVo.petID, petInfoVo.starLevel);
			bool needTexture = false;
			if (headTexture.mainTexture == null)
			{
				needTexture = true;
			}
			else if (!headTexture.mainTexture.name.Equals(starInfoByIDAndStarLevel.headPic))
			{
				needTexture = true;
			}
			if (needTexture)
			{
				UtilTools.SetMainTexture(headTexture, UtilTools.StringBuilder(new object[]
				{
					ResourceDefine.IconPeteadPath,
					starInfoByIDAndStarLevel.headPic
				}));
			}
			// Head and quality are made visible for every activated pet, whether or not the
			// texture changed.
			headTexture.gameObject.SetActive(true);
			qualitySprite.gameObject.SetActive(true);
		}
		else
		{
			// Placeholder slots show no head or quality frame.
			headTexture.gameObject.SetActive(false);
			qualitySprite.gameObject.SetActive(false);
		}
	}

	private void ClickPetListIconItem(int selectedItem, bool active, bool select)
	{
		if (!active || !select)
		{
			return;
		}
		if (this.lastSelectedPetItem != null)
		{
			this.lastSelectedPetItem.mScripts[1].gameObject.SetActive(false);
		}
		this.lastSelectedPetItem = this.mPetListGrid.GetSelectedGridItem();
		if (this.lastSelectedPetItem == null)
		{
			return;
		}
		// A left row must be picked first, since the swap needs both pets.
		if (this.lastSelectedItem == null)
		{
			PetTool.Alert(TextManager.GetUIString("UI210101"));
			return;
		}
		PetInfoVo petInfoVo = this.lastSelectedPetItem.oData as PetInfoVo;
		if (petInfoVo.isActivated)
		{
			PetInfoVo fightPetVo = this.lastSelectedItem.oData as PetInfoVo;
			this.lastSelectedPetItem.mScripts[1].gameObject.SetActive(true);
			// Picking the same pet as the left row sends nothing and leaves both selections in
			// place.
			if (!fightPetVo.petID.Equals(petInfoVo.petID))
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, new object[]
				{
					9,
					fightPetVo.objIndex,
					petInfoVo.objIndex
				});
				// After the swap request both selections are cleared and the left highlight is
				// turned off.
				this.lastSelectedPetItem = null;
				this.lastSelectedItem.mScripts[2].gameObject.SetActive(false);
				this.lastSelectedItem = null;
			}
		}
	}

	private void PopPetList(bool direction)
	{
		// true plays the tween forward, opening the list.
		this.petListTween.Play(direction);
	}

	private void OnPetMessageCallback(VarList args)
	{
		// The result code is read from argument index 2.
		int result = args.GetInt(2);
		if (result == 22)
		{
			PetTool.Alert(TextManager.GetUIString("UI210102"));
		}
		else if (result == 21)
		{
			PetTool.Alert(TextManager.GetUIString("UI210103"));
		}
		else if (result == 20)
		{
			// Code 20 closes the whole panel; codes 21, 22 and 25 only show alerts.
			GUIManager.DestroyView("PetFightPanel");
		}
		else if (result == 25)
		{
			PetTool.Alert(TextManager.GetUIString("UIGVG_Star_004"));
		}
	}

	public void on_view_add(params object[] args)
	{
		// Arguments are the view ID and object ID; only view 12 is handled.
		int viewId = (int)args[0];
		int objId = (int)args[1];
		if (viewId == 12)
		{
			IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(viewId, objId);
			if (viewObj != null)
			{
				string config = string.Empty;
				viewObj.QueryPropString("Config", ref config);
				// The object's Config string is the key into the manager's dictionary, whose
				// indexer throws if the key is absent.
				PetInfoVo petInfoVo = Instance.Get<PetDataManager>().petVoDic[config];
				this.petVoDic[config] = petInfoVo;
				// true makes both grids replace their data with the rebuilt lists.
				this.UpdateFastFightGrid(true);
				this.UpdatePetListGrid(true);
			}
		}
	}

	/// <summary>
	/// Removals trigger no refresh of either grid.
	/// </summary>
	public void on_view_remove(params object[] args)
	{
	}

	/// <summary>
	/// Handles a property change the same way on_view_add handles an addition.
	/// </summary>
	public void on_view_object_property_change(params object[] args)
	{
		int viewId = (int)args[0];
		int objId = (int)args[1];
		if (viewId == 12)
		{
			IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(viewId, objId);
			if (viewObj != null)
			{
				string config = string.Empty;
				viewObj.QueryPropString("Config", ref config);
				PetInfoVo petInfoVo = Instance.Get<PetDataManager>().petVoDic[config];
				this.petVoDic[config] = petInfoVo;
				this.UpdateFastFightGrid(true);
				this.UpdatePetListGrid(true);
			}
		}
	}
}
