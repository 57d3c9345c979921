/*
 * Drives the main view's context-sensitive action buttons: a task-use item button with a cooldown
 * mask, a guild-drink button, a car-change button and a gather-mine button, plus one shared
 * progress slider with its label. Role property changes ("CanDrink", "HijackState") and callbacks
 * from several managers choose which button is shown and what a click does. Timed actions run as
 * named repeating TimerManager timers that add Time.deltaTime to the shared CaiCurTimer, fill the
 * slider until a duration passes, and then remove the hoe model, restore the weapon and hide the
 * slider. OnStart must run first because it resolves the widgets every other method uses.
 * Callbacks are bound from OnShow/OnRoleEnter and removed in OnHide/OnSceneExit.
 */
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
using LibLoader;
using SysUtils;
using UnityEngine;

public class TaskEffectContainer : MainViewContainer
{
    /// <summary>
    /// Backing field for IsGethering. ShowCaijinDu writes it each time it toggles the slider, and
    /// the collect-start paths set it to true. The slider update methods read it to decide whether
    /// the slider and its labels need to be shown again.
    /// </summary>
    private static bool s_IsGethering = false;
    /// <summary>
    /// Backing field for IsChangeCar. This class only ever sets it to true, in
    /// OnClickChangeCarIcon, just before the change request is sent.
    /// </summary>
    private static bool s_IsChangeCar = false;

    public static bool IsChangeCar
    {
        get { return s_IsChangeCar; }
        set { s_IsChangeCar = value; }
    }

    public static bool IsGethering
    {
        get { return s_IsGethering; }
        set { s_IsGethering = value; }
    }

    /// <summary>
    /// Tool model built by AssembleHoe and attached to the role's right hand while mining. Every
    /// completion and break path destroys it through CacheObjects and sets it back to null. New
    /// hoes are requested only while it is null.
    /// </summary>
    private GameObject mHoe;
    private static PromptType.CallFunction us;

    /// <summary>
    /// Signature used by DisplayIconEx: the click handler receives the args array that was captured
    /// when the icon was displayed.
    /// </summary>
    public delegate void Callback(object[] args);
    #region public method
    /// <summary>
    /// Widget lookup does not happen here; it is done in OnStart once the view's children exist.
    /// </summary>
    public TaskEffectContainer(GameObject go) :base(go, true, true, true)
    {

    }
    /// <summary>
    /// Static flag that is true while no collect or transform animation is in progress. Start paths
    /// clear it once the mining effect has been launched. Completion and break paths set it back to
    /// true, so the next start plays the effect again. BreakProgressBar treats a false value as a
    /// collection in progress and sends a stop message.
    /// </summary>
    public static bool mIsFirstPlay = true;
    /// <summary>
    /// Releases the widget references and destroys each named timer this class may have created, so
    /// no timer callback touches a destroyed widget.
    /// </summary>
    public override void OnDestroy()
    {
       mTaskUseItemIcon = null;
       mTaskUseObj = null;       
       mTaskUseItemName = null;
       mGuildDrinkIcon = null;
       mGuildDrinkObj = null;
       mGuildDrinkLabel = null;
        mCarObj = null;
        mCarLabel = null;
        mGatherMine = null;
        mineIcon = null;
        mineLabel = null;
       mTaskUseEffectObj = null;
       // This must run before mCaiJinDu is cleared. Otherwise ShowCaijinDu would only log a
       // warning, and IsGethering would keep its old value.
       ShowCaijinDu(false);
        mCaiJinDu = null;
        mCaiLabel = null;
        msrpMaskBg = null;
        msrpMaskUp = null;
        // Resetting firstBind means the next CanDrink state 3 requests the guild dine state again.
        firstBind = true;

        // The mining, transform and magic timers are created with string literal keys. These
        // literals must stay identical to the ones passed to AddTimerRepeat, or the timers would
        // outlive the view.
        TimerManager.DestroyTimer(TurnRoundMaskKey);
        TimerManager.DestroyTimer(CaiTimerKey);
        TimerManager.DestroyTimer(GUILDDINETIMERKEY);
        TimerManager.DestroyTimer("UpdateCollectSlider");
        TimerManager.DestroyTimer("UpdateCollectMineSlider");
        TimerManager.DestroyTimer("UpdateChangeSkinToCarSlider");
        TimerManager.DestroyTimer("UpdateReleaseMagicSlider");
        TimerManager.DestroyTimer(NATIONALACTIVITYTEMTIMEKEY);
        base.OnDestroy();
    }
    /// <summary>
    /// Resolves the child widgets by hierarchy path and hides each group. The mine widgets and mask
    /// sprites are null-checked here before use.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();

        mTaskUseItemIcon = GetChild<UITexture>("useItem/Texture");
        mTaskUseItemName = GetChild<UILabel>("useItem/Label");
        mLabTaskUseCD = GetChild<UILabel>("useItem/LabelCD");
        // The cooldown label starts hidden. Only SetTaskUseItemVisible with bmaskvisible, or the
        // national activity countdown, shows it.
        SetLabCDVisible(false);
        mTaskUseEffectObj = GetChild("useItem/Sprite");
        mTaskUseObj = GetChild("useItem");
        mTaskUseObj.SetActive(false);

        mGuildDrinkIcon = GetChild<UITexture>("GuildDrink/Texture");
        mGuildDrinkLabel = GetChild<UILabel>("GuildDrink/Label");
        mGuildDrinkObj = GetChild("GuildDrink");
        mGuildDrinkObj.SetActive(false);

        mCarObj = GetChild("CarChange");
        mCarObj.SetActive(false);
        mCarLabel = GetChild<UILabel>("CarChange/Label");

        mGatherMine = GetChild("useItemMine");
        if (mGatherMine != null)
        {
            mGatherMine.SetActive(false);
        }
        mineIcon = GetChild<UITexture>("useItemMine/Texture");
        mineLabel = GetChild<UILabel>("useItemMine/Label");

        // The slider and its labels are shared by every timed action in this class: task use,
        // point and resource mining, car transform and magic release.
        mCaiJinDu = GetChild<UISlider>("task/JingDu");
        mCaiLabel = GetChild<UILabel>("task/JingDu/Label");
        mineProgress = GetChild<UILabel>("task/JingDu/mineProgress");
        if (mineProgress != null)
        {
            mineProgress.gameObject.SetActive(false);
        }
        mineLbl = GetChild<UILabel>("task/JingDu/mineLabel");
        if (mineLbl != null)
        {
            mineLbl.gameObject.SetActive(false);
        }
        // Hiding the slider here also sets IsGethering to false, so the first slider tick
        // re-enables the slider and its labels.
        ShowCaijinDu(false);

        mItemName = GetChild<UILabel>("task/JingDu/Name");
        mItemName.gameObject.SetActive(false);

        // The down mask sits at depth 0 and the up mask at depth 2, so the cooldown fill draws
        // above the background. The up mask stays hidden until SetMaskVisible(true).
        msrpMaskBg = GetChild<UISprite>("useItem/MaskDown");
        if (msrpMaskBg != null)
        {
            msrpMaskBg.depth = 0;
        }
        msrpMaskUp = GetChild<UISprite>("useItem/MaskUp");
        if (msrpMaskUp != null)
        {
            msrpMaskUp.depth = 2;
            msrpMaskUp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Key of the guild dine countdown. It is destroyed in many places, so that no countdown keeps
    /// writing to the dine labels after the buttons are hidden.
    /// </summary>
    string GUILDDINETIMERKEY = "GuildDineTimerKey";

    private const string TASKUSEITEMTIMEKEY = "TaskUseItemTimeKey";
    string NATIONALACTIVITYTEMTIMEKEY = "NationalActivityTimeKey";
    private const string CaiTimerKey = "CaiTimerKey";
    /// <summary>
    /// Key of the weapon cooldown countdown. It is public, and PopItemSkill refers to it through
    /// the class name.
    /// </summary>
    public const string TurnRoundMaskKey = "TurnRoundMask";

    /// <summary>
    /// Binding happens through OnRoleEnter. The exploit-time subscription added here is removed in
    /// both OnHide and OnSceneExit.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        base.OnShow(args);
        Active = true;

        OnRoleEnter();

        CrossResourceWarManager.crossResourceWarRoomExploitTimeCallBack.AppendCalls(SetCrossResourceWarExpoitTime);
    }

    /// <summary>
    /// Takes the int at index 3 of the VarList in list[0] as the cross resource war exploit time.
    /// UpdateCollectSlider uses it as the fill duration in seconds; for example, a value of 8 makes
    /// the slider fill over 8 seconds.
    /// </summary>
    private void SetCrossResourceWarExpoitTime(params object[] list)
    {
        if (list == null)
        {
            return;
        }
        var type = list[0] as VarList;

        if (type == null)
        {
            return;
        }

        int index = 3;
        int exploitTime = type.GetInt(index++);

        mManorCollectTime = exploitTime;
    }

