/*
 * Runs an automatic combat loop for the player role as a timed state machine. HangUpManager's
 * static Hangup setter switches it on and off, registers a repeating timer that calls
 * HangUpMachine.OnUpdate, and initialises the machine, which builds one HangUpState per HangUPType
 * and starts in a finding or idle state. Each state's DoAction picks the next state and delay
 * through SetCurState, and OnUpdate calls SetState once that delay has passed, which runs Exit,
 * Enter and DoAction in turn. HangUpSkill chooses skill ids, cycling a three hit normal combo and
 * then one pass over the ten shortcut slots, while the fight states share the machine's target and
 * skillCastTimer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvaLor.Interface;

public class HangUpMachine {
    public enum HangUPType {
        NULL = 0,
        INTERRUPT,
        SLEEP,
        FINDING_NPC,
        FINDING_OBJECT,
        SPE_FINDING_NPC,
        SPE_FINDING_OBJECT,

        PICKUP,
        SKILL,
        FIGHTING,
        FIGHTMOVE,
        FIGHTROTATE,
        FIGHTSTRAIGHT,

        IDLE,
        MOVE,
        SPE_MOVE
    }    

    /// <summary>
    /// State to run when the current wait ends; SetCurState writes it ahead of time, so it is often
    /// the next state rather than the one whose action last ran.
    /// </summary>
    public HangUPType cur_state;
    /// <summary>
    /// The state before cur_state; SetState calls Exit on it and passes it to Enter, and NULL means
    /// there is nothing to exit.
    /// </summary>
    private HangUPType per_state;

    /// <summary>
    /// Seconds that addUp_timer must reach before OnUpdate calls SetState again; set by
    /// SetCurState, or from the role's remaining skill time at start.
    /// </summary>
    private float machine_wait_timer = 0f;
    private float addUp_timer = 0f;
    /// <summary>
    /// Gates OnUpdate; SetState clears it before running an action and sets it again, with
    /// addUp_timer reset to zero, only when that action returns true.
    /// </summary>
    private bool bUpdate = false;
    /// <summary>
    /// Set by SleepState; while true, SetState runs only the SLEEP state's DoAction and skips Exit,
    /// Enter and the cur_state update. StartState clears it, and so does SetCurState when called
    /// with forced set to true.
    /// </summary>
    private bool bForced = false;

    /// <summary>
    /// Keyed by the int value of HangUPType; NULL has no entry, which is why SetState redirects
    /// NULL to IDLE and skips Exit when per_state is NULL.
    /// </summary>
    private Dictionary<int, HangUpState> hangupList = new Dictionary<int, HangUpState>();

    /// <summary>
    /// Seconds that FightMoveState and FightRotateState keep chasing or turning after a successful
    /// cast, measured from their entry from FIGHTING; FightState sets it.
    /// </summary>
    public float skillCastTimer;
    public HangUpTargetUnit target;

    /// <summary>
    /// Consecutive SetState calls made while ObjectManager.mRole is null; reset to zero as soon as
    /// the role is present.
    /// </summary>
    private int NULLCount = 0;

    /// <summary>
    /// Builds a fresh target and state table and then starts the machine; HangUpManager calls it
    /// each time hangup is switched on and the skill reset succeeds, so all states are recreated on
    /// every start.
    /// </summary>
    public void Init() {
        target = new HangUpTargetUnit();

        hangupList[(int)HangUPType.INTERRUPT] = new InterruptState(this);
        hangupList[(int)HangUPType.SLEEP] = new SleepState(this);
        hangupList[(int)HangUPType.FINDING_NPC] = new FindingNpcState(this);
        hangupList[(int)HangUPType.FINDING_OBJECT] = new FindingObjectState(this);
        hangupList[(int)HangUPType.SPE_FINDING_NPC] = new SpeFindingNpcState(this);
        hangupList[(int)HangUPType.SPE_FINDING_OBJECT] = new SpeFindingObjectState(this);
        hangupList[(int)HangUPType.PICKUP] = new FindingItemState(this);
        hangupList[(int)HangUPType.SKILL] = new SkillState(this);
        hangupList[(int)HangUPType.FIGHTING] = new FightState(this);
        hangupList[(int)HangUPType.FIGHTMOVE] = new FightMoveState(this);
        hangupList[(int)HangUPType.FIGHTROTATE] = new FightRotateState(this);
        hangupList[(int)HangUPType.FIGHTSTRAIGHT] = new FightStraightState(this);
        hangupList[(int)HangUPType.IDLE] = new IdleState(this);
        hangupList[(int)HangUPType.MOVE] = new MoveState(this);
        hangupList[(int)HangUPType.SPE_MOVE] = new SpeMoveState(this);

        StartState();
    }

    /// <summary>
    /// Picks the first state from the scene type and either runs it now or, if the role still has
    /// skill time left, defers it through the OnUpdate clock. For example, with RestOfSkillTime of
    /// 0.8, cur_state becomes the finding state, machine_wait_timer becomes 0.8 and the first
    /// SetState happens about 0.8 seconds later. Returns without changing anything when the role is
    /// missing.
    /// </summary>
    private void StartState() {
        scene = GetScene();

        if (ObjectManager.mRole == null) {
            return;
        }

        // cur_state is cleared before it is copied into per_state below, so the deferred paths
        // start with per_state NULL and the first SetState has nothing to exit.
        cur_state = HangUPType.NULL;
        bForced = false;

        // Open secret scenes and all other scenes anchor hangup at the role's current position;
        // only the closed secret scene uses the secret pass position.
        if (scene != SceneType.ClosedSecret) {
            target.hangupPoint = ObjectManager.mRole.Position;
            if (AthleticsPanel.IsCheckAthieticsSecene()) {
                // Athletics scenes replace the finding distance with a configured value, with 100
                // as the fallback passed to IntParse.
                HangUpManager.setting.FindingDis = UtilTools.IntParse(GameConfigManager.GetConfigDataById("AthieticsFindingDis"), 100);
            }

            // Less than 0.01 seconds counts as no remaining skill time, so the finding state runs
            // at once.
            if (ObjectManager.mRole.RestOfSkillTime < 0.01f) {
                per_state = cur_state;
                SetState(GetHangupFindingState());
            } else {
                addUp_timer = 0f;
                machine_wait_timer = ObjectManager.mRole.RestOfSkillTime;

                per_state = cur_state;
                cur_state = GetHangupFindingState();
                
                bUpdate = true;
            }
        } else {
            target.hangupPoint = SecretPassControl.GetSecretCurrentPosition();
            
            SecretItemVo item = SecretManager.GetDataBySceneId(GameSceneManager.sceneID);
            // The secret scene's search distance overrides FindingDis only when the entry exists
            // and its value is positive.
            if (item != null && item.search > 0f) {
                HangUpManager.setting.FindingDis = item.search;
            }

            // Closed secret scenes start in IDLE instead of a finding state.
            if (ObjectManager.mRole.RestOfSkillTime < 0.01f) {
                SetState(HangUPType.IDLE);
            } else {
                addUp_timer = 0f;
                machine_wait_timer = ObjectManager.mRole.RestOfSkillTime;

                per_state = cur_state;
                cur_state = HangUPType.IDLE;

                bUpdate = true;
            }
        }

        // Reports that hangup has started; the same message with 0 as its second element is sent
        // from SleepState and EndState.
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { /*methodType = GameCommand.HANGUP*/21, 1 });
    }

    /// <summary>
    /// Runs one step of the machine: exits per_state, enters type, makes it current and runs its
    /// DoAction, which normally queues the next state through SetCurState. A false result falls
    /// back to IDLE by recursion, which repeats until an action returns true or the role goes
    /// missing.
    /// </summary>
    private void SetState(HangUPType type) {
        // Without a role the step is postponed: the state is requeued with a 1 second wait, and on
        // the sixth consecutive miss hangup is closed. addUp_timer is not reset here, so the retry
        // comes once the accumulated time reaches 1 second.
        if (ObjectManager.mRole == null) {
            this.NULLCount++;
            if (this.NULLCount > 5) {
                LogSystem.LogWarning("HangUpMachine---ObjectManager.mRole == null count over Five!!!");
                HangUpManager.CloseHangup();
                return;
            }
            SetCurState(type, 1f);
            return;
        } else {
            this.NULLCount = 0;
        }

        if (type == HangUPType.NULL) {
            SetState(HangUPType.IDLE);
            return;
        }

        // Cleared first so OnUpdate cannot fire again while the action runs; re-enabled only on
        // success.
        bUpdate = false;

        // In forced sleep, only SLEEP's action runs each time the wait ends; cur_state and
        // per_state are left as they are.
        if (bForced) {
            if (hangupList[(int)HangUPType.SLEEP].DoAction()) {
                addUp_timer = 0f;
                bUpdate = true;
            }
        } else {
            if (per_state != HangUPType.NULL) {
                hangupList[(int)per_state].Exit();
            }

            // Enter gets the previous state so a state can tell where it came from; FightMoveState
            // and FightRotateState start their timers only when entered from FIGHTING.
            hangupList[(int)type].Enter(per_state);
            cur_state = type;

            // By now DoAction has usually called SetCurState, so cur_state and machine_wait_timer
            // already describe the next step; resetting addUp_timer starts that wait from zero.
            if (hangupList[(int)cur_state].DoAction()) {
                addUp_timer = 0f;
                bUpdate = true;
            } else {
                SetState(HangUPType.IDLE);
            }
        }
    }

    /// <summary>
    /// Queues the next state without running it: OnUpdate runs it after delay seconds. States call
    /// this from their DoAction, and the old cur_state becomes per_state so it is exited next.
    /// Passing forced as true clears the forced sleep flag.
    /// </summary>
    public void SetCurState(HangUPType type, float delay = 0f, bool forced = false) {
        per_state = cur_state;
        cur_state = type;
        machine_wait_timer = delay;

        if (forced) {
            bForced = false;
        }
    }

    /// <summary>
    /// Driven by the repeating OnLineHangUp timer. With machine_wait_timer 0.1 and ticks of about
    /// 0.033 seconds, the fourth tick reaches 0.132 and runs cur_state; a wait of 0 runs the queued
    /// state on the next tick.
    /// </summary>
    public void OnUpdate() {
        if (bUpdate) {
            addUp_timer += Time.deltaTime;

            if (addUp_timer >= machine_wait_timer) {
                SetState(cur_state);
            }
        }
    }

    /// <summary>
    /// Moves the anchor point; HangUpManager forwards this only while hangup is on.
    /// </summary>
    public void UpdateHangupPoint(Vector3 point) {
        target.hangupPoint = point;
    }

    /// <summary>
    /// Puts the machine into forced sleep: clears the target so no attack continues, then runs
    /// SLEEP through SetState, where bForced makes only its action run. Calls made while cur_state
    /// is SLEEP return at once. The quest message reports hangup as stopped.
    /// </summary>
    public void SleepState() {
        if (cur_state == HangUPType.SLEEP)
            return;

        bForced = true;
        target.target = null;

        per_state = cur_state;
        SetState(HangUPType.SLEEP);

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { /*methodType = GameCommand.HANGUP*/21, 0 });
    }
    
    /// <summary>
    /// Stops the clock and clears both states without calling Exit on the current state; the state
    /// objects stay in hangupList until Clear.
    /// </summary>
    public void EndState() {
        cur_state = HangUPType.NULL;
        per_state = HangUPType.NULL;
        bUpdate = false;

        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, new object[] { /*methodType = GameCommand.HANGUP*/21, 0 });
    }

    /// <summary>
    /// After this the machine has no state table and only Init rebuilds it, so HangUpManager drops
    /// the machine right after calling it.
    /// </summary>
    public void Clear() {
        hangupList.Clear();
        hangupList = null;
    }

    /// <summary>
    /// Shared target record that the finding and fight states read and update; FindTarget writes
    /// flag and target through ref.
    /// </summary>
    public class HangUpTargetUnit {
        public int flag = -1;
        public CGameObject target = null;
        public string skillID = string.Empty;
        public Vector3 position = Vector3.zero;
        public Vector3 hangupPoint = Vector3.zero;

        public bool bFindItem = false;

        public HangUpTargetUnit() {
            flag = -1;
            target = null;
            skillID = string.Empty;
            // The constructor replaces the zero defaults of both positions with
            // GuideManager.Vector3NULL.
            position = GuideManager.Vector3NULL;
            hangupPoint = GuideManager.Vector3NULL;

            bFindItem = false;
        }

        /// <summary>
        /// True when no usable target is held: a negative flag or a null object. The fight states
        /// test this to decide whether to fall back from players to NPCs and whether to act or
        /// wait.
        /// </summary>
        public bool Null {
            get {
                if (flag < 0)
                    return true;
                if (target == null)
                    return true;

                return false;
            }
        }
    }

    public enum SceneType {
        ClosedSecret = 0,
        OpenSecret,
        Other
    }

    /// <summary>
    /// Refreshed by StartState and read by GetHangupFindingState.
    /// </summary>
    private SceneType scene = SceneType.Other;

    /// <summary>
    /// SCREEN mode maps to ClosedSecret, OPEN to OpenSecret, and anything else to Other.
    /// </summary>
    private SceneType GetScene() {
        if (SecretManager.CheckIsOpenMode(GameSceneManager.sceneID) == SecretManager.SubType.SCREEN) {
            return SceneType.ClosedSecret;
        } else if (SecretManager.CheckIsOpenMode(GameSceneManager.sceneID) == SecretManager.SubType.OPEN) {
            return SceneType.OpenSecret;
        } else {
            return SceneType.Other;
        }
    }

    /// <summary>
    /// Other scenes search for objects, while both secret scene kinds search for NPCs. The fight
    /// states also use this answer to decide whether to look for NPCs only, or for players first
    /// and NPCs second.
    /// </summary>
    public HangUPType GetHangupFindingState() {
        if (scene == SceneType.Other)
            return HangUPType.FINDING_OBJECT;
        else {
            return HangUPType.FINDING_NPC;
        }
    }
}


