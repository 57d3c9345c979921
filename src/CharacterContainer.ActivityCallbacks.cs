/*
 * Keeps the main view's activity entry buttons in step with incoming activity events. Each
 * callback unpacks its argument array or VarList and records whether an activity is available with
 * SetActivityBtnStatus. It then shows or hides the matching button with ShowActivityBtn, in most
 * callbacks only when bPop is set. Prompt callbacks turn their prompt off when the related main
 * activity button is already enabled. Named timers drive the world boss and manor war countdowns,
 * and OnSelected closes dropdowns and panels when a click lands outside them.
 */
using UnityEngine;
using SysUtils;

public partial class CharacterContainer : MainViewContainer
{
    /// <summary>
    /// Removes the buffer callbacks first, then releases the UI references and activity buttons,
    /// and calls base.OnDestroy last.
    /// </summary>
    public override void OnDestroy()
    {
        RemoveBufferCallbacks();
        roleRed = null;
        mainFunctionObj = null;
        defaultFunctionObj = null;
        activeFuntionObj = null;
        activeFunctionRoot = null;
        // The list may already be null; each entry is disposed before the list is cleared and
        // released.
        if (functionButtons != null)
        {
            for (int i = 0; i < functionButtons.Count; i++)
            {
                functionButtons[i].Dispose();
            }

            functionButtons.Clear();
            functionButtons = null;
        }

        DestroyActivityBtns();
        mNwLabel = null;
        bossLabel = null;
        pop = null;
        GloryObject =null;
        GloryLevelLbl = null;
        m_BtnProtector = null;
        m_BtnFree = null;
        m_BtnPeace = null;
        mChangeJobParent = null;
        mChangeJobTimeCountDown =null;
        manorWarCountDownTimeLbl = null;
        hpLabel = null;
        hpfore = null;
        hpAni = null;
        hpAnisp = null;
        hpGuardLabel = null;
        mGuardNode = null;
        hpGuardfore = null;
        base.OnDestroy();
    }
    
	#region 世界Boss

