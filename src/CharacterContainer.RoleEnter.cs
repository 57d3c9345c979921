/*
 * Sets up the character main view when the role enters a scene, then handles the server replies
 * that follow. OnRoleEnter resumes the manor-war and job-change countdowns from earlier saved
 * times, sets activity buttons, subscribes to manager callbacks and role property bindings, and
 * sends custom requests to the server. The replies come back through registered custom callbacks:
 * scan-QR messages, the welfare-centre activity list and details, and the gift-bag flow. That flow
 * asks for each bag's rewards, counts the replies in len, and once all have arrived reports the
 * bag with the highest LockNum. Named countdown timers drive button visibility and label text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CharacterContainer : MainViewContainer
{
	/// <summary>
	/// Runs each time the role enters a scene. Countdowns are resumed from times saved earlier
	/// rather than re-requested, and every subscription and property binding is made here.
	/// </summary>
	public override void OnRoleEnter()
	{
		base.OnRoleEnter();
		// 领地倒计时
		manorWarCountDownTimeLbl = GetActivityCountDownLabel(FunBtnDefine.ManorWarPrompt);
		// remainManorWarTime was measured at oldTime, so the time passed since then is subtracted.
		// Example: remaining 600 with oldTime 100 and Time.time 160 gives elapsed 60, so a
		// 540-second timer starts.
		if (remainManorWarTime > 0)
		{
			newTime = Time.time;
			float elapseTime = newTime - oldTime;
			float remainTime = remainManorWarTime - elapseTime;
			if (remainTime > 0)
			{
				// A timer with this name may still be running from an earlier entry; adding a
				// second one is skipped.
				if (!TimerManager.IsHaveTimer("ManorWarTime"))
					TimerManager.AddTimerCount("ManorWarTime", remainTime, ManorWarTime);
			}
		}

		//转职倒计时
		if (changJobTime > 0)
		{
			mChangeJobParent.SetActive(true);

			changJobNewTime = Time.time;
			float elapseTime = changJobNewTime - changJobOldTime;
			float remainTime = changJobTime - elapseTime;
			if (remainTime > 0)
			{
				// When the remaining time covers at least one divisor unit, a static whole-unit
				// text is shown and no timer is started. Only a shorter remainder gets the
				// per-count timer, which ChangeJobTimeCountDown formats.
				if ((remainTime / divisor) >= 1)
				{
					mChangeJobTimeCountDown.text = UtilTools.StringBuilder((int)(remainTime / divisor), TextManager.GetUIString("UIchangerace011") );
				}
				else
				{
					TimerManager.AddTimerCount("OnChangeJobTimeCountDown", remainTime, ChangeJobTimeCountDown);
				}
			}
		}

		//领地开启
		if (isShowManorWarBtn)
		{
			SetActivityBtnStatus(FunBtnDefine.ManorWar, true);
			// bPop is passed as the second ShowActivityBtn argument, and the same pattern is used
			// for every activity button in this file.
			if (bPop)
			{
				ShowActivityBtn(FunBtnDefine.ManorWar, true, true);
			}
			else
			{
				ShowActivityBtn(FunBtnDefine.ManorWar, false, true);
			}
		}
		else
		{
			SetActivityBtnStatus(FunBtnDefine.ManorWar, false);
			ShowActivityBtn(FunBtnDefine.ManorWar, false,true);
		}


		PingInfoManager.Instance.SetReceiveTime_ForFirstEneter();

		OnRoleEnterRedToDo();//进入游戏界面后执行
		
		// The leader badge callback is registered only when the main view panel is already
		// running. Otherwise this entry gets no leader updates.
		if (leaderObj != null)
        {
            if (GUIManager.GetViewRuning<PlayerMainViewPanel>("PlayerMainViewPanel") != null)
			    GUIManager.GetView<PlayerMainViewPanel>("PlayerMainViewPanel").RegistTeamLeader((args) => //查看是否是队长，设置队长显示
			    {
				    // args[0] is read as a bool and is expected to tell whether the role leads its
				    // team. SetActive is called only when the badge state actually differs.
				    if(args != null){
					    bool isLeader = (bool)args[0];
					    if (leaderObj.activeSelf != isLeader)
						    leaderObj.SetActive (isLeader);
				    }
			    });
        }
        NationInfoManager.QueryNationSelectionState();
        // Registers the push handlers for nation war, world boss, guild, manor and cross-guild
        // activity open/close events.
        NWMessageHandle.SetNationWarCountDown(OnNaitonWarCountDownCallBack);//推送跨服战开启通知
        NationInfoManager.NationSelectionStateCallBack.AppendCalls(OnNaitonSelectionStateCallBack);
        WorldBossManager.AddBOSSPush(OnWorldBossCallBack);
        GuildDataManager.GuildActivityOpenPromptCallBack.AppendCalls(OnGuildOpenOrCloseCallBack);
        ManorDataManager.ManorOpenOrCloseCallBack.AppendCalls(OnManorWarCallBack);
        GuildCrossManager.crossLeagueStateChangeCallBack.AppendCalls(OnGVGOpenOrCloseCallBack);

        ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.WARBOSS, WorldBossPromptCallBack);
		ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.NATIONWAR, NationWarPromptCallBack);
        ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.GUILDACTIVE, GuildActivePromptCallBack);
        ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.GVG, GVGPromptCallBack);

        // Morning and year-boss prompts share the world boss handler with WARBOSS.
        ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.WARBOSSMORNING, WorldBossPromptCallBack);
        ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.ACTIVE_TYPE_YEAR_BOSS_AM, WorldBossPromptCallBack);
        ActiveFunctionPrompt.AddOnCallBack(ActivePromptEm.ACTIVE_TYPE_YEAR_BOSS, WorldBossPromptCallBack);

        GameMessage.OnCallFireworks.AppendCalls(OnCallFireworks);
        NationalActivityMessage.OnCallNationalActivity.AppendCalls(OnCallNationalActivity);
		LoginAwardManager.SetSevenDayIconCallBack(OnSevenDayPromptCallBack);

        InvitePanel.InviteActivityCallBack.AppendCalls(OnInviteActivityCallBack);
        NationInfoManager.QueryNatioTransportStata();

        // mode is stored here and read later by InitFunction, SpeGuideSceneToDo and CheckPKFunc,
        // so it must be set before those run.
        mode = NationData.GetSceneMode();

        InitFunction(false, true);

        // Property bindings need the role object; without it none of the HP, level, resource or
        // rank handlers are attached.
        if (ObjectManager.mRole != null)
		{
			BindPropManager.BindProp(ObjectManager.mRole, "PK", PkChange);//PK
            BindPropManager.BindProp(ObjectManager.mRole, "HijackState", OnHijackStateChange);//攻击模式
			BindPropManager.BindProp(ObjectManager.mRole, "Name", OnNameChanged);//角色名
			BindPropManager.BindProp(ObjectManager.mRole, "HP", OnHpChanged);//角色HP
			BindPropManager.BindProp(ObjectManager.mRole, "MaxHP", OnHpChanged);//角色MaxHP
            BindPropManager.BindProp(ObjectManager.mRole, "ShieldHP", OnGuradHpChanged);//守护HP
            BindPropManager.BindProp(ObjectManager.mRole, "MaxShieldHP", OnGuradHpChanged);//守护MaxHP
            // FightState is bound twice, once with the extra false argument for
            // OnFightStateChanged and once for OnEnablePanel.
            BindPropManager.BindProp(ObjectManager.mRole, "FightState", OnFightStateChanged, false);
            // An exception from the Level binding is logged and swallowed, so the bindings after
            // it still get attached.
            try {
                BindPropManager.BindProp(ObjectManager.mRole, "Level", OnLevelChanged);//角色等级
            }
            catch(Exception e)
            {
                LogSystem.Log(e.ToString());
            }
			BindPropManager.BindProp(ObjectManager.mRole, "BattleAbility", OnBattleAbilityChanged);//角色战力
			BindPropManager.BindProp(ObjectManager.mRole, "Resource", OnResourceChanged);//银锭铜钱绑银绑铜
			BindPropManager.BindProp(ObjectManager.mRole, "PayAlready", OnFristChangerChanged);//首充

			BindPropManager.BindProp(ObjectManager.mRole, "VipLevel", OnRoleVIVLvChanged);//Vip
			BindPropManager.BindProp(ObjectManager.mRole, "PhoneBindState", OnBandMobile);//绑定手机
			BindPropManager.BindProp(ObjectManager.mRole, "FightState", OnEnablePanel);
			BindPropManager.BindProp(ObjectManager.mRole, "DigTreasureState", OnTreasurySeeking);//寻宝
			BindPropManager.BindProp(ObjectManager.mRole, "ChangeSkin", OnChangeSkinProp);

            // In this scene mode the pet-secret scene UI is opened once, and all activity buttons
            // are hidden.
            if (mode == SceneMode.CSSWarScene)
            {
                if(!GUIManager.HasView<PetSecretSceneUI>())
                    GUIManager.ShowView<PetSecretSceneUI>();

                //活动按钮
                HideAllActiveBtns();
            }

			// Cross-guild scenes show glory rank and GVG glory experience in place of the office
			// rank and player experience, and each branch hides the other's widget.
			if (mode == SceneMode.CrossGuild)
			{
				if(mRankSprite != null)
					mRankSprite.gameObject.SetActive(false);
				BindPropManager.BindProp(ObjectManager.mRole, "GVG_GloryLevel", OnGloryLevelChanged);//官阶
				BindPropManager.BindProp(ObjectManager.mRole, "GVG_GloryExp", OnPlayerExpChanged, false);//角色经验/战功
				BindPropManager.BindProp(ObjectManager.mRole, "GVG_GloryUpgradeExp", OnPlayerExpChanged);//角色经验上限
			}
			else
			{
				if(GloryObject != null)
					GloryObject.gameObject.SetActive(false);
				BindPropManager.BindProp(ObjectManager.mRole, "PublicOfficeCurrentLevel", OnRankChanged);//官阶
				BindPropManager.BindProp(ObjectManager.mRole, "PlayerExp", OnPlayerExpChanged, false);//角色经验/战功
				BindPropManager.BindProp(ObjectManager.mRole, "PlayerUpgradeExp", OnPlayerExpChanged);//角色经验上限	
			}
		}

		// On a repeat entry the buff events are subscribed at once. On the first entry
		// subscription waits for the CorrectionTime event, which runs AddTimerListener.
		if(!firstEnterGame)
		{
			Instance.Get<BufferManager>().mBuffAdd.AppendCalls(OnBufferAdd);
			Instance.Get<BufferManager>().mBuffChange.AppendCalls(OnBufferChange);
			Instance.Get<BufferManager>().mBuffRemove.AppendCalls(OnBufferRemove);
		}
		else
		{
			GameDefine.CorrectionTime.AppendCalls(AddTimerListener);
		}

		// Any change to the function unlock record refreshes the function buttons and the role red
		// dot.
		Instance.Get<FunctionUnLockRecord>().RegistCallback(UpdateFunctionUnLockRecordData);

		// 右上角按钮
		CustomSystem.RegistCustomCallback(206, OnOpenLimitTimePet);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LIMIT_PET, 1);
        //配送小车
        RegisterDistributeCar();
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FIRE_MODULE, 0);

		#region 国庆宴会阶段
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_STATE_BANQUET, CharacterRedLen);
        #endregion
        #region 活性窗
        CustomSystem.RegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_FREESHOP_LOGIN_PC, OnRegistScanQRCodeCallBack);
        // The PC login request for the scan-QR window is sent only when the updater address id
        // matches one of the three listed ids. The callback is registered in every case.
        Config.GameAddress gs = Config.GetUpdaterAddress();
        if(gs.strID == "InAddr_PCQD" || gs.strID == "QaAddr_PCQD" || gs.strID == "OutAddr_PCQD")
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FREESHOP_LOGIN_PC, 2);
        }
        #endregion

        #region 福利中心
        // Both the welfare-centre and gift-bag handlers are registered for custom message 205.
        // Each reads the sub-command at index 2 and acts only on its own cases.
        CustomSystem.RegistCustomCallback(205, RespondActivityListen);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, (int)PlanDataManager.ActBaseType.CHARGE_REWARD_TYPE);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, (int)PlanDataManager.ActBaseType.PLAYER_ACTIVITY_TYPE);
		#endregion
		#region 礼包
		CustomSystem.RegistCustomCallback(205, LimitGiftBagCallBack);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, (int)PlanDataManager.ActBaseType.BUY_GIFT_GAG_TYPE);
		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 0, (int)PlanDataManager.ActBaseType.SERVER_ACTIVITY_TYPE);
		#endregion
        #region pk禁令
        // PK restriction is applied only when config enables it; message 476 then updates the gray
        // state.
        if(Config.IsOpenPkLimit())
        {
            ShowPkGray();
            CustomSystem.RegistCustomCallback(476,PkLimitGrayFunc);
        }
        #endregion

		GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_LEAGUE_ROOM, 6);        //请求主界面座位信息
		GuildCrossGameData.Instance().RequestMainInfo();
        // Runs last so the scene mode read above decides which level, fight and VIP widgets remain
        // visible.
        SpeGuideSceneToDo();
    }

	void OnRegistScanQRCodeCallBack(SysUtils.VarList args)
	{
		var readIndex = 2;
		// Entries 0 and 1 come ahead of the sub-command, which sits at 2; readIndex then points at the
		// payload.
		var subMsg = (ScanQRMsgDefine.ScanQRCodeServerMsgToClient)args.GetInt(readIndex++);
		// Only the two known sub-commands act; any other value is ignored.
		switch(subMsg)
		{
		case ScanQRMsgDefine.ScanQRCodeServerMsgToClient.S2C_SUB_MSG_CAN_SHOW:
			OnShowScanQRIcon(args, readIndex);
			break;
		case ScanQRMsgDefine.ScanQRCodeServerMsgToClient.S2C_SUB_MSG_SHOW_NEXT:
			OnShowScanQRPanel(args, readIndex);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only the presence of the message matters; the payload index is not read.
	/// </summary>
	void OnShowScanQRIcon(SysUtils.VarList args, int index)
	{
		if(args == null)
			return;

		SetActivityBtnStatus(FunBtnDefine.ScanQRCode, true);
		if (bPop)
		{
			ShowActivityBtn(FunBtnDefine.ScanQRCode, true, true);
		}
		else
		{
			ShowActivityBtn(FunBtnDefine.ScanQRCode, false, true);
		}
	}

	/// <summary>
	/// Reads a view id and an image URL. View 1 opens the scan panel and view 2 opens the award
	/// panel; other ids do nothing.
	/// </summary>
	void OnShowScanQRPanel(SysUtils.VarList args, int index)
	{
		if(args == null)
			return;
		var viewId = args.GetInt(index++);
		var imagUrl = args.GetString(index++);
		if(viewId == 1)
		{
			// An existing panel is destroyed before reopening so the new image URL is applied.
			if(GUIManager.HasView<ScanQRPanel>())
				GUIManager.DestroyView<ScanQRPanel>();
			GUIManager.ShowView<ScanQRPanel>(imagUrl);
		}
		else if(viewId == 2)
		{
			if(GUIManager.HasView<ScanQRGetAwardPanel>())
				GUIManager.DestroyView<ScanQRGetAwardPanel>();
			GUIManager.ShowView<ScanQRGetAwardPanel>(imagUrl);
		}
	}

	/// <summary>
	/// Shows or hides the scan-QR button along with its status in one call.
	/// </summary>
	void OnClickGetBtnHideQRCodeIcon(bool isShow)
	{
		SetActivityBtnStatus(FunBtnDefine.ScanQRCode, isShow);
		ShowActivityBtn(FunBtnDefine.ScanQRCode, isShow, true);
	}

	/// <summary>
	/// 显示转职倒计时 战役之王
	/// </summary>
	public void OnShowCountDown()
	{
		// A finish time of zero means no job change is pending, so the countdown area is hidden.
		if(ChangeJobHandleServerMsg.changeJobStateFinishTime != 0)
		{
			// Records when changJobTime was measured so OnRoleEnter can later subtract the time
			// spent away.
			changJobOldTime = Time.time;
			mChangeJobParent.SetActive (true);
			// Remaining seconds are the server finish time minus the current UTC time. Example: a
			// finish time 90 seconds ahead gives changJobTime 90.
			changJobTime = ChangeJobHandleServerMsg.changeJobStateFinishTime - GameDefine.GetUTCTime();
			if(changJobTime < 0)
			{
				mChangeJobTimeCountDown.text = GameDefine.ConvertSecsToHourAndMinutes (0);
			}
			else if((changJobTime / divisor) >= 1)
			{
				// Switching to the static text first removes any running per-count timer, so it
				// cannot overwrite the label.
				if(TimerManager.IsHaveTimer("OnChangeJobTimeCountDown"))
				{
					TimerManager.DestroyTimer("OnChangeJobTimeCountDown");
				}
				mChangeJobTimeCountDown.text = UtilTools.StringBuilder(Mathf.FloorToInt(changJobTime / divisor), TextManager.GetUIString("UIchangerace011"));
			}
			else
			{
				TimerManager.AddTimerCount ("OnChangeJobTimeCountDown", changJobTime, ChangeJobTimeCountDown);
			}
		}
		else
		{
			mChangeJobParent.SetActive (false);
		}
	}

	/// <summary>
	/// Timer callback. count is the remaining value the timer passes; at zero or below the area is
	/// hidden, state is reset, and the timer is destroyed.
	/// </summary>
	private void ChangeJobTimeCountDown(int count, params object[] args)
	{
		if(count > 0)
		{
			mChangeJobTimeCountDown.text = UtilTools.TimeFormat (count);
		}
		else
		{
			mChangeJobParent.SetActive (false);
			changJobTime = 0;
			mChangeJobTimeCountDown.text = GameDefine.ConvertSecsToHourAndMinutes (0);
			TimerManager.DestroyTimer ("OnChangeJobTimeCountDown");
		}
	}


	/// <summary>
	/// 领地倒计时
	/// </summary>
	private void ManorWarTime(int count, params object[] args)
	{
		if(count > 0)
		{
			SetActivityBtnStatus(FunBtnDefine.ManorWarPrompt, true);
			
			if (bPop)
			{
				ShowActivityBtn(FunBtnDefine.ManorWarPrompt, true, true);
			}
			else
			{
				ShowActivityBtn(FunBtnDefine.ManorWarPrompt,false, true);
			}

			manorWarCountDownTimeLbl.text = UtilTools.TimeFormat (count);
		}
		else
		{
			// Clearing remainManorWarTime stops OnRoleEnter from restarting this countdown on the
			// next entry.
			remainManorWarTime = 0;
			SetActivityBtnStatus(FunBtnDefine.ManorWarPrompt, false);
            ShowActivityBtn(FunBtnDefine.ManorWarPrompt, false, true);
			TimerManager.DestroyTimer("ManorWarTime");
		}
	}
	#region 礼包相关逻辑
	/// <summary>
	/// Gift-bag handler for message 205. Type 0 is the bag list, type 1 is an activity's timing and
	/// type 2 is one bag's rewards. Types 0 and 1 act only when their activity-type field equals
	/// BUY_GIFT_GAG_TYPE.
	/// </summary>
	private void LimitGiftBagCallBack(SysUtils.VarList args)
	{
		if(args == null)
		{
			return;
		}
		// Index 2 holds the type; e then points at the payload, which starts at index 3.
		int e = 2;

        int type = args.GetInt(e++);
        if (type == 0)
		{
			// Index 3 is the list's activity type, which GetGiftBagData skips.
			if (args.GetInt(3) == (int)PlanDataManager.ActBaseType.BUY_GIFT_GAG_TYPE)
				GetGiftBagData(args,e);
		} 
        else if (type == 1)
		{
			// Index 6 is the type field that GetCountDownTime skips, read here to filter before
			// parsing.
			if (args.GetInt(6) == (int)PlanDataManager.ActBaseType.BUY_GIFT_GAG_TYPE)
				GetCountDownTime(args, e);
		}
		else if (type == 2)
		{
            // Rewards are parsed only for ids present in the current bag list, and once for each
            // matching entry.
            int id = args.GetInt(e);
			for(int i = 0; i < giftBagList.Count; i++)
			{
				if(id == giftBagList[i].Id)
				{
					GetAward(args,e);
				}
			}
			
		}
	}
	/// <summary>
	/// 请求福利中心 礼包索引数据 提示最大价值的礼包
	/// </summary>
	/// <param name="args"></param>
	/// <param name="index"></param>
	private void GetGiftBagData(SysUtils.VarList args, int index)
	{
		if(args == null)
			return;

		// The list is rebuilt from scratch on every list reply.
		giftBagList.Clear();
		// Skips the activity-type field, so count is read from the next slot.
		index ++;
		count = args.GetInt (index++);
		if(count > 0)
		{
			// Each bag takes four slots: id, wide-string name, icon type and activity type.
			for(int i = 0; i < count; i ++)
			{
				ActiviStateList t = new ActiviStateList();

				t.Id = args.GetInt (index ++);
				t.Name = args.GetWideStr (index ++);
				t.icon = PlanDataManager.GetActiveIcon((PlanDataManager.ActBaseType)args.GetInt (index ++));
				t.ActiviType = args.GetInt (index ++);
				giftBagList.Add (t);
			}
		}
		else
		{
			SetActivityBtnStatus(FunBtnDefine.LimitGiftBag, false);
			ShowActivityBtn(FunBtnDefine.LimitGiftBag,false, true);
		}
		if(giftBagList.Count > 0)
		{
			// len counts the reward replies still expected, one per request sent below. GetAward
			// decrements it and reports the best bag when it reaches zero.
			len = giftBagList.Count;
			for(int i = 0; i < giftBagList.Count; i++)
			{
				GameCommand.SendCustom (CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 2, giftBagList[i].Id);
			}
		}
	}
	/// <summary>
	/// 活动倒计时
	/// </summary>
	/// <param name="args"></param>
	/// <param name="index"></param>
	private void GetCountDownTime(SysUtils.VarList args, int index)
	{
			// Fields are read in fixed order starting at the id. The slot after the game activity
			// type is skipped, so the caller's index-6 check lines up with it.
			var t = new ActiviStateInfo();

			t.Id = args.GetInt (index ++);
			t.activeType = (PlanDataManager.ActBaseType)args.GetInt (index ++);
			mGameActiveType = args.GetInt (index ++);
			t.Type = mGameActiveType;
			index ++; // 跳过服务器发送来的类型
			t.IsAuto = args.GetInt (index ++);
			t.Status = args.GetInt (index ++);
			t.Name 		= args.GetString (index ++);

			t.Counter = args.GetString (index ++);
			t.StartYear = args.GetInt (index ++);
			t.StarMonth = args.GetInt (index ++);
			t.StartDay = args.GetInt (index ++);
			t.StarHour = args.GetInt (index ++);
			t.StarMins = args.GetInt (index ++);
			t.EndYear = args.GetInt (index ++);
			t.EndMonth = args.GetInt (index ++);
			t.EndDay = args.GetInt (index ++);
			t.EndHour = args.GetInt (index ++);
			t.EndMins = args.GetInt (index ++);

			// The end date is read as local time and converted to UTC.
			DateTime dtFromC = new DateTime(t.EndYear, t.EndMonth, t.EndDay, t.EndHour,t.EndMins,0);
			// Ticks are 100 ns units, so dividing the difference from 1970-01-01 by 10,000,000
			// gives Unix seconds.
			long  m_SysTime = (dtFromC.ToUniversalTime().Ticks - (new DateTime (1970, 1, 1)).Ticks) / 10000000;
			// Seconds left. Example: an end one hour after now gives 3600, which shows the
			// gift-bag button; zero or less leaves the button unchanged.
			endTimes = m_SysTime - GameDefine.GetUTCTime();


			if(endTimes > 0)
			{
				SetActivityBtnStatus(FunBtnDefine.LimitGiftBag, true);
				ShowActivityBtn(FunBtnDefine.LimitGiftBag, true, true);
			}
	}
	private void GetAward(SysUtils.VarList args, int index)
	{
		if (args == null) 
			return;

		// Reads the bag id, the pack count, then six fields per pack.
		int id = args.GetInt(index++);
		int PackCount = args.GetInt (index ++);
		if(PackCount > 0)
		{
			for(int i = 0; i < PackCount; i ++)
			{
				ActiviRewardInfo c = new ActiviRewardInfo();
				mSecondID = args.GetInt (index ++);
				c.Id = mSecondID;
				c.Name = args.GetString (index ++);
				c.LockNum = args.GetInt (index ++);
                c.LockTotal = args.GetInt(index++);
				c.ItemId = args.GetString (index ++);
				c.ValueId = args.GetString (index ++);
				// Only LockNum is kept, keyed by bag id, so with several packs the last pack's
				// value is the one stored.
				if(mActiviRewardDic.ContainsKey(id))
                {
                    mActiviRewardDic[id] = c.LockNum;
                }
                else
                {
                    mActiviRewardDic.Add(id, c.LockNum);
                }
			}
		}
		// One reply has been received; the comparison runs only when the last expected reply
		// arrives.
		len--;
		if(len==0)
		{
			FindMaxPrice();
		}
	}
	/// <summary>
	/// 提示最大价值礼包
	/// </summary>
	private void FindMaxPrice()
	{
        // Keeps the key with the largest value above zero; on ties the first one seen stays.
        // Example: {11:5, 12:9} sends 12. If no value is above zero, 0 is sent.
        int k = 0;
        int v = 0;
        if(mActiviRewardDic.Count > 0)
        {
            foreach(var item in mActiviRewardDic)
            {
                if(item.Value > v)
                {
                    k = item.Key;
                    v = item.Value;
                }
            }
        }
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, k);
	}
	#endregion

	#region 福利中心
	/// <summary>
	/// 点击之后请求服务器（请求活动信息）
	/// </summary>
	/// <param name="args"></param>
	private void RespondActivityListen(SysUtils.VarList args)
	{
		// Index 2 is the sub-command: 0 is the activity index list and 1 is one activity's
		// details.
		var readIndex = 2;
		var subcmd = args.GetInt (readIndex ++);
		if(subcmd == 0)
		{
			ShowActiviStateList (readIndex, args);
		}
		else if(subcmd == 1)
		{
			ShowActiviStateInfo (readIndex, args);
		}
	}
	/// <summary>
	/// 服务器返回 活动索引数据 (N个)
	/// </summary>
	/// <param name="p">Index</param>
	/// <param name="args"></param>
	private void ShowActiviStateList(int p, SysUtils.VarList args)
	{
		// For charge and player activities only the first id is read, and its details are
		// requested with sub-request 1. A count of zero hides the matching button.
		var type = args.GetInt (p ++);
		var count = args.GetInt (p ++);

		switch(type)
		{
		case (int) PlanDataManager.ActBaseType.CHARGE_REWARD_TYPE:
			if(count > 0)
			{
				var t = new ActiviStateList();
				t.Id = args.GetInt (p ++);
				if(t != null)
				{
					GameCommand.SendCustom (CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, t.Id);
				}
			}
			else
			{
				SetActivityBtnStatus(FunBtnDefine.RewardCharge, false);
				ShowActivityBtn(FunBtnDefine.RewardCharge, false, true);
			}
			break;

		case (int) PlanDataManager.ActBaseType.PLAYER_ACTIVITY_TYPE:
	        if(count > 0)
			{
				var t = new ActiviStateList();
				t.Id = args.GetInt (p ++);
				if(t != null)
				{
					GameCommand.SendCustom (CustomHeader.CLIENT_CUSTOMMSG_DYNAMIC_ACTIVITY, 1, t.Id);
				}
			}
			else
			{
				SetActivityBtnStatus(FunBtnDefine.ActivePoint, false);
				ShowActivityBtn(FunBtnDefine.ActivePoint, false, true);
			}
			break;

		// Server activities need no detail request; the count alone decides whether the button
		// shows.
		case (int) PlanDataManager.ActBaseType.SERVER_ACTIVITY_TYPE:
			if(count > 0)
			{
				SetActivityBtnStatus(FunBtnDefine.ServerGift, true);
				ShowActivityBtn(FunBtnDefine.ServerGift, true, true);
			}
			else
			{
				SetActivityBtnStatus(FunBtnDefine.ServerGift, false);
				ShowActivityBtn(FunBtnDefine.ServerGift,false, true);
			}
			break;
		}
	}

    /// <summary>
    /// 服务器返回 某个活动数据
    /// </summary>
    /// <param name="p">Index</param>
    /// <param name="args"></param>
    private void ShowActiviStateInfo(int p, SysUtils.VarList args)
    {
        var act = new ActiviStateInfo();
        act.Id = args.GetInt(p++);
        act.activeType = (PlanDataManager.ActBaseType)args.GetInt(p++);
        act.Type = args.GetInt(p++);
        // This fourth field, not activeType, picks the button below.
        var type = args.GetInt(p++);
        act.IsAuto = args.GetInt(p++);
        act.Status = args.GetInt(p++);

        // For these five language versions, name and counter strings go through
        // ResolveMoreLanguage; other versions use the raw strings.
        if (Language.LanguageVersion == Language.LanguageType.NorthAmerica || Language.LanguageVersion == Language.LanguageType.Russia || Language.LanguageVersion == Language.LanguageType.China || Language.LanguageVersion == Language.LanguageType.Thailand || Language.LanguageVersion == Language.LanguageType.Indonesia)
        {
            act.Name = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
            act.Counter = UtilTools.ResolveMoreLanguage(Language.LanguageVersion, args.GetString(p++));
        }
        else
        {
            act.Name = args.GetString(p++);
            act.Counter = args.GetString(p++);
        }


        act.StartYear = args.GetInt(p++);
        act.StarMonth = args.GetInt(p++);
        act.StartDay = args.GetInt(p++);
        act.StarHour = args.GetInt(p++);
        act.StarMins = args.GetInt(p++);
        act.EndYear = args.GetInt(p++);
        act.EndMonth = args.GetInt(p++);
        act.EndDay = args.GetInt(p++);
        act.EndHour = args.GetInt(p++);
        act.EndMins = args.GetInt(p++);

        DateTime dtFromC = new DateTime(act.EndYear, act.EndMonth, act.EndDay, act.EndHour, act.EndMins, 0);
        // Same conversion as in GetCountDownTime: local end time to UTC, then ticks to seconds
        // since 1970.
        long m_SysTime = (dtFromC.ToUniversalTime().Ticks - (new DateTime(1970, 1, 1)).Ticks) / 10000000;
        mEndTime = m_SysTime - GameDefine.GetUTCTime();
        // An expired activity, or a type other than charge or player activity, leaves the buttons
        // unchanged.
        if (mEndTime > 0)
        {
            if (type == (int)PlanDataManager.ActBaseType.CHARGE_REWARD_TYPE)
            {
                SetActivityBtnStatus(FunBtnDefine.RewardCharge, true);
                ShowActivityBtn(FunBtnDefine.RewardCharge, true, true);
            }
            else if (type == (int)PlanDataManager.ActBaseType.PLAYER_ACTIVITY_TYPE)
            {
                SetActivityBtnStatus(FunBtnDefine.ActivePoint, true);
                ShowActivityBtn(FunBtnDefine.ActivePoint, true, true);
            }
        }
    }
    /// <summary>
    /// 改变活动倒计时标签文本
    /// </summary>
    /// <param name="args">Arguments.</param>
    private void ActiviStateCountDown(params object[] args)
    {
        // args[0] is the button key as an int and args[1] is the remaining count; fewer than two
        // arguments are ignored.
        if (args == null || args.Length < 2)
            return;

        var key = (FunBtnDefine)((int)args[0]);
        var count = (int)args[1];

        var label = GetActivityCountDownLabel(key);
        if (label != null)
        {
            // A count of 1 or less clears the label rather than showing a time.
            if (count > 1)
            {
                label.text = GameDefine.ConvertSecsToHours(count);
            }
            else
            {
                label.text = string.Empty ;
            }
        }

	}
	#endregion

	/// <summary>
	/// 功能解锁数据变化
	/// </summary>
	/// <param name="mode"></param>
	/// <param name="rec"></param>
	/// <param name="item"></param>
	/// <param name="row"></param>
	private void UpdateFunctionUnLockRecordData(RecordMode mode, Record<FunctionUnLockRecord.FuctionData> rec, FunctionUnLockRecord.FuctionData item, int row)
	{
		if(this == null)
			return;
		// Refreshes the function buttons, then the role red dot from the current red value.
		RefFunctionObjDisPlay();

		if (roleRed != null)
			roleRed.SetActive(GetCharacterRedValue());
	}
    private void SpeGuideSceneToDo()
    {
        // Special guide mode hides level, fight and VIP widgets. One-on-one hides fight and VIP
        // widgets but leaves the level shown. Other modes show them all again.
        if (mode == SceneMode.SpeGuide)
        {
            if (lvBack != null)
                lvBack.SetActive(false);
            if (levelLabel != null)
                levelLabel.gameObject.SetActive(false);
            if (fightLogo != null)
                fightLogo.SetActive(false);
            if (attackLabel != null)
                attackLabel.gameObject.SetActive(false);
            if (vipBack != null)
                vipBack.SetActive(false);
        }
        else if (mode == SceneMode.OneOnOne)
        {
            if (fightLogo != null)
                fightLogo.SetActive(false);
            if (attackLabel != null)
                attackLabel.gameObject.SetActive(false);
            if (fightUp != null)
                fightUp.gameObject.SetActive(false);
            if (vipBack != null)
                vipBack.SetActive(false);
        }
        else
        {
            // In this scene mode the fight-up widget is hidden, while the other widgets are still
            // shown below.
            if(mode.Equals(SceneMode.CSSWarScene))
                if (fightUp != null)
                    fightUp.gameObject.SetActive(false);

            if (lvBack != null)
                lvBack.SetActive(true);
            if (levelLabel != null)
                levelLabel.gameObject.SetActive(true);
            if (fightLogo != null)
                fightLogo.SetActive(true);
            if (attackLabel != null)
                attackLabel.gameObject.SetActive(true);
            if (vipBack != null)
                vipBack.SetActive(true);
        }
    }

	/// <summary>
	/// First-entry path, run on CorrectionTime. Existing buffs are replayed through OnBufferAdd
	/// before the change and remove events are subscribed.
	/// </summary>
	private void AddTimerListener(object[] args)
	{
		Instance.Get<BufferManager>().AddCallBack(OnBufferAdd);

		AddBuffFirstTime();

		Instance.Get<BufferManager>().mBuffChange.AppendCalls(OnBufferChange);
		Instance.Get<BufferManager>().mBuffRemove.AppendCalls(OnBufferRemove);
	}

	private void AddBuffFirstTime()
	{
		// Each buff already on the role is passed to OnBufferAdd as a one-element argument array,
		// matching the event signature.
		List<BufferVo> bufferList = Instance.Get<BufferManager>().roleBufferList;

		for(int i = 0; i< bufferList.Count; ++i)
		{
			OnBufferAdd(new object[]{bufferList[i]});
		}
	}

	private void CheckPKFunc()
	{
		if (ObjectManager.mRole == null || this.msprPk == null)
            return;
        // The PK sprite stays visible only in mode 0, CrossResourceWar or CSSWarScene; every other
        // mode hides it.
        if (mode != 0 && mode != SceneMode.CrossResourceWar&&mode!=SceneMode.CSSWarScene) 
        {
            msprPk.gameObject.SetActive(false);
            return;
        }
        // Within those modes, the sprite shows only once the PK function is unlocked.
        if(FunctionUnLockDataManager.CheckOpenFunction(FunctionType.PK))
            msprPk.gameObject.SetActive(true);
        else
            msprPk.gameObject.SetActive(false);
    }
}