/// <summary>
/// Static entry point that owns the finding, skill and machine objects and turns hangup on and off
/// for the player role.
/// </summary>
public class HangUpManager {
    #region static member
    private static HangUpFinding finding = null;
    public static HangUpFinding Finding {
        get { return finding; }
    }

    private static HangUpSkill skill = null;
    public static HangUpSkill Skill {
        get { return skill; }
    }

    /// <summary>
    /// Hangup settings in use; refreshed from SkillData.currentData at Init and on each switch on,
    /// and StartState may override FindingDis for the current scene.
    /// </summary>
    public static SkillData.PlayerHangUpSetting setting;

    private static HangUpMachine machine = null;
    #endregion

    #region hangup setter && getter
    private static bool hangup;
    public static bool Hangup {
        get { return hangup; }
        // Every assignment, true or false, first refreshes the main panel's hangup button and then
        // adds or removes the hooks. Switching on registers CloseHangup on scene change, watches
        // the Dead property, starts the OnLineHangUp repeating timer, restarts the machine only
        // when the skill tables load, and stops any automatic pathing.
        private set {
            hangup = value;
            HangupShowEffect();
            if (value) {
                GameSceneManager.mSceneChanged.AppendCalls(CloseHangup);

                BindPropManager.BindProp(ObjectManager.mRole, "Dead", SetDead, true);

                TimerManager.AddTimerRepeat("OnLineHangUp", 0f, UpdateHangUpSystem);

                // If Reset fails, the machine is not re-initialised, but the timer and hooks
                // registered above stay in place.
                if (skill.Reset()) {
                    setting = SkillData.currentData.hangupSetting;
                    machine.Init();
                }

                FindRoadTool.BreakAutoMove();

            } else {
                // Switching off removes the same three hooks that switching on registers.
                GameSceneManager.mSceneChanged.RemoveCalls(CloseHangup);
                TimerManager.DestroyTimer("OnLineHangUp");

                BindPropManager.UnBindProp(ObjectManager.mRole, "Dead", SetDead);
            }
        }
    }
    #endregion

