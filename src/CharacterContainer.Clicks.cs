using System;
using UnityEngine;
using ZenvaLor.Interface;
#if UNITY_ANDROID
#endif
public partial class CharacterContainer : MainViewContainer
{
    public void OnCallSystemPrompt(IView view, params object[] args)
    {
        SystemPrompt prompt = view as SystemPrompt;
        if (prompt != null)
        {
            PromptType info = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            info.layer = 3;
            info.title = TextManager.GetUIString("UI30108");                                 
            info.content = TextManager.GetString("guild_activity_enter_msg");
            info.style = PromptType.Style.CANCEL;
            info.callback_ok = delegate(PromptType target) { GuildDataManager.QueryEnterGuildActivity(); };
                        
            prompt.UpdateContent(info);
        }
    }

    private void ShowDropDownList(bool bShow)
    {
        if (m_DropDownList == null)
        {
            return;
        }

        if (bShow && !m_DropDownList.activeSelf)
        {
            m_DropDownList.SetActive(true);
        }

        TweenScale tween = m_DropDownList.GetComponent<TweenScale>();
        if (tween != null)
        {
            tween.method = UITweener.Method.EaseInOut;
            if (bShow)
            {
                tween.PlayForward();
                tween.SetOnFinished(PopOutFinished);
            }
            else
            {
                tween.PlayReverse();
                tween.SetOnFinished(PopInFinished);
            }
        }
    }

    private void PopInFinished()
    {
        m_IsShowDropDownList = false;
    }

    private void PopOutFinished()
    {
        m_IsShowDropDownList = true;
    }

