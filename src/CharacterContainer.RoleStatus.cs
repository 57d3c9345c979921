/*
 * Keeps the main-screen character panel in step with the player role: portrait, name, level, VIP,
 * combat power, rank, glory, HP and shield bars, PK mode and the buff grid. Handlers bound to role
 * properties read the changed value back from the scene object and write it into UI widgets, and
 * some also report level or VIP changes to a plugin SDK. Buff add, change and remove events keep a
 * grid of BufferVo entries, and each timed buff gets its own countdown timer named from bufPrefix
 * and the buff config. OnHide destroys its timers and then calls OnSceneExit, which undoes the
 * event, property and custom-message registrations and clears the buff state.
 */
using UnityEngine;
using System.Diagnostics;
using Object = UnityEngine.Object;
using ZenvaLor.Interface;
using Debug = UnityEngine.Debug;
using System;
using System.Linq;

public partial class CharacterContainer : MainViewContainer
{
    /// <summary>
    /// Tears down every subscription the panel holds, so that scene callbacks stop reaching a panel
    /// that has left. WorldBossPromptCallBack is removed under four prompt types. Role property
    /// unbinding is skipped when no role exists, and the PK-limit callback is only unregistered
    /// when that feature is on, because it is only under that flag that the handler is expected to
    /// be registered.
    /// </summary>
    public override void OnSceneExit()
    {
        base.OnSceneExit();
        OnSceneExitRedToDo();
        NationInfoManager.NationSelectionStateCallBack.RemoveCalls(OnNaitonSelectionStateCallBack);
        WorldBossManager.RemoveBOSSPush(OnWorldBossCallBack);
        NWMessageHandle.NationWarCountdownCallBack.RemoveCalls(OnNaitonWarCountDownCallBack);
        GuildDataManager.GuildActivityOpenPromptCallBack.RemoveCalls(OnGuildOpenOrCloseCallBack);
        GuildCrossManager.crossLeagueStateChangeCallBack.RemoveCalls(OnGVGOpenOrCloseCallBack);
        ManorDataManager.ManorOpenOrCloseCallBack.RemoveCalls(OnManorWarCallBack);
        GameMessage.OnCallFireworks.RemoveCalls(OnCallFireworks);
        NationalActivityMessage.OnCallNationalActivity.RemoveCalls(OnCallNationalActivity);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.WARBOSS, WorldBossPromptCallBack);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.NATIONWAR, NationWarPromptCallBack);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.GUILDACTIVE, GuildActivePromptCallBack);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.GVG, GVGPromptCallBack);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.WARBOSSMORNING, WorldBossPromptCallBack);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.ACTIVE_TYPE_YEAR_BOSS_AM, WorldBossPromptCallBack);
        ActiveFunctionPrompt.RemoveAtOnCallBack(ActivePromptEm.ACTIVE_TYPE_YEAR_BOSS, WorldBossPromptCallBack);
        LoginAwardManager.disPlaySevenDayCallBack.RemoveCalls(OnSevenDayPromptCallBack);
        InvitePanel.InviteActivityCallBack.RemoveCalls(OnInviteActivityCallBack);
        if (ObjectManager.mRole != null)
        {
            // Each unbind pairs a property name with the handler bound to it. Several properties
            // share a handler, e.g. PlayerExp, PlayerUpgradeExp and the GVG glory exp values all
            // use OnPlayerExpChanged, and FightState has two handlers, OnEnablePanel and
            // OnFightStateChanged.
            BindPropManager.UnBindProp(ObjectManager.mRole, "PlayerExp", new BindCallBackDelelage(OnPlayerExpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "PlayerUpgradeExp", new BindCallBackDelelage(OnPlayerExpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "Name", new BindCallBackDelelage(OnNameChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "HP", new BindCallBackDelelage(OnHpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "MaxHP", new BindCallBackDelelage(OnHpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "Level", new BindCallBackDelelage(OnLevelChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "BattleAbility", new BindCallBackDelelage(OnBattleAbilityChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "PublicOfficeCurrentLevel", new BindCallBackDelelage(OnRankChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "GVG_GloryLevel", new BindCallBackDelelage(OnGloryLevelChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "GVG_GloryExp", new BindCallBackDelelage(OnPlayerExpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "GVG_GloryUpgradeExp", new BindCallBackDelelage(OnPlayerExpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "Resource", new BindCallBackDelelage(OnResourceChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "PayAlready", new BindCallBackDelelage(OnFristChangerChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "VipLevel", new BindCallBackDelelage(OnRoleVIVLvChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "PhoneBindState", new BindCallBackDelelage(OnBandMobile));
            BindPropManager.UnBindProp(ObjectManager.mRole, "FightState", new BindCallBackDelelage(OnEnablePanel));
            BindPropManager.UnBindProp(ObjectManager.mRole, "PK", new BindCallBackDelelage(PkChange));
            BindPropManager.UnBindProp(ObjectManager.mRole, "DigTreasureState", new BindCallBackDelelage(OnTreasurySeeking));
            BindPropManager.UnBindProp(ObjectManager.mRole, "ChangeSkin", new BindCallBackDelelage(OnChangeSkinProp));
            BindPropManager.UnBindProp(ObjectManager.mRole, "ShieldHP", new BindCallBackDelelage(OnGuradHpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "MaxShieldHP", new BindCallBackDelelage(OnGuradHpChanged));
            BindPropManager.UnBindProp(ObjectManager.mRole, "FightState", new BindCallBackDelelage(OnFightStateChanged));
        }
        // These countdown timers are looked up by name, so each string must match the name used
        // when the timer was created.
        TimerManager.DestroyTimer("SetBattleCountDown");
        TimerManager.DestroyTimer("SetWorldBossCountDown");
        TimerManager.DestroyTimer("SetActiviStateCountDown");
        TimerManager.DestroyTimer("ManorWarTime");
        TimerManager.DestroyTimer("OnChangeJobTimeCountDown");
        Instance.Get<FunctionUnLockRecord>().UnRegistCallback(UpdateFunctionUnLockRecordData);
        CustomSystem.UnRegistCustomCallback((ushort)CustomCallEvent.OPENLIMITTIMEPETCLICK, OnOpenLimitTimePet);
        CustomSystem.UnRegistCustomCallback((ushort)CustomCallEvent.RESPONDACTIVITYLISTEN, RespondActivityListen);
        CustomSystem.UnRegistCustomCallback((ushort)CustomCallEvent.RESPONDACTIVITYLISTEN, LimitGiftBagCallBack);
        CustomSystem.UnRegistCustomCallback(CallbackDefine.SERVER_CUSTOMMSG_FREESHOP_LOGIN_PC, OnRegistScanQRCodeCallBack);
        if (Config.IsOpenPkLimit())
        {
            CustomSystem.UnRegistCustomCallback((ushort)CustomCallEvent.OnChangePkLimit, PkLimitGrayFunc);
        }
        // Clears the buff subscriptions, the bufPrefix timers and the buff grid before the
        // activity countdowns are stopped.
        RemoveBufferCallbacks();
        StopAllActivityCountDown();
        UnRegisteKingDistributeCar();
    }

    /// <summary>
    /// Fades the main function buttons back in only when FightState reads back as 1 and flag is
    /// non-zero. Any other value, or a failed read, leaves the panel as it is.
    /// </summary>
    public void OnEnablePanel(IGameSceneObj sceneObj)
    {
        int result = 0;
        if (sceneObj.QueryPropInt("FightState", ref result))
        {
            if (result == 1)
            {
                if (flag != 0)
                {
                    OnFadeMainFunctionIn();
                }
            }
        }
    }

    //寻宝
    public void OnTreasurySeeking(IGameSceneObj sceneObj)
    {
        // The value read is not inspected: any successful read of DigTreasureState restores the
        // default function display.
        int iResult = 0;
        if (sceneObj.QueryPropInt("DigTreasureState", ref iResult))
        {
            DefaultFunctionDisPlay(true);
        }
    }

    /// <summary>
    /// Custom-event handler that expects exactly one argument, a SkillManager.TaskChangeMode. It
    /// returns quietly on a null or wrong-length argument list. CrossBoss swaps in the fixed
    /// cross-boss portrait, and any other mode rebuilds the job-based portrait from the role's data
    /// object.
    /// </summary>
    private void ChangeCrossBossCall(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        if (args.Length != 1)
        {
            return;
        }
        SkillManager.TaskChangeMode intTypes = (SkillManager.TaskChangeMode)args[0];
        if (intTypes == SkillManager.TaskChangeMode.CrossBoss)
        {
            if (headPhoto != null)
            {
                headPhoto.spriteName = "pic_crossBoss";
            }
        }
        else
        {
            if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
            {
                SetHeadInco(ObjectManager.mRole.mDataObject);
            }
        }
    }

    /// <summary>
    /// Cross-boss mode takes precedence over the role's model resource: while it is active, a
    /// Resource change keeps the cross-boss portrait instead of the job icon.
    /// </summary>
    public void OnResourceChanged(IGameSceneObj sceneObj)
    {
        if (Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.CrossBoss)
        {
            if (headPhoto != null)
            {
                headPhoto.spriteName = "pic_crossBoss";
            }
            return;
        }

        SetHeadInco(sceneObj);
    }

    /// <summary>
    /// Builds the portrait sprite name from the model's job and sex, giving each job two sprites.
    /// For example, iJob 3 gives pic_5 when iSex is 1 and pic_6 for any other iSex. Nothing changes
    /// if the Resource read fails or RoleConfigManager has no ModelInfo for it.
    /// </summary>
    private void SetHeadInco(IGameSceneObj sceneObj)
    {
        string resource = string.Empty;

        if (sceneObj.QueryPropString("Resource", ref resource))
        {
            ModelInfo modelInfo = RoleConfigManager.GetModelInfo(resource);

            if (modelInfo != null)
            {
                if (modelInfo.iSex == 1)
                {
                    headPhoto.spriteName = "pic_" + (2 * modelInfo.iJob - 1).ToString();
                }
                else
                {
                    headPhoto.spriteName = "pic_" + (2 * modelInfo.iJob).ToString();
                }
            }
        }
    }

    /// <summary>
    /// The -1 start value only matters if the read fails, and in that case nothing is forwarded. A
    /// successful read passes the raw PayAlready value on to OnFristChargeChange.
    /// </summary>
    public void OnFristChangerChanged(IGameSceneObj sceneObj)
    {
        int iValue = -1;

        if (sceneObj.QueryPropInt("PayAlready", ref iValue))
        {
            OnFristChargeChange(iValue);
        }
    }

    /// <summary>
    /// Runs in two stages. The first sets the phone-binding button's activity status from the
    /// unlock check and PhoneBindState. The second runs only when bPop is set and the button
    /// exists, and decides through ShowActivityBtn whether it is shown, looking at whether it is
    /// already active.
    /// </summary>
    public void OnBandMobile(IGameSceneObj sceneObj)
    {
        int iValue = -1;

        if (sceneObj.QueryPropInt("PhoneBindState", ref iValue))
        {
            if (FunctionUnLockDataManager.CheckActivityOpenStatus(mDicBtnTypeMap[FunBtnDefine.ShoujiBangDing]) &&
                iValue == 0)
            {
                if (Config.bMac || Config.bWin || Config.bEditor)
                {
                    SetActivityBtnStatus(FunBtnDefine.ShoujiBangDing, false);
                }
                else if (Config.bAppStore)
                {
                    SetActivityBtnStatus(FunBtnDefine.ShoujiBangDing, false);
                }
                else
                {
                    SetActivityBtnStatus(FunBtnDefine.ShoujiBangDing, false);
                }
            }
            else
            {
                SetActivityBtnStatus(FunBtnDefine.ShoujiBangDing, false);
            }

            if (!bPop)
            {
                return;
            }

            UISprite btn = GetActivityBtn(FunBtnDefine.ShoujiBangDing);

            if (btn == null)
            {
                return;
            }

            // A value of 0 only calls ShowActivityBtn when the button object is inactive. Any
            // other value always calls it.
            if (iValue == 0)
            {
                if (!btn.gameObject.activeSelf)
                {
                    if (Config.bEditor || Config.bWin || Config.bMac)
                    {
                        ShowActivityBtn(FunBtnDefine.ShoujiBangDing, false, true);
                    }
                    else if (Config.bAppStore)
                    {
                        ShowActivityBtn(FunBtnDefine.ShoujiBangDing, false, true);
                    }
                    else
                    {
                        ShowActivityBtn(FunBtnDefine.ShoujiBangDing, false, true);
                    }
                }
            }
            else
            {
                ShowActivityBtn(FunBtnDefine.ShoujiBangDing, false, true);
            }

        }
    }

    /// <summary>
    /// The scene object passed in is not read. The sprite is rebuilt from ObjectManager.mRole.miPK.
    /// </summary>
    private void PkChange(IGameSceneObj IObj)
    {
        ChanagePKBtnBg();
    }

    /// <summary>
    /// Reads HijackState from the player role's data object rather than the scene object passed in.
    /// Only STATE_HIJACK shows the call-for-help button, and every other state hides it.
    /// </summary>
    private void OnHijackStateChange(IGameSceneObj sceneOb)
    {
        int hijackState = 0;
        ObjectManager.mRole.mDataObject.QueryPropInt("HijackState", ref hijackState);
        HijackActivity.eHijackState status = (HijackActivity.eHijackState)hijackState;
        if (status == HijackActivity.eHijackState.STATE_HIJACK)
        {
            HijackActivity.ShowCallHelpBtn();
        }
        else
        {
            HijackActivity.HideCallHelpBtn();
        }
    }
    /// <summary>
    /// Maps the role's PK mode to its sprite and resizes it to the sprite's native size. A mode
    /// outside the four cases leaves strImgName empty, so the current sprite stays.
    /// </summary>
    void ChanagePKBtnBg()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        if (msprPk == null)
        {
            return;
        }
        string strImgName = string.Empty;
        switch (ObjectManager.mRole.miPK)
        {
            case PKMode.PEACE: strImgName = "heping"; break;
            case PKMode.PK: strImgName = "ziyou"; break;
            case PKMode.DEFEND: strImgName = "huguo"; break;
            case PKMode.HIJACK: strImgName = "jiechi"; break;
        }
        if (string.IsNullOrEmpty(strImgName))
        {
            return;
        }
        msprPk.spriteName = strImgName;
        msprPk.MakePixelPerfect();
    }

    /// <summary>
    /// Uses the wide-string query, the same one used elsewhere for Name, and writes the result
    /// straight into the label.
    /// </summary>
    void OnNameChanged(IGameSceneObj sceneObj)
    {
        string name = string.Empty;
        sceneObj.QueryPropStringW("Name", ref name);
        nameLabel.text = name;
    }
    #region 角色血条
    /// <summary>
    /// HP and maxHp are kept in fields, so a missing property keeps its previous value. The bar
    /// width is the clamped ratio times width: for example 250 of 1000 with width 200 gives 50. The
    /// tween then runs from the trailing sprite's current width to the new foreground width.
    /// </summary>
    void OnHpChanged(IGameSceneObj sceneObj)
    {
        sceneObj.QueryPropInt64("HP", ref hp);
        sceneObj.QueryPropInt64("MaxHP", ref maxHp);
        if (hpLabel != null)
        {
            hpLabel.text = UtilTools.StringBuilder(hp, " / ", maxHp);
        }
        // mbFullHP marks that the bar was full. Only the first update that drops below full calls
        // OnHPChangeFinish, and later non-full updates skip it until HP is full again.
        if (hp == maxHp)
        {
            mbFullHP = true;
        }
        else if (mbFullHP)
        {
            mbFullHP = false;
            OnHPChangeFinish();
        }
        float ratio = Mathf.Clamp01(hp / (float)maxHp);

        if (hpfore != null)
            hpfore.width = (int)(ratio * width);
        if (hpAni != null)
        {
            hpAni.enabled = true;
            hpAni.from = hpAnisp.width;
            hpAni.to = hpfore.width;
            hpAni.ignoreTimeScale = false;
        }
        // At zero HP both bars are hidden and the trailing tween is shortened to 0.5 s with no
        // delay. Otherwise it runs for 1 s after a 0.25 s delay, so the trailing bar visibly lags
        // the drop.
        if (hp <= 0L)
        {
            if (hpfore != null)
                hpfore.gameObject.SetActive(false);
            if (hpAnisp != null)
                hpAnisp.gameObject.SetActive(false);
            mbHPZero = true;

            if (hpAni != null)
            {
                hpAni.duration = 0.5f;
                hpAni.delay = 0;
            }
        }
        else
        {
            if (hpfore != null)
                hpfore.gameObject.SetActive(true);
            if (hpAnisp != null)
                hpAnisp.gameObject.SetActive(true);

            if (hpAni != null)
            {
                hpAni.duration = 1;
                hpAni.delay = 0.25f;
            }
        }

        // Reset last, after from, to, duration and delay are set, so the tween restarts with the
        // new values.
        if (hpAni != null)
        {
            hpAni.ResetToBeginning();
        }
    }

    /// <summary>
    /// Called when HP first leaves full. If the zero-HP flag is still set, it clears the flag and
    /// hides the trailing sprite. Otherwise it makes sure the foreground bar is visible.
    /// </summary>
    private void OnHPChangeFinish()
    {
        if (mbHPZero)
        {
            mbHPZero = false;
            if (hpAnisp != null)
            {
                hpAnisp.gameObject.SetActive(false);
            }
        }
        else
        {
            if (hpfore != null)
            {
                hpfore.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows or hides the HP number label. The shield code uses this to keep the HP text off while
    /// the shield bar is shown.
    /// </summary>
    private void SetRoleHpLbDisShow(bool bl)
    {
        hpLabel.gameObject.SetActive(bl);
    }
    #endregion
    #region 角色防盾条
    /// <summary>
    /// Works like the HP bar but has no trailing tween. When guardmaxHp is 0 the ratio stays 1.0 so
    /// the division is skipped, e.g. 30 of 120 shield with guardHpWidth 160 gives a width of 40.
    /// </summary>
    void OnGuradHpChanged(IGameSceneObj sceneObj)
    {
        sceneObj.QueryPropInt64("ShieldHP", ref guardhp);
        sceneObj.QueryPropInt64("MaxShieldHP", ref guardmaxHp);

        if (hpGuardLabel != null)
        {
            hpGuardLabel.text = UtilTools.StringBuilder(guardhp, " / ", guardmaxHp);
        }
        // Same full-to-not-full edge as the HP bar: OnGuardHPChangeFinish runs only on the first
        // update after the shield was full.
        if (guardhp == guardmaxHp)
        {
            mbGuardFullHP = true;
        }
        else if (mbGuardFullHP)
        {
            mbGuardFullHP = false;
            OnGuardHPChangeFinish();
        }

        float ratio = 1.0f;
        if (guardmaxHp != 0)
        {
            ratio = Mathf.Clamp01(guardhp / (float)guardmaxHp);
        }
        if (hpGuardfore != null)
        {
            hpGuardfore.width = (int)(ratio * guardHpWidth);
        }

        // A positive shield shows the shield node, label and bar and hides the role HP label. At
        // zero or below this is reversed and mbGuardHPZero is set.
        if (guardhp <= 0L)
        {
            SetGuardHpShow(false);
            SetRoleHpLbDisShow(true);
            if (hpGuardfore != null)
            {
                hpGuardfore.gameObject.SetActive(false);
            }
            mbGuardHPZero = true;
        }
        else
        {
            SetGuardHpShow(true);
            SetRoleHpLbDisShow(false);
            if (hpGuardfore != null)
            {
                hpGuardfore.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears the zero-shield flag if it is set. Otherwise it re-activates the shield foreground
    /// bar.
    /// </summary>
    private void OnGuardHPChangeFinish()
    {
        if (mbGuardHPZero)
        {
            mbGuardHPZero = false;
        }
        else
        {
            if (hpGuardfore != null)
            {
                hpGuardfore.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Toggles the shield node, its label and its foreground bar together, so all three always
    /// share one visibility.
    /// </summary>
    private void SetGuardHpShow(bool bl)
    {
        mGuardNode.gameObject.SetActive(bl);
        hpGuardLabel.gameObject.SetActive(bl);
        hpGuardfore.gameObject.SetActive(bl);
    }
    #endregion
    /// <summary>
    /// The function display and the red dot are refreshed before Level is re-read. CheckPKFunc and
    /// the level label come after the read, so they use the new level.
    /// </summary>
    void OnLevelChanged(IGameSceneObj sceneObj)
    {
        RefFunctionObjDisPlay();
        if (fightUp != null)
        {
            // In CrossGuild mode the combat-power button stays hidden whether or not ShiLiYanZheng
            // is unlocked.
            if (mode == SceneMode.CrossGuild)
            {
                fightUp.gameObject.SetActive(false);
            }
            else if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShiLiYanZheng))
            {
                fightUp.gameObject.SetActive(true);
            }
            else
            {
                fightUp.gameObject.SetActive(false);
            }
        }
        //大厅红点
        if (roleRed != null)
        {
            roleRed.SetActive(GetCharacterRedValue());
        }

        sceneObj.QueryPropInt("Level", ref Level);

        CheckPKFunc();

        levelLabel.text = Level + string.Empty;

        // Reports the level-up to the SDK with server ID, account ID and name from mPlayer. A
        // value that cannot be read is sent as its start value, -1 or an empty name.
        if (mPlayer != null)
        {
            int iSvrId = -1;
            mPlayer.QueryPropInt("ServerID", ref iSvrId);

            string roleName = string.Empty;
            mPlayer.QueryPropStringW("Name", ref roleName);

            int iAccountId = -1;
            mPlayer.QueryPropInt("AccountID", ref iAccountId);

            SnailPluginsUtils.getInstance.AnysdkCallRoleLevelUpFunction(Level, iAccountId.ToString(), iSvrId.ToString(), roleName);
        }
    }
    /// <summary>
    /// Writes the VIP number into the custom-number label. Only when mPlayer is set does it report
    /// VIP level, server ID and the name read from the changed object to the SDK.
    /// </summary>
    void OnRoleVIVLvChanged(IGameSceneObj sceneObj)
    {
        sceneObj.QueryPropInt("VipLevel", ref VipLevel);

        vipLevel.WriteConstomNumText(VipLevel.ToString(), ">");

        string roleName = string.Empty;
        sceneObj.QueryPropStringW("Name", ref roleName);

        if (mPlayer != null)
        {
            int iSvrId = -1;
            mPlayer.QueryPropInt("ServerID", ref iSvrId);

            SnailPluginsUtils.getInstance.AnysdkCallRoleVIPLevelUpFunction(VipLevel.ToString(), iSvrId.ToString(), roleName);
        }
    }
    /// <summary>
    /// Callback for the SystemText view. The delta is the new BattleAbility minus the stored
    /// m_BattleAbility, and it is passed with the old value whether it is positive or not.
    /// </summary>
    void OnCallSystemText(IView view, params object[] args)
    {
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
			int abilityDelta = BattleAbility - m_BattleAbility;
            if(abilityDelta>0)
            {
                systemText.AddBattlePointText(m_BattleAbility, abilityDelta);
            }
			else
			{
				systemText.AddBattlePointText(m_BattleAbility, abilityDelta);
			}
        }
    }
    /// <summary>
    /// The combat-power popup needs a real change from a positive earlier value, so the first value
    /// after entering, when m_BattleAbility is not yet positive, shows none. It is also skipped
    /// while wing strengthening runs.
    /// </summary>
    void OnBattleAbilityChanged(IGameSceneObj sceneObj)
    {
        sceneObj.QueryPropInt("BattleAbility", ref BattleAbility);
        if (m_BattleAbility != BattleAbility && m_BattleAbility > 0 && !WingTool.isWingStrenRunning)
        {
            if (!GUIManager.HasView<SystemText>())
            {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallSystemText);
        }
        // m_BattleAbility is overwritten only after the popup call, because OnCallSystemText works
        // out its delta from the old stored value.
        m_BattleAbility = BattleAbility;
        attackLabel.WriteConstomNumText(BattleAbility.ToString(), "zdl");
        GameCenterData.WriteRankFight(BattleAbility);
    }

    /// <summary>
    /// Rank sprites are indexed from 1, so a PublicOfficeCurrentLevel of 0 gives RankIcon1. After
    /// snapping to native size, dividing by 0.79 enlarges the icon, e.g. a width of 79 becomes 100.
    /// </summary>
    void OnRankChanged(IGameSceneObj sceneObj)
    {
        int level = 0;
        sceneObj.QueryPropInt("PublicOfficeCurrentLevel", ref level);
        if (!mRankSprite.gameObject.activeSelf)
        {
            mRankSprite.gameObject.SetActive(true);
        }
        mRankSprite.spriteName = UtilTools.StringBuilder("RankIcon", level + 1);
        mRankSprite.MakePixelPerfect();
        mRankSprite.width = (int)(mRankSprite.width/0.79f);
        mRankSprite.height = (int)(mRankSprite.height/0.79f);
    }
    /// <summary>
    /// Glevel starts at 1, so a failed read shows level 1. The glory node is switched on the first
    /// time any glory level arrives.
    /// </summary>
    void OnGloryLevelChanged(IGameSceneObj sceneObj)
    {
        int Glevel = 1;
        sceneObj.QueryPropInt("GVG_GloryLevel", ref Glevel);
        if (GloryObject != null)
        {
            if (!GloryObject.activeSelf)
            {
                GloryObject.SetActive(true);
            }
            if (GloryLevelLbl != null)
            {
                GloryLevelLbl.WriteConstomNumText(Glevel.ToString(), "lv");
            }
        }
    }
    /// <summary>
    /// Destroys this panel's FPS, ping, battery and fight-name timers. It unsubscribes the ping
    /// display only when the delegate has subscribers. It then runs the full scene-exit teardown
    /// and clears the skill change info.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer(timerFpsData);
        TimerManager.DestroyTimer(timerFpsGather);
        TimerManager.DestroyTimer(mTime_battery_Ping);
        TimerManager.DestroyTimer(mTime_battery_PingForBattery);
        TimerManager.DestroyTimer(outFightName);
        TimerManager.DestroyTimer(inFightName);

        if (SystemSetting.showPingCallback != null && SystemSetting.showPingCallback.GetInvocationList().Count() > 0)
        {
            SystemSetting.showPingCallback -= SetLeftBottomShowPing;
        }
        if (TimerManager.IsHaveTimer("BuffRestTime"))
        {
            TimerManager.DestroyTimer("BuffRestTime");
        }
        OnSceneExit();
        SkillManager.ClearChangeInfo();
    }

    #region BufferDisplay
    /// <summary>
    /// Each buff event is checked before RemoveCalls because the manager may not have created all
    /// three. The CorrectionTime listener is removed only while firstEnterGame is set, and the flag
    /// is cleared so this happens once.
    /// </summary>
    void RemoveBufferCallbacks()
    {
        BufferManager mgr = Instance.Get<BufferManager>();
        if (mgr != null)
        {
            if (mgr.mBuffAdd != null)
                mgr.mBuffAdd.RemoveCalls(OnBufferAdd);
            if (mgr.mBuffChange != null)
                mgr.mBuffChange.RemoveCalls(OnBufferChange);
            if (mgr.mBuffRemove != null)
                mgr.mBuffRemove.RemoveCalls(OnBufferRemove);
        }

        TimerManager.ClearTimerWithPrefix(bufPrefix);
        bufferGrid.ClearCustomGrid();
        if (firstEnterGame)
        {
            GameDefine.CorrectionTime.RemoveCalls(AddTimerListener);
            firstEnterGame = false;
        }
    }
    /// <summary>
    /// Grid cell refresh. Slot 0 of mScripts must be the remaining-time label and slot 1 the icon.
    /// Only buffType 0 buffs are timed: they show a countdown, and one whose time has run out is
    /// removed instead of drawn.
    /// </summary>
    void OnGridChange(UIGridItem item)
    {
        if (item == null || item.mScripts == null || item.oData == null)
        {
            return;
        }
        BufferVo vo = item.oData as BufferVo;
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        UILabel remain = item.mScripts[0] as UILabel;
        UISprite icon = item.mScripts[1] as UISprite;
        if (vo.BufferData.bufferType == 0)
        {
            if (vo.remianTime <= 0)
            {
                OnBufferRemove(vo);
                return;
            }
            remain.text = ChangeBufferLife(vo.remianTime);
        }
        icon.spriteName = vo.BufferData.mstrIcon;
        // At exactly 3 the fade tweens on text and icon restart from full alpha. Above 3 any
        // running fade is reset and stopped. Below 3 the running tween is left alone, so the fade
        // keeps going through the last seconds.
        if (vo.remianTime == 3)
        {
            TweenAlpha alpha = remain.GetComponent<TweenAlpha>();
            alpha.ResetToBeginning();
            alpha.value = 1f;
            alpha.PlayForward();
            TweenAlpha alphaicon = icon.GetComponent<TweenAlpha>();
            alphaicon.ResetToBeginning();
            alphaicon.value = 1f;
            alphaicon.PlayForward();
        }
        else if (vo.remianTime > 3)
        {
            TweenAlpha alpha = remain.GetComponent<TweenAlpha>();
            if (alpha.enabled)
            {
                alpha.ResetToBeginning();
                alpha.value = 1f;
                alpha.enabled = false;
            }
            TweenAlpha alphaicon = icon.GetComponent<TweenAlpha>();
            if (alphaicon.enabled)
            {
                alphaicon.ResetToBeginning();
                alphaicon.value = 1f;
                alphaicon.enabled = false;
            }
        }
    }


    /// <summary>
    /// Delayed restart of the buff name popup. It expects one argument, the buff config string, and
    /// starts the 2-count BuffRestTime timer for it.
    /// </summary>
    public void BuffIntroductionAppear(params object[] args)
    {
        if (args == null)
            return;
        if (args.Length != 1)
            return;
        TimerManager.AddTimerCount("BuffRestTime", 2, BuffIntroductionDisappear, (string)args[0]);
    }
    /// <summary>
    /// Count callback of BuffRestTime. While count is non-zero it shows the localized buff name. At
    /// zero it destroys the timer and hides the label. A null or wrong-length argument list does
    /// nothing.
    /// </summary>
    public void BuffIntroductionDisappear(int count, params object[] args)
    {
        if (args == null)
            return;
        if (args.Length != 1)
            return;
        if (count == 0)
        {
            TimerManager.DestroyTimer("BuffRestTime");
            if (mBuffIntroduction != null)
                mBuffIntroduction.gameObject.SetActive(false);
        }
        else if (mBuffIntroduction != null)
        {
            mBuffIntroduction.gameObject.SetActive(true);
            mBuffIntroduction.text = TextManager.GetNameString((string)args[0]);
        }
    }

    /// <summary>
    /// Picks one unit, truncating by integer division. Below CheckServerTime the value is shown in
    /// seconds. Below an hour it is divided by CheckServerTime and shown as m. With
    /// SECOND_FOR_1_HOUR 3600 and SECOND_FOR_1_DAY 86400, 5400 gives 1h and 90000 gives 1d.
    /// </summary>
    string ChangeBufferLife(int bufferLife)
    {
        string lifeText = string.Empty;
        if (bufferLife < CheckServerTime)
        {
            lifeText = UtilTools.StringBuilder(bufferLife, "s");
        }
        else if (bufferLife < GameDefine.Number.SECOND_FOR_1_HOUR)
        {
            lifeText = UtilTools.StringBuilder(bufferLife / CheckServerTime, "m");
        }
        else if (bufferLife < GameDefine.Number.SECOND_FOR_1_DAY)
        {
            lifeText = UtilTools.StringBuilder(bufferLife / GameDefine.Number.SECOND_FOR_1_HOUR, "h");
        }
        else
        {
            lifeText = UtilTools.StringBuilder(bufferLife / GameDefine.Number.SECOND_FOR_1_DAY, "d");
        }
        return lifeText;
    }

    /// <summary>
    /// Shows the buff name popup. If the popup is hidden it starts right away. If it is showing, a
    /// 1-unit delay timer starts it again, so it switches to the new buff.
    /// </summary>
    void OnBufferAdd(params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        if (!mBuffIntroduction.gameObject.activeSelf)
        {
            TimerManager.AddTimerCount("BuffRestTime", 2, BuffIntroductionDisappear, vo.BufferData.mstrConfig);
        }
        else
        {
            TimerManager.AddDelayTimer("BuffIntroductionAppear", 1, BuffIntroductionAppear, vo.BufferData.mstrConfig);
        }
        if (vo.BufferData.bufferType == 0)
        {
            long serverCorrectionTime = GameDefine.ServerNowTicks(vo.mlAddTime);
            // Remaining time is the add time plus the lifetime minus the corrected server "now",
            // divided by mYellowPingTopLimit to give whole timer ticks. The division is done before
            // the int cast, so a large tick difference is divided before it is narrowed.
            vo.remianTime = (int)((vo.mlAddTime + vo.miLifeTime - serverCorrectionTime) / mYellowPingTopLimit);
            // A buff that has already expired is neither timed nor added to the grid. The
            // remaining count is capped at miLifeTime, so skew in the corrected time cannot give
            // more than the buff's full life.
            if (vo.remianTime <= 0)
                return;
            if (vo.remianTime > vo.miLifeTime)
                vo.remianTime = vo.miLifeTime;
            // The timer name is bufPrefix plus the buff config, so a buff has one countdown: an
            // old one is destroyed first, and ClearTimerWithPrefix can clear them all later.
            string bufObjName = UtilTools.StringBuilder(bufPrefix, vo.BufferData.mstrConfig);
            if (TimerManager.IsHaveTimer(bufObjName))
            {
                TimerManager.DestroyTimer(bufObjName);
            }
            TimerManager.AddTimerCount(bufObjName, vo.remianTime, BufferTimer, vo);
        }

        // Every buff that reaches this point is added to the grid, timed or not. An expired timed
        // buff has already returned above.
        if (bufferGrid != null)
        {
            bufferGrid.AddCustomData(vo);
            bufferGrid.UpdateCustomView();
        }
    }
    /// <summary>
    /// Tick of a buff's countdown. count becomes the remaining time the grid shows, and at zero the
    /// buff is removed, which also destroys this timer.
    /// </summary>
    void BufferTimer(int count, params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        vo.remianTime = count;
        if (count <= 0)
            OnBufferRemove(vo);
        else
            bufferGrid.UpdateCustomData(vo);
    }
    /// <summary>
    /// Recomputes the remaining time the same way OnBufferAdd does, but without the miLifeTime cap.
    /// An expired changed buff is removed at once. Otherwise its countdown is restarted under the
    /// same name and its grid entry refreshed.
    /// </summary>
    void OnBufferChange(params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        if (vo.BufferData.bufferType == 0)
        {
            long serverCorrectionTime = GameDefine.ServerNowTicks(vo.mlAddTime);
            vo.remianTime = (int)((vo.mlAddTime + vo.miLifeTime - serverCorrectionTime) / mYellowPingTopLimit);
            if (vo.remianTime <= 0)
            {
                OnBufferRemove(vo);
                return;
            }

            string bufObjName = UtilTools.StringBuilder(bufPrefix, vo.BufferData.mstrConfig);

            if (TimerManager.IsHaveTimer(bufObjName))
            {
                TimerManager.DestroyTimer(bufObjName);
            }
            TimerManager.AddTimerCount(bufObjName, vo.remianTime, BufferTimer, vo);
        }
        if (bufferGrid != null)
        {
            bufferGrid.UpdateCustomData(vo);
        }
    }
    /// <summary>
    /// Removes the buff from the grid. For timed buffs it also destroys the buff's countdown, so no
    /// tick arrives for an entry that is gone.
    /// </summary>
    void OnBufferRemove(params object[] args)
    {
        BufferVo vo = (BufferVo)args[0];
        if (vo == null || vo.BufferData == null)
        {
            return;
        }
        if (bufferGrid != null)
        {
            bufferGrid.DeleteCustomData(vo);
        }
        if (vo.BufferData.bufferType == 0)
        {
            string bufObjName = UtilTools.StringBuilder(bufPrefix, vo.BufferData.mstrConfig);

            if (TimerManager.IsHaveTimer(bufObjName))
            {
                TimerManager.DestroyTimer(bufObjName);
            }
        }
    }
    #endregion

    /// <summary>
    /// Takes a PromptType from the pool and fills it as a non-top OK prompt with the UI311028 text.
    /// It is added only when the view is a SystemText.
    /// </summary>
    public void OnCallSystemText1(IView view, params object[] args)
    {
        PromptType result = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);

        result.top = false;
        result.content = TextManager.GetUIString("UI311028");
        result.style = PromptType.Style.OK;
        SystemText systemText = view as SystemText;
        if (systemText != null)
        {
            systemText.AddText(result);
        }
    }
}