    #region public func
    /// <summary>
    /// Creates the three helpers, registers the shortcut bar callbacks and runs the Hangup setter
    /// with false, which refreshes the panel and removes the hooks.
    /// </summary>
    public static void Init() {
        finding = new HangUpFinding();
        skill = new HangUpSkill();
        machine = new HangUpMachine();
        setting = SkillData.currentData.hangupSetting;

        Instance.Get<SkillManager>().RegistShortCutSkillCompleteCallBack(LoadSkill);
        Instance.Get<SkillManager>().RegistShortCutSkillModifyCallBack(SkillModify);

        Hangup = false;
    }

    /// <summary>
    /// Reverses Init's callback registration and drops the helpers; it does not switch hangup off.
    /// </summary>
    public static void UnInit() {
        Instance.Get<SkillManager>().UnRegistShortCutSkillCompleteCallBack(LoadSkill);
        Instance.Get<SkillManager>().UnRegistShortCutSkillModifyCallBack(SkillModify);

        finding = null;
        skill = null;
        if (machine != null) {
            machine.Clear();
            machine = null;
        }
    }

    /// <summary>
    /// Shows the failure prompt for starting hangup in a safe area, using a pooled PromptType.
    /// </summary>
    private static void OnCallHangUpSystemText(IView view, object[] args) {
        if (view == null) {
            return;
        }
        if (view is SystemText) {
            PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt.top = false;
            pt.content = TextManager.GetString("safeArea_hangup_prompt");
            pt.style = PromptType.Style.FAILED;
            (view as SystemText).AddText(pt);
        }
    }

