/*
 * Drives a left-side HUD strip that holds a quick task list and team panel behind one tab, a
 * slide-out toggle, two summon frames (pet and legend god) with glow and cooldown overlays, and a
 * nation-war block with kill stats and an order panel. OnStart looks up child objects by path.
 * OnShow runs OnRoleEnter, which resets the tabs, shows frames according to function unlocks and
 * subscribes to data-manager, network and role-property events. OnSceneExit, which OnHide also
 * calls, removes those subscriptions and the two named legend-god timers. OnChangeScene decides
 * which parts are visible for the current scene mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SysUtils;

/// <summary>
/// 左边功能快捷栏 任务/组队/宠物信息
/// </summary>
public class LeftFunctionContainer : MainViewContainer
{
    //任务/组队/宠物信息
    private FastTaskManager taskManager;
    /// <summary>
    /// Created in OnStart only when "view/root/team" exists, so every use is null-guarded.
    /// </summary>
    private FastTeamManager teamManager;
    /// <summary>
    /// Tab switcher between the task list (index 0) and the team panel (index 1), handled by
    /// OnTouchSingleEvent.
    /// </summary>
    private SingleSelectionButton selecteBtn;

    //左边控制按钮
    private UISprite left;
    /// <summary>
    /// The "view/root" container that the toggle slides 400 units left or right; left is the arrow
    /// whose y rotation flips after each slide.
    /// </summary>
    private GameObject mroot;

    //pet
    public UISprite pet;
    //国战
    private SingleSelectionButton fight;

    #region 传奇神将战力
    private UISprite legendGod;
    private UITexture legendGodIcon;
    private UISprite legendGodFightTips;
    private GameObject legendGodGoEffect;
    private GameObject legendGodCDMask;
    /// <summary>
    /// Assigned only in OnFightLegendGodCallBack, on a first add that has no earlier value and does
    /// not come from view creation.
    /// </summary>
    private LegendGodInfo beforeFightLegendGod = null;
    /// <summary>
    /// After DisplayLegendGodFight runs, holds the shortest remaining cooldown among activated
    /// entries; totalCD keeps that value as the denominator of the mask fill in
    /// OnLegendGodCountDown.
    /// </summary>
    private float curCD;
    private float totalCD;
    #endregion

    #region 宠物信息
    private UITexture petHeadIcon;
    private UISprite petFightTips;
    private UINumLabel petFightValue;
    private GameObject petGoEffect;
    private GameObject petCDMask;
    /// <summary>
    /// Baseline pet whose stat package OnFightPetCallback subtracts from the new pet's package to
    /// build the popup lines; it moves to the new pet whenever a popup is built.
    /// </summary>
    private PetInfoVo beforeFightPet = null;
    #endregion

    private GameObject teamTab; //组队页面

    /// <summary>
    /// Kill and death stats panel, shown when the nation-war tab is at index 0.
    /// </summary>
    private GameObject fightInfoObject;

    private UILabel totalKillCount;
    private UILabel killCount;
    private UILabel deadCount;
    private UILabel lianzhanCount;

    /// <summary>
    /// True while a slide tween runs, so OnClick swallows toggle clicks until OnSiderOnFinished or
    /// OpenOrHideLeftFunctionBtn clears it.
    /// </summary>
    private bool bTweenEffect = false;
    /// <summary>
    /// Holds LegendGodInfo entries keyed by config id; OnRoleEnter replaces it with the data
    /// manager's mLegendGodViewInfo when that manager exists, and the type-22 view handlers add
    /// entries.
    /// </summary>
    private DictionaryEx<string, LegendGodInfo> petVoDic = new DictionaryEx<string, LegendGodInfo>();
    /// <summary>
    /// Scratch list that DisplayLegendGodFight clears and refills on each call.
    /// </summary>
    private List<float> cdList = new List<float>();
    /// <summary>
    /// Whether the panel is slid in; flipped on each accepted toggle click and set to true again by
    /// OpenOrHideLeftFunctionBtn(true).
    /// </summary>
    private bool bShow = true;

    /// <summary>
    /// Only forwards to MainViewContainer; child objects are looked up later, in OnStart.
    /// </summary>
    public LeftFunctionContainer(GameObject go) : base(go, true, true, true)
    {

    }

    /// <summary>
    /// Removes the pet and legend-god subscriptions and the two named timers, as OnSceneExit does,
    /// and also the cross-boss callback that OnShow adds. It then drops its references before the
    /// base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        taskManager = null;
        teamManager = null;
        Instance.Get<PetDataManager>().RemoveOnFightPetCallback(OnFightPetCallback);
        GameDefine.CorrectionTime.RemoveCalls(DisplayPetFight);
        RemovePetDelegate();
        Instance.Get<LegendGodDataManager>().RemoveOnFightLegendGodCallback(OnFightLegendGodCallBack);
        GameDefine.CorrectionTime.RemoveCalls(DisplayLegendGodFight); //校准计数器
        RemoveLegendGodDelegate();
        if (TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
        {
            TimerManager.DestroyTimer("OnDisplayLegendGodFight");
        }
        if (TimerManager.IsHaveTimer("OnLegendGodFightTime"))
        {
            TimerManager.DestroyTimer("OnLegendGodFightTime");
        }
        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
        {
            SkillManager.mCrossBossCall.RemoveCalls(ChangeCrossBossCallLeftBtn);
        }
        left = null;
        mroot = null;
        pet = null;
        petHeadIcon = null;
        petFightTips = null;
        petFightValue = null;
        petGoEffect = null;
        petCDMask = null;
        legendGod = null;
        legendGodIcon = null;
        legendGodFightTips = null;
        legendGodGoEffect = null;
        legendGodCDMask = null;
        teamTab = null;
        fight = null;
        fightInfoObject = null;
        totalKillCount = null;
        killCount = null;
        deadCount = null;
        lianzhanCount = null;
        fightOrder.OnDestroy();
        fightOrder = null;
        fightLeft = null;
        fightRoot = null;

        base.OnDestroy();
    }

    /// <summary>
    /// Tween callback shared by both slide directions: adding 180 to the arrow's y angle makes it
    /// point the other way (for example 180 becomes 360, the same as 0). Clearing bTweenEffect lets
    /// the next toggle click through.
    /// </summary>
    void OnSiderOnFinished()
    {
        //伸缩方向变更
        if (left != null)
        {
            var angle = left.gameObject.transform.localRotation.eulerAngles;
            angle.y += 180;
            left.gameObject.transform.localRotation = Quaternion.Euler(angle);

            bTweenEffect = false;
        }
    }

    /// <summary>
    /// Slides mroot 400 units left of wherever it is now, so it depends on the current position. A
    /// move-out followed by a move-in returns to the start, and OpenOrHideLeftFunctionBtn(true)
    /// resets the absolute position.
    /// </summary>
    public void EffectMoveOut()
    {
        if (mroot != null)
        {
            var pos = mroot.transform.localPosition;
            pos.x -= 400;
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(mroot, 1, pos);
            tween.steeperCurves = true;
            tween.method = CTweener.Method.EaseInOut;
            tween.callback = OnSiderOnFinished;
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Mirror of EffectMoveOut: slides 400 units right, with the same easing and the same finish
    /// callback.
    /// </summary>
    public void EffectMoveIn()
    {
        if (mroot != null)
        {
            var pos = mroot.transform.localPosition;
            pos.x += 400;
            CTweenPosition tween = TweenerManager.Instance.BeginPosition(mroot, 1, pos);
            tween.steeperCurves = true;
            tween.method = CTweener.Method.EaseInOut;
            tween.callback = OnSiderOnFinished;
            tween.PlayForward();
        }
    }

    /// <summary>
    /// Looks up every child by path. The task, team and order controllers are built only when their
    /// root objects exist, and both summon icons start hidden until a fight callback supplies
    /// something to show.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        mroot = GetChild("view/root");

        //任务列表/组队  -按钮
        left = this.GetChild<UISprite>("LeftBtnCtrl");

        //task
        GameObject task = GetChild("view/root/taskRoot");
        if (task != null)
        {
            taskManager = new FastTaskManager(task);
            taskManager.OnStart();
        }

        //teamManager
        GameObject team = GetChild("view/root/team");
        if (team != null)
        {
            teamManager = new FastTeamManager(team);
            teamManager.OnStart();
        }

        //任务 组队 tab
        selecteBtn = this.GetChild<SingleSelectionButton>("view/root/tab");
        if (selecteBtn != null)
        {
            selecteBtn.Init(false, null);
            selecteBtn.touchEvent = OnTouchSingleEvent;
        }

        //petFrame
        pet = this.GetChild<UISprite>("PetFrame");
        petHeadIcon = this.GetChild<UITexture>("PetFrame/PetHead");
        // Stays hidden until OnFightPetCallback receives a pet that has star info.
        petHeadIcon.gameObject.SetActive(false);
        petFightTips = this.GetChild<UISprite>("PetFrame/FightTip");
        petFightValue = this.GetChild<UINumLabel>("PetFrame/FightValue/FightValueLabel");
        petGoEffect = GetChild("PetFrame/GoEffect");
        petCDMask = GetChild("PetFrame/UIMask");

        //组队Tab
        teamTab = GetChild("view/root/tab/tab2");

        //神将幻化战力显示
        legendGod = this.GetChild<UISprite>("LegendGodFrame");
        legendGodIcon = this.GetChild<UITexture>("LegendGodFrame/LegendGodHead");
        if (legendGodIcon != null)
        {
            legendGodIcon.gameObject.SetActive(false);
        }

        legendGodFightTips = this.GetChild<UISprite>("LegendGodFrame/FightTip");
        legendGodGoEffect = GetChild("LegendGodFrame/GoEffect");
        legendGodCDMask = GetChild("LegendGodFrame/UIMask");

        //国战组队 tab
        fight = this.GetChild<SingleSelectionButton>("fightRoot/fightTab");
        if (fight != null)
        {
            fight.Init(false, null);
            fight.touchEvent = OnTouchNationWarEvent;
        }

        //国战info
        fightInfoObject = GetChild("fightRoot/FightView");
        totalKillCount = this.GetChild<UILabel>("fightRoot/FightView/totalKillCount");
        killCount = this.GetChild<UILabel>("fightRoot/FightView/killCount");
        deadCount = this.GetChild<UILabel>("fightRoot/FightView/deadCount");
        lianzhanCount = this.GetChild<UILabel>("fightRoot/FightView/lianzhanCount");
        // The order panel controller exists only when this child is present; the other methods
        // check fightOrder before using it.
        GameObject fightorder = GetChild("fightRoot/NationWarFightOrder");
        if (fightorder != null)
        {
            fightOrder = new NationWarFightOrder(fightorder);
        }

        fightLeft = GetChild("fightLeft");
        fightRoot = GetChild("fightRoot");
        if (totalKillCount != null)
        {
            // Each count label starts as its localized text followed by 0, the same format
            // NationWarFightInfoCallBack later fills with server values; the total-kill key
            // changes when ActiveFunctionPrompt.bIsCrossWar is set.
            totalKillCount.text = UtilTools.StringBuilder(TextManager.GetUIString(ActiveFunctionPrompt.bIsCrossWar ? "ServiceWar001" : "UI330009"), 0);
        }
        if (killCount != null)
        {
            killCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI330010"), 0);
        }
        if (deadCount != null)
        {
            deadCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI330011"), 0);
        }
        if (lianzhanCount != null)
        {
            lianzhanCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI330012"), 0);
        }

    }

    /// <summary>
    /// fightLeft is the arrow that expands or collapses fightRoot; bFightShow records the expanded
    /// state and orderIndex the selected nation-war tab (0 stats, 1 orders).
    /// </summary>
    GameObject fightLeft;
    GameObject fightRoot;
    bool bFightShow = false;
    int orderIndex = 0;

    /// <summary>
    /// Reassigns the tab handler and runs OnRoleEnter, which makes every event subscription. The
    /// cross-boss callback is then removed and appended so that repeated shows keep a single
    /// registration; the removal runs only while a role exists, the append whenever the skill
    /// manager and its delegate exist.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        selecteBtn.touchEvent = OnTouchSingleEvent;

        OnRoleEnter();

        if (ObjectManager.mRole != null && Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
        {
            SkillManager.mCrossBossCall.RemoveCalls(ChangeCrossBossCallLeftBtn);
        }
        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
        {
            SkillManager.mCrossBossCall.AppendCalls(ChangeCrossBossCallLeftBtn);
        }
    }

    /// <summary>
    /// Expects exactly one argument, a boxed int cast to TaskChangeMode; any other count is
    /// ignored. The CrossBoss mode deactivates the whole container and every other mode activates
    /// it.
    /// </summary>
    void ChangeCrossBossCallLeftBtn(params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        SkillManager.TaskChangeMode changeMode = (SkillManager.TaskChangeMode)((int)args[0]);
        if (changeMode == SkillManager.TaskChangeMode.CrossBoss)
        {
            Active = false;
        }
        else
        {
            Active = true;
        }
    }

    /// <summary>
    /// Puts the strip back to defaults on each role entry: the task tab, nation-war tab 0 and
    /// bFightShow set to true. It shows each summon frame only when its function is unlocked,
    /// subscribes to all events that OnSceneExit later removes, and lays the strip out for the
    /// current scene.
    /// </summary>
    public override void OnRoleEnter()
    {
        bFightShow = true;
        if (taskManager != null)
        {
            taskManager.OnShow();
        }

        if (teamManager != null)
        {
            teamManager.OnShow();
        }
        //国战info

        if (fightInfoObject != null)
        {
            fightOrder.OnShow(new object[0]);
        }

        //默认显示 任务列表
        selecteBtn.Active(0);
        OnTouchSingleEvent(0, null);

        orderIndex = 0;

        //国战
        fight.Active(orderIndex);
        // orderIndex was just reset, so nation-war stats are the default view after every role
        // entry.
        OnTouchNationWarEvent(orderIndex, null);

        //pet----------------------------------
        if (petHeadIcon != null)
        {
            // Same unlock test as UpdateFunctionUnLockRecordData, which repeats it whenever the
            // unlock record changes.
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.XianlingJihuo_ChuZhan))
            {
                pet.gameObject.SetActive(true);
            }
            else
            {
                pet.gameObject.SetActive(false);
            }
        }
        //----------------------------------

        //神将------------------------------
        if (legendGod != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Shapechange))
            {
                legendGod.gameObject.SetActive(true);
            }
            else
            {
                legendGod.gameObject.SetActive(false);
            }
        }
        //------------------------------

        Instance.Get<FunctionUnLockRecord>().RegistCallback(UpdateFunctionUnLockRecordData);

        NWMessageHandle.NwStateChange.AppendCalls(OnChangeScene);
        LoverManager.loverStateChange.AppendCalls(OnChangeScene);

        // Called once now, because NwStateChange and loverStateChange fire only on later changes.
        OnChangeScene();

        //---神将------
        LegendGodDataManager pDataManager = Instance.Get<LegendGodDataManager>();
        if (pDataManager != null)
        {
            petVoDic = pDataManager.mLegendGodViewInfo;
        }
        // Each scene's role entry comes here again: the earlier subscriptions go first, as OnShow
        // does for its own, so a destroyed container leaves none behind.
        Instance.Get<LegendGodDataManager>().RemoveOnFightLegendGodCallback(OnFightLegendGodCallBack);
        Instance.Get<LegendGodDataManager>().AddOnFightLegendGodCallback(OnFightLegendGodCallBack);
        // The legend-god glow and cooldown state are recomputed on each CorrectionTime call as
        // well as on the view and CD events below.
        GameDefine.CorrectionTime.AppendCalls(DisplayLegendGodFight);

        if (pDataManager != null)
        {
            // Each delegate object may be absent on the manager, so each append is guarded on its
            // own; RemoveLegendGodDelegate mirrors these checks.
            if (pDataManager.onViewAddDelegate != null)
                pDataManager.onViewAddDelegate.AppendCalls(on_view_add_legendGod);
            if (pDataManager.onViewRemoveDelegate != null)
                pDataManager.onViewRemoveDelegate.AppendCalls(on_view_remove_legendGod);
            if (pDataManager.onViewChangeDelegate != null)
                pDataManager.onViewChangeDelegate.AppendCalls(on_view_object_property_change_legendGod);
            if (pDataManager.onCDRecordDelegate != null)
                pDataManager.onCDRecordDelegate.AppendCalls(DisplayLegendGodFight);
        }


        //------

        //----宠物-------------
        Instance.Get<PetDataManager>().RemoveOnFightPetCallback(OnFightPetCallback);
        Instance.Get<PetDataManager>().AddOnFightPetCallback(OnFightPetCallback);
        GameDefine.CorrectionTime.AppendCalls(DisplayPetFight);
        PetDataManager petdataManager = Instance.Get<PetDataManager>();
        if (petdataManager != null)
        {
            if (petdataManager.onViewAddDelegate != null)
            {
                petdataManager.onViewAddDelegate.AppendCalls(on_view_add);
            }

            if (petdataManager.onViewRemoveDelegate != null)
            {
                petdataManager.onViewRemoveDelegate.AppendCalls(on_view_remove);
            }

            if (petdataManager.onViewChangeDelegate != null)
            {
                petdataManager.onViewChangeDelegate.AppendCalls(on_view_object_property_change);
            }
        }

        // Both the pushed stats and the answer to a stats query arrive as (VarList, start index)
        // and are shown by the same handler.
        NWMessageHandle.NationWarFightInfoCallBack.AppendCalls(NationWarFightInfoCallBack);
        NWMessageHandle.CountInfoQuery.AppendCalls(NationWarFightInfoCallBack);

        // Every king-order, marker, speech, weapon and official-skill event switches the strip to
        // the order tab through NationWarFightOrderCallBack.
        FightOrderData.KingOrderCallBack.AppendCalls(NationWarFightOrderCallBack);
        FightOrderData.KingMarkFlag.AppendCalls(NationWarFightOrderCallBack);
        FightOrderData.KingSpeek.AppendCalls(NationWarFightOrderCallBack);
        FightOrderData.KingSpeakCallBack.AppendCalls(NationWarFightOrderCallBack);

        FightOrderData.NationWarWeaponCallBack.AppendCalls(NationWarFightOrderCallBack);
        FightOrderData.NationOfficialSkillCallBack.AppendCalls(NationWarFightOrderCallBack);

        // Watches the role's DigTreasureState property so that the strip hides while it is above
        // 1; OnSceneExit unbinds it.
        BindPropManager.BindProp(ObjectManager.mRole, "DigTreasureState", OnTreasurySeeking, true);
    }

    /// <summary>
    /// Ignores its arguments and acts only in the NationWarFight scene, where it selects the order
    /// tab (index 1) and expands fightRoot.
    /// </summary>
    void NationWarFightOrderCallBack(params object[] args)
    {
        var currentScene = NationData.GetSceneMode();
        if (currentScene == SceneMode.NationWarFight)
        {
            orderIndex = 1;
            fight.Active(orderIndex); //国战组队 tab
            OnTouchNationWarEvent(orderIndex, null);
            bFightShow = true;
            ShowFightRoot();
        }
    }

    /// <summary>
    /// Hides the sub-controllers and removes each subscription made in OnRoleEnter, plus both
    /// legend-god timers, so the next OnRoleEnter starts from none.
    /// </summary>
    public override void OnSceneExit()
    {
        if (taskManager != null)
        {
            taskManager.OnHide();
        }

        if (teamManager != null)
        {
            teamManager.OnHide();
        }

        if (fightOrder != null)
        {
            fightOrder.OnHide();
        }

        Instance.Get<FunctionUnLockRecord>().UnRegistCallback(UpdateFunctionUnLockRecordData);

        NWMessageHandle.NwStateChange.RemoveCalls(OnChangeScene);
        LoverManager.loverStateChange.RemoveCalls(OnChangeScene);

        Instance.Get<PetDataManager>().RemoveOnFightPetCallback(OnFightPetCallback);
        GameDefine.CorrectionTime.RemoveCalls(DisplayPetFight);
        RemovePetDelegate();

        Instance.Get<LegendGodDataManager>().RemoveOnFightLegendGodCallback(OnFightLegendGodCallBack);
        GameDefine.CorrectionTime.RemoveCalls(DisplayLegendGodFight);
        RemoveLegendGodDelegate();

        NWMessageHandle.NationWarFightInfoCallBack.RemoveCalls(NationWarFightInfoCallBack);
        NWMessageHandle.CountInfoQuery.RemoveCalls(NationWarFightInfoCallBack);

        FightOrderData.KingOrderCallBack.RemoveCalls(NationWarFightOrderCallBack);
        FightOrderData.KingMarkFlag.RemoveCalls(NationWarFightOrderCallBack);
        FightOrderData.KingSpeakCallBack.RemoveCalls(NationWarFightOrderCallBack);
        FightOrderData.KingSpeek.RemoveCalls(NationWarFightOrderCallBack);

        FightOrderData.NationWarWeaponCallBack.RemoveCalls(NationWarFightOrderCallBack);
        FightOrderData.NationOfficialSkillCallBack.RemoveCalls(NationWarFightOrderCallBack);

        BindPropManager.UnBindProp(ObjectManager.mRole, "DigTreasureState", OnTreasurySeeking);

        if (TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
        {
            TimerManager.DestroyTimer("OnDisplayLegendGodFight");
        }
        if (TimerManager.IsHaveTimer("OnLegendGodFightTime"))
        {
            TimerManager.DestroyTimer("OnLegendGodFightTime");
        }
    }

    /// <summary>
    /// Ignores its arguments, so it can also be called directly. Listed scene modes, a wedding, or
    /// TeamWork while cross-server, hide the left strip; among those, only NationWarFight shows the
    /// nation-war tab and arrow. Station scenes only ever hide the strip, and only while the guild
    /// activity panel is showing. Any other scene shows the strip and hides the nation-war UI.
    /// </summary>
    void OnChangeScene(params object[] args)
    {
        SceneMode sceneMode = NationData.GetSceneMode();
        if (sceneMode == SceneMode.Athletics
            || sceneMode == SceneMode.GuildTowerDenfese
            || sceneMode == SceneMode.ScreenSecret
            || sceneMode == SceneMode.NationWarFight
            || sceneMode == SceneMode.AwardSecret
            || sceneMode == SceneMode.WorldTower
            || sceneMode == SceneMode.CrossFight
            || sceneMode == SceneMode.CrossGuild
            || sceneMode == SceneMode.NianShou
            || LoverManager.isWedding
            || sceneMode == SceneMode.CVCWar
            || sceneMode == SceneMode.MonsterChallenge
            || sceneMode == SceneMode.ManorWar
            || sceneMode == SceneMode.OneOnOne
            || sceneMode == SceneMode.MapMath
            || (sceneMode == SceneMode.TeamWork && CrossServerMatchManager.bIsTeamCrossServer)
            || sceneMode == SceneMode.GuildTeam
            || sceneMode == SceneMode.CrossResourceWar
            || sceneMode == SceneMode.CSSWarScene
            )
        {
            OpenOrHideLeftFunctionBtn(false);

            // Reselects the stored orderIndex so a scene change keeps the tab the player chose;
            // ShowFightRoot(false) then honours bFightShow.
            if (sceneMode == SceneMode.NationWarFight)
            {
                fight.Active(orderIndex); //国战组队 tab
                OnTouchNationWarEvent(orderIndex, null);

                fight.gameObject.SetActive(true);

                fightLeft.SetActive(true);
                ShowFightRoot(false);
            }
            else
            {
                if (fightInfoObject != null)
                {
                    fightInfoObject.SetActive(false);
                }
                if (fightInfoObject != null)
                {
                    fightOrder.Active = false;
                }
                fight.gameObject.SetActive(false);

                fightLeft.SetActive(false);
                // Forced mode hides fightRoot whatever the value of bFightShow.
                ShowFightRoot(true);
            }
        }
        else if (GameSceneManager.bStationScene)
        {
            if (GuildBuildLeftPanel.isShowActivity == true)
            {
                OpenOrHideLeftFunctionBtn(false);
            }
        }
        else
        {
            OpenOrHideLeftFunctionBtn(true);

            if (fightInfoObject != null)
            {
                fightInfoObject.SetActive(false);
            }
            if (fightInfoObject != null)
            {
                fightOrder.Active = false;
            }
            fight.gameObject.SetActive(false);

            fightLeft.SetActive(false);
            ShowFightRoot(true);
        }

        // Runs after every branch: the team tab is hidden only in SpeGuide mode.
        if (teamTab != null)
        {
            if (sceneMode == SceneMode.SpeGuide)
            {
                teamTab.SetActive(false);
            }
            else
            {
                teamTab.SetActive(true);
            }
        }
    }

    /// <summary>
    /// With bFroced set, fightRoot is simply hidden. Otherwise bFightShow decides: when expanded,
    /// the arrow is turned to y 180 and fightRoot is shown; when collapsed, the arrow is reset to
    /// zero and fightRoot is hidden.
    /// </summary>
    void ShowFightRoot(bool bFroced = false)
    {
        if (!bFroced)
        {
            if (bFightShow)
            {
                fightLeft.transform.localEulerAngles = new Vector3(0, 180, 0);
                fightRoot.SetActive(true);
            }
            else
            {
                fightLeft.transform.localEulerAngles = Vector3.zero;
                fightRoot.SetActive(false);
            }
        }
        else
        {
            fightRoot.SetActive(false);
        }
    }

    //获取宠物数据
    void QueryPetData()
    {
        // Only forwards to DisplayPetFight.
        DisplayPetFight();
    }

    /// <summary>
    /// Counterpart of the legend-god appends in OnRoleEnter, with the same per-delegate null checks
    /// and including the CD record delegate.
    /// </summary>
    void RemoveLegendGodDelegate()
    {
        LegendGodDataManager pDataManager = Instance.Get<LegendGodDataManager>();
        if (pDataManager != null)
        {
            if (pDataManager.onViewAddDelegate != null)
            {
                pDataManager.onViewAddDelegate.RemoveCalls(on_view_add_legendGod);
            }

            if (pDataManager.onViewChangeDelegate != null)
            {
                pDataManager.onViewChangeDelegate.RemoveCalls(on_view_object_property_change_legendGod);
            }

            if (pDataManager.onViewRemoveDelegate != null)
            {
                pDataManager.onViewRemoveDelegate.RemoveCalls(on_view_remove_legendGod);
            }

            if (pDataManager.onCDRecordDelegate != null)
                pDataManager.onCDRecordDelegate.RemoveCalls(DisplayLegendGodFight);
        }
    }

    /// <summary>
    /// Counterpart of the pet view appends in OnRoleEnter.
    /// </summary>
    void RemovePetDelegate()
    {
        PetDataManager petdataManager = Instance.Get<PetDataManager>();
        if (petdataManager != null)
        {
            if (petdataManager.onViewAddDelegate != null)
            {
                petdataManager.onViewAddDelegate.RemoveCalls(on_view_add);
            }

            if (petdataManager.onViewRemoveDelegate != null)
            {
                petdataManager.onViewRemoveDelegate.RemoveCalls(on_view_remove);
            }

            if (petdataManager.onViewChangeDelegate != null)
            {
                petdataManager.onViewChangeDelegate.RemoveCalls(on_view_object_property_change);
            }
        }
    }

    /// <summary>
    /// Offers the click to each handler in a fixed order, and the first match consumes it. The task
    /// and team controllers come first and the order panel last; false tells the caller that
    /// nothing here used the click.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (taskManager != null && taskManager.OnClick(go))
        {
            return true;
        }

        if (teamManager != null && teamManager.OnClick(go))
        {
            return true;
        }

        //左边 切换 按钮
        if (left != null && go == left.gameObject)
        {
            //play anim
            if (bTweenEffect)
            {
                // A click during a running slide is consumed but does nothing, so tweens cannot
                // stack and drift mroot.
                return true;
            }

            bTweenEffect = true;

            if (bShow)
            {
                EffectMoveOut();
            }
            else
            {
                EffectMoveIn();
            }
            // Flipped when the tween starts, so bShow already names the target state while the
            // slide runs.
            bShow = !bShow;
            return true;
        }

        //宠物右下
        if (pet != null && go == pet.gameObject)
        {
            // The pet and legend-god panels exclude each other: clicking one frame destroys the
            // other panel, then toggles its own.
            if (GUIManager.HasView<LegendGodFightPanel>())
            {
                GUIManager.DestroyView<LegendGodFightPanel>();
            }
            if (!GUIManager.HasView<PetFightPanel>())
            {
                GUIManager.ShowView<PetFightPanel>();
            }
            else
            {
                GUIManager.HideView<PetFightPanel>("PetFightPanel");
            }
            return true;
        }

        //神将
        if (legendGod != null && go == legendGod.gameObject)
        {
            if (GUIManager.HasView<PetFightPanel>())
            {
                GUIManager.DestroyView<PetFightPanel>();
            }
            if (!GUIManager.HasView<LegendGodFightPanel>())
            {
                GUIManager.ShowView<LegendGodFightPanel>();
            }
            else
            {
                GUIManager.HideView<LegendGodFightPanel>("LegendGodFightPanel");
            }
            return true;
        }

        //国战
        if (go == fightLeft)
        {
            // The arrow only toggles bFightShow and reapplies it through the non-forced
            // ShowFightRoot.
            bFightShow = !bFightShow;
            ShowFightRoot();
            return true;
        }

        if (fightOrder != null)
        {
            if (fightOrder.OnClick(go))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Presses are forwarded only to the order panel; the other parts react to clicks alone.
    /// </summary>
    public override void OnPress(GameObject go, bool bPress)
    {
        if (fightOrder != null)
        {
            fightOrder.OnPress(go, bPress);
        }
    }

    /// <summary>
    /// Hiding drops every subscription through OnSceneExit; the next OnShow adds them again through
    /// OnRoleEnter.
    /// </summary>
    public override void OnHide()
    {
        OnSceneExit();
    }

    /// <summary>
    /// Index 0 shows the task list and deactivates the team panel, index 1 does the reverse, and
    /// any other index changes nothing. The clicked object is not used.
    /// </summary>
    public void OnTouchSingleEvent(int index, GameObject go)
    {
        if (0 == index)
        {
            if (taskManager != null)
            {
                taskManager.visible = true;
            }

            if (teamManager != null)
            {
                teamManager.Active = false;
            }
        }
        else if (1 == index)
        {
            if (taskManager != null)
            {
                taskManager.visible = false;
            }

            if (teamManager != null)
            {
                teamManager.Active = true;
            }
        }
    }

    public void OnTouchNationWarEvent(int index, GameObject go)
    {
        // Stored before the checks so that OnChangeScene can later reselect the same tab, even for
        // indices other than 0 and 1.
        orderIndex = index;

        // Index 0 shows the stats panel and hides the order panel; index 1 swaps them.
        if (0 == index)
        {
            if (fightInfoObject != null)
            {
                fightInfoObject.SetActive(true);
            }

            if (fightInfoObject != null)
            {
                fightOrder.Active = false;
            }
        }
        else if (1 == index)
        {
            if (fightInfoObject != null)
            {
                fightInfoObject.SetActive(false);
            }

            if (fightInfoObject != null)
            {
                fightOrder.Active = true;
            }
        }
    }

    /// <summary>
    /// Forwards the callback to the team controller's leader push, and does nothing when OnStart
    /// found no team root.
    /// </summary>
    public void RegistTeamLeader(UserDelegate.OnCallBack callback)
    {
        if (teamManager == null)
            return;
        teamManager.AddLeaderPush(callback);
    }

    #region 左侧边栏控制开关
    /// <summary>
    /// 左侧边栏开关
    /// </summary>
    /// <param name="result">true为显示边栏</param>
    public void OpenOrHideLeftFunctionBtn(bool result)
    {
        // If the role or its data object is missing, state stays 0 and the caller's choice stands.
        int state = 0;
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
        {
            ObjectManager.mRole.mDataObject.QueryPropInt("DigTreasureState", ref state);
        }
        // A dig-treasure state above 1 forces the strip hidden, whatever the caller asked for,
        // matching the threshold in OnTreasurySeeking.
        if (state > 1)
        {
            result = false;
        }

        if (result)
        {
            if (left != null)
            {
                left.gameObject.SetActive(true);
                // Showing resets the arrow to y -180 and mroot to the fixed local position (11,
                // -234), which overwrites any offset left by the 400-unit slides, and marks the
                // strip as slid in.
                var rotation = Vector3.zero;
                rotation.y = -180;
                left.transform.localEulerAngles = rotation;
            }

            if (mroot != null)
            {
                mroot.gameObject.SetActive(true);
                var pos = Vector3.zero;
                pos.x = 11;
                pos.y = -234;
                mroot.transform.localPosition = pos;
            }

            bShow = true;
        }
        else
        {
            if (left != null)
            {
                left.gameObject.SetActive(false);
            }

            if (mroot != null)
            {
                mroot.gameObject.SetActive(false);
            }
        }

        // Cleared in both branches, so the toggle accepts clicks again after a forced show or
        // hide.
        bTweenEffect = false;
    }
    #endregion

    #region 功能开启

    //更新功能开启数据cell
    private void UpdateFunctionUnLockRecordData(RecordMode mode, Record<FunctionUnLockRecord.FuctionData> rec, FunctionUnLockRecord.FuctionData item, int row)
    {
        if (this == null)
        {
            return;
        }

        if (item == null)
        {
            return;
        }
        //---宠物-------------------------
        //宠物功能开启判断
        if (petHeadIcon != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.XianlingJihuo_ChuZhan))
            {
                pet.gameObject.SetActive(true);
            }
            else
            {
                pet.gameObject.SetActive(false);
            }
        }
        //--------------------------------

        //---神将-------------------------
        if (legendGod != null)
        {
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Shapechange))
            {
                legendGod.gameObject.SetActive(true);
            }
            else
            {
                legendGod.gameObject.SetActive(false);
            }
        }
        //--------------------------------
    }

    #endregion

    /// <summary>
    /// On a null info it shows the unselected tip sprite, hides the icon and recomputes the glow
    /// and cooldown state. Otherwise it hides the glow and CD mask and loads the icon from the god
    /// skill icon path plus mNpcId.
    /// </summary>
    private void OnFightLegendGodCallBack(LegendGodInfo info, bool firstAdd, bool bCreateView)
    {
        // showPopup is computed here but never read; only beforeFightLegendGod can change, and only on
        // a first add that is not from view creation.
        var showPopup = false;
        if (!firstAdd)
        {
            showPopup = true;
        }
        else
        {
            if (beforeFightLegendGod != null && bCreateView)
            {
                showPopup = false;
            }
            else
            {
                if (beforeFightLegendGod == null && !bCreateView)
                {
                    showPopup = false;
                    beforeFightLegendGod = info;
                }
                else
                {
                    showPopup = true;
                }
            }
        }
        if (info == null)
        {
            if (legendGodIcon.gameObject.activeSelf)
            {
                legendGodIcon.gameObject.SetActive(false);
            }
            legendGodFightTips.spriteName = "weixuanze";
            DisplayLegendGodFight();
        }
        else
        {
            if (this.legendGodGoEffect != null && this.legendGodGoEffect.activeSelf)
            {
                this.legendGodGoEffect.SetActive(false);
            }

            if (this.legendGodCDMask != null && this.legendGodCDMask.activeSelf)
            {
                this.legendGodCDMask.SetActive(false);
            }

            if (this.legendGodIcon != null)
            {
                this.legendGodIcon.gameObject.SetActive(true);
                UtilTools.SetMainTexture(legendGodIcon, UtilTools.StringBuilder(ResourceDefine.godSkillIconPath, info.mNpcId));
            }

            if (legendGodFightTips != null)
            {
                legendGodFightTips.spriteName = "yichuzhan";
            }
        }
    }
    /// <summary>
    /// Last pet passed to OnFightPetCallback, or null; the type-14 view events use it to refresh
    /// the fight value.
    /// </summary>
    PetInfoVo mFightPet;
    void OnFightPetCallback(PetInfoVo petVo, bool firstAdd, bool bCreateView)
    {
        mFightPet = petVo;
        // showPopup is true only for a change after the first add; a first add never shows the stat
        // popup. It also fixes the first pet seen as the baseline for later comparisons, but only
        // when it does not come from view creation.
        bool showPopup = !firstAdd;
        if (!firstAdd)
        {
            showPopup = true;
        }
        else
        {
            showPopup = false;
            if (beforeFightPet == null && !bCreateView)
            {
                beforeFightPet = petVo;
            }
        }
        // The stat popup is built only for a change to a pet other than the baseline, and only
        // while the pet panel is closed.
        if (showPopup && beforeFightPet != petVo && !GUIManager.HasView("PetPanel"))
        {
            // Each package stays null when its pet is null; that null is how the three cases below
            // are told apart.
            PropPack beforePropPak = new PropPack();
            if (beforeFightPet != null)
            {
                PetConfigManager.GetFightAddPackageByPetInfo(beforeFightPet, ref beforePropPak);
            }
            else
            {
                beforePropPak = null;
            }

            PropPack afterPropPak = new PropPack();
            if (petVo != null)
            {
                PetConfigManager.GetFightAddPackageByPetInfo(petVo, ref afterPropPak);
            }
            else
            {
                afterPropPak = null;
            }

            bool display = false;
            Dictionary<string, int> displayPackList = new Dictionary<string, int>();
            // When both pets exist and the new one has fightState 1, each line is the new value
            // minus the old one over the old package's keys. For example, 100 before and 130 after
            // gives +30, and equal values are skipped. Keys found only in the new package are not
            // listed.
            if (beforePropPak != null && afterPropPak != null)
            {
                if (petVo.fightState == 1)
                {
                    display = true;
                    beforeFightPet = petVo;
                    var itor = beforePropPak.Keys.GetEnumerator();
                    while (itor.MoveNext())
                    {
                        string name = itor.Current;
                        int temp = UtilTools.IntParse(afterPropPak.GetPropValue(name).ToString(), 0) - UtilTools.IntParse(beforePropPak.GetPropValue(name).ToString(), 0);
                        if (0 == temp)
                        {
                            continue;
                        }
                        if (!displayPackList.ContainsKey(name))
                        {
                            displayPackList.Add(name, temp);
                        }
                        else
                        {
                            displayPackList[name] = temp;
                        }
                    }
                }
            }
            else if (beforePropPak == null)
            {
                display = true;
                beforeFightPet = petVo;
                var itor = afterPropPak.Keys.GetEnumerator();
                while (itor.MoveNext())
                {
                    string name = itor.Current;
                    int temp = UtilTools.IntParse(afterPropPak.GetPropValue(name).ToString(), 0);
                    if (0 == temp)
                    {
                        continue;
                    }
                    if (!displayPackList.ContainsKey(name))
                    {
                        displayPackList.Add(name, temp);
                    }
                    else
                    {
                        displayPackList[name] = temp;
                    }
                }
            }
            else
            {
                if (Instance.Get<PetDataManager>().OperateType == 3)
                {
                    display = false;
                }
                else
                {
                    display = true;
                    beforeFightPet = petVo;
                }
                Instance.Get<PetDataManager>().OperateType = 0;

                var itor = beforePropPak.Keys.GetEnumerator();
                while (itor.MoveNext())
                {
                    string name = itor.Current;
                    int temp = 0 - UtilTools.IntParse(beforePropPak.GetPropValue(name).ToString(), 0);
                    if (0 == temp)
                    {
                        continue;
                    }
                    if (!displayPackList.ContainsKey(name))
                    {
                        displayPackList.Add(name, temp);
                    }
                    else
                    {
                        displayPackList[name] = temp;
                    }
                }
            }

            SceneMode sceneMode = NationData.GetSceneMode();
            // Nothing is shown in OneOnOne scenes, or when every difference came out zero.
            if (display && displayPackList.Count > 0 && sceneMode != SceneMode.OneOnOne)
            {
                //显示融炼信息界面
                if (!GUIManager.HasView<SystemText>())
                {
                    GUIManager.ShowView<SystemText>();
                }
                // The fixed header line is queued before the per-stat lines so it appears first.
                GUIManager.CallViewFunc<SystemText>(OnCallRonglian, new object[0]);

                var itor = displayPackList.GetEnumerator();
                while (itor.MoveNext())
                {
                    string display_text = string.Empty;
                    var pair = itor.Current;
                    string name = TextManager.GetUIString(pair.Key);
                    // A negative value already carries its minus sign, so it is joined with two
                    // spaces and a down arrow in red; a positive one gets " +" and an up arrow in
                    // green.
                    if (pair.Value < 0)
                    {
                        display_text = LabelTool.RedString(UtilTools.StringBuilder(name, "  ", pair.Value.ToString(), "↓"));
                    }
                    else
                    {
                        display_text = LabelTool.GreenString(UtilTools.StringBuilder(name, " +", pair.Value.ToString(), "↑"));
                    }
                    GUIManager.CallViewFunc<SystemText>(OnCallText, new object[] { display_text });
                }
            }
        }

        // With no pet on fight, the icon and fight value are hidden, the unselected tip is shown,
        // and DisplayPetFight decides between the glow and the cooldown overlay.
        if (petVo == null)
        {
            if (petHeadIcon.gameObject.activeSelf)
            {
                petHeadIcon.gameObject.SetActive(false);
            }
            petFightTips.spriteName = "weixuanze";

            //info
            if (petFightValue.transform.parent.gameObject.activeSelf)
            {
                petFightValue.transform.parent.gameObject.SetActive(false);
            }

            DisplayPetFight();
        }
        else
        {
            if (this.petGoEffect.activeSelf)
            {
                this.petGoEffect.SetActive(false);
            }

            if (this.petCDMask.activeSelf)
            {
                this.petCDMask.SetActive(false);
            }

            // The head icon is reloaded only when no texture is set or the current texture's name
            // differs from headPic, so repeated callbacks for the same pet do not reload it.
            PetStarUp starinfo = PetConfigManager.GetStarInfoByIDAndStarLevel(petVo.petID, petVo.starLevel);
            if (starinfo != null)
            {
                if (!petHeadIcon.gameObject.activeSelf)
                {
                    petHeadIcon.gameObject.SetActive(true);
                }

                bool need_change = false;
                if (this.petHeadIcon.mainTexture == null)
                {
                    need_change = true;
                }
                else
                {
                    if (!this.petHeadIcon.mainTexture.name.Equals(starinfo.headPic))
                    {
                        need_change = true;
                    }
                }

                if (need_change)
                {
                    UtilTools.SetMainTexture(petHeadIcon, UtilTools.StringBuilder(ResourceDefine.IconPeteadPath, starinfo.headPic));
                }

                petFightTips.spriteName = "yichuzhan";
            }

            //info
            if (petFightValue.transform.parent.gameObject.activeSelf)
            {
                petFightValue.transform.parent.gameObject.SetActive(false);
            }
            ShowFightPetInfo(petVo);
        }
    }

    /// <summary>
    /// Writes the pet's fight value with the "zdl" number style, and only while the label is active
    /// in the hierarchy.
    /// </summary>
    void ShowFightPetInfo(PetInfoVo petVo)
    {
        if (petFightValue.gameObject.activeInHierarchy)
        {
            int value = 0;
            PetConfigManager.GetFightValueByPetInfo(petVo, ref value);
            petFightValue.WriteConstomNumText(value.ToString(), "zdl", string.Empty);
        }
    }

    /// <summary>
    /// Run through CallViewFunc on the SystemText view: it appends the fixed header text, and
    /// starts the label effect only when this entry is the first one queued.
    /// </summary>
    void OnCallRonglian(IView view, params object[] args)
    {
        SystemText systemText = (view as SystemText);
        if (systemText != null)
        {
            string displayText = TextManager.GetUIString("UI210054");
            systemText.mForgeInfo.Add(displayText);

            if (systemText.mForgeInfo.Count < 2)
            {
                systemText.ForgeLabelEffect();
            }
        }
    }

    /// <summary>
    /// Same queueing as OnCallRonglian for one caller-built string; calls that do not carry exactly
    /// one string argument are ignored.
    /// </summary>
    void OnCallText(IView view, params object[] args)
    {
        if (args == null || args.Length != 1)
        {
            return;
        }
        string display_text = args[0] as string;
        if (display_text == null)
        {
            return;
        }
        SystemText systemText = (view as SystemText);
        if (systemText != null)
        {
            systemText.mForgeInfo.Add(display_text);

            if (systemText.mForgeInfo.Count < 2)
            {
                systemText.ForgeLabelEffect();
            }
        }
    }

    // 有寻宝进行时间存在  则隐藏左侧按钮
    public void OnTreasurySeeking(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        int intSeekTime = 0;
        if (sceneObj.QueryPropInt("DigTreasureState", ref intSeekTime))
        {
            if (intSeekTime > 1)
            {
                OpenOrHideLeftFunctionBtn(false);
            }
            else
            {
                OnChangeScene();
            }
        }
    }

    //添加
    public void on_view_add_legendGod(params object[] args)
    {
        int obj_type = (int)args[0];
        int index = (int)args[1];
        if (obj_type == 22)
        {
            ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(obj_type, index);
            if (viewObj != null)
            {
                string configid = string.Empty;
                viewObj.QueryPropString("Config", ref configid);
                LegendGodInfo info = Instance.Get<LegendGodDataManager>().mLegendGodViewInfo[configid];
                if (info != null)
                {
                    petVoDic[configid] = info;
                }
            }
            DisplayLegendGodFight();
        }
    }

    //移除
    public void on_view_remove_legendGod(params object[] args)
    {
    }

    /// <summary>
    /// Same lookup and refresh as on_view_add_legendGod, run when a type-22 view object's
    /// properties change.
    /// </summary>
    public void on_view_object_property_change_legendGod(params object[] args)
    {
        int obj_type = (int)args[0];
        int index = (int)args[1];
        if (obj_type == 22)
        {
            ZenvaLor.Interface.IGameViewObj viewObj = Instance.Get<Game>().mGameClient.GetViewObj(obj_type, index);
            if (viewObj != null)
            {
                string configid = string.Empty;
                viewObj.QueryPropString("Config", ref configid);
                LegendGodInfo info = Instance.Get<LegendGodDataManager>().mLegendGodViewInfo[configid];
                if (info != null)
                {
                    petVoDic[configid] = info;
                }
            }
            DisplayLegendGodFight();
        }
    }

    //添加对象
    public void on_view_add(params object[] args)
    {
        int obj_type = (int)args[0];
        if (obj_type == 12)
        {
            DisplayPetFight();
        }
        else if (obj_type.Equals(14))
        {
            if (mFightPet != null)
                ShowFightPetInfo(mFightPet);
        }
    }

    //移除
    public void on_view_remove(params object[] args)
    {
    }

    /// <summary>
    /// Same dispatch as on_view_add, applied to property changes.
    /// </summary>
    public void on_view_object_property_change(params object[] args)
    {
        int obj_type = (int)args[0];
        if (obj_type.Equals(12))
        {
            DisplayPetFight();
        }
        else if (obj_type.Equals(14))
        {
            if (mFightPet != null)
                ShowFightPetInfo(mFightPet);
        }
    }

    /// <summary>
    /// Accepts and drops callback arguments so the recompute can sit on argument-passing callback
    /// lists.
    /// </summary>
    void DisplayLegendGodFight(object[] objs)
    {
        DisplayLegendGodFight();
    }

    /// <summary>
    /// With a legend god already on fight, both go and mask stay false, so the glow and the overlay
    /// end up hidden. If none is on fight but one can fight, both timers stop and the glow shows.
    /// Otherwise the cooldowns of activated entries are sorted. For example, cooldowns of 120 and
    /// 30 become [30, 120]: a 30-count timer is started, curCD and totalCD become 30 and the mask
    /// shows. If a 0 sorts first, neither timer starts and the glow depends on
    /// HasLegendGodCanFight.
    /// </summary>
    void DisplayLegendGodFight()
    {
        bool go = false;
        bool mask = false;
        if (Instance.Get<LegendGodDataManager>().onFightLegendGodVo == null)
        {
            bool can = Instance.Get<LegendGodDataManager>().HasLegendGodCanFight();
            if (can)
            {
                if (TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
                {
                    TimerManager.DestroyTimer("OnDisplayLegendGodFight");
                }
                if (TimerManager.IsHaveTimer("OnLegendGodFightTime"))
                {
                    TimerManager.DestroyTimer("OnLegendGodFightTime");
                }
                if (legendGodGoEffect != null && legendGodCDMask != null)
                {
                    go = true;
                    mask = false;
                }
            }
            else
            {
                cdList.Clear();
                foreach (KeyValuePair<string, LegendGodInfo> kppear in petVoDic)
                {
                    LegendGodInfo info = kppear.Value;
                    if (info != null && info.mIsAct == true)
                    {
                        float cd = info.GetGodCd();
                        if (cd > curCD)
                        {
                            curCD = cd;
                        }
                        cdList.Add(cd);
                    }
                }

                if (cdList.Count > 0 && cdList != null)
                {
                    cdList.Sort();
                    if (cdList[0] > 0)
                    {
                        if (TimerManager.IsHaveTimer("OnLegendGodFightTime"))
                        {
                            TimerManager.DestroyTimer("OnLegendGodFightTime");
                        }
                        TimerManager.AddTimerCount("OnLegendGodFightTime", cdList[0], OnLegendGodFightTime);
                    }
                }

                if (cdList != null && cdList.Count > 0)
                {
                    curCD = cdList[0];
                }

                if (curCD > 0)
                {
                    totalCD = curCD;
                    mask = true;

                    // An already running countdown is left alone, so repeated recomputes do not
                    // restart the visible countdown.
                    if (!TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
                    {
                        TimerManager.AddTimerCount("OnDisplayLegendGodFight", curCD, OnLegendGodCountDown);
                    }
                }
                else
                {
                    mask = false;
                    bool result = Instance.Get<LegendGodDataManager>().HasLegendGodCanFight();
                    if (result)
                    {
                        go = true;
                    }
                    if (TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
                    {
                        TimerManager.DestroyTimer("OnDisplayLegendGodFight");
                    }
                }
            }
        }
        // The objects are touched only when their state differs from the computed one.
        if (go != this.legendGodGoEffect.activeSelf)
        {
            this.legendGodGoEffect.SetActive(go);
        }
        if (mask != this.legendGodCDMask.activeSelf)
        {
            this.legendGodCDMask.SetActive(mask);
        }
    }

    /// <summary>
    /// Timer callback with the remaining count: positive counts do nothing. At zero or below it
    /// stops both timers, hides the mask and lights the glow when a legend god can fight.
    /// </summary>
    void OnLegendGodFightTime(int count, params object[] args)
    {
        if (count <= 0)
        {
            if (TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
            {
                TimerManager.DestroyTimer("OnDisplayLegendGodFight");
            }
            if (TimerManager.IsHaveTimer("OnLegendGodFightTime"))
            {
                TimerManager.DestroyTimer("OnLegendGodFightTime");
            }

            legendGodCDMask.gameObject.SetActive(false);
            bool result = Instance.Get<LegendGodDataManager>().HasLegendGodCanFight();
            if (result)
            {
                legendGodGoEffect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Per-tick countdown on the CD mask. The fill is count divided by totalCD as a float, so 45 of
    /// 90 gives 0.5. The label drops leading zero units: if the constants hold 3600 and 60, a count
    /// of 3725 shows 01:02:05, 125 shows 02:05 and 9 shows 09. At zero or below it hides the mask,
    /// lights the glow if allowed and stops only this timer.
    /// </summary>
    void OnLegendGodCountDown(int count, params object[] args)
    {
        UILabel label = legendGodCDMask.transform.FindChild("CDLabel").GetComponent<UILabel>();
        if (label != null)
        {
            if (count > 0)
            {
                UISprite sp = legendGodCDMask.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.fillAmount = (count / totalCD);
                }
                int hour = count / GameDefine.Number.SECOND_FOR_1_HOUR;
                int min = (count % GameDefine.Number.SECOND_FOR_1_HOUR) / GameDefine.Number.SECOND_FOR_1_MIN;
                int seconds = count % GameDefine.Number.SECOND_FOR_1_MIN;
                if (hour > 0)
                {
                    label.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, seconds);
                }
                else if (min > 0)
                {
                    label.text = string.Format("{0:D2}:{1:D2}", min, seconds);
                }
                else
                {
                    label.text = string.Format("{0:D2}", seconds);
                }
            }
            else
            {
                legendGodCDMask.gameObject.SetActive(false);
                bool result = Instance.Get<LegendGodDataManager>().HasLegendGodCanFight();
                if (result)
                {
                    legendGodGoEffect.SetActive(true);
                }

                if (TimerManager.IsHaveTimer("OnDisplayLegendGodFight"))
                {
                    TimerManager.DestroyTimer("OnDisplayLegendGodFight");
                }
            }
        }
    }

    void DisplayPetFight(object[] objs)
    {
        DisplayPetFight();
    }

    /// <summary>
    /// With no pet on fight, the glow shows if any pet can fight; otherwise a positive minimum
    /// cooldown shows the mask and starts its BtnCoolDown. With a pet on fight, both stay hidden.
    /// </summary>
    void DisplayPetFight()
    {
        bool go = false;
        bool mask = false;
        if (Instance.Get<PetDataManager>().onFightPetVo == null)
        {
            bool can = Instance.Get<PetDataManager>().HasPetCanFight();
            if (can)
            {
                go = true;
            }
            else
            {
                int cd = Instance.Get<PetDataManager>().GetMinCD();
                if (cd > 0)
                {
                    mask = true;
                    BtnCoolDown coolDown = this.petCDMask.GetComponent<BtnCoolDown>();
                    // Unity's object truth test also treats a destroyed component as missing, and
                    // the component is added only once, then reused.
                    if (!coolDown)
                    {
                        coolDown = this.petCDMask.AddComponent<BtnCoolDown>();
                    }

                    coolDown.StartCD(cd, true);
                }
            }
        }

        if (go != this.petGoEffect.activeSelf)
        {
            this.petGoEffect.SetActive(go);
        }
        if (mask != this.petCDMask.activeSelf)
        {
            this.petCDMask.SetActive(mask);
        }
    }

    /// <summary>
    /// Expects a VarList and a start index, and reads four consecutive ints from that index: total
    /// kills, kills, deaths and streak. A start index of 2 reads positions 2 to 5. Other argument
    /// shapes are ignored.
    /// </summary>
    void NationWarFightInfoCallBack(params object[] args)
    {
        if (args == null || args.Length != 2)
            return;

        VarList data = args[0] as VarList;
        if (data == null)
            return;

        int i = (int)args[1];

        int totalkill = data.GetInt(i++);
        int kill = data.GetInt(i++);
        int dead = data.GetInt(i++);
        int lianzhan = data.GetInt(i++);

        if (totalKillCount != null)
        {
            // Same text keys as OnStart, so only the number changes between updates.
            totalKillCount.text = UtilTools.StringBuilder(TextManager.GetUIString(ActiveFunctionPrompt.bIsCrossWar ? "ServiceWar001" : "UI330009"), totalkill);
        }
        if (killCount != null)
        {
            killCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI330010"), kill);
        }
        if (deadCount != null)
        {
            deadCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI330011"), dead);
        }
        if (lianzhanCount != null)
        {
            lianzhanCount.text = UtilTools.StringBuilder(TextManager.GetUIString("UI330012"), lianzhan);
        }
    }

    /// <summary>
    /// Order panel controller, created in OnStart only when its child exists; the nation-war tab
    /// shows or hides it through Active.
    /// </summary>
    NationWarFightOrder fightOrder;
}