    public override void OnRoleEnter()
    {
        base.OnRoleEnter();
        BindCallBack();
    }
    /// <summary>
    /// Leaving a scene unbinds everything, hides the task-use and drink buttons, and re-arms
    /// firstBind. The dine and cooldown timers are destroyed because their buttons no longer exist
    /// in the new scene.
    /// </summary>
    public override void OnSceneExit()
    {
        base.OnSceneExit();
        UnBindCallBack();
        SetTaskUseItemVisible(false, false, false, true,false,true);
        SetGuildDrinkItemVisible(false, true);
        firstBind = true;
        TimerManager.DestroyTimer(GUILDDINETIMERKEY);
        TimerManager.DestroyTimer(TurnRoundMaskKey);

        CrossResourceWarManager.crossResourceWarRoomExploitTimeCallBack.RemoveCalls(SetCrossResourceWarExpoitTime);
    }
    /// <summary>
    /// Hides each button group and the slider directly, stops the dine and cooldown timers, and
    /// unbinds the callbacks that BindCallBack and OnShow added.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        TimerManager.DestroyTimer(TurnRoundMaskKey);
        Active = false;
        mTaskUseObj.SetActive(false);
        mGuildDrinkObj.SetActive(false);
        ShowCaijinDu(false);
        TimerManager.DestroyTimer(GUILDDINETIMERKEY);
        UnBindCallBack();
        CrossResourceWarManager.crossResourceWarRoomExploitTimeCallBack.RemoveCalls(SetCrossResourceWarExpoitTime);
    }

    /// <summary>
    /// Every registration here has a matching removal in UnBindCallBack. Anything added here needs
    /// its counterpart there, or a handler would keep firing after the view hides.
    /// </summary>
    private void BindCallBack()
    {
        NationalActivityMessage.OnDrinkingSuccess.AppendCalls(OnCallRefresh);
        BindPropManager.BindProp(ObjectManager.mRole, "CanDrink", OnCanDrinkChange, true);
        BindPropManager.BindProp(ObjectManager.mRole, "HijackState", OnHijackStateChange, true);
        GuildDataManager.guildDrinkCallBack.AppendCalls(OnGuildDrinkCallBack);
        GuildDataManager.guildCurStepCallBack.AppendCalls(OnCurStepCallBack);
        WarWeaponsData.WarWeaponItemSkillCallBack.AppendCalls(PopItemSkill);
        WarWeaponsData.WarWeaponItemRepairCallBack.AppendCalls(PopItemRepair);
        WarWeaponsData.WarWeaponCDResetCallBack.AppendCalls(ResetCd);
        PetExploreOnDock.OnChangePetOnDock.AppendCalls(ChangeDockPet);
        ManorDataManager.ManorCollectCallBack.AppendCalls(ManorCollect);
        ManorDataManager.ManorWarChariotCallBack.AppendCalls(ManorWarChariotCallBack);
        ManorDataManager.ManorWarGetTimeCallBack.AppendCalls(ManorGetTime);
        RegisterDistributeCar();
    }



    /// <summary>
    /// Mirrors BindCallBack. It also destroys the dine countdown, since the drink callbacks that
    /// would refresh it are being removed.
    /// </summary>
    private void UnBindCallBack()
    {
        NationalActivityMessage.OnDrinkingSuccess.RemoveCalls(OnCallRefresh);
        BindPropManager.UnBindProp(ObjectManager.mRole, "CanDrink", OnCanDrinkChange);
        BindPropManager.UnBindProp(ObjectManager.mRole, "HijackState", OnHijackStateChange);
        GuildDataManager.guildDrinkCallBack.RemoveCalls(OnGuildDrinkCallBack);
        GuildDataManager.guildCurStepCallBack.RemoveCalls(OnCurStepCallBack);
        TimerManager.DestroyTimer(GUILDDINETIMERKEY);
        WarWeaponsData.WarWeaponItemSkillCallBack.RemoveCalls(PopItemSkill);
        WarWeaponsData.WarWeaponItemRepairCallBack.RemoveCalls(PopItemRepair);
        WarWeaponsData.WarWeaponCDResetCallBack.RemoveCalls(ResetCd);
        PetExploreOnDock.OnChangePetOnDock.RemoveCalls(ChangeDockPet);
        ManorDataManager.ManorCollectCallBack.RemoveCalls(ManorCollect);

        ManorDataManager.ManorWarChariotCallBack.RemoveCalls(ManorWarChariotCallBack);
        ManorDataManager.ManorWarGetTimeCallBack.RemoveCalls(ManorGetTime);

        UnRegisteKingDistributeCar();
    }

    /// <summary>
    /// Reads the message type from index 2 of the VarList in args[0]. Type 11 carries a chariot
    /// sub-message id at index 3, and its payload starts at the index that is passed on. Only the
    /// break-change, return-change-time and skill-success sub-messages have handlers.
    /// </summary>
    private void ManorWarChariotCallBack(params object[] args)
    {
        int index = 2;
        VarList list = args[0] as VarList;
        if (list == null)
        {
            return;
        }

        int type = list.GetInt(index++);
        if (type == 11)
        {
            ManorDataManager.ManorWarListenMsg subtype = (ManorDataManager.ManorWarListenMsg)list.GetInt(index++);
            switch (subtype)
            {
                //做任务 玛瑙矿争夺 的消息处理
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_QUERY_ORE_CHARIOT_NUM:
                    
                    break;

                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_QUERY_CHARIOT_INFO:
                    
                    break;
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_BREAK_CHANGE_CHARIOT:
                    
                    BreakChangeCar(list, index);
                    break;
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_RETURN_CHANGE_TIME:
                    
                    GetChangeSkinTime(list, index);
                    break;
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_RETURN_USE_SKILL_TIME:
                    
                    break;
                case ManorDataManager.ManorWarListenMsg.SC_SUBMSG_CHARIOT_USE_SKILL_SUCCESS:
                    
                    EarlyWarning(list, index);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Starts the 5-second transform slider unless that timer already runs. The car button and item
    /// name are hidden first, so the slider replaces them.
    /// </summary>
    void GetChangeSkinTime(VarList args, int index)
    {
        if (args == null)
        {
            return;
        }
        SetCarItemVisible(false);
        mItemName.gameObject.SetActive(false);
        if (!TimerManager.IsHaveTimer("UpdateChangeSkinToCarSlider"))
        {
            TimerManager.AddTimerRepeat("UpdateChangeSkinToCarSlider", 0, UpdateChangeSkinToCarSlider);
        }
    }
    /// <summary>
    /// Each tick adds the frame time to CaiCurTimer and fills the slider over a fixed 5 seconds. At
    /// 2.5 s the value is 0.5 and the label reads "2.5s". Past 5 s it resets the timer, removes the
    /// hoe, stops the role effect, shows the weapon again, destroys its own timer and hides the
    /// task-use group, which also hides the slider.
    /// </summary>
    void UpdateChangeSkinToCarSlider()
    {
        CaiCurTimer += Time.deltaTime;
        if (CaiCurTimer <= 5.0f)
        {
            // The slider and its labels are re-enabled only while IsGethering is false, that is,
            // after some other path hid the slider. This avoids calling SetActive on every frame.
            if (!IsGethering)
            {
                ShowCaijinDu(true);
                mCaiLabel.gameObject.SetActive(true);
                mItemName.gameObject.SetActive(true);
            }

            mCaiJinDu.value = Mathf.Min(1f, CaiCurTimer / 5f);
            mCaiLabel.text = UtilTools.StringBuilder(CaiCurTimer.ToString("f1"), "s");
        }
        else
        {
            CaiCurTimer = 0.0f;
            if (mHoe != null)
            {
                CacheObjects.DestoryObject(mHoe);
                mHoe = null;
            }

            CRoleObject role = ObjectManager.mRole;
            if (role != null)
            {
                role.BreakEffect();
                role.SetWeaponActive(true);
            }
            TimerManager.DestroyTimer("UpdateChangeSkinToCarSlider");
            SetTaskUseItemVisible(false, false, false, true, false, true);
            mItemName.gameObject.SetActive(false);
            mIsFirstPlay = true;
        }
    }

    void EarlyWarning(VarList args, int index)
    {
        
        Debug.LogError("EarlyWarning()" );
    }

    /// <summary>
    /// The duration travels as the timer argument. A second call while the timer exists is ignored,
    /// including its new duration.
    /// </summary>
    public void StartReleaseMagicTime(float time)
    {
        if (!TimerManager.IsHaveTimer("UpdateReleaseMagicSlider"))
        {
            TimerManager.AddTimerRepeat("UpdateReleaseMagicSlider", 0, UpdateReleaseMagicSlider, time);
        }
    }

    /// <summary>
    /// Same fill logic as the transform slider, but the duration comes from args[0]. For time 3,
    /// the value is 0.5 at 1.5 s. On completion this path removes the hoe and resets the flags, but
    /// does not call BreakEffect or SetWeaponActive.
    /// </summary>
    void UpdateReleaseMagicSlider(params object[] args)
    {
        float time = (float)args[0];
        CaiCurTimer += Time.deltaTime;
        if (CaiCurTimer <= time)
        {
            if (!IsGethering)
            {
                ShowCaijinDu(true);
                mCaiLabel.gameObject.SetActive(true);
                mItemName.gameObject.SetActive(true);
            }

            mCaiJinDu.value = Mathf.Min(1f, CaiCurTimer / time);
            mCaiLabel.text = UtilTools.StringBuilder(CaiCurTimer.ToString("f1"), "s");
        }
        else
        {
            CaiCurTimer = 0.0f;
            if (mHoe != null)
            {
                CacheObjects.DestoryObject(mHoe);
                mHoe = null;
            }
            TimerManager.DestroyTimer("UpdateReleaseMagicSlider");
            SetTaskUseItemVisible(false, false, false, true, false, true);
            mItemName.gameObject.SetActive(false);
            mIsFirstPlay = true;
        }
    }

    /// <summary>
    /// 拉出技能前设置图片的可用性
    /// </summary>
    void PopItemSkill(params object[] args)
    {
        // The icon path is config "UseWeaponIcon" under the item icon folder. With a cooldown
        // still pending, the icon is shown with its mask and CD label and the countdown starts.
        // Otherwise it is shown ready, without a mask. In both cases a click goes to
        // OnWeaponClick.
        if (WarWeaponsData.bCanDisplayIcon)
        {
            string strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("UseWeaponIcon");
            if (WarWeaponsData.fEndCdTime > Time.realtimeSinceStartup)
            {
                DisplayIcon(strIconPath, string.Empty, new System.Action(OnWeaponClick), false, true, true);
                TimerManager.AddTimerRepeat(TaskEffectContainer.TurnRoundMaskKey, 0, CountdownTimer);
            }
            else
            {
                DisplayIcon(strIconPath, string.Empty, new System.Action(OnWeaponClick), true, false, true);
            }
        }
        else
        {
            SetTaskUseItemVisible(false, false, false, true,false,true);
            TimerManager.DestroyTimer(TurnRoundMaskKey);
        }
    }

    /// <summary>
    /// The background mask is hidden before the argument check, so even a malformed call hides it.
    /// The 10-step count starts only during Gaming4.
    /// </summary>
    void OnCallRefresh(params object[] args)
    {
        msrpMaskBg.gameObject.SetActive(false);
        if (args == null || args.Length != 1)
        {
            return;
        }
        if (NationalActivityMessage.Gaming4)
        {
            TimerManager.AddTimerCount(NATIONALACTIVITYTEMTIMEKEY, 10f, NationalActivityCountdownTimer);
        }
    }
    /// <summary>
    /// While the count is above zero, the CD label shows it and the icon is greyed; for example,
    /// count 3 gives the label "3". At 0 the label is hidden, the icon turns white and the timer is
    /// removed.
    /// </summary>
    void NationalActivityCountdownTimer(int count, params object[] args)
    {
        if (count == 0)
        {
            mLabTaskUseCD.gameObject.SetActive(false);
            mTaskUseItemIcon.color = Color.white;
            TimerManager.DestroyTimer(NATIONALACTIVITYTEMTIMEKEY);
        }
        else
        {
            mLabTaskUseCD.gameObject.SetActive(true);
            mLabTaskUseCD.text = count.ToString();
            mTaskUseItemIcon.color = Color.grey;
        }
    }
    /// <summary>
    /// 拉出修理前设置图片的可用性
    /// </summary>
    void PopItemRepair(params object[] args)
    {
        // The repair icon has no cooldown, so it is always shown ready and unmasked whenever icons
        // are allowed.
        if (WarWeaponsData.bCanDisplayIcon)
        {
            string strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("RepairWeaponIcon");
            DisplayIcon(strIconPath, string.Empty, new System.Action(OnWeaponClick), true, false, true);
        }
        else
        {
            SetTaskUseItemVisible(false, false, false, true, false, true);
            TimerManager.DestroyTimer(TurnRoundMaskKey);
        }
    }    
    /// <summary>
    /// Only changes visibility and mask, so the texture and click handler set earlier by
    /// PopItemSkill or PopItemRepair stay in place. While a cooldown is pending, the effect sprite
    /// is hidden and the mask and CD label are shown. When icons are not allowed, nothing changes.
    /// </summary>
    public void ResetCd(params object[] args)
    {
        if (WarWeaponsData.bCanDisplayIcon)
        {
            if (WarWeaponsData.fEndCdTime > Time.realtimeSinceStartup)
            {
                SetTaskUseItemVisible(true, false, false, false, true, true);
                TimerManager.AddTimerRepeat(TurnRoundMaskKey, 0, CountdownTimer);
            }
            else
            {
                SetTaskUseItemVisible(true, false, false, true, false, true);
                TimerManager.DestroyTimer(TurnRoundMaskKey);
            }
        }
    }
    /// <summary>
    /// Mask fill is the remaining share of the cooldown. With a total of 10 s and 4 s left,
    /// fillAmount is 0.4 and the label reads "4". When the end time passes, the timer removes
    /// itself and the icon returns unmasked. While icons are not allowed, the tick does nothing.
    /// </summary>
    void CountdownTimer()
    {
        if (!WarWeaponsData.bCanDisplayIcon)
        {
            return;
        }
        if (WarWeaponsData.fEndCdTime > Time.realtimeSinceStartup)
        {
            float value = (WarWeaponsData.fEndCdTime - Time.realtimeSinceStartup) / WarWeaponsData.fTotalCD;
            SetMaskProgress(value);
            SetLabCDProgress(WarWeaponsData.fEndCdTime - Time.realtimeSinceStartup);
        }
        else
        {
            TimerManager.DestroyTimer(TurnRoundMaskKey);
            SetTaskUseItemVisible(true, false, false, true, false, true);
        }
    }
    void OnWeaponClick()
    {
        WarWeaponsData.OnWeaponClick();
    }

    /// <summary>
    /// Central dispatcher on the role's "CanDrink" value: 1 partner drink, 2 worship, 3 guild dine,
    /// 5 lover, 6 pet explore, 7 mine collect, 8 car change, 9 guild statue, 10 and 11 special
    /// weapon, 12 paid ore, 13 cross resource exploit, 14 cross-server statue. A null object reads
    /// as 0. Any unlisted value hides all four button groups.
    /// </summary>
    void OnCanDrinkChange(IGameSceneObj sceneObj)
    {
        int drinkState = 0;
        if (sceneObj != null)
        {
            sceneObj.QueryPropInt("CanDrink", ref drinkState);
        }

        if (drinkState == 1)
        {
            string strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("DrinkIconPath");
            DisplayIcon(strIconPath, string.Empty, new System.Action(OpenFriendPanel), true, false, true);
        }
        else if (drinkState == 2)
        {
            CRoleObject role = ObjectManager.mRole;
            // Worship is offered only when the role's nation matches the scene's nation; otherwise
            // the task-use button is hidden.
            if (role != null && role.Nation == GameSceneManager.iNation)
            {
                string strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("WorshipIconPath");
                DisplayIcon(strIconPath, string.Empty, new System.Action(WorshipHand), true, false, true);
            }
            else
            {
                SetTaskUseItemVisible(false, false, false, true, false, true);
            }
        }
        else if (drinkState == 3)
        {
            // The dine state is requested only on the first state-3 notification after binding.
            // OnSceneExit and OnDestroy re-arm it.
            if (firstBind)
            {
                RequestDineState();
                firstBind = false;
            }

            // Guild dine shows two buttons at once. The answer button is greyed by canAnswer, and
            // the drink button is greyed by canDine inside DisplayGuildDrinkIcon. Both use a
            // single space as label text.
            string strIconPath = ResourceDefine.IconItemPath + "399/Answer";
            DisplayIcon(strIconPath, " ", new System.Action(AnswerQuestion), true, false, canAnswer);
            strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("DrinkIconPath");
            DisplayGuildDrinkIcon(strIconPath, " ", new System.Action(DrinkGuild));
        }
        else if (drinkState == 6)
        {
            string strIconPath = ResourceDefine.IconItemPath + "399/PetExploreStart";
            // The drink button is reused as the pet explore entry, and its click handler is
            // replaced. SetPetExploreClaimIcon then decides whether the task-use button shows the
            // claim icon.
            UtilTools.SetMainTexture(mGuildDrinkIcon, strIconPath);
            SetGuildDrinkItemVisible(true, true);
            UIEventListener.Get(mGuildDrinkObj).onClick = OnClickPetExplore;
            SetPetExploreClaimIcon();
        }
        else if (drinkState == 5)
        {
            string strIconPath = ResourceDefine.IconItemPath + "399/lover_icon";
            DisplayIcon(strIconPath, string.Empty, new System.Action(LoverManager.OnNeverNpcShowPrompt), true, false, true);
        }
        else if (drinkState == 7)
        {
            string strIconPath = ResourceDefine.IconItemPath + "399/caiji";
            DisplayGatherMineIcon(strIconPath, string.Empty, new System.Action(OnClickCollect));
        }
        else if (drinkState == 8)
        {
            DisplayManorWarCarIcon(TextManager.GetUIString("distributeCar_WarPanel_bianShen"), OnClickChangeCarIcon);
        }
        else if (drinkState == 9)
        {
            string strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("WorshipIconPath");
            DisplayIcon(strIconPath, string.Empty, new System.Action(StatueGuild), true, false, true);
        }
        else if (drinkState == 10)
        {
            DisplayManorWarCarIcon(string.Empty, WearSpecialWeapon);
        }

        else if (drinkState == 11)
        {
            string strIconPath = ResourceDefine.interfaceSkillPath + "bj_chibuff";
            DisplayIcon(strIconPath, String.Empty, new System.Action(AddWearSpecialWeapon), true, false, true);
        }
        //跨服资源战图按钮
        else if (drinkState == 13)
        {
            // When progress is already at its maximum, nothing is changed, and whatever button was
            // showing stays as it is.
            if (CrossResourceWarProgressPanel.IsReachMax() == false)
            {
                string strIconPath = ResourceDefine.IconItemPath + "399/caiji";
                DisplayGatherMineIcon(strIconPath, string.Empty, new System.Action(OnClickExploit));
            }
        }
        //跨服资源战结算界面分赠款领取按钮
        else if (drinkState == 12)
        {
            string strIconPath = ResourceDefine.IconItemPath + "399/shagnjiao";
            DisplayGatherMineIcon(strIconPath, string.Empty, new System.Action(OnPaidOre));
        }
        //跨服宣誓
        else if (drinkState == 14)
        {
            string strIconPath = ResourceDefine.IconItemPath + GameConfigManager.GetConfigDataById("WorshipIconPath");
            DisplayIcon(strIconPath, string.Empty, new System.Action(StatueCrossServer), true, false, true);
        }
        else
        {
            // A state outside the list during a cross resource war collection cancels it. The
            // collect timer stops, the hoe is removed and the name is hidden. The weapon comes
            // back only if the role was not riding when the collection started.
            var type = NationData.GetSceneMode();
            if ((SceneMode.CrossResourceWar == type) && mIsFirstPlay == false)
            {
                TimerManager.DestroyTimer("UpdateCollectSlider");
                mItemName.gameObject.SetActive(false);
                mIsFirstPlay = true;
                if (mHoe != null)
                {
                    CacheObjects.DestoryObject(mHoe);
                    mHoe = null;
                }
                CRoleObject role = ObjectManager.mRole;
                if (role != null &&  tempRideState == 0)
                {
                    role.BreakEffect();
                    role.SetWeaponActive(true);
                }
                if (mineProgress != null)
                {
                    mineProgress.gameObject.SetActive(false);
                }
            }
            // Hides every button group and stops the dine countdown, so a stale button or
            // countdown cannot survive the state change.
            SetTaskUseItemVisible(false, false, false, true,false,true);
            SetGuildDrinkItemVisible(false, true);
            SetGatherMineVisible(false);
            SetCarItemVisible(false);
            TimerManager.DestroyTimer(GUILDDINETIMERKEY);
        }
    }
    /// <summary>
    /// Ignored while the role is missing, moving or casting a skill. A non-zero "ChangeSkin" means
    /// the role is already transformed: a tip is shown and the mine and car buttons are hidden.
    /// Otherwise the request is sent. The slider itself starts later in GetChangeSkinTime, when the
    /// return-change-time sub-message arrives.
    /// </summary>
    private void OnClickChangeCarIcon()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player == null)
        {
            return;
        }

        if (player.mMoveState == true)
        {
            return;
        }
        
        if (player.IsPlaySkill)
        {
            return;
        }

        int state = 0;
        player.mDataObject.QueryPropInt("ChangeSkin", ref state);
        if (state != 0)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildWar014"), PromptType.Style.OK);
            SetGatherMineVisible(false);
            SetCarItemVisible(false);
            return;
        }


        IsChangeCar = true;
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 7, 1);
    }
    /// <summary>
    /// ManorCollect compares the mine-type field against these values cast to int, so their order
    /// fixes the wire values: 0 is a point mine and 1 is a resource mine.
    /// </summary>
    enum MineType
    {
        POINTMINE,
        RESOUSEMINE,
    }
    /// <summary>
    /// Same guards as the car change. Sending sub-message 0 only requests the collection. The
    /// animation and slider start when ManorCollect receives type 5.
    /// </summary>
    private void OnClickCollect()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player == null)
        {
            return;
        }

        if (player.mMoveState == true)
        {
            return;
        }
        
        if (player.IsPlaySkill)
        {
            return;
        }

        int state = 0;
        player.mDataObject.QueryPropInt("ChangeSkin", ref state);
        if (state != 0)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildWar014"), PromptType.Style.OK);
            SetGatherMineVisible(false);
            return;
        }

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 0);
    }
    /// <summary>
    /// Uses its own tip text when the role is transformed. On success it queries the profit and
    /// hides the mine button immediately, so it cannot be clicked twice.
    /// </summary>
    private void OnPaidOre()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player == null)
        {
            return;
        }

        if (player.mMoveState == true)
        {
            return;
        }
        
        if (player.IsPlaySkill)
        {
            return;
        }

        int state = 0;
        player.mDataObject.QueryPropInt("ChangeSkin", ref state);
        if (state != 0)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UI_CrossResourceWar04"), PromptType.Style.OK);
            SetGatherMineVisible(false);
            return;
        }

        CrossResourceWarManager.QueryProfit();
        SetGatherMineVisible(false);
    }

    /// <summary>
    /// After the shared guards, collection starts locally through CrossResourceWarCollect, without
    /// sending a message from here.
    /// </summary>
    private void OnClickExploit()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player == null)
        {
            return;
        }

        if (player.mMoveState == true)
        {
            return;
        }

        if (player.IsPlaySkill)
        {
            return;
        }


        int state = 0;
        player.mDataObject.QueryPropInt("ChangeSkin", ref state);
        if (state != 0)
        {
            SystemText.ShowMsgTips(TextManager.GetUIString("UIGuildWar014"), PromptType.Style.OK);
            SetGatherMineVisible(false);
            return;
        }

        CrossResourceWarCollect();
    }

    /// <summary>
    /// 跨服资源战采矿
    /// </summary>
    private void CrossResourceWarCollect()
    {
        // RideState is stored in tempRideState. Completion and cancel paths later check it to
        // decide whether to stop the effect and restore the weapon.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("RideState", ref tempRideState);
        }

        var EffectContorl = Instance.Get<PlayEffectContorl>();

        // The effect starts only on the first play. When riding, IsGethering is set but no skill,
        // horse change or "caikuang" effect is played.
        if (mIsFirstPlay && EffectContorl != null && ObjectManager.mRole != null)
        {
            IsGethering = true;

            if (tempRideState == 0)
            {
                ObjectManager.mRole.CaseSkill(string.Empty);
                ObjectManager.mRole.SetTempHorseState(false);
                EffectContorl.PlayEffect("caikuang", ObjectManager.mRole, null, false, Vector3.zero,null);
            }
        }

        if (ObjectManager.mRole == null)
        {
            return;
        }

        if (ObjectManager.mRole.moWeapon == null)
        {
            return;
        }

        // The hoe is attached only for a role on foot and only if none exists yet, because a
        // mounted role keeps its normal pose.
        if (tempRideState == 0 && mHoe == null)
        {
            AssembleHoe();
        }

        SetGatherMineVisible(false);
        mItemName.gameObject.SetActive(false);
        if (tempRideState == 0)
        {
            ObjectManager.mRole.SetWeaponActive(false);
        }

        // Clearing mIsFirstPlay marks a collection as in progress. Resetting CaiCurTimer makes the
        // slider start from zero over mManorCollectTime seconds.
        mIsFirstPlay = false;
        CaiCurTimer = 0.0f;

        if (!TimerManager.IsHaveTimer("UpdateCollectSlider"))
        {
            TimerManager.AddTimerRepeat("UpdateCollectSlider", 0, UpdateCollectSlider);//有动画
        }
    }
    /// <summary>
    /// 玛瑙矿争夺
    /// </summary>
    /// <param name="args"></param>
    void ManorGetTime(params object[] args)
    {
        // Type 12 at index 2 carries the mine duration at index 3. It is stored in mineTime, which
        // UpdateCollectMineSlider uses as seconds.
        if (args == null)
        {
            return;
        }

        int index = 2;
        VarList list = args[0] as VarList;

        if(list!= null)
        {
            int type = list.GetInt(index++);
            if (type == 12)
            {
                mineTime = list.GetInt(index++);
            }
        }
    }

    /// <summary>
    /// Starts at -1 until a type 12 message arrives. With -1, the first tick of
    /// UpdateCollectMineSlider already exceeds it and goes straight to completion.
    /// </summary>
    private int mineTime = -1;
    /// <summary>
    /// True until the first guild dine state request of the current binding has been sent.
    /// </summary>
    private bool firstBind = true;
    /// <summary>
    /// Fill duration in seconds for UpdateCollectSlider: 5 by default, replaced by the cross
    /// resource war exploit time.
    /// </summary>
    private float mManorCollectTime = 5f;

    /// <summary>
    /// Message type is at index 2 of the VarList in args[0]. Type 5 starts or advances a
    /// collection, with the mine type at index 3. Type 6 stops collection. RideState is read first,
    /// because each branch decides on weapon and hoe handling by whether the role is riding.
    /// </summary>
    void ManorCollect(params object[] args)
    {
        int index = 2;
        VarList list = args[0] as VarList;

        if (list == null)
        {
            return;
        }

        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("RideState", ref tempRideState);
        }

        var EffectContorl = Instance.Get<PlayEffectContorl>();

        int type = list.GetInt(index++);
        if (type == 5)
        {
            int mineType = list.GetInt(index++);
            // mIsFirstPlay is cleared here only for a role on foot. For a riding role, later type
            // 5 messages enter this block again and set IsGethering once more.
            if (mIsFirstPlay && EffectContorl != null && ObjectManager.mRole != null)
            {
                IsGethering = true;

                if (tempRideState == 0)
                {
                    ObjectManager.mRole.CaseSkill(string.Empty);
                    ObjectManager.mRole.SetTempHorseState(false);
                    EffectContorl.PlayEffect("caikuang", ObjectManager.mRole, null, false, Vector3.zero,null);
                    mIsFirstPlay = false;
                }
            }

            if (ObjectManager.mRole == null)
            {
                return;
            }

            if (ObjectManager.mRole.moWeapon == null)
            {
                return;
            }

            if (tempRideState == 0 && mHoe == null)
            {
                AssembleHoe();
            }

            //普通采集点
            if (mineType == (int)MineType.POINTMINE)
            {
                // A point mine gets its name from the label key at index 4. The name stays hidden
                // here; UpdateCollectSlider shows it on its first tick.
                SetGatherMineVisible(false);

                mItemName.gameObject.SetActive(false);
                mItemName.text = TextManager.GetUIString(list.GetString(index++));

                
                if (tempRideState == 0)
                {
                    ObjectManager.mRole.SetWeaponActive(false);
                }

                
                if (!TimerManager.IsHaveTimer("UpdateCollectSlider"))
                {
                    TimerManager.AddTimerRepeat("UpdateCollectSlider", 0, UpdateCollectSlider);//有动画
                }
            }
            else if (mineType == (int)MineType.RESOUSEMINE)//世界资源
            {
                // Resource mine fields follow in this order: name key, current progress, progress
                // total, entry type, collecting time, total collecting time and bonus percent. The
                // reads must keep this order, since each one advances index.
                string Name = TextManager.GetNameString(list.GetString(index++));
                long curProgress = list.GetInt64(index++); 
                long exploitTime = list.GetInt64(index++);
                int entryType = list.GetInt(index++); //区分消息类型
                long collectingTime = list.GetInt64(index++);
                long allCollectingTime = list.GetInt64(index++);
                int addPercent = list.GetInt(index++);

                // Entry type 0 tracks progress by count. Equal current and total values finish the
                // collection, and any other pair restarts the mine slider for another step.
                if (entryType == 0)
                {
                    SetGatherMineVisible(false);    

                    ShowCaijinDu(true);
                    mItemName.gameObject.SetActive(true);
                    if (tempRideState == 0)
                    {
                        ObjectManager.mRole.SetWeaponActive(false);
                    }
                    // Finished: stop the mine slider, remove the hoe, hide the slider, label,
                    // buttons and progress text, stop the role effect and show the weapon again.
                    if (curProgress == exploitTime)
                    {
                        TimerManager.DestroyTimer("UpdateCollectMineSlider");
                        if (mHoe != null)
                        {
                            CacheObjects.DestoryObject(mHoe);
                            mHoe = null;
                        }
                        mCaiLabel.gameObject.SetActive(false);
                        ShowCaijinDu(false);
                        SetGatherMineVisible(false);
                        SetTaskUseItemVisible(false, false, false, true,false,true);
                        mItemName.gameObject.SetActive(false);

                        CRoleObject role = ObjectManager.mRole;
                        if (role != null)
                        {
                            role.BreakEffect();
                            role.SetWeaponActive(true);
                        }

                        if (mineProgress != null)
                        {
                            mineProgress.gameObject.SetActive(false);
                        }

                        mIsFirstPlay = true;

                    }
                    else
                    {
                        if (mHoe != null)
                        {
                            mHoe.SetActive(true);
                        }

                        // Each progress message resets CaiCurTimer and adds the mine timer again,
                        // so the slider refills from zero over mineTime seconds for every step.
                        CaiCurTimer = 0;
                        TimerManager.AddTimerRepeat("UpdateCollectMineSlider", 0f, UpdateCollectMineSlider);
                        if (mineProgress != null)
                        {
                            mineProgress.gameObject.SetActive(true);
                            // Both values are converted to float before they are joined with "/"
                            // as current over total.
                            mineProgress.text = UtilTools.StringBuilder((float)curProgress, "/", (float)exploitTime);
                        }
                        mItemName.gameObject.SetActive(true);
                        mItemName.text = Name;
                    }
                }
                else if (entryType == 1)
                {
                    SetGatherMineVisible(false); 
                    ShowCaijinDu(true);
                    mItemName.gameObject.SetActive(true);

                    if (tempRideState == 0)
                    {
                        ObjectManager.mRole.SetWeaponActive(false);
                    }

                    // Entry type 1 tracks collecting time, and equal elapsed and total times
                    // finish the collection. Otherwise the text shows the remaining time: with a
                    // total of 60 and 20 collected, the format receives 40, 60 and the bonus
                    // percent.
                    if (collectingTime.Equals(allCollectingTime))
                    {
                        if (TimerManager.IsHaveTimer("UpdateCollectMineSlider"))
                        {
                            TimerManager.DestroyTimer("UpdateCollectMineSlider");
                        }
                        if (mHoe != null)
                        {
                            CacheObjects.DestoryObject(mHoe);
                            mHoe = null;
                        }
                        mCaiLabel.gameObject.SetActive(false);
                        ShowCaijinDu(false);
                        SetGatherMineVisible(false);
                        SetTaskUseItemVisible(false, false, false, true, false, true);
                        mItemName.gameObject.SetActive(false);

                        CRoleObject role = ObjectManager.mRole;
                        if (role != null)
                        {
                            role.BreakEffect();
                            role.SetWeaponActive(true);

                        }

                        if (mineProgress != null)
                        {
                            mineProgress.gameObject.SetActive(false);
                        }

                        mIsFirstPlay = true;
                    }
                    else
                    {
                        if (mHoe != null)
                        {
                            mHoe.SetActive(true);
                        }

                        CaiCurTimer = 0;
                        TimerManager.AddTimerRepeat("UpdateCollectMineSlider", 0f, UpdateCollectMineSlider);
                        if (mineProgress != null)
                        {
                            mineProgress.gameObject.SetActive(true);
                            mineProgress.text = string.Format(TextManager.GetUIString("UIGuildBuild066"), allCollectingTime - collectingTime, allCollectingTime, addPercent);
                        }
                        mItemName.gameObject.SetActive(true);
                        mItemName.text = Name;
                    }
                }

            }
        }
        else if (type == 6)
        {
            //停止采集
            if (TimerManager.IsHaveTimer("UpdateCollectSlider"))
            {
                TimerManager.DestroyTimer("UpdateCollectSlider");
            }
            if (TimerManager.IsHaveTimer("UpdateCollectMineSlider"))
            {
                TimerManager.DestroyTimer("UpdateCollectMineSlider");
            }
            // Type 6 stops collection. Both collect timers are removed, and the mine button and
            // name are hidden.
            SetGatherMineVisible(false);
            mItemName.gameObject.SetActive(false);
            // The hoe, effect and weapon are restored only when a collection had actually started;
            // mIsFirstPlay is then reset for the next start.
            if (mIsFirstPlay == false)
            {
                if (mHoe != null)
                {
                    CacheObjects.DestoryObject(mHoe);
                    mHoe = null;
                }
                if (ObjectManager.mRole != null)
                {
                    ObjectManager.mRole.BreakEffect();
                    ObjectManager.mRole.SetWeaponActive(true);
                }
                mIsFirstPlay = true;
            }
        }
    }
    /// <summary>
    /// Fills over mineTime seconds. With mineTime 10, the value is 0.25 at 2.5 s and the label
    /// reads "2.5s". If the label or name widget is missing, the tick returns before the slider
    /// value is updated.
    /// </summary>
    void UpdateCollectMineSlider()
    {
        CaiCurTimer += Time.deltaTime;
        if (CaiCurTimer <= mineTime)
        {
            if (!IsGethering)
            {
                ShowCaijinDu(true);
                if (mCaiLabel != null)
                {
                    mCaiLabel.gameObject.SetActive(true);
                }
                else
                {
                    return;
                }
                if (mItemName != null)
                {
                    mItemName.gameObject.SetActive(true);
                }
                else
                {
                    return;
                }
            }

            // CaiCurTimer is a float, so the division keeps fractions even though mineTime is an
            // int.
            mCaiJinDu.value = Mathf.Min(1f, CaiCurTimer / mineTime);
            
            mCaiLabel.text = UtilTools.StringBuilder(CaiCurTimer.ToString("f1"), "s");
        }
        else
        {
            CaiCurTimer = 0.0f;
            if (mHoe != null)
            {
                CacheObjects.DestoryObject(mHoe);
                mHoe = null;
            }
            CRoleObject role = ObjectManager.mRole;
            if (role != null )
            {
                // The weapon is reactivated here on completion, as in the other completion
                // paths. This happens only when the role was not riding.
                if (tempRideState == 0)
                {
                    role.BreakEffect();
                    role.SetWeaponActive(true);
                }

            }
            TimerManager.DestroyTimer("UpdateCollectMineSlider");
            SetTaskUseItemVisible(false, false, false, true, false, true);
            if (mItemName != null)
            {
                mItemName.gameObject.SetActive(false);
            }
            else
            {
                return;
            }
            mIsFirstPlay = true;
        }
    }

    /// <summary>
    /// Cancels the magic release slider: hides the task-use group, removes the hoe, resets the
    /// shared timer value and the first-play flag, and clears the temporary horse state for a role
    /// on foot. Unlike the collect breaks, it does not stop the role effect or show the weapon.
    /// </summary>
    public void BreakReleaseMagic()
    {
        //停止采集
        SetTaskUseItemVisible(false, false, false, true, false, true);
        if (mHoe != null)
        {
            CacheObjects.DestoryObject(mHoe);
            mHoe = null;
        }


        CaiCurTimer = 0;
        if (TimerManager.IsHaveTimer("UpdateReleaseMagicSlider"))
        {
            TimerManager.DestroyTimer("UpdateReleaseMagicSlider");
        }

        if (mIsFirstPlay == false)
        {
            mIsFirstPlay = true;
        }

        mItemName.gameObject.SetActive(false);
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("RideState", ref tempRideState);
            if (tempRideState == 0)
            {
                ObjectManager.mRole.SetTempHorseState(false);
            }
        }
    }

    /// <summary>
    /// Cancels the transform slider. The weapon is reactivated only when the role has a weapon
    /// model.
    /// </summary>
    void BreakChangeCar(VarList args, int index)
    {
        if (args == null)
        {
            return;
        }

        if (mHoe != null)
        {
            CacheObjects.DestoryObject(mHoe);
            mHoe = null;
        }


        CaiCurTimer = 0;
        if (TimerManager.IsHaveTimer("UpdateChangeSkinToCarSlider"))
        {
            TimerManager.DestroyTimer("UpdateChangeSkinToCarSlider");
        }

        if(ObjectManager.mRole != null)
        {
            ObjectManager.mRole.BreakEffect();
            if (ObjectManager.mRole.moWeapon != null)
            {
                ObjectManager.mRole.SetWeaponActive(true);
            }
        }

        if (mIsFirstPlay == false)
        {
            mIsFirstPlay = true;
        }

        SetTaskUseItemVisible(false, false, false, true, false, true);
        mItemName.gameObject.SetActive(false);
    }

    /// <summary>
    /// Public cancel for both collect sliders. It restores the role, hides the mine button, name
    /// and progress text, and removes both timers. Unlike BreakProgressBar it sends no message.
    /// </summary>
    public void BreakManorCollect()
    {
        if (mIsFirstPlay == false)
        {
            mIsFirstPlay = true;
        }

        if (mHoe != null)
        {
            CacheObjects.DestoryObject(mHoe);
            mHoe = null;
        }
        if (ObjectManager.mRole != null)
        {
            ObjectManager.mRole.BreakEffect();
            if (ObjectManager.mRole.moWeapon != null)
            {
                ObjectManager.mRole.SetWeaponActive(true);
            }
        }
        SetGatherMineVisible(false);
        //停止采集

        SetTaskUseItemVisible(false, false, false, true, false, true);

        mItemName.gameObject.SetActive(false);
        if (mineProgress != null)
        {
            mineProgress.gameObject.SetActive(false);
        }
        if (TimerManager.IsHaveTimer("UpdateCollectSlider"))
        {
            TimerManager.DestroyTimer("UpdateCollectSlider");
        }
        if (TimerManager.IsHaveTimer("UpdateCollectMineSlider"))
        {
            TimerManager.DestroyTimer("UpdateCollectMineSlider");
        }
    }

    /// <summary>
    /// Loads the hoe asynchronously and attaches it to the right-hand slot of the role model
    /// captured at request time. The role's job is read again when the load finishes. If the prefab
    /// fails to load, mHoe stays null.
    /// </summary>
    private void AssembleHoe()
    {
        string path = ResourceDefine.WeaponPath + "kuangchu";
        if (ObjectManager.mRole == null)
        {
            return;
        } 
        GameObject roleModel = ObjectManager.mRole.FBX;
        if (roleModel == null)
        {
            return;
        }
        ResourceManager.LoadAsset(path, (args) =>
        {
            GameObject prefab = args[0] as GameObject;
            if (prefab != null)
            {
                // Job 4 gets the hoe rotated 90 degrees about x and y; every other job uses the
                // identity rotation.
                if (ObjectManager.mRole.job == 4)
                {
                    Vector3 rot = Vector3.zero;
                    rot.x = 90;
                    rot.y = 90;
                    mHoe = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.Euler(rot)) as GameObject;
                }
                else
                {
                    mHoe = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                }
                
                if (mHoe != null)
                {
                    Slot slot = Slot.RightHand;
                    AssemblerControl.AttachmentPointObj(slot, roleModel.gameObject, mHoe);
                }
            }
            else
            {
                mHoe = null;
            }

            // The source asset is unloaded once the instance exists, so only the instantiated copy
            // remains.
            ResourceManager.UnloadAsset(args);
        });
    }
    /// <summary>
    /// Maps the role's "HijackState" to one of three task-use icons: hijack, assist or reward. Each
    /// icon sends its own request on click, and any other state hides the button.
    /// </summary>
    void OnHijackStateChange(IGameSceneObj sceneObj)
    {
        int state = 0;
        sceneObj.QueryPropInt("HijackState", ref state);
        HijackActivity.eHijackState iconstate = (HijackActivity.eHijackState)state;
        if (iconstate == HijackActivity.eHijackState.ICON_HIJACK)
        {
            DisplayIcon(HijackActivity.HijackIconRes, " ", new System.Action(OnClickHijackIconCallback), true, false, true);
        }
        else if (iconstate == HijackActivity.eHijackState.ICON_HIJACK_ASSIST)
        {
            DisplayIcon(HijackActivity.HijackAssistIconRes, " ", new System.Action(OnClickHijackAssistIconCallback), true, false, true);
        }
        else if (iconstate == HijackActivity.eHijackState.ICON_AWARD)
        {
            DisplayIcon(HijackActivity.HijackRewardIconRes, " ", new System.Action(OnClickHijackAwardIconCallback), true, false, true);
        }
        else
        {
            SetTaskUseItemVisible(false, false, false, true,false,true);
        }
    }

    /// <summary>
    /// 设置宠物取出图标
    /// </summary>
    public void SetPetExploreClaimIcon()
    {
        // Works only while "CanDrink" is 6, the pet explore state. Dock change events call it
        // again through ChangeDockPet, so the claim icon follows whether a pet is waiting on the
        // dock.
        CRoleObject player = ObjectManager.mRole;
        if (player == null)
        {
            return;
        }
        int drinkState = 0;
        player.mDataObject.QueryPropInt("CanDrink", ref drinkState);
        if (drinkState != 6)
        {
            return;
        }

        if (PetTreasureManager.IsPetWaitOnDock())
        {
            string strIconPath = ResourceDefine.IconItemPath + "399/PetExploreClaim";
            DisplayIcon(strIconPath, " ", new System.Action(OnClickPetCallback), true, false, true);
        }
        else
        {
            SetTaskUseItemVisible(false, false, false, true, false, true);
        }
    }

    /// <summary>
    /// The friends panel is shown only if it is not open yet. OpenPartner is then called on the
    /// panel through CallViewFunc.
    /// </summary>
    void OpenFriendPanel()
    {
        if (!GUIManager.HasView<FriendsPanel>())
        {
            GUIManager.ShowView<FriendsPanel>();
        }
        GUIManager.CallViewFunc<FriendsPanel>(OnCallFriend);
    }

    void OnCallFriend(IView view, params object[] args)
    {
        FriendsPanel friendsPanel = view as FriendsPanel;
        if (friendsPanel != null)
        {
            friendsPanel.OpenPartner();
        }
    }

    /// <summary>
    /// Sub-message ids for the special weapon custom message; this class only sends CS_MSG_PICK_UP.
    /// </summary>
    private enum WearSpecialWeaponSubMsg : int
    {
        CS_MSG_PICK_UP = 0,
        CS_MSG_DOWN_WEAPON = 1,
        CS_MSG_USE_BACK = 2,
    }

    void StatueGuild()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player != null)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMSG_LEAGUE_MEMBER, 17);
        }
    }

    void StatueCrossServer()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player != null)
        {
            CrossServerFightManager.QueryUnitStatue();
        }
    }

    void WearSpecialWeapon()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SPECIAL_WEAPON, (int)WearSpecialWeaponSubMsg.CS_MSG_PICK_UP);
    }

    void AddWearSpecialWeapon()
    {
        WearSpecialWeapon();
        SetTaskUseItemVisible(false, false, false, true, false, true);
    }

    /// <summary>
    /// The worship request is sent only while the role's mbWorship is false.
    /// </summary>
    void WorshipHand()
    {
        CRoleObject player = ObjectManager.mRole;
        if (player != null && player.mbWorship == false)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_OFFICER_WORSHIP, 1);
        }
    }

    void RequestDineState()
    {
        GuildDataManager.RequestDineState();
    }

    /// <summary>
    /// Clicking a greyed answer icon does nothing, because canAnswer also guards the click.
    /// </summary>
    void AnswerQuestion()
    {
        if (!canAnswer)
        {
            return;
        }

        GuildDataManager.RecieveGuildDineReward(GuildData.GuildDineRewardType.Answer);
    }
    /// <summary>
    /// Same guard for drinking, through canDine.
    /// </summary>
    void DrinkGuild()
    {
        if (!canDine)
        {
            return;
        }

        GuildDataManager.RecieveGuildDineReward(GuildData.GuildDineRewardType.Drink);
    }
    /// <summary>
    /// Current guild dine step. It is set from dine messages and advanced by RefreshDineState.
    /// </summary>
    int curDineStep = 0;
    /// <summary>
    /// RideState captured when a collect or task action starts; 0 means on foot. Completion paths
    /// check it before stopping the effect or showing the weapon.
    /// </summary>
    int tempRideState = 0;
    /// <summary>
    /// Layout of the VarList in args[0]: step at index 3, remaining drink time in ms at 4, drink
    /// flag at 5 and answer flag at 6, where 0 means still available. Steps above the configured
    /// maximum are ignored.
    /// </summary>
    void OnGuildDrinkCallBack(params object[] args)
    {
        VarList list = args[0] as VarList;
        curDineStep = list.GetInt(3);
        string maxStepStr = GameConfigManager.GetConfigDataById("GuildDineMaxStep");
        int maxStep = UtilTools.IntParse(maxStepStr, 0);
        if (curDineStep > maxStep)
        {
            return;
        }
        long leftDrinkTime = list.GetInt64(4);
        int canDrink = list.GetInt(5);
        int canReplay = list.GetInt(6);
        canDine = canDrink == 0;
        canAnswer = canReplay == 0;
        string stepIntervalStr = GameConfigManager.GetConfigDataById("GuildDineStepInterval");
        int stepInterval = UtilTools.IntParse(stepIntervalStr, 0);
        // Integer division truncates, so 999 ms gives 0 and is handled as an expired step. The
        // value is then capped to the step interval: 45000 ms with an interval of 30 gives 30.
        int time = (int)(leftDrinkTime / 1000);
        if (time > stepInterval)
        {
            time = stepInterval;
        }
        // With time left, the countdown starts and both buttons appear, greyed by their flags.
        // With none left, a step below the maximum advances to the next step; otherwise the
        // activity ends.
        if (time > 0)
        {
            mTaskUseItemName.gameObject.SetActive(true);
            TimerManager.AddTimerCount(GUILDDINETIMERKEY, time, GuildTimerCount);
            SetTaskUseItemVisible(true, false, false, true, false, canAnswer);
            SetGuildDrinkItemVisible(true, canDine);
        }
        else if (curDineStep < maxStep)
        {
            RefreshDineState();
        }
        else
        {
            SetTaskUseItemVisible(false, false, false, true, false, true);
            SetGuildDrinkItemVisible(false, true);
            TimerManager.DestroyTimer(GUILDDINETIMERKEY);
        }
    }

    /// <summary>
    /// Maps each reward type (Drink or Answer) to the step at which it was last claimed.
    /// RefreshDineState compares these against the new step.
    /// </summary>
    Dictionary<int, int> drinkStepDic = new Dictionary<int, int>();

    /// <summary>
    /// Reward type is at index 3 and step at index 4. The claimed button is greyed at once, and the
    /// step is recorded so that RefreshDineState keeps it greyed for the same step.
    /// </summary>
    void OnCurStepCallBack(params object[] args)
    {
        VarList list = args[0] as VarList;
        int type = list.GetInt(3);
        int step = list.GetInt(4);

        if (type == (int)GuildData.GuildDineRewardType.Drink)
        {
            canDine = false;
            SetGuildDrinkItemVisible(true, canDine);
        }
        else if (type == (int)GuildData.GuildDineRewardType.Answer)
        {
            canAnswer = false;
            SetTaskUseItemVisible(true, false, false, true, false, canAnswer);
        }

        if (!drinkStepDic.ContainsKey(type))
        {
            drinkStepDic.Add(type, step);
        }

        drinkStepDic[type] = step;
    }

    /// <summary>
    /// Writes the remaining count in red to both labels on each callback. At zero or below, the
    /// next step begins.
    /// </summary>
    void GuildTimerCount(int count, params object[] args)
    {
        mTaskUseItemName.text = LabelTool.RedString(UtilTools.StringBuilder(count, "s"));
        mGuildDrinkLabel.text = LabelTool.RedString(UtilTools.StringBuilder(count, "s"));
        if (count <= 0)
        {
            RefreshDineState();
        }
    }
    /// <summary>
    /// Advances one step. Past the configured maximum the activity ends; for example, with a
    /// maximum of 3, step 3 becomes 4 and ends it. Otherwise both rewards are re-enabled unless
    /// already claimed for this step, and a full-interval countdown starts.
    /// </summary>
    void RefreshDineState()
    {
        curDineStep++;
        string maxStepStr = GameConfigManager.GetConfigDataById("GuildDineMaxStep");
        int maxStep = UtilTools.IntParse(maxStepStr, 0);

        if (curDineStep > maxStep)
        {
            EndDineActivity();
        }
        else
        {
            canDine = true;
            canAnswer = true;
            if (drinkStepDic.ContainsKey((int)GuildData.GuildDineRewardType.Answer) && drinkStepDic[(int)GuildData.GuildDineRewardType.Answer] == curDineStep)
            {
                canAnswer = false;
            }
            if (drinkStepDic.ContainsKey((int)GuildData.GuildDineRewardType.Drink) && drinkStepDic[(int)GuildData.GuildDineRewardType.Drink] == curDineStep)
            {
                canDine = false;
            }
            string stepIntervalStr = GameConfigManager.GetConfigDataById("GuildDineStepInterval");
            int stepInterval = UtilTools.IntParse(stepIntervalStr, 0);
            mTaskUseItemName.gameObject.SetActive(true);
            TimerManager.AddTimerCount(GUILDDINETIMERKEY, stepInterval, GuildTimerCount);

            SetTaskUseItemVisible(true, false, false, true, false, canAnswer);
            SetGuildDrinkItemVisible(true, canDine);
        }
    }
    /// <summary>
    /// Hides both dine buttons and stops the countdown.
    /// </summary>
    void EndDineActivity()
    {
        SetTaskUseItemVisible(false,false,false,true,false,true);
        SetGuildDrinkItemVisible(false, true);
        TimerManager.DestroyTimer(GUILDDINETIMERKEY);
    }

    /// <summary>
    /// Opens the pet explore panel only when it is not already shown.
    /// </summary>
    void OnClickPetExplore(GameObject go)
    {
        if (!GUIManager.HasView<PetExploreMain>())
        {
            GUIManager.ShowView<PetExploreMain>();
        }
    }

    /// <summary>
    /// Sends the pet treasure message with sub-id 4, the nearest pet's index and 1.
    /// </summary>
    public void OnClickPetCallback()
    {
        string petIndex = string.Empty;
        petIndex = PetTreasureManager.SelectNearestPet();
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET_TREASURE_HUNT, 4, petIndex, 1);
    }

    public void OnClickHijackIconCallback()
    {
        HijackActivity.RequestHijack();
    }

    public void OnClickHijackAssistIconCallback()
    {
        HijackActivity.RequestHijackAssist();
    }

    public void OnClickHijackAwardIconCallback()
    {
        HijackActivity.RequestHijackAward();
    }

    /// <summary>
    /// Acts only when the task exists both in the player's record and in the task table. The button
    /// then shows the item texture, the slider and label as requested, and the given name.
    /// </summary>
    public void TaskProgressBar(string itemId, CheckPosManager.TaskUseItemFunc callFunc, int taskId, string name, bool barvisible, bool labvisible, bool namevisible)
    {
        TaskItemData taskdata = Instance.Get<TaskRecord>().GetTaskById(taskId);
        TaskVo taskvo = TaskManager.GetTaskById(taskId);
        if (taskdata != null && taskvo != null)
        {
            UtilTools.SetItemTexture(mTaskUseItemIcon, itemId);
            SetTaskUseItemVisible(true, barvisible, labvisible, true, false,true);
            mTaskUseItemName.gameObject.SetActive(namevisible);
            mTaskUseItemName.text = name;
            // A click is ignored while the role casts a skill. Otherwise it plays the task effect,
            // hides the button and shows the slider and label. The progress timer starts only if
            // none is running, and its arguments are taskId, callFunc and itemId in this order,
            // which OnProgressHandler unpacks by position.
            UIEventListener.Get(mTaskUseObj).onClick = (go) =>
            {
                if (ObjectManager.mRole != null && ObjectManager.mRole.IsPlaySkill == true)
                {
                    return;
                }
                PlayTaskAction(taskdata);
                SetTaskUseItemVisible(false, true, true,true,false,true);
                if (!TimerManager.IsHaveTimer(CaiTimerKey))
                {
                    TimerManager.AddTimerRepeat(CaiTimerKey, 0, OnProgressHandler, taskId, callFunc, itemId);
                }
            };
        }
    }

    /// <summary>
    /// Fills over mManorCollectTime seconds and hides the mine progress text on every tick.
    /// </summary>
    void UpdateCollectSlider()
    {
        CaiCurTimer += Time.deltaTime;
        if (CaiCurTimer <= mManorCollectTime)
        {
            if (!IsGethering)
            {
                ShowCaijinDu(true);
            }
            mItemName.gameObject.SetActive(true);
            mCaiJinDu.gameObject.SetActive(true);

            mCaiJinDu.value = Mathf.Min(1f, CaiCurTimer / mManorCollectTime);
            mCaiLabel.gameObject.SetActive(true);
            mCaiLabel.text = UtilTools.StringBuilder(CaiCurTimer.ToString("f1"), "s");
        }
        else
        {
            CaiCurTimer = 0.0f;
            SceneMode type = NationData.GetSceneMode();
            // In a cross resource war, each completed fill queries the exploit. Below the maximum
            // the method returns with the timer still running and CaiCurTimer reset, so collection
            // repeats: with 5 s, the exploit is queried every 5 seconds until the maximum is
            // reached or the collection is cancelled.
            if (SceneMode.CrossResourceWar == type)
            {
                CrossResourceWarManager.QueryExploit();
                if (CrossResourceWarProgressPanel.IsReachMax() == false)
                {    
                    return; 
                }    
            }    
            SetTaskUseItemVisible(false, false, false, true, false, true);
            TimerManager.DestroyTimer("UpdateCollectSlider");
            mItemName.gameObject.SetActive(false);
            mIsFirstPlay = true;
            if (mHoe != null)
            {
                CacheObjects.DestoryObject(mHoe);
                mHoe = null;
            }
            CRoleObject role = ObjectManager.mRole;
            if (role != null && tempRideState == 0)
            {
                role.BreakEffect();
                role.SetWeaponActive(true);
            }
        }

        if (mineProgress != null)
        {
            mineProgress.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The only place that toggles the slider. It keeps IsGethering equal to the slider's
    /// visibility; without the slider widget it only logs a warning.
    /// </summary>
    void ShowCaijinDu(bool isShow)
    {
        if (mCaiJinDu != null)
        {
            mCaiJinDu.gameObject.SetActive(isShow);
            IsGethering = isShow;
        }
        else
        {
            LogSystem.LogWarning("TaskEffectContainer::ShowCaijinDu() mCaiJinDu==null");
        }
    }

    /// <summary>
    /// Looks up the task again on each tick and fills the slider over the task's CDTime. If the
    /// task has disappeared, that tick does nothing.
    /// </summary>
    void OnProgressHandler(object[] args)
    {
        int taskId = (int)args[0];
        CheckPosManager.TaskUseItemFunc callFunc = args[1] as CheckPosManager.TaskUseItemFunc;
        string itemId = (string)args[2];
        TaskItemData taskdata = Instance.Get<TaskRecord>().GetTaskById(taskId);
        TaskVo taskvo = TaskManager.GetTaskById(taskId);
        if (taskdata != null && taskvo != null)
        {
            CaiCurTimer += Time.deltaTime;
            if (CaiCurTimer <= taskvo.CDTime)
            {
                if (!IsGethering)
                {
                    ShowCaijinDu(true);
                    mCaiLabel.gameObject.SetActive(true);
                }

                mCaiJinDu.value = Mathf.Min(1f, CaiCurTimer / taskvo.CDTime);
                mCaiLabel.text = UtilTools.StringBuilder(CaiCurTimer.ToString("f1"), "s");
            }
            else
            {
                CaiCurTimer = 0.0f;
                TimerManager.DestroyTimer(CaiTimerKey);
                SetTaskUseItemVisible(false, false, false, true, false, true);
                // On completion the callback receives the task data, the item id and the parsed
                // current and total progress. A value that fails to parse becomes 0 through the
                // IntParse default.
                if (callFunc != null)
                {
                    int vProgressTotal = UtilTools.IntParse(taskdata.totalProgress, 0);
                    int vProgressCur = UtilTools.IntParse(taskdata.curProgress, 0);
                    callFunc(taskdata, itemId, vProgressCur, vProgressTotal);
                }
            }
        }
    }

    UISlider mCaiJinDu;
    UILabel mCaiLabel;
    UILabel mItemName;
    UILabel mLabTaskUseCD;
    UISprite msrpMaskBg;
    UISprite msrpMaskUp;
    /// <summary>
    /// Elapsed seconds shared by every slider timer in this class. Each completion or break resets
    /// it to 0, and two slider timers running at once would both add to it.
    /// </summary>
    float CaiCurTimer;
    System.Action CaiTimerComplete;
    /// <summary>
    /// Set from guild dine messages. They grey the dine icons and guard the answer and drink
    /// clicks.
    /// </summary>
    bool canDine;
    bool canAnswer;
    public CNpcObject pigImmortalNpc;
    public CNpcObject wineJarNpc;
    
    /// <summary>
    /// Sets the cooldown mask fill from 0 to 1, where 1 means the whole cooldown is still ahead.
    /// </summary>
    void SetMaskProgress(float fValue)
    {
        if (msrpMaskUp != null)
        {
            msrpMaskUp.fillAmount = fValue;
        }
    }
    void SetLabCDVisible(bool bValue)
    {
        if (mLabTaskUseCD != null)
        {
            mLabTaskUseCD.gameObject.SetActive(bValue);
        }
    }
    /// <summary>
    /// The "#0" format rounds to whole seconds, so 3.6 shows as "4".
    /// </summary>
    void SetLabCDProgress(float fValue)
    {
        if (mLabTaskUseCD != null)
        {
            mLabTaskUseCD.text = fValue.ToString("#0");
        }
    }
    void SetMaskVisible(bool bValue)
    {
        if (msrpMaskUp != null)
        {
            msrpMaskUp.gameObject.SetActive(bValue);
        }
    }

    /// <summary>
    /// Public cancel for task-use and collect progress. It stops the task, point-mine and
    /// resource-mine timers and removes the hoe. When a collection was in progress it sends
    /// sub-message 1 on the guild resource battle channel. The weapon is reactivated whenever a
    /// weapon model exists, whatever the ride state.
    /// </summary>
    public void BreakProgressBar(bool value)
    {
        CaiCurTimer = 0.0f;
        TimerManager.DestroyTimer(CaiTimerKey);
        if (mHoe != null)
        {
            CacheObjects.DestoryObject(mHoe);
            mHoe = null;
        }
        if (TimerManager.IsHaveTimer("UpdateCollectSlider"))
        {
            TimerManager.DestroyTimer("UpdateCollectSlider");
        }

        if (TimerManager.IsHaveTimer("UpdateCollectMineSlider"))
        {
            TimerManager.DestroyTimer("UpdateCollectMineSlider");
        }

        if (ObjectManager.mRole != null && ObjectManager.mRole.moWeapon != null)
        {
            ObjectManager.mRole.SetWeaponActive(true);
        }
        if (mIsFirstPlay == false)
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_GUILD_RES_BATTLE, 1);
            mIsFirstPlay = true;
        }
        SetTaskUseItemVisible(false, false, false, true,false,true);
    }

    /// <summary>
    /// One switchboard for the task-use group: its visibility, the slider (which also sets
    /// IsGethering), the slider label, the effect sprite, the mask together with the CD label, and
    /// a white or grey icon. The frequent call (false, false, false, true, false, true) hides the
    /// button, slider, label and mask but leaves the effect sprite on and the icon white.
    /// </summary>
    public void SetTaskUseItemVisible(bool visible, bool barvisible = false, bool labvisible = false, bool beffvisible = true, bool bmaskvisible = false,bool canUse = true)
    {  
       if (mTaskUseObj != null)
        {
            mTaskUseObj.SetActive(visible);
        }
        if (mTaskUseEffectObj != null)
        {
            mTaskUseEffectObj.SetActive(beffvisible);
        }

        if (mTaskUseItemIcon != null)
        {
            if (canUse)
            {
                mTaskUseItemIcon.color = Color.white;
            }
            else
            {
                mTaskUseItemIcon.color = Color.grey;
            }
        }

        // The mask and the CD label always share one flag, so a masked cooldown always shows its
        // remaining seconds.
        SetMaskVisible(bmaskvisible);
        SetLabCDVisible(bmaskvisible);
        
        if (mCaiLabel != null)
        {
            mCaiLabel.gameObject.SetActive(labvisible);
        }
        ShowCaijinDu(barvisible);
    }

    /// <summary>
    /// Sets the texture, shows the button without a slider and replaces the click handler, so any
    /// earlier handler is dropped. A null callFunc yields a button that does nothing.
    /// </summary>
    public void DisplayIcon(string strIconPath, string strTxt, System.Action callFunc, bool beffvisible = true, bool bmaskvisible = false,bool bCanAnswer = true)
    {
        UtilTools.SetMainTexture(mTaskUseItemIcon, strIconPath);
        SetTaskUseItemVisible(true, false, false, beffvisible, bmaskvisible,bCanAnswer);
        mTaskUseItemName.text = strTxt;
        UIEventListener.Get(mTaskUseObj).onClick = (go) =>
        {
            if (callFunc != null)
            {
                callFunc();
            }
        };
    }

    /// <summary>
    /// Same as DisplayIcon, except the click passes the args array captured at display time to the
    /// callback.
    /// </summary>
    public void DisplayIconEx(string strIconPath, string strTxt, TaskEffectContainer.Callback callFunc, object[] args = null, bool beffvisible = true, bool bmaskvisible = false, bool bCanAnswer = true)
    {
        UtilTools.SetMainTexture(mTaskUseItemIcon, strIconPath);
        SetTaskUseItemVisible(true, false, false, beffvisible, bmaskvisible, bCanAnswer);
        mTaskUseItemName.text = strTxt;
        UIEventListener.Get(mTaskUseObj).onClick = (go) =>
        {
            if (callFunc != null)
            {
                callFunc(args);
            }
        };
    }

    /// <summary>
    /// The drink icon's grey state comes from the current canDine, not from an argument.
    /// </summary>
    public void DisplayGuildDrinkIcon(string strIconPath, string strTxt, System.Action callFunc)
    {
        UtilTools.SetMainTexture(mGuildDrinkIcon, strIconPath);
        SetGuildDrinkItemVisible(true, canDine);
        mGuildDrinkLabel.text = strTxt;
        UIEventListener.Get(mGuildDrinkObj).onClick = (go) =>
        {
            if (callFunc != null)
            {
                callFunc();
            }
        };
    }

    /// <summary>
    /// Shows the car button with the given label and replaces its click handler.
    /// </summary>
    public void DisplayCarIcon(string strIconPath, string strTxt, System.Action callFunc)
    {
        SetCarItemVisible(true);
        mCarLabel.text = strTxt;
        UIEventListener.Get(mCarObj).onClick = (go) =>
        {
            if (callFunc != null)
            {
                callFunc();
            }
        };
    }

    UITexture mTaskUseItemIcon;
    GameObject mTaskUseObj;
    UILabel mTaskUseItemName;

    UITexture mGuildDrinkIcon;
    GameObject mGuildDrinkObj;
    UILabel mGuildDrinkLabel;
    
    GameObject mCarObj;
    UILabel mCarLabel;

    UILabel mineProgress;
    UILabel mineLbl;
    GameObject mGatherMine;
    UITexture mineIcon;
    UILabel mineLabel;
    GameObject mTaskUseEffectObj;
    /// <summary>
    /// Counts fire effects scheduled by PlayTaskAction. The post-increment compares the old value,
    /// so ten requests pass (0 through 9) and later ones are skipped. Nothing in this class resets
    /// it.
    /// </summary>
    public int FireNum = 0;

    /// <summary>
    /// Showing the mine button hides the slider label through SetGatherMineVisible. Clicks go
    /// through ButtonCoolTimerManager with 1.0 s, and callFunc runs only when Click returns true.
    /// </summary>
    public void DisplayGatherMineIcon(string iconPath, string iconName,System.Action callFunc)
    {
        UtilTools.SetMainTexture(mineIcon, iconPath);
        SetGatherMineVisible(true);
        mineLabel.text = iconName;
        UIEventListener.Get(mGatherMine).onClick = (go) =>
        {
            if (Instance.Get<ButtonCoolTimerManager>().Click(go, 1.0f) == true)
            {
                if (callFunc != null)
                {
                    callFunc();
                }
            }
        };
    }

    /// <summary>
    /// Same as DisplayCarIcon, without an icon path argument.
    /// </summary>
    public void DisplayManorWarCarIcon(string strTxt, System.Action callFunc)
    {
        SetCarItemVisible(true);
        mCarLabel.text = strTxt;
        UIEventListener.Get(mCarObj).onClick = (go) =>
        {
            if (callFunc != null)
            {
                callFunc();
            }
        };
    }

    /// <summary>
    /// The drink button's visibility and grey state are set together; the icon turns grey when
    /// canDrink is false.
    /// </summary>
    public void SetGuildDrinkItemVisible(bool visible,bool canDrink = true)
    {
        if (mGuildDrinkObj != null)
        {
            mGuildDrinkObj.SetActive(visible);
        }

        if (mGuildDrinkIcon != null)
        {
            if (canDrink)
            {
                mGuildDrinkIcon.color = Color.white;
            }
            else
            {
                mGuildDrinkIcon.color = Color.grey;
            }
        }
    }

    public void SetCarItemVisible(bool visible,bool canChange = true)
    {
        if (mCarObj != null)
        {
            mCarObj.SetActive(visible);
        }
    }

    /// <summary>
    /// The mine button and the slider label exclude each other: showing one hides the other.
    /// </summary>
    public void SetGatherMineVisible(bool visible)
    {
        if (mGatherMine != null)
        {
            mGatherMine.SetActive(visible);
        }
        if (mCaiLabel != null)
        {
            mCaiLabel.gameObject.SetActive(!visible);
        }
    }
    #endregion

    #region private

    /// <summary>
    /// Plays the visual for a task-use action. Without an effect string in the task's use-item
    /// entry, nothing is played.
    /// </summary>
    void PlayTaskAction(TaskItemData taskvo)
    {
        TaskUseItem taskUseItem = TaskManager.GetTaskUseItemById(taskvo.taskNo);
        if (taskUseItem != null)
        {
            if(string.IsNullOrEmpty(taskUseItem.strEffect))
            {
                return;
            }
            
            var EffectContorl = Instance.Get<PlayEffectContorl>();
            List<Vector3> vList = UtilTools.FormatStringVector3(taskUseItem.postion);
            Vector3 targetWorldPos;
            // One of the configured positions is picked at random; the int overload of
            // Random.Range excludes the upper bound, so any index is valid. Without positions, the
            // target is Vector3.zero.
            if (vList.Count > 0)
            {
                targetWorldPos = vList[UnityEngine.Random.Range(0, vList.Count)];
            }
            else
            {
                targetWorldPos = Vector3.zero;
            }
            if (EffectContorl != null && ObjectManager.mRole != null)
            {
                ObjectManager.mRole.mDataObject.QueryPropInt("RideState", ref tempRideState);
                ObjectManager.mRole.CaseSkill(string.Empty);
                // A zero target plays the effect on the role, and only while it is on foot. Any
                // other target fires the effect toward that point and turns the role to face it. A
                // position configured as exactly zero is handled as no target.
                if (targetWorldPos == Vector3.zero)
                {
                    if (tempRideState == 0)
                    {
                        EffectContorl.PlayEffect(taskUseItem.strEffect, ObjectManager.mRole, null, false, Vector3.zero,null);
                    }
                }
                else
                {
                    EffectContorl.PlayEffectJustForFire(taskUseItem.strEffect, ObjectManager.mRole, null, true, targetWorldPos,null);
                    ObjectManager.mRole.mDynamicUnit.LookAt(targetWorldPos);
                }
                   
                
            }

            if (!string.IsNullOrEmpty(taskUseItem.effectName))
            {
                // The fire prefab is scheduled 0.5 s later under one of five keys, "taskFire0" to
                // "taskFire4". Its arguments, the use item and the target, are unpacked by
                // DisplayFire in that order.
                if (FireNum++ < 10)
                {
                    TimerManager.AddTimer("taskFire" + UnityEngine.Random.Range(0, 5), 0.5f, DisplayFire, taskUseItem, targetWorldPos);
                }
            }
        }
        else
        {
            LogSystem.LogWarning("questeffect id : ", taskvo.taskNo, "is not found!");
        }
    }

    /// <summary>
    /// Expects exactly two arguments: the use item, then the world position. The fire prefab is
    /// instantiated there with unit scale and no rotation, and handed to DestoryManager.
    /// </summary>
    void DisplayFire(object[] arge)
    {
        if (arge.Length != 2)
        {
            return;
        }
        TaskUseItem questeffect = (TaskUseItem)arge[0];
        Vector3 pos = (Vector3)arge[1];
        if (questeffect != null)
        {
            ResourceManager.LoadAsset(UtilTools.StringBuilder(ResourceDefine.Character, questeffect.effectName), (args) =>
            {
                if (args[0] != null)
                {
                    GameObject prefab = args[0] as GameObject;
                    GameObject tmp = GameObject.Instantiate(prefab) as GameObject;
                    tmp.transform.position = pos;
                    tmp.transform.localScale = Vector3.one;
                    tmp.transform.rotation = Quaternion.identity;
                    DestoryManager.Add(tmp);
                }
                ResourceManager.UnloadAsset(args);
            });
        }
    }
    #endregion

    #region pet explore
    /// <summary>
    /// A dock change refreshes the claim icon, which acts only while "CanDrink" is 6.
    /// </summary>
    void ChangeDockPet(params object[] args)
    {
        SetPetExploreClaimIcon();
    }
    #endregion

    #region 分配战车
    /// <summary>
    /// Outside a nation war scene the car button is hidden. The handler for custom message 433 is
    /// registered in every scene, while sub-message 26 is sent only in a nation war scene.
    /// </summary>
    private void RegisterDistributeCar()
    {
        if (!NationData.CheckNationWarScene(GameSceneManager.sceneID))
        {
            SetCarItemVisible(false);
        }

        CustomSystem.RegistCustomCallback(433, On_DistributeCar_Change);

        if (NationData.CheckNationWarScene(GameSceneManager.sceneID))
        {
            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE,
                                       26);
        }
    }

    private void UnRegisteKingDistributeCar()
    {
        CustomSystem.UnRegistCustomCallback(433, On_DistributeCar_Change);
    }

    /// <summary>
    /// Needs at least three entries and reads the sub-message id at index 2. For sub-message 19, a
    /// state of 1 at index 3 shows the car button, whose click opens a confirmation prompt; any
    /// other state hides it.
    /// </summary>
    private void On_DistributeCar_Change(VarList args)
    {
        if (args == null)
        {
            return;
        }

        if (args.GetCount() < 3)
        {
            return;
        }

        int subMsgID = args.GetInt(2);

        if (subMsgID == 19)
        {
            int state = args.GetInt(3);

            if (state == 1)//可以变身
            {
                DisplayCarIcon(string.Empty,
                          TextManager.GetUIString("distributeCar_WarPanel_bianShen"),
                          OnShowChangeCarPanel);
            }
            else
            {
                SetCarItemVisible(false);
            }
        }
    }

    /// <summary>
    /// Opens the system prompt if needed, then fills it through CallBecomeCarPrompt.
    /// </summary>
    private void OnShowChangeCarPanel()
    {
        if (!GUIManager.HasView<SystemPrompt>())
        {
            GUIManager.ShowView<SystemPrompt>();
        }
        GUIManager.CallViewFunc<SystemPrompt>(CallBecomeCarPrompt);
    }

    /// <summary>
    /// Fills a pooled prompt at layer 3 with title, content and the cancel style.
    /// </summary>
    private void CallBecomeCarPrompt(IView view, params object[] args)
    {
        SystemPrompt systemPrompt = view as SystemPrompt;
        if (systemPrompt != null)
        {
           PromptType prompt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
           prompt.layer = 3;
           prompt.title = TextManager.GetUIString("UI30108");
           string content = TextManager.GetUIString("distributeCar_confirm");
           prompt.content = content;
           prompt.style = PromptType.Style.CANCEL;

           // Confirming sends sub-message 24 with 1, hides the car button and closes the prompt.
           // Cancelling only closes the prompt.
           prompt.callback_ok = delegate(PromptType data)
           {
               GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_NATION_OFFICIAL_MODULE,
                                          24,
                                          1);
               SetCarItemVisible(false);

               GUIManager.DestroyView<SystemPrompt>();
           };
           prompt.callback_cancel = delegate(PromptType data)
           {
               GUIManager.DestroyView<SystemPrompt>();
           };

           systemPrompt.UpdateContent(prompt);
        }
    }


    #endregion
}