	/// <summary>
	/// args[0] is an int number of seconds. A positive value enables the button and starts a
	/// countdown. Zero enables it, stops the countdown and shows a fixed UI string. A negative
	/// value disables it and stops the countdown.
	/// </summary>
	private void OnWorldBossCallBack(params object[] args)
	{
        // A locked function, an inactive container or an argument count other than one leaves
        // everything unchanged.
        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShiJieBossOpen) == false)
            return;

        if (Active == false)
            return;

        if (args == null || args.Length != 1)
            return;

        // The cast needs a boxed int; any other type throws InvalidCastException.
        int time = (int)args[0];
        if (time > 0)
		{
			ActiveFunctionPrompt.SetFunctionValue(ActivePromptEm.WARBOSS, false);
			SetActivityBtnStatus(FunBtnDefine.ShiJieBoss, true);
            if (bPop)
            {
                UISprite bossBtn = GetActivityBtn(CharacterContainer.FunBtnDefine.ShiJieBoss);

                if (bossBtn != null)
                {
                    // The sprite is replaced only while the button is hidden, so a visible button
                    // keeps its current sprite.
                    if (bossBtn.gameObject.activeSelf == false)
                    {
                        bossBtn.spriteName = WorldBossManager.IconName;
                    }
                }
                ShowActivityBtn(FunBtnDefine.ShiJieBoss, true, true);
            }
			
			// For example, time 90 starts the "SetWorldBossCountDown" timer with a count of 90.
			// The other two branches stop it by this same name.
			TimerManager.AddTimerCount("SetWorldBossCountDown", time, OnSetWorldBossCountDown, null);
		}
		else if (time == 0)
		{
			ActiveFunctionPrompt.SetFunctionValue(ActivePromptEm.WARBOSS, false);
			SetActivityBtnStatus(FunBtnDefine.ShiJieBoss, true);
            if (bPop)
            {
                UISprite bossBtn = GetActivityBtn(CharacterContainer.FunBtnDefine.ShiJieBoss);

                if (bossBtn != null)
                {
                    if (bossBtn.gameObject.activeSelf == false)
                    {
                        bossBtn.spriteName = WorldBossManager.IconName;
                    }
                }
                ShowActivityBtn(FunBtnDefine.ShiJieBoss, true, true);
            }
			
			TimerManager.DestroyTimer("SetWorldBossCountDown");
            if (bossLabel != null)
			bossLabel.text = TextManager.GetUIString("UI30115"); 
		}
		else
		{
			SetActivityBtnStatus(FunBtnDefine.ShiJieBoss, false);
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.ShiJieBoss, false, true); 
            }
			TimerManager.DestroyTimer("SetWorldBossCountDown");
		}
	}

	/// <summary>
	/// Timer tick handler for the world boss label. A positive count is formatted as time by
	/// ConvertSecsToTime. Zero or below shows the same UI30115 string as the zero branch of
	/// OnWorldBossCallBack.
	/// </summary>
	private void OnSetWorldBossCountDown(int count, params object[] args)
	{
		if (bossLabel == null)
			return;
		if (count > 0)
		{
			bossLabel.text = GameDefine.ConvertSecsToTime(count);
		}
		else
		{
			bossLabel.text = TextManager.GetUIString("UI30115");
		}
	}
	#endregion

	#region 工会活动


	/// <summary>
	/// args[0] must be a boxed bool. The status always follows it, but the guild prompt is cleared
	/// only on open, and the button is shown or hidden only when bPop is set.
	/// </summary>
	private void OnGuildOpenOrCloseCallBack(params object[] args)
	{
		if (args == null)
			return;
		bool bDragon = (bool)args[0];
		SetActivityBtnStatus(FunBtnDefine.GongHui, bDragon);
		if (bDragon == true)
		{
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.GongHui, true, true);
            }
			ActiveFunctionPrompt.SetFunctionValue(ActivePromptEm.GUILDACTIVE, false);
		}
        else if (bPop)
        {
			ShowActivityBtn(FunBtnDefine.GongHui, false, true);
		}
	}
	#endregion

	#region 公会战
	/// <summary>
	/// args[0] is an int status. Values 2 to 5 mean open, 6 means the role has no guild, and any
	/// other value means closed. For example, 3 opens the button and 6 closes it.
	/// </summary>
	private void OnGVGOpenOrCloseCallBack(params object[] args)
	{
		bool bOpenOrClose = false;
		int nStatus = (int)args[0];
		bool bNotJoinGuild = false;
		if (nStatus > 1 && nStatus < 6)
		{
			bOpenOrClose = true;
		}
		else if (nStatus == 6)
		{
			bNotJoinGuild = true;
		}
		else
		{
			bOpenOrClose = false;
		}
		string strGuildName = string.Empty;
		// An empty GuildName property on the role also counts as having no guild, whatever the
		// status.
		ObjectManager.mRole.mDataObject.QueryPropStringW("GuildName", ref strGuildName);
		if (string.IsNullOrEmpty(strGuildName))
		{
			bNotJoinGuild = true;
		}
		
		SetActivityBtnStatus(FunBtnDefine.GVG, bOpenOrClose);
		if (bOpenOrClose== true)
		{
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.GVG, true, true);
            }
			ActiveFunctionPrompt.SetFunctionValue(ActivePromptEm.GVG, false);
		}
		else
        {
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.GVG, false, true);
            }
		}
		// This check runs after the open/close handling and overrides it: the button is disabled
		// and hidden even when bPop is false.
		if (bNotJoinGuild == true)
		{
			SetActivityBtnStatus(FunBtnDefine.GVG, false);
			ShowActivityBtn(FunBtnDefine.GVG, false,true);
		}
	}
	#endregion
	
	#region 随机战场
	/// <summary>
	/// args[0] must be a VarList, or the call ends. Its state is compared with PKChangeTimeCD (a
	/// countdown with remaining seconds), 2 (opened) and 3 (closed).
	/// </summary>
	private void OnManorWarCallBack(params object[] args)
	{
		if(args[0] == null)
			return;
		
		VarList data=args[0] as SysUtils.VarList;
		if(data == null)
			return;
		
		// The first two VarList entries are skipped. The state is read at index 2, and the
		// remaining time, when present, at index 3.
		int offset = 2;
		int state = data.GetInt(offset++);

		if(state == PKChangeTimeCD)
		{
			// The remaining time is stored together with the Time.time at which it arrived.
			remainManorWarTime = data.GetInt(offset++);
			oldTime = Time.time;
			
			CRoleObject role = ObjectManager.mRole;
			if (role != null)
			{
                GuildActivityData.GuildActivityUnit gActData = GuildDataManager.activityData.GetActivityUnit(GuildActivityData.GuildActivityMode.ManorWar);
                // If there is no activity unit, the method returns with remainManorWarTime and
                // oldTime already updated.
                if (gActData == null)
                {
                    return;
                }
				// Only a role in a guild whose level reaches the activity's open level gets button
				// changes. Other roles leave isShowManorWarBtn unchanged.
				if (!UtilTools.isEmpty(role.GuildName) && role.GuildLevel >= gActData.openLevel)
				{
					// With no time left, the prompt is disabled and hidden. Otherwise the prompt
					// replaces the main button and the "ManorWarTime" timer runs ManorWarTime for
					// the remaining seconds.
					if (remainManorWarTime == 0)
					{
							SetActivityBtnStatus(FunBtnDefine.ManorWarPrompt,false);
							ShowActivityBtn(FunBtnDefine.ManorWarPrompt ,false, true);
					}
					else
					{
						isClickManorWarPrompt = true;
							SetActivityBtnStatus(FunBtnDefine.ManorWarPrompt,true);
                            if (bPop)
                            {
                                ShowActivityBtn(FunBtnDefine.ManorWarPrompt, true, true);
                            }
                            else
                            {
                                // When bPop is false, the prompt is hidden explicitly instead of
                                // being left as it was.
                                ShowActivityBtn(FunBtnDefine.ManorWarPrompt, false, true);
                            }
							SetActivityBtnStatus(FunBtnDefine.ManorWar,false);
							ShowActivityBtn(FunBtnDefine.ManorWar, false, true);
						TimerManager.AddTimerCount("ManorWarTime",remainManorWarTime,ManorWarTime, new object[0]);
					}
					isShowManorWarBtn = false;
				}
			}
		}
		else if(state == 2)
		{
			// The opened state swaps the prompt for the main button. It also stops any running
			// prompt timer and resets the remaining time to 0.
			isClickManorWarPrompt = false;
			isShowManorWarBtn = true;
			SetActivityBtnStatus(FunBtnDefine.ManorWar,true);
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.ManorWar, true, true);
            } 
            else
            {
                ShowActivityBtn(FunBtnDefine.ManorWar, false, true);
            }
			if(TimerManager.IsHaveTimer("ManorWarTime"))
			{
				TimerManager.DestroyTimer("ManorWarTime");
			}
			SetActivityBtnStatus(FunBtnDefine.ManorWarPrompt,false);
			ShowActivityBtn(FunBtnDefine.ManorWarPrompt ,false,true);
			remainManorWarTime = 0;
			
		}
		else if(state == 3)
		{
			// The closed state disables and hides both buttons, whatever the value of bPop.
			isShowManorWarBtn = false;
			SetActivityBtnStatus(FunBtnDefine.ManorWar,false);
			SetActivityBtnStatus(FunBtnDefine.ManorWarPrompt,false);
			ShowActivityBtn(FunBtnDefine.ManorWarPrompt ,false,true);
			ShowActivityBtn(FunBtnDefine.ManorWar ,false,true);
		}
	}

	#endregion

	#region 国战

	/// <summary>
	/// The prompt sprite is chosen from bIsCrossWar before the arguments are checked. Nothing
	/// happens if either button is missing.
	/// </summary>
	private void NationWarPromptCallBack(params object[] args)
	{
        UISprite button = GetActivityBtn(FunBtnDefine.GuoZhan);
        UISprite promptButton = GetActivityBtn(FunBtnDefine.GuoZhanTiShi);
        if (button == null || promptButton == null)
            return;
        if (ActiveFunctionPrompt.bIsCrossWar == true)
            promptButton.spriteName = "qunxiongzhulu";
        else
            promptButton.spriteName = "guozhan";


        if (args == null)
			return;
		int nLen = args.Length;
		bool bValue = false;
		ActivePromptEm emPromptType = ActivePromptEm.NULL;
		// The same parsing appears in the other prompt callbacks. For example, {true, 5} gives
		// bValue true and type (ActivePromptEm)5. An empty array gives false and NULL, which hides
		// the prompt.
		if (nLen > 0)
		{
			bValue = (bool)args[0];
			if (nLen > 1)
			{
				emPromptType = (ActivePromptEm)((int)(args[1]));
			}
		}
		// An enabled main nation war button suppresses its prompt.
		if (GetActivityBtnStatus(FunBtnDefine.GuoZhan))
		{
			bValue = false;//已开启活动方式
		}
		SetActivityBtnStatus(FunBtnDefine.GuoZhanTiShi, bValue);
		if (bValue)
		{
			SetActivityPromptType(FunBtnDefine.GuoZhanTiShi, emPromptType);
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.GuoZhanTiShi, true, true);
            }
			
		}
        else if (bPop)
        {
			ShowActivityBtn(FunBtnDefine.GuoZhanTiShi, false, true);
		}
	}
	#endregion

	#region 世界BOSS


	/// <summary>
	/// The world boss prompt follows the nation war pattern. Its icon comes from the prompt type
	/// and is set only while the button is hidden.
	/// </summary>
	private void WorldBossPromptCallBack(params object[] args)
	{
		if (args == null)
			return;
		int nLen = args.Length;										
		bool bValue = false;
		ActivePromptEm emPromptType = ActivePromptEm.NULL;
		if (nLen > 0)
		{
			bValue = (bool)args[0];
			if (nLen > 1)
			{
				emPromptType = (ActivePromptEm)((int)(args[1]));
			}
		}
		if (GetActivityBtnStatus(FunBtnDefine.ShiJieBoss))
		{
			bValue = false;//已开启活动方式
		}
		
		SetActivityBtnStatus(FunBtnDefine.ShiJieBossTiShi, bValue);
		if (bValue)
		{
			SetActivityPromptType(FunBtnDefine.ShiJieBossTiShi, emPromptType);
            if (bPop)
            {
                UISprite bossPromptBtn = GetActivityBtn(CharacterContainer.FunBtnDefine.ShiJieBossTiShi);

                if (bossPromptBtn != null)
                {
                    if (bossPromptBtn.gameObject.activeSelf == false)
                    {
                        bossPromptBtn.spriteName = ActiveFunctionPrompt.GetIconByPromptType(emPromptType);
                    }
                }
                ShowActivityBtn(FunBtnDefine.ShiJieBossTiShi, true, true);
            }
		}
        else if (bPop)
        {
			ShowActivityBtn(FunBtnDefine.ShiJieBossTiShi, false, true);
		}
	}
	#endregion

	#region 公会

	/// <summary>
	/// The guild prompt follows the same pattern. An enabled GongHui button suppresses it.
	/// </summary>
	private void GuildActivePromptCallBack(params object[] args)
	{
		if (args == null)
			return;
		int nLen = args.Length;
		bool bValue = false;
		ActivePromptEm emPromptType = ActivePromptEm.NULL;
		if (nLen > 0)
		{
			bValue = (bool)args[0];
			if (nLen > 1)
			{
				emPromptType = (ActivePromptEm)((int)(args[1]));
			}
		}
		if (GetActivityBtnStatus(FunBtnDefine.GongHui))
		{
			bValue = false;//已开启活动方式
		}
		SetActivityBtnStatus(FunBtnDefine.GongHuiTishi, bValue);
		if (bValue)
		{
			SetActivityPromptType(FunBtnDefine.GongHuiTishi, emPromptType);
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.GongHuiTishi, true, true);
            }
			
		}
        else if (bPop)
        {
			ShowActivityBtn(FunBtnDefine.GongHuiTishi, false, true);
		}
	}
	#endregion

	#region GVG


	/// <summary>
	/// The GVG prompt follows the same pattern, keyed on the GVG and GVGTIPS buttons.
	/// </summary>
	private void GVGPromptCallBack(params object[] args)
	{
		if (args == null)
			return;
		bool bValue = (bool)args[0];
		int nLen = args.Length;
		ActivePromptEm emPromptType = ActivePromptEm.NULL;
		if (nLen > 0)
		{
			bValue = (bool)args[0];
			if (nLen > 1)
			{
				emPromptType = (ActivePromptEm)((int)(args[1]));
			}
		}
		if (GetActivityBtnStatus(FunBtnDefine.GVG))
		{
			bValue = false;//已开启活动方式
		}
		SetActivityBtnStatus(FunBtnDefine.GVGTIPS, bValue);
		if (bValue)
		{
			SetActivityPromptType(FunBtnDefine.GVGTIPS, emPromptType);
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.GVGTIPS, true, true);
            }
			
		}
        else if (bPop)
        {
			ShowActivityBtn(FunBtnDefine.GVGTIPS, false, true);
		}
	}
	#endregion

	#region 邀请活动


	private void OnInviteActivityCallBack(params object[] args)
	{
		if (args == null)
			return;
		// Any nonzero status enables the invite button. The unlock check below can still force it
		// off.
		int nStatus = (int)args[0];
		bool dragon = false;
		if (nStatus == 0)
		{
			dragon = false;
			SetActivityBtnStatus(FunBtnDefine.InviteActivity, false);
		}
		else
		{
			dragon = true;
			SetActivityBtnStatus(FunBtnDefine.InviteActivity, true);
		}
		bool bOpen = FunctionUnLockDataManager.CheckActivityOpenStatus(FunctionType.InviteActivity);
		if (bOpen == false)
		{
			SetActivityBtnStatus(FunBtnDefine.InviteActivity, false);
		}
		
		// The button is shown only when the activity is both active and unlocked.
		if (dragon == true && bOpen == true)
		{
            if (bPop)
            {
                ShowActivityBtn(FunBtnDefine.InviteActivity, true, true);
            }
			
		}
		else
        {
            if (bPop)
            {
                // The button is hidden only if it is currently visible.
                UISprite inviteBtn = GetActivityBtn(FunBtnDefine.InviteActivity);
                bool bInValid = inviteBtn != null && inviteBtn.gameObject.activeSelf;
                if (bInValid)
                {
                    ShowActivityBtn(FunBtnDefine.InviteActivity, false, true);
                }
            }
		}
	}
	#endregion

	#region 7日乐


	/// <summary>
	/// args[0] is a boxed bool. The status is forced off while the QitianLe activity is locked, as
	/// in the invite callback.
	/// </summary>
	private void OnSevenDayPromptCallBack(params object[] args)
	{
		if (args == null)
			return;
		bool bValue = (bool)args[0];
		SetActivityBtnStatus(FunBtnDefine.QiTianLe, bValue);
		bool bOpen = FunctionUnLockDataManager.CheckActivityOpenStatus(FunctionType.QitianLe);
		if (bOpen == false)
		{
			SetActivityBtnStatus(FunBtnDefine.QiTianLe, false);
		}
		
		if (bValue == true && bOpen == true)
		{
           
                if (bPop)
                {
                    ShowActivityBtn(FunBtnDefine.QiTianLe, true, true);
                }
			
		}
        else
        {
            if (bPop)
            {
                UISprite sevenDayBtn = GetActivityBtn(FunBtnDefine.QiTianLe);
                bool bInValid = sevenDayBtn != null && sevenDayBtn.gameObject.activeSelf;
                if (bInValid)
                {
                    // Before hiding a visible seven-day button, its red marker is turned off if it
                    // is active.
                    if (redObjs[19].activeSelf)
                    {
                        redObjs[19].SetActive(false);
                    }
                    ShowActivityBtn(FunBtnDefine.QiTianLe, false, true);
                }
            }
		}
	}
	#endregion

	#region 限时宠物


	/// <summary>
	/// Reads a type at VarList index 2. Type 1 is followed by a state at index 3, where 1 shows the
	/// pet button and any other state hides it. Other types change nothing. These buttons change
	/// whether or not bPop is set.
	/// </summary>
	public void OnOpenLimitTimePet(VarList args)
	{
		if (args == null)
		{
			LogSystem.LogWarning("OnOpenLimitTimePet cannot receive data from server!!!");
			return;
		}

		int offset = 2;
		int type = args.GetInt(offset++);
		//判断相应功能是否开启
		bool bOpen = FunctionUnLockDataManager.CheckActivityOpenStatus(FunctionType.LimitTimePet);
		// While the function is locked, the status is cleared but the button is not hidden.
		if (bOpen == false)
		{
			SetActivityBtnStatus(FunBtnDefine.LimitTimePet, false);
			return;
		}

		if (type == 1)
		{
			int state=args.GetInt(offset++);
			if(state == 1)
			{
				SetActivityBtnStatus(FunBtnDefine.LimitTimePet, true);
				ShowActivityBtn(FunBtnDefine.LimitTimePet, true, true);
			}
			else
			{
				SetActivityBtnStatus(FunBtnDefine.LimitTimePet, false);
				ShowActivityBtn(FunBtnDefine.LimitTimePet, false, true);
			}
		}

	}
	#endregion

	#region 天空烟花


	/// <summary>
	/// args[0] is a boxed bool. The role level counts as 0 when there is no role, so below
	/// fireworksLevel nothing changes.
	/// </summary>
	private void OnCallFireworks(params object[] args)
	{
		if (args == null || args.Length != 1)
		{
			return;
		}
        int level = 0;
        if (ObjectManager.mRole != null)
        {
            level = ObjectManager.mRole.mLevel;
        }

		if (level >= fireworksLevel)
		{
			if ((bool)args[0])
			{
				SetActivityBtnStatus(FunBtnDefine.FireWork, true);
				ShowActivityBtn(FunBtnDefine.FireWork, true, true);
			}
			else
			{
				SetActivityBtnStatus(FunBtnDefine.FireWork, false);
				ShowActivityBtn(FunBtnDefine.FireWork, false, true);
			}
		}
	}

    #endregion

	#region 国庆活动
	/// <summary>
	/// Same structure as the fireworks handler, with a fixed level threshold of 16. Showing the
	/// button also sets its prompt type.
	/// </summary>
	private void OnCallNationalActivity(params object[] args)
	{
		if (args == null || args.Length != 1)
		{
			return;
		}
		int level = 0;
		if (ObjectManager.mRole != null)
		{
			level = ObjectManager.mRole.mLevel;
		}
		if (level >= 16)
		{
			if ((bool)args[0])
			{
				SetActivityBtnStatus(FunBtnDefine.NationalActivity,true);
				SetActivityPromptType(FunBtnDefine.NationalActivity,ActivePromptEm.ACTIVE_TYPE_NATIONALACTIVITY);
				ShowActivityBtn(FunBtnDefine.NationalActivity,true,true);
			}
			else
			{
				SetActivityBtnStatus(FunBtnDefine.NationalActivity,false);
				ShowActivityBtn(FunBtnDefine.NationalActivity,false,true);
			}
		}
	}

	#endregion

	#region 下拉菜单事件
	/// <summary>
	/// Closes open menus when the click came from elsewhere. Each check compares only the clicked
	/// object and its direct parent, so a deeper child of a menu counts as outside it.
	/// </summary>
	public override void OnSelected (GameObject go, object param)
	{
		base.OnSelected (go, param);
		// Without a GameObject and transform there is no parent to compare, so nothing is closed.
		if(go == null || go.transform == null)
			return;

		Transform t = go.transform.parent;
		// The dropdown stays open for the PK sprite and for direct children of the dropdown list.
		if(go != msprPk.gameObject && t != m_DropDownList.gameObject.transform)
		{
			ShowDropDownList(false);
		}
		// The child button panel stays open for the benefits button and for direct children of
		// mBtnGroup.
		if(go != m_BtnBenefits && t != mBtnGroup.gameObject.transform)
		{
			ShowChildBtnPanel(false, FunBtnDefine.Invalid, false);
		}
		// Any click other than the buff menu destroys an open buff introduction panel.
		if(go != mBuffMenuClick)
		{
			if(GUIManager.HasView<BuffIntroductionPanel>())
			{
				GUIManager.DestroyView<BuffIntroductionPanel>();
			}
		}
	}

	#endregion
}