    public override bool OnClick(GameObject go)
    {
        if (mode == SceneMode.Athletics ||
            mode == SceneMode.CrossFight ||
            mode == SceneMode.CrossGuild ||
            mode == SceneMode.CVCWar ||
            mode == SceneMode.ManorWar ||
            mode == SceneMode.MapMath ||
            mode == SceneMode.OneOnOne ||
            (mode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer))
        {
            return false;
        }

        if (go == msprPk.gameObject)
        {
            if (ObjectManager.mRole.bCanPk || HijackActivity.CanSwitchHijackState(GameSceneManager.sceneID.ToString())
                || mode == SceneMode.CrossResourceWar
                || mode == SceneMode.CSSWarScene)
            {
                if (m_IsShowDropDownList)
                    ShowDropDownList(false);
                else
                    ShowDropDownList(true);
            }
            return true;
        }

        if (go == m_BtnFree)
        {
            RequestChangePkMode(PKMode.PK);

            return false;
        }

        if (go == m_BtnPeace)
        {
            RequestChangePkMode(PKMode.PEACE);

            return false;
        }

        if (go == m_BtnProtector)
        {
            RequestChangePkMode(PKMode.DEFEND);

            return false;
        }

        if (go == fightUp.gameObject)
        {
            if (mode == SceneMode.CrossResourceWar)
                return true;
            
            if (!GUIManager.HasView<CheckAblityPanel>())
            {
                GUIManager.ShowView<CheckAblityPanel>();
            }

            return true;
        }

        if (go == headPhoto.gameObject)
        {
            if (ShapeChangeDataManager.IsChangeSkinState())
            {
                return true;
            }

            //安全
            if (mode == SceneMode.CrossResourceWar)
                return true;
            
            ShowChildBtnPanel(false, FunBtnDefine.Invalid,true);

            //屏蔽国战点击按钮
            if (NationData.BInNationWarFightScene() && ActiveFunctionPrompt.bIsCrossWar)
                return true;

		    //CSS战场
            if (mode == SceneMode.GuildTeam || mode == SceneMode.CSSWarScene)
                return true;
            if (flag == 1)
            {
                return true;
            }
            else if (flag == 0)
            {
                OnFadeMainFunctionIn();
            }    
            else
            {
                OnFadeMainFunctionOut();
            }

            return true;          
        }

        if (go == GetActivityBtn(FunBtnDefine.XianYuan).gameObject)
        { 
            if(!GUIManager.HasView<ShopPanel>())
            {
                GUIManager.ShowView<ShopPanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.RiChang).gameObject)
        {
            if(!GUIManager.HasView<ActivePanel>())
            {
                GUIManager.ShowView<ActivePanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.JiangLi).gameObject)
        {
            if(!GUIManager.HasView<AwardPanel>())
            {
                GUIManager.ShowView<AwardPanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ShiLian).gameObject)
        {
            int roleLevel = 0;
            IGameSceneObj roleObj = ObjectManager.GetRoleDataObj();
            if (roleObj != null)
            {
                roleObj.QueryPropInt("Level", ref roleLevel);
            }
			
            if (roleLevel > 0)
            {
                if (!GUIManager.HasView<ActivityPanel>())
                {
                    GUIManager.ShowView<ActivityPanel>();
                }
            }
            else
            {
                PromptType promptType = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                promptType.layer = 3;
                promptType.title = TextManager.GetUIString("UI50022");
                promptType.content = TextManager.GetString("ui_form_nation_battle_6", 22);   //国家等级不足
                promptType.style = PromptType.Style.OK;
                GUIManager.ShowView<SystemPrompt>(promptType);
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ShangCheng).gameObject)
        {
            if(!GUIManager.HasView<ShopUIPanel>())
            {
                GUIManager.ShowView<ShopUIPanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ShoujiBangDing).gameObject)
        {
            if (!GUIManager.HasView<BindPhoneUIPanel>())
            {
                GUIManager.ShowView<BindPhoneUIPanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ShouChong).gameObject)
        {
            if(!GUIManager.HasView<ShopUIMain>())
            {
                GUIManager.ShowView<ShopUIMain>();
            }
            
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.HuoDong).gameObject)
        {
            if (!GUIManager.HasView<PlanPanel>())
            {
                GUIManager.ShowView<PlanPanel>();
            }
            
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.InviteActivity).gameObject)
        {
			if(!GUIManager.HasView<InvitePanel>())
			{
				GUIManager.ShowView<InvitePanel>();
			}

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ScanQRCode).gameObject)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_FREESHOP_LOGIN_PC, 1,1);

            return true;
        }

        //国战
        if (go == GetActivityBtn(FunBtnDefine.GuoZhan).gameObject)
        {
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                //由于国战跨服战结束之前，可能会提前出战场，所以放宽这个条件
                if (!GUIManager.HasView<CWarSelectNationPanel>())
                {
                    GUIManager.ShowView<CWarSelectNationPanel>();
                }
            }
            else
            {
                if (!GUIManager.HasView<NWarSelectNationPanel>())
                {
                    GUIManager.ShowView<NWarSelectNationPanel>();
                }
            }
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.GVG).gameObject)
        {
            if(string.IsNullOrEmpty(ObjectManager.mRole.GuildName))
            {
                SystemText.ShowNoneSystemText(TextManager.GetUIString("UI_activity_warning_1"));   //请先加入公会
                return false;
            }
            
            if (!GUIManager.HasView<GuildCrossPanel>())
            {
                GUIManager.ShowView<GuildCrossPanel>();
            }
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ManorWar).gameObject)
        {
            isClickManorWarPrompt = false;
            if (!GUIManager.HasView<ManorChoosePanel>())
            {
                GUIManager.ShowView<ManorChoosePanel>();
            }
            return true;
        }


        if (go == GetActivityBtn(FunBtnDefine.GuoWangXuanJu).gameObject)
        {
            if (!GUIManager.HasView<NationSelectionPanel>())
            {
                GUIManager.ShowView<NationSelectionPanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ShiJieBoss).gameObject)
        {
            WorldBossManager.BossButtonEvent(false);
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.GongHui).gameObject)
        {
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }

            GUIManager.CallViewFunc<SystemPrompt>(OnCallSystemPrompt);
            return true;
        }

        #region 活动提示
        if (go == GetActivityBtn(FunBtnDefine.GuoZhanTiShi).gameObject)
        {
            if (ActiveFunctionPrompt.bIsCrossWar)
            {
                ActiveFunctionPrompt.OnClickFunction(ActivePromptEm.ACTIVE_TYPE_CROSSWAR);
            }
            else
            {
                ActiveFunctionPrompt.OnClickFunction(ActivePromptEm.NATIONWAR);
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ShiJieBossTiShi).gameObject)
        {
            ActiveFunctionPrompt.OnClickFunction(ActivePromptEm.WARBOSS);
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.GongHuiTishi).gameObject)
        {
            ActiveFunctionPrompt.OnClickFunction(ActivePromptEm.GUILDACTIVE);
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.GVGTIPS).gameObject)
        {
            ActiveFunctionPrompt.OnClickFunction(ActivePromptEm.GVG);
            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ManorWarPrompt).gameObject)
        {
            isClickManorWarPrompt = true;
            ActiveFunctionPrompt.OnClickFunction(ActivePromptEm.MANORWAR);
            return true;
        }


        #endregion

        if (go == GetActivityBtn(FunBtnDefine.QiTianLe).gameObject)
        {
            if (!GUIManager.HasView<SevenDayPanel>())
            {
                GUIManager.ShowView<SevenDayPanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.RewardCharge).gameObject)
        {
            if (!GUIManager.HasView<RewardChargePanel>())
            {
                GUIManager.ShowView<RewardChargePanel>();
            }

            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.LimitGiftBag).gameObject)
        {
            if (!GUIManager.HasView<LimitGiftBagPanel>())
            {
                GUIManager.ShowView<LimitGiftBagPanel>();
            }


            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ServerGift).gameObject)
        {
            if (!GUIManager.HasView<ServerGiftPanel>())
            {
                GUIManager.ShowView<ServerGiftPanel>();
            }


            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.ActivePoint).gameObject)
        {
            if (!GUIManager.HasView<ActivePanelPlus>())
            {
                GUIManager.ShowView<ActivePanelPlus>();
            }


            return true;
        }

        if (go == GetActivityBtn(FunBtnDefine.LimitTimePet).gameObject)
        {
            if (!GUIManager.HasView<PetJunglePanel>())
            {
                GUIManager.ShowView<PetJunglePanel>();
            }
            return true;
        }

        //遇见小蜗
        if (go == GetActivityBtn(FunBtnDefine.SnailFree).gameObject)
        {
            string strSnailFreeValue = Config.GetCustomValue(strSnailFree);
            string[] values = strSnailFreeValue.Split(',');
            if (values != null && values.Length == 4)
            {
                long l_timeStamp = GameDefine.GetTotleSeconds();
                Int32 l_AccountId = -1;
                CRoleObject roleObject = ObjectManager.mRole;
                if (roleObject != null)
                {
                    roleObject.mDataObject.QueryPropInt("AccountID", ref l_AccountId);
                }
                //username time accountid key
                string nativeString = UtilTools.StringBuilder(values[1], ",", l_timeStamp, ",", l_AccountId, ",", values[2]);
                //md5(username, time, accountid, key)
                byte[] byte_Md5 = System.Text.Encoding.Default.GetBytes(nativeString);
                string str_Md5 = AssetFileUtils.GetMd5(byte_Md5);
            
                string strJumpInfo = string.Format(values[0], values[1], l_timeStamp, l_AccountId, str_Md5);
                Application.OpenURL(strJumpInfo);

                SetActivityBtnStatus(FunBtnDefine.SnailFree, false);
                ShowActivityBtn(FunBtnDefine.SnailFree, false, true);
                int dayOfWeek = (int)System.DateTime.Now.DayOfWeek;
                PlayerPrefs.SetInt(strSnailFree, dayOfWeek);
                
                return true;
            }

        }
        else if (go == GetActivityBtn(FunBtnDefine.NationalActivity).gameObject)
        {          
            if (ObjectManager.mRole.Nation == 1)
            { 
                if (GameSceneManager.sceneID != 2)
                {
                    NationalActivityMessage.ActivityNotStayMain();
                }
                else
                {
                    NationalActivityMessage.StayMain();
                }
            }
            else
            {
                 if (GameSceneManager.sceneID != 52)
                 {
                     NationalActivityMessage.ActivityNotStayMain();
                 }
                 else
                 {
                     NationalActivityMessage.StayMain(); 
                 }
            }
            
            return true;
        }
        else if (go == GetActivityBtn(FunBtnDefine.FireWork).gameObject)
        {
            SoundControl.PlayUIAudio(1);
            if (GameMessage.Gaming)
            {
                if (ObjectManager.mRole.Nation == 1)
                {
                    if (GameSceneManager.sceneID == 2)
                    {
                        if (!GUIManager.HasView<CutMonkeysPanel>())
                        {
                            GUIManager.ShowView<CutMonkeysPanel>();
                        }
                    }
                    else
                    {
                        GameMessage.GameNotStayMain();
                    }
                }
                else
                {
                    if (GameSceneManager.sceneID == 52)
                    {
                        if (!GUIManager.HasView<CutMonkeysPanel>())
                        {
                            GUIManager.ShowView<CutMonkeysPanel>();
                        }
                    }
                    else
                    {
                        GameMessage.GameNotStayMain();
                    }
                }
            }
            else
            {
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                GUIManager.CallViewFunc<SystemText>(OnCallSystemText1);

                return true;
            }

            return true;
        }
        else if (go == GetActivityBtn(FunBtnDefine.Benefits).gameObject)
        {

            if (mIsShowChildren == false)
            {
                ShowChildBtnPanel(true, FunBtnDefine.Benefits,false);
                TimerManager.AddDelayTimer("CharacterContainer_Effect_In", 1.0f, SetRechageEffrct);
            }
            else
            {
                ShowChildBtnPanel(false, FunBtnDefine.Benefits,false);
                UI_LimitRechage.SetActive(false);
            }
        }
        else if (go == mBuffMenuClick.gameObject)
        {
            if (!GUIManager.HasView<BuffIntroductionPanel>())
            {
                if (Instance.Get<BufferManager>().roleBufferList.Count > 0)
                {
                    GUIManager.ShowView<BuffIntroductionPanel>(BuffIntroductionPanel.IntroductionSource.Role);
                }
            }
            else if (GUIManager.HasView<BuffIntroductionPanel>())
            {
                GUIManager.DestroyView<BuffIntroductionPanel>();
            }
        }
        else if (go == pop)
        {
            if (bTweenEffect)
            {
                return true;
            }
            bTweenEffect = true;
            bPop = !bPop;
            if (bPop)
            {
                EffectMoveOut();
            }
            else
            {
                EffectMoveIn();
            }
            return true;
        }
        else
        {
            if (OnClickFunctionObject(go))
            {
                return true;
            }
        }
        
        return false;
    }

    void SetRechageEffrct()
    {
        if (UI_LimitRechage != null)
        {
            UI_LimitRechage.SetActive(true);
        }
    }

    private void RequestChangePkMode(PKMode pk)
    {
        Int32 nLeftTime = 0;
        if (IsHavePKChangeCD(out nLeftTime))
        {
            SystemText.ShowMsgTips(TextManager.GetString("UI210087", nLeftTime), PromptType.Style.OK);
            return;
        }
        
        if (ObjectManager.mRole != null)
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PK_MODULE, (int)pk);
        ShowDropDownList(false);
    }

    private bool IsHavePKChangeCD(out Int32 nLeftTime)
    {
        nLeftTime = 0;
        if (Time.realtimeSinceStartup - m_fLastTimePKChange >= 10)
        {
            m_fLastTimePKChange = Time.realtimeSinceStartup;
            return false;
        }
        nLeftTime = (Int32)(10f - (Time.realtimeSinceStartup - m_fLastTimePKChange));
        return true;
    }

    bool OnClickFunctionObject(GameObject sender)
    {
        int count = functionButtons.Count;
        for (int i = 0; i < count; ++i)
        {
            if (functionButtons[i].OnClick(sender))
            {
                return true;
            }
        }

        return false;
    }

    void OnClickFunctionCallback(FunctionButtonType type)
    {
        //主菜单状态下，都可以按此按钮
        if (type == FunctionButtonType.Character)
        {
            if (!GUIManager.HasView<CharacterPanel>())
            {
                GUIManager.ShowView<CharacterPanel>();
            }
        }
        else if (type == FunctionButtonType.Task)
        {
            if (!GUIManager.HasView<TaskPanel>())
            {
                GUIManager.ShowView<TaskPanel>();
            }
        }
        else if (type == FunctionButtonType.Skill)
        {
            if (!GUIManager.HasView<SkillPanel>())
            {
                GUIManager.ShowView<SkillPanel>();
            }
        }
        else if (type == FunctionButtonType.Strengthen)
        {
            if (!GUIManager.HasView<StrengthenPanel>())
            {
                GUIManager.ShowView<StrengthenPanel>();
            }
        }
        else if (type == FunctionButtonType.Smelt)
        {
            if (!GUIManager.HasView<EquipmenetMain>())
            {
                GUIManager.ShowView<EquipmenetMain>();
            }
        }
        else if (type == FunctionButtonType.Mount)
        {
            if (!GUIManager.HasView<MountsPanel>())
            {
                GUIManager.ShowView<MountsPanel>();
            }
        }
        else if (type == FunctionButtonType.Pet)
        {
            if (!GUIManager.HasView<PetPanel>())
            {
                GUIManager.ShowView<PetPanel>();
            }
        }
        else if (type == FunctionButtonType.Wing)
        {
            if (!GUIManager.HasView<WingPanel>())
            {
                GUIManager.ShowView<WingPanel>();
            }
        }
        else if (type == FunctionButtonType.Friend)
        {
            if (!GUIManager.HasView<FriendsPanel>())
            {
                GUIManager.ShowView<FriendsPanel>();
            }
        }
        else if (type == FunctionButtonType.Guild)
        {
            if (GuildDataManager.guildDate.IsJionGuild())
            {
                if (!GUIManager.HasView<GuildInfoPanel>())
                {
                    GUIManager.ShowView<GuildInfoPanel>();
                }
            }
            else
            {
                if (!GUIManager.HasView<GuildListPanel>())
                {
                    GUIManager.ShowView<GuildListPanel>();
                }
            }
        }
        else if (type == FunctionButtonType.Nation)
        {
            if (!GUIManager.HasView<NationInfoPanel>())
            {
                GUIManager.ShowView<NationInfoPanel>();
            }
        }
        else if (type == FunctionButtonType.Rank)
        {
            if (!GUIManager.HasView<RankPanel>())
            {
                GUIManager.ShowView<RankPanel>();
            }
        }
        else if (type == FunctionButtonType.Shop)
        {
            if (!GUIManager.HasView<EquipmenetShopPanel>())
            {
                GUIManager.ShowView<EquipmenetShopPanel>();
            }
        }
        else if (type == FunctionButtonType.Achievement)
        {
            if (!GUIManager.HasView<AchievementPanel>())
            {
                GUIManager.ShowView<AchievementPanel>();
            }
        }
        else if (type == FunctionButtonType.Email)
        {
            if (!GUIManager.HasView<MailPanel>())
            {
                GUIManager.ShowView<MailPanel>();
            }
        }
        else if (type == FunctionButtonType.Setting)
        {
            if (!GUIManager.HasView<SystemSettingPanel>())
            {
                GUIManager.ShowView<SystemSettingPanel>();
            }
        }
        else if (type == FunctionButtonType.XianLv)
        {
            if (!GUIManager.HasView<LoversPanel>())
            {
                GUIManager.ShowView<LoversPanel>();
            }
        }
        else if (type == FunctionButtonType.Change)
        {
            if (!GUIManager.HasView<LegendGodPanel>())
            {
                GUIManager.ShowView<LegendGodPanel>();
            }
        }
    }

    private void Begin_FPS_Show()
    {
        TimerManager.AddTimerRepeat(timerFpsData, 0.1f, Show_Fps);
		TimerManager.AddTimerRepeat(timerFpsGather,mRefreshBatteryTime,Show_Gather);
    }

    private void Show_Fps()
    {
        if (Config.isOpenFPS == "1")
        {
            fpsLabel.gameObject.SetActive(true);
            
            fpsLabel.text = Instance.Get<Game>().justShowFps.ToString();
        }
    }

	private void Show_Gather()
	{
		//收集FPS信息
        int fps = (int)Instance.Get<Game>().justShowFps;
        SnailPluginsUtils.getInstance.FrameRateCollect(Config.FrameAddress, fps);

        if (fps < 15)
        {
            SnailPluginsUtils.pcPlugins.U3D_Frame(fps);
        }
	}

    /// <summary>
    /// 显示Ping和时间
    /// </summary>
    private void show_ping()
    {
        mlbTime.text = LabelTool.GreenString(UtilTools.StringBuilder(System.DateTime.Now.Hour.ToString(strSplitChar1), strSplitChar2, System.DateTime.Now.Minute.ToString(strSplitChar1)));

        Int32 iPingValue = (Int32)PingInfoManager.Instance.MPing;
        if (iPingValue < mGreenPingTopLimit)
        {
            mlbPing.text = LabelTool.GreenString(UtilTools.StringBuilder(strSplitChar3, iPingValue, strSplitChar4));
        }
        else if (iPingValue >= mGreenPingTopLimit && iPingValue < mYellowPingTopLimit)
        {
            mlbPing.text = LabelTool.YellowString(UtilTools.StringBuilder(strSplitChar3, iPingValue, strSplitChar4));
        }
        else
        {
            mlbPing.text = LabelTool.RedString(UtilTools.StringBuilder(strSplitChar3, iPingValue, strSplitChar4));
        }
        
        if (mLeftBottomTab != null)
        {
            mLeftBottomTab.SetActive(SystemSetting.BPing_battery_time);
        }
    }

    /// <summary>
    /// 开启计时器
    /// </summary>
    void begin_refreshTime_Battery_Ping()
    {
        show_ping();
        TimerManager.AddTimerRepeat(mTime_battery_Ping, PingInfoManager.Instance.m_C_RefreshTime, show_ping);
    }

    /// <summary>
    /// 显示电量信息
    /// </summary>
    void show_battery()
    {
        SnailPluginsUtils.getInstance.GetBatteryLevel(new SnailPluginsUtils.GetAllMemorySizeHandler(GetBatteryPercentage));
        mSPbattery.width = (int)(mSpBatteryWidth * mfBatterPer);
    }

    /// <summary>
    /// 开启计时器
    /// </summary>
    void begin_refreshTime_Battery_Ping_just_for_Battery()
    {
        show_battery();
        TimerManager.AddTimerRepeat(mTime_battery_PingForBattery, mRefreshBatteryTime, show_battery);
    }

    void GetBatteryPercentage(string percent)
    {
        mfBatterPer = UtilTools.FloatParse(percent, 0.0f) / 100.0f;

        mSPbattery.width = (int)(mSpBatteryWidth * mfBatterPer);
    }

	private void OnPlayerExpChanged(IGameSceneObj sceneObj)
    {
        if (mode == SceneMode.CrossGuild)
        {
            sceneObj.QueryPropInt64("GVG_GloryExp", ref SP);
            sceneObj.QueryPropInt64("GVG_GloryUpgradeExp", ref maxSP);
        }
        else
        {
            sceneObj.QueryPropInt64("PlayerExp", ref SP);
            sceneObj.QueryPropInt64("PlayerUpgradeExp", ref maxSP);
        }

        if (SP == temSP)
        {
            spLabel.text = SP + " / " + maxSP;
            
            return;
        }
        else
        {
            if (SP == maxSP)
            {
                mbFullSP = true;
            }
            else
            {
                if (mbFullSP)
                {
                    mbFullSP = false;
                    RefSPSilder();
                }
            }

            //当时刚升级那么福滑条就要置为0 了
            float fBT = Mathf.Clamp01(temSP / (float)maxSP);
            float fBF = Mathf.Clamp01(SP / (float)maxSP);
            
            SPfore.width = (int)(fBF * SPwidth);
            SPAni.enabled = true;
            if (SP == 0)//当值为0时
            {
                SPAni.from = 0;
            }
            else//正常情况下
            {
                if (temSP < SP)
                {
                    SPAni.from = (int)((fBT * 1200));
                }
                else
                {
                    SPAni.from = 0;
                }
            }

            SPAni.to = SPfore.width;
            SPAni.ignoreTimeScale = false;
            if (SP <= 0)
            {
                mbSPZero = true;
                SPAni.duration = 0.5f;
                SPAni.delay = 0.0f;
            }
            else
            {
                SPAni.duration = 1.0f;
                SPAni.delay = 0.25f;
            }
            SPAni.ResetToBeginning();

            temSP = SP;
            spLabel.text = SP + " / " + maxSP;
        }
    }

    void OnSPChangeFinish()
    {
        if (mbSPZero)
        {
            mbSPZero = false;
            SPAnisp.gameObject.SetActive(false);
        }
        else
        {
            SPfore.gameObject.SetActive(true);
        }
    }

    void RefSPSilder()
    {
        if (mbSPZero)
        {
            mbSPZero = false;
            SPAni.gameObject.SetActive(false);
        }
        else
        {
            SPfore.gameObject.SetActive(true);
        }
    }

    void StartActivityTimer(FunBtnDefine btnDef)
    {
        switch (btnDef)
        {
            case FunBtnDefine.RewardCharge:
            {
                FunBtnData btnData = GetActivityBtnData(btnDef);

                if (btnData != null)
                {
                    //活动倒计时
                    int leftTime = (int)mEndTime;

                    StartActivityCountDown(leftTime, btnDef, ActiviStateCountDown, false);
                }
            }
            break;

            case FunBtnDefine.LimitGiftBag:
            {
                FunBtnData btnData = GetActivityBtnData(btnDef);

                if (btnData != null)
                {
                    //活动倒计时
                    int leftTime = (int)endTimes;
                    StartActivityCountDown(leftTime, btnDef, ActiviStateCountDown, false);
                }
            }
            break;

            //领地战提示,国战倒计时
            case FunBtnDefine.GVGTIPS:
            case FunBtnDefine.ManorWarPrompt:
            case FunBtnDefine.GuoZhan:
            case FunBtnDefine.GuoZhanTiShi:
            case FunBtnDefine.ShiJieBossTiShi:
            case FunBtnDefine.GongHuiTishi:
            {
                FunBtnData btnData = GetActivityBtnData(btnDef);

                if (btnData != null)
                {
                    //活动倒计时
                    StartActivityCountDown(ActiveFunctionPrompt.CalcActivityStartLeftTime(btnData.eActiveType), btnDef, ActivityCountDownPrompt, true);
                }
            }
            break;
            
            //国庆活动倒计时
            case FunBtnDefine.NationalActivity:
            {
                FunBtnData btnData = GetActivityBtnData(btnDef);

                if (btnData != null)
                {
                    //活动倒计时
                    StartActivityCountDown(ActiveFunctionPrompt.CalNationalActivityStartLeftTime(btnData.eActiveType), btnDef, ActivityCountDownPrompt, true);
                }
            }
            break;

            default: 
                break;
        }
    }
}