    /// <summary>
    /// Toggles hangup for the player role. Turning it on is refused inside a safe area, with a
    /// prompt instead; turning it off works anywhere because the safe area check applies only while
    /// hangup is off. Nothing happens for a missing or dead role.
    /// </summary>
    public static void SetHangUp() {
        if (ObjectManager.mRole == null) {
            return;
        }
        if (ObjectManager.mRole.Dead) {
            return;
        }
        /// 挂机功能尚未开启，返回...
        if (!FunctionUnLockDataManager.CheckOpenFunction(FunctionType.GuaJi)) {
            return;
        }
        if (!hangup && ObjectManager.mRole.CheckSafeArea(ObjectManager.mRole.Position)) {
            if (!GUIManager.HasView<SystemText>()) {
                GUIManager.ShowView<SystemText>();
            }
            GUIManager.CallViewFunc<SystemText>(OnCallHangUpSystemText);
            return;
        } else {
            Hangup = !hangup;
        }
    }

    /// <summary>
    /// Takes params so it can be registered directly as the scene changed callback; does nothing
    /// when hangup is already off.
    /// </summary>
    public static void CloseHangup(params object[] args) {
        if (!hangup) {
            return;
        } else {
            if (machine != null) {
                machine.EndState();
            }
            Hangup = false;
        }
    }
    
    /// <summary>
    /// Sleeps the machine without switching hangup off, so the timer keeps running and SLEEP's
    /// action runs each time its wait ends.
    /// </summary>
    public static void ArtificialSleep() {
        if (!hangup) {
            return;
        } else {
            if (machine != null) {
                machine.SleepState();
            }
        }
    }

    /// <summary>
    /// Lets HangUpSkill record the cooldown of a cast skill; the helper is created if Init has not
    /// run or UnInit has cleared it.
    /// </summary>
    public static void CastSkill(string id, float coolTime) {
        if (skill == null) {
            skill = new HangUpSkill();
        }
        skill.CastSkill(id, coolTime);
    }

    public static void ResetHangUpPosition(Vector3 pos) {
        if (!hangup) {
            return;
        }
        machine.UpdateHangupPoint(pos);
    }
    #endregion

    #region private func
    /// <summary>
    /// Shortcut bar callback: args[0] is the shortcut slot index, 1 to 10, whose skill is reloaded
    /// into HangUpSkill.
    /// </summary>
    private static void LoadSkill(params object[] args) {
        if (args == null) {
            return;
        }
        int index = (int)args[0];

        if (skill == null) {
            skill = new HangUpSkill();
        }
        skill.LoadSkill(index);
    }

    /// <summary>
    /// Like LoadSkill, but keeps the cast timing of the skill previously in that slot.
    /// </summary>
    private static void SkillModify(params object[] args) {
        if (args == null) {
            return;
        }
        int index = (int)args[0];
        
        if (skill == null) {
            skill = new HangUpSkill();
        }
        skill.SkillModify(index);
    }
    
    /// <summary>
    /// Bound to the role's Dead property while hangup is on; switches hangup off when the role has
    /// died.
    /// </summary>
    private static void SetDead(IGameSceneObj ISceneObj) {
        if (ObjectManager.mRole.Dead) {
            CloseHangup();
        }
    }

    private static void HangupShowEffect() {
        if (GUIManager.HasView<PlayerMainViewPanel>()) {
            GUIManager.CallViewFunc<PlayerMainViewPanel>(OnCallPlayerMainViewPanel);
        }
    }
    private static void OnCallPlayerMainViewPanel(IView view, params object[] args) {
        if (view == null) {
            return;
        }
        if (view is PlayerMainViewPanel) {
            (view as PlayerMainViewPanel).HangUpClickCallBack(Hangup);
        }
    }

    /// <summary>
    /// Tick handler for the OnLineHangUp timer; machine is null after UnInit.
    /// </summary>
    private static void UpdateHangUpSystem() {
        if (hangup && machine != null) {
            machine.OnUpdate();
        }
    }
    #endregion
}

/// <summary>
/// Picks skill ids for the fight states: a three hit normal combo from comboSkills and, after each
/// combo ends, one pass over the ten shortcut slots in currentHangUpSkillList. bCastSkill marks
/// that pass and skillIndex its position, while comboIndex and combo_timer hold the combo position
/// and the time of the last hit.
/// </summary>
public class HangUpSkill {
    /// <summary>
    /// Wait after a cast in seconds: for shortcut skills the role's remaining skill time, for combo
    /// hits the mean of skill_delay and combo_delay, for example (0.4 + 0.8) * 0.5 = 0.6. An
    /// unknown id gives -1, which FightState replaces with setting.Fight_Timer.
    /// </summary>
    public float this[string id] {
        get {
            SkillData.HangUpSkillInfo data;
            if (SkillData.currentData.hangupSkillDatas.TryGetValue(id, out data)) {
                if (data.bSkill) {
                    return ObjectManager.mRole.RestOfSkillTime;
                } else
                    return (data.skill_delay + data.combo_delay) * 0.5f;
            }
            return -1f;
        }
    }

