/*
 * Drives the match-info tab of the cross-server guild league panel: a six-step progress strip, the
 * guild sign-up button, the personal sign-up button, two countdowns and a pop-up award grid. Init
 * binds widgets once. Refresh shows the tab, subscribes to league info and personal-state
 * callbacks, and redraws from the shared GuildCrossGameData crossleagueData; JustHide and
 * OnDispose undo the subscriptions and timers. The guild and personal button states are properties
 * whose setters relabel and enable or disable their buttons, so assigning them is what updates the
 * UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildMatchInfo : IGuildCrossPanelTab {
	/// <summary>
	/// Number of visible steps; RefreshMain expects nine match times, mapping the last five onto
	/// label slots 1 to 5 and the first four onto slot 0.
	/// </summary>
	private const int mTotallStep = 6;
	private GameObject m_prefab = null;
	//计时Label
	private UILabel stageTimeLabel;
	//参与帮派按钮
	private GameObject joinMatchBtn;
	//参与帮派按钮文字
	private UILabel joinMatchBtnLable;
	private UISprite mjoinMatchSprite;

	//个人报名时间
	private UILabel persontime;
	//个人报名按钮
	private GameObject personMatchBtn;
	//个人报名文字
	private UILabel personBtnLable;
	private UISprite personBtnSprite;

	//背景图片
	private UITexture bgTex;
	//帮助按钮
	private GameObject helpBtn;
	//联赛排行
	private GameObject honorBtn;
	//查询奖池
	private GameObject queryAwardBtn;
	//奖池
	private GameObject mAwardPools;
	//关闭奖池
	private GameObject mAwardClose;
	//奖池Grid
	private UIGrid mAwardGrid;
	//最佳成绩
	private UILabel mBestScore;
	//联赛规则
	private UILabel mRuleInfo;
	//周期计时句柄
	string periodTimerKey = "periodTimer";
	string personTimerKey = "personTimerKey";
	//联赛按钮状态文本
	List<string> mBtnStateStrlist = new List<string>() 
	{
		"UILeagueWar27" ,//"{0}分前可参加",
		"UILeagueWar27" , // "{0}分前可参加",
		"UILeagueWar29" , // "等待大于1000的所有帮派确认后可取消",
		"UILeagueWar29" , // "正在等待大于1000的所有帮派确认后可取消",
		"UILeagueWar30" , // "{0}分前可取消",
		"UILeagueWar31" , // "帮派已参加，无法取消",
		"UILeagueWar32" , // "帮派无法参赛，请联系GM",
		"UI231025" ,// "你的帮派兑换的跨服联赛奖励不足，提升帮派战力可获得相应的跨服联赛排行奖励",
		"UILeagueWar26",// "已报名"
	};
	/// <summary>
	/// Award rows boxed as objects for the grid's custom data list; rebuilt by SetLeagueAwards.
	/// </summary>
	private List<object> mawardlist = new List<object>();
	//帮派按钮状态
	private int _btnstate = -1;
	//个人报名状态
	private List<string> mPersonBtnStrList = new List<string>()
	{
		"UI231020","UILeagueWar30","UI231020" 
	};
	/// <summary>
	/// Starts at -1, outside the three text keys, so the personal button is left untouched until a
	/// state arrives.
	/// </summary>
	private int _presonbtnstate = -1;
	//报名收取费用
	private int mCostgold = 0;

	/// <summary>
	/// Per-step name and time labels, filled from children L0..L5 and T0..T5 in OnStart.
	/// </summary>
	private UILabel[] mSteps = new UILabel[mTotallStep];
	private UILabel[] mStateTimes = new UILabel[mTotallStep];
	private UISlider mProcess;

	public GuildMatchInfo(GameObject go)
	{
		if (go == null)
		{
			LogSystem.Log("GuildMatchInfo GameObject is null,please check GuildCrossPanel prefab!");
		}
		m_prefab = go;
	}
	/// <summary>
	/// 按钮,状态 属性
	/// </summary>
	public int BtnState
	{
		get { return _btnstate; }
		// Any assignment, even of the same value, reruns OnButtonChange and so restarts the period
		// countdown.
		set {
			_btnstate = value;
			OnButtonChange();
		}
	}
	/// <summary>
	///按钮 个人 状态 属性
	/// </summary>
	private int PresonBtnState
	{
		get { return _presonbtnstate; }
		set
		{
			_presonbtnstate = value;
			// Out-of-range values are still stored, so the getter returns them and OnClick ignores
			// them, but the label and button keep their previous look.
			if (_presonbtnstate < 0 || _presonbtnstate > mPersonBtnStrList.Count - 1)
			{
				return;
			}
			personBtnLable.text = TextManager.GetUIString(mPersonBtnStrList[_presonbtnstate]);
			// States 0 and 1 keep the button clickable, and OnClick sends 16 with 0 or 1 for them;
			// state 2 tints it black and disables its collider.
			switch (_presonbtnstate)
			{
				case 0:
					SetButtonState(true, personMatchBtn,personBtnSprite);
					break;
				case 1:
					SetButtonState(true, personMatchBtn, personBtnSprite);
					break;
				case 2:
					SetButtonState(false, personMatchBtn, personBtnSprite);
					break;
				default:
					break;
			}
		}
	}
	/// <summary>
	/// 按钮状态 设置按钮颜色 文本颜色 禁用
	/// </summary>
	private void OnButtonChange()
	{

		// Valid states are 0 to 8, one per entry of mBtnStateStrlist; anything else logs an error
		// and also skips the timer restart.
		if (BtnState > mBtnStateStrlist.Count - 1 || BtnState < 0)
		{
			LogSystem.LogError("BtnState:" + BtnState);
			return;
		}
		joinMatchBtnLable.text = TextManager.GetUIString(mBtnStateStrlist[BtnState]);
		// States 0, 2, 5 and 8 disable the join button; 1, 3, 4, 6 and 7 enable it, though OnClick
		// acts only on 1, 3 and 4.
		switch (BtnState)
		{
			case 0:
				SetButtonState(false, joinMatchBtn,mjoinMatchSprite);
				break;
			case 1:
				SetButtonState(true, joinMatchBtn, mjoinMatchSprite);
				break;
			case 2:
				SetButtonState(false, joinMatchBtn, mjoinMatchSprite);
				break;
			case 3:
				SetButtonState(true, joinMatchBtn, mjoinMatchSprite);
				break;
			case 4:
				SetButtonState(true, joinMatchBtn, mjoinMatchSprite);
				break;
			case 5:
				SetButtonState(false, joinMatchBtn, mjoinMatchSprite);
				break;
			case 6:
				SetButtonState(true, joinMatchBtn, mjoinMatchSprite);
				break;
			case 7:
				SetButtonState(true, joinMatchBtn, mjoinMatchSprite);
				break;
			case 8:
				SetButtonState(false, joinMatchBtn, mjoinMatchSprite);
				break;
			default:
				break;
		}
		// The countdown restarts from crossleagueData.time, which PeriodTimerCount keeps writing
		// back, so a state change resumes from the seconds left.
		TimerManager.DestroyTimer(periodTimerKey);
		if (GuildCrossGameData.Instance().crossleagueData.time > 0)
		{
			TimerManager.AddTimerCount(periodTimerKey, GuildCrossGameData.Instance().crossleagueData.time, PeriodTimerCount);
		}
		else//如果当前时间<=0也要显示“”。否则状态已改变，被取消奖励等显示错误
		{
			stageTimeLabel.text = string.Empty;
		}
	}
	/// <summary>
	/// 按钮状态(禁用,设色,启用)
	/// </summary>
	/// <param name="state"></param>
	/// <param name="button"></param>
	private void SetButtonState(bool state, GameObject button, UISprite sprite)
	{
		// Disabled means a black tint and a disabled collider, so the button stops receiving
		// clicks; enabled restores white.
		if (sprite == null || button == null)
		{
			return;
		}
		//设置颜色
		sprite.color = state == false ? ColorDefine.Black : ColorDefine.White;
		//启用禁用
		button.collider.enabled = state;
	}

	public void Init()
	{
		OnStart();
	}

	private void SetCurrentStep(int current)
	{
		// Negative steps clamp to 0; a step above 6 is ignored, leaving colours and slider
		// unchanged.
		if (current < 0)
		{
			current = 0;
		}
		if (current > mTotallStep)
		{
			return;
		}
		for (int i = 0; i < mTotallStep; i++)
		{
			mSteps[i].color = (i == current) ? ColorDefine.Yellow : ColorDefine.Grey;
		}
		// The slider fills by step: step 2 gives (2 + 1) / 6 = 0.5.
		mProcess.value = (float)(current + 1) / mTotallStep;
	}
	private void OnStart()
	{
		for (int i = 0; i < mTotallStep; i++)
		{
			// Paths are built by appending the index, e.g. Progress/Steps/L3 for i = 3; m_prefab
			// must already be set by the constructor.
			mSteps[i] = IView.GetChild<UILabel>(UtilTools.StringBuilder("Progress/Steps/L",i), m_prefab);
			mStateTimes[i] = IView.GetChild<UILabel>(UtilTools.StringBuilder("Progress/Times/T",i), m_prefab);
		}
		mProcess = IView.GetChild<UISlider>("Progress/Slider", m_prefab);

		honorBtn = IView.GetChild("RightPart/RulePart/HonorBtn", m_prefab);
		queryAwardBtn = IView.GetChild("RightPart/StatePart/AwardBtn", m_prefab);
		mAwardPools = IView.GetChild("AwardPools", m_prefab);
		mAwardClose = IView.GetChild("AwardPools/close", m_prefab);
		mAwardGrid = IView.GetChild<UIGrid>("AwardPools/UISrollView/UIGrid", m_prefab);

		mBestScore = IView.GetChild<UILabel>("RightPart/StatePart/Score", m_prefab);
		//参赛倒计时
		stageTimeLabel = IView.GetChild<UILabel>("RightPart/StatePart/JoinBtn/PeriodTime", m_prefab);
		//参赛按钮
		joinMatchBtn = IView.GetChild("RightPart/StatePart/JoinBtn", m_prefab);
		joinMatchBtnLable = IView.GetChild<UILabel>("RightPart/StatePart/JoinBtn/Label", m_prefab);
		mjoinMatchSprite = IView.GetChild<UISprite>("RightPart/StatePart/JoinBtn", m_prefab);
		//个人报名倒计时
		persontime = IView.GetChild<UILabel>("RightPart/StatePart/PresonMatch/PeriodTime", m_prefab);
		personMatchBtn = IView.GetChild("RightPart/StatePart/PresonMatch", m_prefab);
		personBtnLable = IView.GetChild<UILabel>("RightPart/StatePart/PresonMatch/Label", m_prefab);
		personBtnSprite = IView.GetChild<UISprite>("RightPart/StatePart/PresonMatch", m_prefab); 
		

		bgTex = IView.GetChild<UITexture>("RightPart/MapBgTex", m_prefab);
		UtilTools.SetMainTexture(bgTex, UtilTools.StringBuilder(ResourceDefine.UITexPath,"BackGrounds/crossbeijing"));
		//帮助跳转帮助界面
		helpBtn = IView.GetChild("RightPart/RulePart/HelpBtn", m_prefab);

		mRuleInfo = IView.GetChild<UILabel>("RightPart/RulePart/GameObject/Rule1", m_prefab);
		mRuleInfo.text = UILabel.ForceBR( TextManager.GetUIString("UILeagueWar84")); 

		if (mAwardPools != null)
		{
			mAwardPools.gameObject.SetActive(false);
		}
		
		// Sign-up cost for the league match type; it stays 0 when no condition row exists, and the
		// confirm prompt and ingot check then use 0.
		League_conditionDataVo conditiondata = GuildCrossData.GetLeague_ConditionData(League_conditionDataVo.MatchType.LeagueWar);
		if (conditiondata != null)
		{
			mCostgold = conditiondata.Cost; 
		}
		
		// Callbacks are bound before StartCustom and before data is added, so each row is drawn by
		// OnGridChange and sub-item clicks reach OnClickSubItem.
		mAwardGrid.BindCustomCallBack(OnGridChange);
		mAwardGrid.fnonClickSubItem = this.OnClickSubItem;
		mAwardGrid.StartCustom();
		SetLeagueAwards(); 
	}
	/// <summary>
	/// 设置联赛奖励
	/// </summary>
	private void SetLeagueAwards()
	{
		mawardlist.Clear();
		List<League_awardDataVo> awardlist = GuildCrossData.GetLeagueAwards();
		// Null entries are dropped; an empty or missing list leaves the grid's earlier data in
		// place.
		if (awardlist != null && awardlist.Count > 0)
		{
			for (int i = 0; i < awardlist.Count; i++)
			{
				if (awardlist[i] != null) 
				{
					mawardlist.Add(awardlist[i]);
				}
			}
			mAwardGrid.ClearCustomData();
			mAwardGrid.AddCustomDataList(mawardlist);
		}
	}
	private void OnGridChange(UIGridItem item)
	{
		if (item == null || item.mScripts == null || item.oData == null)
		{
			return;
		}
		// Slot 0 of mScripts is the title label and slots 1 to 7 are item frames; all frames are
		// hidden first, then award item i is shown in frame i + 1.
		League_awardDataVo data = (League_awardDataVo)item.oData;
		UILabel titen = (UILabel)item.mScripts[0];
		for(int i = 1;i < 8; i++)
		{
			UISprite itemSprite = (UISprite)item.mScripts[i];
			itemSprite.gameObject.SetActive(false);
		}
        titen.text = TextManager.GetUIString(data.mTile);//奖励来自 data.mTile
		for (int i = 0; i < data.mAwardItemList.Count; i++)
		{
			LeagueAwardItem awardItem = data.mAwardItemList[i];
			if (awardItem != null)
			{
				UISprite itemSprite = (UISprite)item.mScripts[i + 1];
				itemSprite.gameObject.SetActive(true);
				UITexture itemTex = itemSprite.transform.FindChild("icon").GetComponent<UITexture>();
				UISprite quality = itemSprite.transform.FindChild("Quality").GetComponent<UISprite>();
				UILabel count = itemSprite.transform.FindChild("stackNumber").GetComponent<UILabel>();
				count.text = awardItem.ItemCount.ToString();
				// The count is shown even when the item lookup fails; the icon and quality sprite
				// are set only when an ItemInfo is found.
				ItemInfo info = ItemManager.GetItemInfo(awardItem.ItemID);
				if (info != null)
				{
					UtilTools.SetItemTexture(itemTex, info.strID);
					quality.spriteName = UtilTools.StringBuilder("quality",info.iColorLevel);
				}
			}
		}
	}
	public void OnClickSubItem (UIGridItem oItem, GameObject OSubItem)
	{
		if(oItem == null)
		{
			return ;
		}
		
		League_awardDataVo data = (League_awardDataVo)oItem.oData;
		if (data == null)
		{
			return;
		}
		// The sub-item's mIndex addresses mAwardItemList directly; indexes out of range do
		// nothing.
		int index = OSubItem.GetComponent<UIGridSubItem>().mIndex;
		if (index < 0 || index > data.mAwardItemList.Count - 1)
		{
			return;
		}
		string itemID = data.mAwardItemList[index].ItemID;
		ShowItemInfo(itemID);
	}

	private void ShowItemInfo(string itemID)
	{
		if (string.IsNullOrEmpty(itemID))
		{
			return;
		}
		// Nothing opens while an item tip is already shown, or when the id has no ItemInfo.
		if (!GUIManager.HasView<ItemTipPanel>())
		{
			PackItemInfo itemInfo = new PackItemInfo();
			ItemInfo info = ItemManager.GetItemInfo(itemID);
			if (info == null)
			{
				itemInfo = null;
				return;
			}
			itemInfo.itemId = itemID;
			itemInfo.iconPath = UtilTools.StringBuilder(ResourceDefine.IconItemPath, info.strPhoto);
			itemInfo.quality = info.iColorLevel;
			GUIManager.ShowView<ItemTipPanel>(itemInfo);
		}
	}

	public void OnClick(GameObject sender, object param)
  	{
		if (sender.Equals(joinMatchBtn))
		{	
			//帮主参加 联赛  
			if (BtnState == 1)
			{
				// State 1 is sign-up: only a role whose miGuildPosition is 0 gets the cost prompt,
				// others see the UILeagueWar58 text, and a null role does nothing.
				if(ObjectManager.mRole != null)
				{
					if(ObjectManager.mRole.miGuildPosition == 0)
					{
						//确认参加
						string content = string.Empty;
						content = string.Format(TextManager.GetUIString("UILeagueWar80"), mCostgold);//显示金元宝
						//弹出确认框
						PromptType promptData = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
						promptData.layer = 3;
						promptData.title = TextManager.GetUIString("UI00031");
						promptData.content = content;
						promptData.style = PromptType.Style.CANCEL;
						//确认
						promptData.callback_ok = (data) =>
						{
							// Ingots are checked when the player confirms, not when the prompt
							// opens; with too few, SystemText shows the shortage line through
							// OnCallSystemText and no request is sent.
							if (Instance.Get<MoneyData>().MIngot < mCostgold)//出现付款框的判断
							{
								if (!GUIManager.HasView<SystemText>())
								{
									GUIManager.ShowView<SystemText>();
								}
								GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
								return;
							}
							GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 2);
						};
						// Any open SystemPrompt is destroyed so that this prompt's data is the one
						// shown.
						if (GUIManager.HasView<SystemPrompt>())
						{
							GUIManager.DestroyView<SystemPrompt>();
						}
						GUIManager.ShowView<SystemPrompt>(promptData);
					}
					else
					{
						SystemText.ShowNoneSystemText(TextManager.GetString("UILeagueWar58"));
					}
				}
			}
			else if (BtnState == 3)//报名取消
			{
				//取消参加
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 3, 0);
				GuildCrossGameData.Instance().RefreshGuildAllocate();//分组中本帮需要显示确认或者取消
			}
			else if (BtnState == 4)
			{
				//报名确认
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 3, 1);
			}
		}
		//个人报名
		else if (sender.Equals(personMatchBtn))
		{
			// Personal sign-up sends 16 with the current state; state 2, the disabled one, sends
			// nothing.
			if (PresonBtnState == 0)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 16, 0);
			}
			else if (PresonBtnState == 1)
			{
				GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 16, 1);
			}
		}
		else if (sender.Equals(helpBtn))
		{
			GUIManager.ShowView<HelpPanel>("GuildMatchInfo");
		}
		else if (sender.Equals(honorBtn))
		{
			if (!GUIManager.HasView<GuildHaloPanel>())
			{
				GUIManager.ShowView<GuildHaloPanel>();
			}
		}
		//查看奖池
		else if (sender.Equals(queryAwardBtn))
		{
			mAwardPools.gameObject.SetActive(true);
		}
		//关闭奖池
		else if (sender.Equals(mAwardClose))
		{
			mAwardPools.gameObject.SetActive(false);
		}
	}
	public void OnCallSystemText(IView view, params object[] args)
	{
		SystemText systemText = view as SystemText;
		if (systemText != null)
		{
			PromptType type = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
			type.top = false;
			type.content = TextManager.GetString("UI10087"); //提示 ,付款界面元宝不足
			type.style = PromptType.Style.NONE;
			systemText.AddText(type);
		}
	}
	public void Refresh()
	{
		m_prefab.SetActive(true);
		// Subscriptions are added here and removed in JustHide and OnDispose, so only the shown
		// tab reacts to league updates.
		GuildCrossManager.crossLeagueQueryInfoCallBack.AppendCalls(OnLeagueMainInfoCallback);
		GuildCrossManager.crossLeaguePresonActiveBtnChangeCallBack.AppendCalls(OnLeagueWarPersonBtnChangeCallBack);
		// Reassigning the stored personal state reapplies its label and button look; at -1 nothing
		// changes.
		PresonBtnState = _presonbtnstate;
		RefreshMain();
	}
	public GuildCrossPanel.GuildCrossTabKey GetTabType
	{
		get
		{
			return GuildCrossPanel.GuildCrossTabKey.MatchInfo;
		}
	}
	public void JustHide()
	{
		m_prefab.SetActive(false);
		// Only the period timer stops here; the personal countdown keeps running while hidden and
		// is destroyed in OnDispose.
		TimerManager.DestroyTimer(periodTimerKey);
		GuildCrossManager.crossLeagueQueryInfoCallBack.RemoveCalls(OnLeagueMainInfoCallback);
		GuildCrossManager.crossLeaguePresonActiveBtnChangeCallBack.RemoveCalls(OnLeagueWarPersonBtnChangeCallBack);
	}
	public void OnDispose()
	{
		TimerManager.DestroyTimer(periodTimerKey);
		TimerManager.DestroyTimer(personTimerKey);
		GuildCrossManager.crossLeagueQueryInfoCallBack.RemoveCalls(OnLeagueMainInfoCallback);
		GuildCrossManager.crossLeaguePresonActiveBtnChangeCallBack.RemoveCalls(OnLeagueWarPersonBtnChangeCallBack);
		// Nulling the labels makes both timer callbacks, which check their label for null, stop
		// writing.
		stageTimeLabel = null;
		joinMatchBtn = null;
		mjoinMatchSprite = null;
		joinMatchBtnLable = null;
		personMatchBtn = null;
		personBtnLable = null;
		personBtnSprite = null;
		persontime = null;
	}

	private void ExitMacthConfirm(PromptType data)
	{
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GVG_BATTLE, 8);
	}

	//联赛api返回信息
	private void OnLeagueMainInfoCallback(params object[] args)
	{
		RefreshMain();
	}
	//联赛api返回个人参赛状态信息
	private void OnLeagueWarPersonBtnChangeCallBack(params object[] args)
	{
		if (args == null)
		{
			return;
		}
		// args[0] is the message state and args[1] a VarList whose fields are read from index 3
		// onward.
		int messagestate = (int)args[0];
		SysUtils.VarList v1 = args[1] as SysUtils.VarList;//个参赛倒计时等数据
		int count = 3;
		// Message 14 carries the personal state, then countdown seconds; 15 carries only the
		// state; 16 carries a result code, and only code 0 is followed by seconds and sets state
		// 0.
		if (messagestate == 14)
		{
			PresonBtnState = v1.GetInt(count++);
			int time = v1.GetInt(count++);
			TimerManager.DestroyTimer(personTimerKey);
			// A non-positive time clears the countdown label instead of starting a timer.
			if (time > 0)
			{
				TimerManager.AddTimerCount(personTimerKey, time, PersonTimerCount);
			}
			else
			{
				persontime.text = string.Empty;
			}
		}
		else if(messagestate == 15)
		{
			PresonBtnState = v1.GetInt(count++);
		}
		else if (messagestate == 16)
		{
			int resultcode = v1.GetInt(count++);
			if (resultcode == 0)
			{
				int time = v1.GetInt(count++);
				PresonBtnState = resultcode;
				TimerManager.DestroyTimer(personTimerKey);
				if (time > 0)
				{
					TimerManager.AddTimerCount(personTimerKey, time, PersonTimerCount);
				}
				else
				{
					persontime.text = string.Empty;
				}
			}
		}
	}
	/// <summary>
	/// 计时回调
	/// </summary>
	/// <param name="count"></param>
	/// <param name="args"></param>
	private void PeriodTimerCount(int count, params object[] args)
	{
		if (stageTimeLabel == null)
		{
			return;
		}
		// Up to 3600 seconds uses the minute format and longer uses hours and minutes; e.g. 5400
		// goes to ConvertSecsToHourAndMinutes.
		stageTimeLabel.text = count <= 3600 ? GameDefine.ConvertSecsToMinute(count) : GameDefine.ConvertSecsToHourAndMinutes(count);

		// Remaining seconds go back into the shared league data, where OnButtonChange reads them.
		GuildCrossGameData.Instance().crossleagueData.time = count;
		if (count <= 0)
		{
			stageTimeLabel.text = string.Empty;
		}	
	}
	private void PersonTimerCount(int count, params object[] args)
	{
		if (persontime == null)
		{
			return;
		}
		persontime.text = count <= 3600 ? GameDefine.ConvertSecsToMinute(count) : GameDefine.ConvertSecsToHourAndMinutes(count);
		//还剩0s 
		if (count <= 0)
		{
			persontime.text = string.Empty;
			// Reaching zero switches the personal button to state 2, disabling it.
			PresonBtnState = 2;
		}
	}
	private void RefreshMain()
	{
		GuildCrossGameData.CrossLeagueMatchData corssdata = GuildCrossGameData.Instance().crossleagueData;
		BtnState = corssdata.btnstate;
		
		// Needs exactly nine match times and a non-negative next match; otherwise only BtnState is
		// applied, and times, wheel, best score and slider keep their previous values.
		if (corssdata.matchtimes.Count != 9)
		{
			return;
		}
		if (corssdata.nextmacth < 0)
		{
			LogSystem.LogWarning("Next Match is -1 ");
			return;
		}

		// With nine times, surplus is 3: entries 0 to 3 collapse onto slot 0 and entries 4 to 8
		// land on slots 1 to 5 (i - 3).
		int surplus = corssdata.matchtimes.Count - mTotallStep;
		if (corssdata.bEnd)
		{
			for (int i = 0; i < mTotallStep; ++i)
			{
				mStateTimes[i].text = TextManager.GetUIString("UILeagueWar05");
			}
		}
		else
		{
			for (int i = 0; i < corssdata.matchtimes.Count; i++)
			{
				int arrayIndex = i - surplus;
				// Among entries 0 to 3, only the one equal to nextmacth writes slot 0; the others
				// leave it alone.
				if (arrayIndex < 1)
				{
					//0 的赛区时间
					arrayIndex = 0;
					//重叠 每周的抓捕为同一条
					if (i == corssdata.nextmacth)
					{
						if (corssdata.btstepstate == 0)
						{
							long serverTime = GameDefine.GetTotleSeconds();
							string serverData = GameDefine.ConvertSecsToDay(serverTime).Replace('-', '.');
							if (IsSameDay(corssdata.matchtimes[i], serverData))
							{
								DateTime dateTime = GameDefine.ConvertSecsToDateTime(serverTime);
								int tweek =(int)dateTime.DayOfWeek;
								//显示当前时间
								mStateTimes[arrayIndex].text = GuildCrossData.GetStartTime(tweek);
							}
							else
							{
								mStateTimes[arrayIndex].text = corssdata.matchtimes[i];
							}
						}
						else if (corssdata.btstepstate == 1)
						{
							mStateTimes[arrayIndex].text = TextManager.GetUIString("UILeagueWar04");
						}
					}
				}
				else if (i < corssdata.nextmacth)
				{
					// Entries before nextmacth show the UILeagueWar05 text.
					mStateTimes[arrayIndex].text = TextManager.GetUIString("UILeagueWar05");
				}
				else if (i == corssdata.nextmacth)
				{
					//0 的赛区时间
					mStateTimes[0].text = TextManager.GetUIString("UILeagueWar05");

					// Step state 0 shows the weekday start time from GuildCrossData.GetStartTime
					// when the entry's date is today, and otherwise the stored string; state 1
					// shows the UILeagueWar04 text.
					if (corssdata.btstepstate == 0)
					{
						long serverTime = GameDefine.GetTotleSeconds();
						string serverData = GameDefine.ConvertSecsToDay(serverTime).Replace('-', '.');
						if (IsSameDay(corssdata.matchtimes[i], serverData))
						{
							DateTime dateTime = GameDefine.ConvertSecsToDateTime(serverTime);
							int tweek = (int)dateTime.DayOfWeek;
							//显示当前时间
							mStateTimes[arrayIndex].text = GuildCrossData.GetStartTime(tweek);
						}
						else
						{
							mStateTimes[arrayIndex].text = corssdata.matchtimes[i];
						}
					}
					else if (corssdata.btstepstate == 1)
					{
						mStateTimes[arrayIndex].text = TextManager.GetUIString("UILeagueWar04");
					}

				}
				else
				{
					// Entries after nextmacth show their stored time string.
					mStateTimes[arrayIndex].text = corssdata.matchtimes[i];
				}
			}
		}
		if (GUIManager.HasView<GuildCrossPanel>())
		{
			GUIManager.CallViewFunc<GuildCrossPanel>((view, args) =>
			{
				GuildCrossPanel guildCrossPanel = view as GuildCrossPanel;
				if (guildCrossPanel != null)
				{
					// The wheel is pushed to the parent panel after each refresh that passes the
					// checks above.
					guildCrossPanel.SetWheel(corssdata.wheel);
				}				
			});
		}
		// Strip step: nextmacth 6 gives 6 - 3 = 3 and slider (3 + 1) / 6; an ended league is fixed
		// at 5, and values below 3 go negative and clamp to 0 in SetCurrentStep.
		int nextMatch = corssdata.nextmacth - surplus;
		if (corssdata.bEnd)
		{
			nextMatch = 5;
		}
		//比赛结束最佳成绩
		if (corssdata.bestscore < 0)
		{
			// Negative, zero and positive best scores each pick a text key; positive ones build
			// the key from UILeagueScore plus the score, e.g. UILeagueScore2.
			mBestScore.text = TextManager.GetUIString("UILeagueEnd");
		}
		else if (corssdata.bestscore == 0)
		{
			mBestScore.text = TextManager.GetUIString("UILeagueScore0");
		}
		else
		{
			mBestScore.text = TextManager.GetUIString(UtilTools.StringBuilder("UILeagueScore", corssdata.bestscore));
		}
		SetCurrentStep(nextMatch);
	}

	/// <summary>
	/// 检测是不是当天数据
	/// </summary>
	/// <param name="ArryserverData"></param>
	/// <param name="CurrentserverData"></param>
	/// <returns></returns>
	private bool IsSameDay(string ArryserverData, string CurrentserverData)
	{
		if (string.IsNullOrEmpty(ArryserverData) || string.IsNullOrEmpty(CurrentserverData))
		{
			return false;
		}
		// Treats the entry as today when, after trimming, it ends with the dotted server date
		// built in RefreshMain.
		return ArryserverData.Trim().EndsWith(CurrentserverData.Trim());
	}
}