    private SkillData.HangUpSkillInfo[] comboSkills = new SkillData.HangUpSkillInfo[3];
    private int comboIndex = 0;
    private float combo_timer = 0f;
    
    /// <summary>
    /// Slot i holds the skill on shortcut index i + 1; LoadSkill and SkillModify keep it in step
    /// with the shortcut bar.
    /// </summary>
    private SkillData.HangUpSkillInfo[] currentHangUpSkillList = new SkillData.HangUpSkillInfo[10];
    private int skillIndex = 0;

    private bool bCastSkill = false;

    /// <summary>
    /// Returns -1 for unknown ids, so MoveToTarget treats any distance as too far and moves.
    /// </summary>
    public float SkillAttackDistance(string skillID) {
        SkillData.HangUpSkillInfo data;
        if (SkillData.currentData.hangupSkillDatas.TryGetValue(skillID, out data)) {
            return data.MaxAttackDis;
        } else {
            return -1f;
        }
    }

    /// <summary>
    /// Resets combo and skill round progress and reloads skill data; a false result makes
    /// HangUpManager skip starting the machine.
    /// </summary>
    public bool Reset() {
        comboIndex = 0;
        combo_timer = 0f;
        skillIndex = 0;
        bCastSkill = false;

        return InitSkillInfo();
    }

    /// <summary>
    /// Copies timing and distance from SkillControl into every known hangup skill entry, marking
    /// each as a shortcut skill, then marks the normal attack entries as combo hits and stores them
    /// in comboSkills. With no hangup skill data, the combo is built from the normal attack ids
    /// instead. Any empty normal attack id fails the load.
    /// </summary>
    public bool InitSkillInfo() {
        if (SkillData.currentData == null) {
            LogSystem.LogWarning("HangUpSkill --- > SkillData.currentData == null");
            return false;
        }

        if (SkillData.currentData.hangupSkillDatas.Count <= 0) {
            LogSystem.LogWarning("HangUpSkill --- > SkillData.currentData.hangupSkillDatas.Count <= 0");
            if (LoadDefaultSkill()) {
                return true;
            }

            LogSystem.LogWarning("HangUpSkill --- > LoadDefaultSkill Fail");
            return false;
        } else {
            foreach (SkillData.HangUpSkillInfo data in SkillData.currentData.hangupSkillDatas.Values) {
                if (data != null) {
                    SkillInfo info = (Instance.Get<SkillControl>()).GetSkillInfo(data.id);
                    if (info != null) {
                        data.bSkill = true;
                        data.skill_delay = info.HitTimeMin;
                        data.combo_delay = info.HitTimeMax;
                        data.sprintDis = info.SprintDis;
                        data.iUseDist = info.AtkDistance;
                    }
                }
            }

            // Runs after the loop above, so normal attack entries end with bSkill false even
            // though that loop set it to true. An id missing from the dictionary leaves its combo
            // slot as it was.
            for (int i = 0; i < SkillData.currentData.normalSkillInfos.Count; ++i) {
                if (!string.IsNullOrEmpty(SkillData.currentData.normalSkillInfos[i])) {
                    SkillData.HangUpSkillInfo data;
                    if (SkillData.currentData.hangupSkillDatas.TryGetValue(SkillData.currentData.normalSkillInfos[i], out data)) {
                        data.bSkill = false;
                        comboSkills[i] = data;
                    }
                } else {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Indexes outside 1 to 10 are ignored; an empty slot or an id with no hangup data clears the
    /// stored entry.
    /// </summary>
    public void LoadSkill(int index) {
        if (SkillData.currentData == null || index < 1 || index >= 11) {
            return;
        }

        if (!string.IsNullOrEmpty(SkillData.GetShortCutSkill(index))) {
            SkillData.HangUpSkillInfo data;
            if (SkillData.currentData.hangupSkillDatas.TryGetValue(SkillData.GetShortCutSkill(index), out data)) {
                currentHangUpSkillList[index - 1] = data;
            } else {
                currentHangUpSkillList[index - 1] = null;
            }
        } else {
            currentHangUpSkillList[index - 1] = null;
        }
    }

    /// <summary>
    /// When a slot changes, the new entry inherits cast_timer and mbFirstCast from the old one so
    /// the slot's cast timing carries over, and takes its cooldown from SkillControl.
    /// </summary>
    public void SkillModify(int index) {
        if (SkillData.currentData == null || index < 1 || index >= 11) {
            return;
        }

        SkillData.HangUpSkillInfo nextData;
        SkillData.HangUpSkillInfo currentData = currentHangUpSkillList[index - 1];
        if (!string.IsNullOrEmpty(SkillData.GetShortCutSkill(index))) {
            if (SkillData.currentData.hangupSkillDatas.TryGetValue(SkillData.GetShortCutSkill(index), out nextData)) {
                if (currentData != null) {
                    nextData.cast_timer = currentData.cast_timer;
                    nextData.mbFirstCast = currentData.mbFirstCast;
                }
                nextData.iCoolTime = SkillControl.GetSkillCD(nextData.id);
                currentHangUpSkillList[index - 1] = nextData;
            } else {
                currentHangUpSkillList[index - 1] = null;
            }
        } else {
            currentHangUpSkillList[index - 1] = null;
        }
    }

    /// <summary>
    /// Records a cast of a shortcut skill: the cooldown and real time of the cast go on the slot's
    /// entry, and the combo restarts from its first hit. Ids not on the shortcut bar give index -1
    /// and are ignored.
    /// </summary>
    public void CastSkill(string id, float coolTime) {
        int index = SkillData.GetShortCutSkillIndexByID(id) - 1;
        if (index >= 0) {
            if (currentHangUpSkillList[index] == null) {
                return;
            }
            currentHangUpSkillList[index].mbFirstCast = false;
            currentHangUpSkillList[index].iCoolTime = coolTime;
            currentHangUpSkillList[index].cast_timer = Time.realtimeSinceStartup;

            comboIndex = 0;
        }
    }

    /// <summary>
    /// With first set, the opening combo hit is returned whenever it reaches the target, and counts
    /// as a combo step only when no combo or skill round is under way. Otherwise, during a skill
    /// round the next castable shortcut skill is tried; with none left, or outside a round, the
    /// normal combo decides. An empty string means nothing can be used at this distance.
    /// </summary>
    public string GetSkill(float distance, bool first = false) {
        if (first) {
            if (comboSkills[0] != null && (comboSkills[0].MaxAttackDis >= distance)) {
                if (comboIndex == 0 && !bCastSkill) {
                    comboIndex++;
                    combo_timer = Time.realtimeSinceStartup;
                }
                return comboSkills[0].id;
            }
        } else {
            if (bCastSkill) {
                string skillId = GetSpe_Skill(distance);
                if (!string.IsNullOrEmpty(skillId))
                    return skillId;
            }
        }

        return GetNor_Skill(distance);
    }

    /// <summary>
    /// 这个方法用于返回可以放的普通技能
    /// </summary>
    /// <param name="distance">目标与自身的距离</param>
    /// <param name="bUseSkill">是否用来触发一轮技能释放</param>
    /// <returns>目标技能</returns>
    private string GetNor_Skill(float distance, bool bUseSkill = true) {
        // Opening hit: starts the combo only when the target is within its reach.
        if (comboIndex == 0) {
            if (comboSkills[0] == null) {
                LogSystem.LogWarning("HangUpSkill.GetNor_Skill --> comboSkills[0] == null !!");
                return string.Empty;
            }
            if (comboSkills[0].MaxAttackDis < distance) {
                return string.Empty;
            }

            comboIndex++;
            combo_timer = Time.realtimeSinceStartup;
            return comboSkills[0].id;
        }

        if (comboSkills[comboIndex] == null || string.IsNullOrEmpty(comboSkills[comboIndex].id)) {
            LogSystem.LogWarning("HangUpSkill.GetNor_Skill --> comboSkills is NULL , index = ", comboIndex);
            return string.Empty;
        }

        // Combo timeout: the gap since the last hit may not exceed that hit's combo_delay plus 0.5
        // seconds. With a combo_delay of 0.7, the next hit must be asked for within 1.2 seconds;
        // later, the combo restarts from the first hit and, when bUseSkill is set, a skill round
        // begins.
        if (Time.realtimeSinceStartup - combo_timer > comboSkills[comboIndex - 1].combo_delay + 0.5f) {
            comboIndex = 0;
            if (bUseSkill) {
                bCastSkill = true;
                skillIndex = 0;
            }

            return GetNor_Skill(distance);
        } else {
            // A next hit out of reach also restarts the combo; the recursive call then returns the
            // opening hit only if it is in range, and it recurses no further because comboIndex is
            // now 0.
            if (comboSkills[comboIndex].MaxAttackDis < distance) {
                comboIndex = 0;
                if (bUseSkill) {
                    bCastSkill = true;
                    skillIndex = 0;
                }

                return GetNor_Skill(distance, bUseSkill);
            } else {
                string skillId = comboSkills[comboIndex].id;

                comboIndex++;
                combo_timer = Time.realtimeSinceStartup;
                // After the third hit the combo wraps to the start and, with bUseSkill set, the
                // skill round begins, so each full combo is followed by one pass over the shortcut
                // slots.
                if (comboIndex >= comboSkills.Length) {
                    comboIndex = 0;
                    if (bUseSkill) {
                        bCastSkill = true;
                        skillIndex = 0;
                    }
                }

                return skillId;
            }
        }
    }

    /// <summary>
    /// Walks the shortcut slots from skillIndex and returns the first entry with an id whose Cast
    /// check passes for this distance, moving past it. Skipped slots are consumed too, so each slot
    /// is tried at most once per round. Past the last slot, the round ends and the combo restarts.
    /// </summary>
    private string GetSpe_Skill(float distance) {
        if (skillIndex >= currentHangUpSkillList.Length) {
            comboIndex = 0;
            bCastSkill = false;
            return string.Empty;
        }

        if (currentHangUpSkillList[skillIndex] != null && !string.IsNullOrEmpty(currentHangUpSkillList[skillIndex].id) && currentHangUpSkillList[skillIndex].Cast(distance)) {
            string skillId = currentHangUpSkillList[skillIndex].id;

            skillIndex++;
            return skillId;
        } else {
            skillIndex++;
            return GetSpe_Skill(distance);
        }
    }

    /// <summary>
    /// Combo only variant: passes bUseSkill as false, so it never starts a skill round. With first
    /// set, the opening hit advances comboIndex even if a combo is under way.
    /// </summary>
    public string GetSimpleNor_Skill(float distance, bool first = false) {
        if (first) {
            if (comboSkills[0] != null) {
                if (comboSkills[0].MaxAttackDis >= distance) {
                    comboIndex++;
                    combo_timer = Time.realtimeSinceStartup;
                    return comboSkills[0].id;
                }
            } else {
                LogSystem.LogWarning("HangUpSkill.GetSimpleNor_Skill --> comboSkills[0] == null !!");
            }
        }

        return GetNor_Skill(distance, false);
    }

    /// <summary>
    /// Builds combo entries straight from SkillControl for the first three normal attack ids when
    /// no hangup data exists. An id without skill info leaves its slot unchanged, while an empty id
    /// fails the load.
    /// </summary>
    private bool LoadDefaultSkill() {
        for (int i = 0; i < 3; ++i) {
            if (!string.IsNullOrEmpty(SkillData.currentData.normalSkillInfos[i])) {
                SkillData.HangUpSkillInfo data = new SkillData.HangUpSkillInfo();

                SkillInfo info = (Instance.Get<SkillControl>()).GetSkillInfo(SkillData.currentData.normalSkillInfos[i]);
                if (info != null) {
                    data.id = SkillData.currentData.normalSkillInfos[i];
                    data.bSkill = false;
                    data.skill_delay = info.HitTimeMin;
                    data.combo_delay = info.HitTimeMax;
                    data.sprintDis = info.SprintDis;
                    data.iUseDist = info.AtkDistance;
                    comboSkills[i] = data;
                }
            } else {
                return false;
            }
        }

        return true;
    }
}

/// <summary>
/// Base for every machine state. Enter receives the previous state, DoAction performs the step and
/// usually queues the next state on the machine, returning false to make SetState fall back to
/// IDLE, and Exit runs when the machine leaves the state.
/// </summary>
public abstract class HangUpState {
    protected HangUpMachine machine {
        get;
        private set;
    }

    public HangUpState(HangUpMachine mac) {
        machine = mac;
    }

    public abstract void Enter(HangUpMachine.HangUPType state);
    public abstract bool DoAction();
    public abstract void Exit();
}

/// <summary>
/// Runs after a successful cast while the player can move with the joystick: until skillCastTimer
/// seconds have passed it keeps finding a target and chasing it, then hands back to the finding
/// state.
/// </summary>
public class FightMoveState : HangUpState {
    /// <summary>
    /// Real time of entry from FIGHTING; re-entries from FIGHTMOVE itself keep it.
    /// </summary>
    private float delay;

    public FightMoveState(HangUpMachine mac) : base(mac) { }

    public override void Enter(HangUpMachine.HangUPType state) {
        if (state == HangUpMachine.HangUPType.FIGHTING)
            delay = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Trace: FightState casts with skillCastTimer 0.6 and queues FIGHTMOVE with no wait, and
    /// entering from FIGHTING sets delay. Each step then searches again and requeues FIGHTMOVE with
    /// a 0, 0.1 or 0.2 second wait, until 0.6 seconds after entry the finding state is queued. The
    /// result is always true.
    /// </summary>
    public override bool DoAction() {
        if (Time.realtimeSinceStartup - delay >= machine.skillCastTimer) {
            machine.SetCurState(machine.GetHangupFindingState(), 0f);
        } else {
            // In secret scenes only NPCs are searched; elsewhere players come first and NPCs only
            // when no player was found.
            if (machine.GetHangupFindingState() == HangUpMachine.HangUPType.FINDING_NPC) {
                machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC, ref machine.target.target);
            } else {
                machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER, ref machine.target.target);
                if (machine.target.Null) {
                    machine.target.flag = HangUpManager.Finding.FindTarget(HangUpManager.setting.OutSightDis, HangUpManager.setting.FindingDis, HangUpManager.setting.AttackDis, CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC, ref machine.target.target);
                }
            }

            if (!machine.target.Null) {
                // Only flag 1 triggers a chase with no wait; any other held target is rechecked
                // after 0.1 seconds, and no target after 0.2.
                if (machine.target.flag == 1) {
                    MoveToTarget();
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTMOVE, 0f);
                } else {
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTMOVE, 0.1f);
                }
            } else {
                machine.SetCurState(HangUpMachine.HangUPType.FIGHTMOVE, 0.2f);
            }
        }

        return true;
    }

    public override void Exit() { }

    // 追击
    private void MoveToTarget() {
        // Moves only when the role is alive, allowed to move and under joystick control, and only
        // when the 2D distance is at least the skill's attack distance.
        if (ObjectManager.mRole != null && ObjectManager.mRole.mDead != 1 && ObjectManager.mRole.mCantMove != 1 && ObjectManager.mRole.RoleJoyControl && !ObjectManager.mRole.JoyCantMove) {
            float nAttDis = HangUpManager.Skill.SkillAttackDistance(machine.target.skillID);
            float nDis = MathUtils.Distance2D(ObjectManager.mRole.Position, machine.target.target.Position);
            if (nDis >= nAttDis) {
                bool result = false;
                // TryMove gives the point to move to toward the target; auto pathing is broken
                // before moving locally, and the start and end x and z go out through
                // GameCommand.RequstMove.
                Vector3 position = ObjectManager.mRole.mDynamicUnit.TryMove(machine.target.target.Position, out result, true);
                ObjectManager.mRole.BreakAutoMove();

                ObjectManager.mRole.mDynamicUnit.Move(position, ObjectManager.mRole.mfMoveSpeed, true);

                GameCommand.RequstMove(1, ObjectManager.mRole.Position.x, ObjectManager.mRole.Position.z, position.x, position.z);
            }
        }
    }
}

/// <summary>
/// Used when joystick movement is blocked: for skillCastTimer seconds after a cast it keeps a
/// target within the skill's attack distance and turns to face it, then hands back to the finding
/// state.
/// </summary>
public class FightRotateState : HangUpState {
    private float delay;
    /// <summary>
    /// Last facing sent through RequstStop, as returned by MathUtils.Rad3Deg; recorded on entry
    /// from FIGHTING.
    /// </summary>
    private float deg;

    public FightRotateState(HangUpMachine mac) : base(mac) { }

    public override void Enter(HangUpMachine.HangUPType state) {
        if (state == HangUpMachine.HangUPType.FIGHTING) {
            delay = Time.realtimeSinceStartup;

            if (ObjectManager.mRole != null) {
                deg = MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y);
            }
        }
    }

    public override bool DoAction() {
        if (Time.realtimeSinceStartup - delay >= machine.skillCastTimer) {
            machine.SetCurState(machine.GetHangupFindingState(), 0f);
        } else {
            // The search radius is the current skill's attack distance, or -1 when the skill is
            // unknown.
            float skillDis = HangUpManager.Skill.SkillAttackDistance(machine.target.skillID);
            if (machine.GetHangupFindingState() == HangUpMachine.HangUPType.FINDING_NPC) {
                machine.target.flag = HangUpManager.Finding.FindTarget(
                    skillDis,
                    CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC,
                    ref machine.target.target);
            } else {
                machine.target.flag = HangUpManager.Finding.FindTarget(
                    skillDis,
                    CGameObject.OBJECT_TYPES_ENUM.TYPE_PLAYER,
                    ref machine.target.target);
                if (machine.target.Null) {
                    machine.target.flag = HangUpManager.Finding.FindTarget(
                        skillDis,
                        CGameObject.OBJECT_TYPES_ENUM.TYPE_NPC,
                        ref machine.target.target);
                }
            }

            if (!machine.target.Null) {
                if (machine.target.flag == 1) {
                    RotateToTarget();
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTROTATE, 0f);
                } else {
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTROTATE, 0.1f);
                }
            } else {
                machine.SetCurState(HangUpMachine.HangUPType.FIGHTROTATE, 0.1f);
            }
        }

        return true;
    }

    public override void Exit() { }

    // 朝向
    private void RotateToTarget() {

        if (ObjectManager.mRole == null) {
            return;
        }

        ObjectManager.mRole.mDynamicUnit.LookAt(machine.target.target.Position);

        float newDeg = MathUtils.Rad3Deg(ObjectManager.mRole.mVisualTrans.rotation.eulerAngles.y);
        // A turn is sent only when the facing changes by more than 0.5, so small changes do not
        // send a RequstStop every step; deg then holds the last sent facing.
        if (Math.Abs(deg - newDeg) > 0.5f) {
            GameCommand.RequstStop(ObjectManager.mRole.Position.x, ObjectManager.mRole.Position.z, newDeg);
            deg = newDeg;
        }
    }
}

/// <summary>
/// Casts machine.target.skillID at machine.target.target and picks the follow-up state from the
/// role's joystick flags.
/// </summary>
public class FightState : HangUpState {
    public FightState(HangUpMachine mac) : base(mac) { }

    public override void Enter(HangUpMachine.HangUPType state) {

    }

    public override bool DoAction() {
        // With no skill chosen, control goes back to the finding state.
        if (string.IsNullOrEmpty(machine.target.skillID)) {
            machine.SetCurState(machine.GetHangupFindingState(), 0f);
        } else {
            float time = (Instance.Get<SkillControl>()).GetbPublicCD();
            // While the public cooldown runs, FIGHTING is requeued to retry when it ends, for
            // example 0.3 seconds later for a 0.3 second cooldown.
            if (time > 0f) {
                machine.SetCurState(HangUpMachine.HangUPType.FIGHTING, time);
                return true;
            }
            
            // Returning false here makes SetState fall back to IDLE.
            if (ObjectManager.mRole == null) {
                LogSystem.LogWarning("Hangup.FightState, ObjectManager.mRole == null!!");
                return false;
            }
            bool result = (Instance.Get<SkillControl>()).HangUpCastSkill(machine.target.skillID, machine.target.target);

            if (result) {

                // The indexer is read twice; a non positive wait, including -1 for an unknown id,
                // uses setting.Fight_Timer instead.
                float skillTime = HangUpManager.Skill[machine.target.skillID] > 0 ? HangUpManager.Skill[machine.target.skillID] : HangUpManager.setting.Fight_Timer;
                // With joystick control, a role that can move chases in FIGHTMOVE and one that
                // cannot turns in FIGHTROTATE for skillTime; without joystick control, the finding
                // state is queued after skillTime.
                if (ObjectManager.mRole.RoleJoyControl && !ObjectManager.mRole.JoyCantMove) {
                    machine.skillCastTimer = skillTime;
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTMOVE, 0f);
                } else if (ObjectManager.mRole.RoleJoyControl && ObjectManager.mRole.JoyCantMove) {
                    machine.skillCastTimer = skillTime;
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTROTATE, 0f);
                } else if (ObjectManager.mRole.RoleJoyControl && ObjectManager.mRole.RoleJoyCantRotate) {
                    machine.skillCastTimer = skillTime;
                    machine.SetCurState(HangUpMachine.HangUPType.FIGHTSTRAIGHT, 0f);
                } else {
                    machine.SetCurState(machine.GetHangupFindingState(), skillTime);
                }
                
            } else {
                // A failed cast logs the role's attack and skill permissions and returns false, so
                // SetState switches to IDLE.
                LogSystem.LogWarning("Hangup.FightState, you can not attack now!!  CanAttack = ", ObjectManager.mRole.CanAttack, "   CanUseSkill = ", ObjectManager.mRole.CanUseSkill);
                return false;
            }
        }

        return true;
    }

    public override void Exit() { }
}
