/*
 * Drives the combat skill bar: eleven skill buttons, a health-potion button, a 3D-touch pet button
 * and a press-and-drag skill preview. On start it caches the buttons and records their original
 * positions. On each role entry it binds the buttons to virtual key codes, subscribes to
 * SkillManager shortcut, unlock and blood-skill callbacks and to role property bindings, and
 * starts a one-second auto-potion timer; OnSceneExit, also reached from OnHide, removes these
 * again. Shortcut data from SkillData passes through LoadShortCutRecordCallBack and
 * ShowSkillBtn/ShowSkillIcon, which pick each slot's icon and visibility by the SkillManager
 * change mode and, in some modes, move buttons to configured positions. Unlocked skills are queued
 * and shown one at a time through SkillUnLockEffectPanel, and disabled-skill markers are mirrored
 * into a static index list that other code can query.
 */
using System.Collections.Generic;
using System;
using ZenvaLor.Interface;
using UnityEngine;

public class SkillButtonContainer : MainViewContainer
{
    /// <summary>
    /// Set on the first click of the empty slot-5 button once the ShouChong function is open; the
    /// first click may open the shop, and every later click only shows a text prompt.
    /// </summary>
    private bool wingSkillPrompt = false;

    private UISprite mBloodTransform;
    private UnityEngine.GameObject m3DTouchOj;
    private UnityEngine.GameObject mBloodDisable;
    private UISprite mTempBloodBottle;
    /// <summary>
    /// Button widgets by slot, filled in OnStart: slots 0 to 4 are UISprite and slots 5 to 10 are
    /// UITexture. This split decides which icon setter has any effect, because SetSpriteSkillIcon
    /// and SetTexSkillIcon activate the button and then return early when the cast fails.
    /// </summary>
    private UIWidget[] mbtnSkillAttacks = new UIWidget[11];
    /// <summary>
    /// Health fraction at or below which BloodBottleUpdate casts the potion skill; read from config
    /// on each role entry. At 0 the check passes only when HP is zero.
    /// </summary>
    private float hpPromptF;

    private GameObject mObjPreEffect;
    private GameObject mObjPreFront;
    private GameObject mObjPreBack;
    private GameObject mObjCancel;
    /// <summary>
    /// True only while the current press started a preview effect; the drag handlers return at once
    /// when it is false, so plain buttons never drive SkillButtonAction.
    /// </summary>
    private bool mIsPreEffectBtn = false;

    /// <summary>
    /// Key code per slot, in the same order as mbtnSkillAttacks: slot 0 is Attack1, slots 1 to 4
    /// are Skill1 to Skill4, and slots 5 to 10 are Skill6 to Skill11. Shortcut indices are used
    /// directly as indices into this array.
    /// </summary>
    private CustomKeyCode[] keyCodes = new CustomKeyCode[]
    {
        CustomKeyCode.Attack1,
        CustomKeyCode.Skill1,
        CustomKeyCode.Skill2,
        CustomKeyCode.Skill3,
        CustomKeyCode.Skill4,
        CustomKeyCode.Skill6,
        CustomKeyCode.Skill7,
        CustomKeyCode.Skill8,
        CustomKeyCode.Skill9,
        CustomKeyCode.Skill10,
        CustomKeyCode.Skill11,
    };

    /// <summary>
    /// FIFO queue of unlocked skills waiting for their unlock effect. The head stays in the list
    /// until its timer fires, which is how DelayShowUnLockEffect knows whether a chain is already
    /// running.
    /// </summary>
    List<SkillData.SkillInfo> unLockSkills = new List<SkillData.SkillInfo>();
    /// <summary>
    /// Static, so every instance and the static IsInJinyongKeyIndex share it. It holds the slots
    /// whose disable marker is currently shown and is kept in step by SetCurJinInfo.
    /// </summary>
    private static List<int> mCurJinYongIndexList = new List<int>();
    #region -------------按钮状态表----/解锁-/---用于引导-/秘籍切换快捷键技能
    /// <summary>
    /// Slot index to the local position captured by GetAllSkillBtnPos in OnStart; ChangeBtnPos and
    /// ResetSkillBtnPos read from it, so they must not run before OnStart.
    /// </summary>
    private Dictionary<int, Vector3> skillBtnPosDic = new Dictionary<int, Vector3>();

    #region 按钮的状态更变
    //用于标记当前使用的技能表
    private bool isResetNormalSkill = true;
    /// <summary>
    /// Scratch list of slot indices parsed from the CantUseSkillID lookup; it is cleared and
    /// refilled on each SkillDisablePropCallBack that finds a non-empty entry.
    /// </summary>
    private List<int> mJinyongIndexList = new List<int>();
    #endregion

    #endregion
    /// <summary>
    /// The three true flags are passed straight to MainViewContainer; their meaning lives in the
    /// base class.
    /// </summary>
    public SkillButtonContainer(GameObject go) : base(go, true, true, true)
    {
    }
    public override void OnStart()
    {
        base.OnStart();

        // Child paths are fixed; GetChild<UISprite> or GetChild<UITexture> decides the widget type
        // per slot, and the icon code below relies on that type.
        mbtnSkillAttacks[0] = GetChild<UISprite>("offset/attackBtn1");
        mbtnSkillAttacks[1] = GetChild<UISprite>("offset/attackBtn2");
        mbtnSkillAttacks[2] = GetChild<UISprite>("offset/attackBtn3");
        mbtnSkillAttacks[3] = GetChild<UISprite>("offset/attackBtn4");
        mbtnSkillAttacks[4] = GetChild<UISprite>("offset/attackBtn5");
        mbtnSkillAttacks[5] = GetChild<UITexture>("offset/attackBtn6");
        mbtnSkillAttacks[6] = GetChild<UITexture>("offset/attackBtn7");
        mbtnSkillAttacks[7] = GetChild<UITexture>("offset/attackBtn8");
        mbtnSkillAttacks[8] = GetChild<UITexture>("offset/attackBtn9");
        mbtnSkillAttacks[9] = GetChild<UITexture>("offset/attackBtn10");
        mbtnSkillAttacks[10] = GetChild<UITexture>("offset/attackBtn11");
        mTempBloodBottle = GetChild<UISprite>("offset/BloodPack");
        mBloodTransform = GetChild<UISprite>("offset/BloodPack/UIMask");
        mBloodDisable = GetChild("offset/BloodPack/disable");
        m3DTouchOj = GetChild("offset/3dTouch");

        mObjPreEffect = GetChild("offset/PressNode");
        mObjPreFront = GetChild("offset/PressNode/JoyFront");
        mObjPreBack = GetChild("offset/PressNode/back");
        mObjCancel = GetChild("offset/cfCancelSkillBtn");
        // Hidden before it is handed to SkillButtonAction, so the cancel button shows up only when
        // the press logic turns it on.
        mObjCancel.SetActive(false);
        SkillButtonAction.INSTANCE.InitUIPrefabs(mObjPreBack,mObjPreFront,mObjCancel,mObjPreEffect);

        // Records the original positions now, before any mode-driven ChangeBtnPos moves a button.
        GetAllSkillBtnPos();

        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
        {
            // Removing before appending means repeated OnStart calls leave a single ChangeBtnCall
            // subscription instead of stacking duplicates.
            SkillManager.mCrossBossCall.RemoveCalls(ChangeBtnCall);
        }

        //技能按钮位置修改回调
        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
        {
            SkillManager.mCrossBossCall.AppendCalls(ChangeBtnCall);
        }
    }

    public override void OnShow(params object[] args)
    {
        base.OnShow(args);
        // Every show goes through the role-entry setup, so bindings and callbacks are registered
        // again after a hide, and OnHide has already removed them via OnSceneExit.
        OnRoleEnter();
    }

    //切换场景
    public override void OnRoleEnter()
    {
        base.OnRoleEnter();
        // Drops any pending unlock entries from a previous scene; a timer already scheduled by
        // DelayShowUnLockEffect is not cancelled here.
        unLockSkills.Clear();

        var keyControl = Instance.Get<VirtualKeyControl>();
        // Binds each existing button to its slot key code so VirtualKeyControl can map a clicked
        // or pressed GameObject back to a key in OnClick and OnPress.
        for (int i = 0; i < 11; i++)
        {
            if (mbtnSkillAttacks[i] != null)
            {
                keyControl.OnKeyBinding((int)this.keyCodes[i], mbtnSkillAttacks[i].gameObject);
            }
        }
        keyControl.OnKeyBinding((int)CustomKeyCode.Potion, mTempBloodBottle.gameObject);
        // The potion key gets skill name "10999", the same name BloodBottleUpdate checks for
        // cooldown and casts.
        keyControl.OnKeyCodeBinding((int)CustomKeyCode.Potion, new VirtualKeyInfo("10999", VirtualKeyLock.UnLock));

        // Outside guide scenes shortcuts arrive from SkillManager callbacks; in a guide scene the
        // bar is filled at once from SpeGuideData through ReadLocalSkillConfig.
        if (!GameSceneManager.bGuideScene)
        {
            Instance.Get<SkillManager>().RegistShortCutSkillModifyCallBack(ShortCutPropChangeCallBack);
            Instance.Get<SkillManager>().RegistShortCutSkillCompleteCallBack(LoadShortCutRecordCallBack);
            Instance.Get<SkillManager>().RegistLockSkillCallBack(UnlockSkillCallBack);
        }
        else
        {
            ReadLocalSkillConfig();
        }


        if (ObjectManager.mRole != null)
        {
            BindPropManager.BindProp(ObjectManager.mRole, "Level", OnLevelChanged, true);
            BindPropManager.BindProp(ObjectManager.mRole, "ChangeSkin", OnChangeSkinChange, true);
        }

        //设置神灵技能隐藏状态
        SetFengShenBtnHide();
        Instance.Get<SkillManager>().RegistBloodSkillModifyCallBack(BloodSkillModifyCallBack);
        FreezeUI.AddRegistPassivitySkillLockEvent();
        // Called once directly so the potion sprites are set at entry without waiting for the
        // first blood-skill change.
        BloodSkillModifyCallBack();

        hpPromptF = UtilTools.FloatParse(GameConfigManager.GetConfigDataById("AotoHP"), 0);
        // Runs BloodBottleUpdate once per second until OnSceneExit destroys the timer by the same
        // name.
        TimerManager.AddTimerRepeat("BloodBottleUpdate", 1, BloodBottleUpdate);
        BindPropManager.BindProp(ObjectManager.mRole, "CantUseHPBottle", SetBloodDisable, true);  //禁止血药
        BindPropManager.BindProp(ObjectManager.mRole, "CurUseWing", SetCurUseWing, true);  //Set Cur Use Wing
        // Binds CantUseSkillID and the per-button cooldown-end callbacks; UnregisterDisskillProp
        // in OnSceneExit undoes both.
        RegisterDisskillProp();
    }
    /// <summary>
    /// During a skin change the slot-8 button is forced hidden; outside that state this method
    /// leaves the button as it is.
    /// </summary>
    private void SetFengShenBtnHide()
    {
        if (ShapeChangeDataManager.IsChangeSkinState() && mbtnSkillAttacks[8] != null)
        {
            mbtnSkillAttacks[8].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Hides the slot-5 button; ShowSkillIcon calls it for WING-type entries while a skin change is
    /// active.
    /// </summary>
    private void SetMagicWeaponBtnHide()
    {
        if (mbtnSkillAttacks[5] != null)
        {
            mbtnSkillAttacks[5].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reads the role's ChangeSkin property; the -1 start value means a missing property never
    /// matches, and a missing role returns false.
    /// </summary>
    private bool IsNationWarChariotState()
    {
        var role = ObjectManager.mRole;
        if (role != null)
        {
            int val = -1;
            role.mDataObject.QueryPropInt("ChangeSkin", ref val);
            if (val.Equals(5))//战车形态
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Any CantUseHPBottle value of 1 or more shows the disable overlay on the potion button; 0 or
    /// a missing value hides it.
    /// </summary>
    private void SetBloodDisable(IGameSceneObj sceneObj)
    {
        int val = 0;
        sceneObj.QueryPropInt("CantUseHPBottle", ref val);
        if (val >= 1)
        {
            mBloodDisable.SetActive(true);
        }
        else
        {
            mBloodDisable.SetActive(false);
        }

    }

    /// <summary>
    /// Forwards the role's CurUseWing value to WingFlyUpDataMgr each time the property changes.
    /// </summary>
    void SetCurUseWing(IGameSceneObj sceneObj)
    {
        int val = 0;
        sceneObj.QueryPropInt("CurUseWing", ref val);       
        WingFlyUpDataMgr.SetCurFightWingType(val);
    }

    /// <summary>
    /// Mirrors OnRoleEnter: the shortcut and unlock callbacks are removed only outside guide
    /// scenes, because only then were they added.
    /// </summary>
    public override void OnSceneExit()
    {
        base.OnSceneExit();
        if (!GameSceneManager.bGuideScene)
        {
            Instance.Get<SkillManager>().UnRegistShortCutSkillModifyCallBack(ShortCutPropChangeCallBack);
            Instance.Get<SkillManager>().UnRegistShortCutSkillCompleteCallBack(LoadShortCutRecordCallBack);
            Instance.Get<SkillManager>().UnRegistLockSkillCallBack(UnlockSkillCallBack);
        }
        Instance.Get<SkillManager>().UnRegistBloodSkillModifyCallBack(BloodSkillModifyCallBack);
        FreezeUI.RemoveRegistPassivitySkillLockEvent();
        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "Level", OnLevelChanged);
            BindPropManager.UnBindProp(ObjectManager.mRole, "ChangeSkin", OnChangeSkinChange);
            BindPropManager.UnBindProp(ObjectManager.mRole, "CantUseHPBottle", SetBloodDisable);
            BindPropManager.UnBindProp(ObjectManager.mRole, "CurUseWing", SetCurUseWing);
            // The disabled-skill bindings are removed only when a role exists, since they were
            // bound against that role.
            UnregisterDisskillProp();
        }
        TimerManager.DestroyTimer("BloodBottleUpdate");
    }

    /// <summary>
    /// Each press first clears mIsPreEffectBtn, then, for a bound button, forwards the key press
    /// and, when previews are enabled, the key's skill has a preview effect and the button is not
    /// in a stop-skill state, sets up the preview and marks the press so that later drag events are
    /// handled.
    /// </summary>
    public override void OnPress(GameObject go, bool bPress)
    {
        #region 按钮按下表现
        mIsPreEffectBtn = false;
        int key = Instance.Get<VirtualKeyControl>().GetKeyCodeByGo(go);
        if (key != -1)
        {
            Instance.Get<VirtualKeyControl>().OnKeyPress(key);
            if (SystemSetting.PreSkillOpen &&
                Instance.Get<PlayEffectContorl>().IsPreEffectSkill(key) &&
                !IsInStopSkillState(go))
            {
                string skillName = Instance.Get<VirtualKeyControl>().GetSkillNameByKeyCode(key);
                SkillInfo skillinfo = Instance.Get<SkillControl>().GetSkillInfo(skillName);
                if (null != skillinfo)
                {
                    EffectInfo effectInfo = Instance.Get<PlayEffectContorl>().GetEffectInfo(skillinfo.Effect);
                    if (effectInfo != null)
                    {
                        //根据按钮宽高定义半程
                        SkillButtonAction.INSTANCE.InitUIPos(bPress,effectInfo.mPreUiId);

                        // The preview target point comes from SkillControl for this skill and is
                        // passed, together with both effect ids, to SkillButtonAction.
                        Vector3 destPos = Instance.Get<SkillControl>().GetPreDestVec(skillinfo);
                        SkillButtonAction.INSTANCE.OnPressFunc(go, bPress, effectInfo.mPreBigEffectId, effectInfo.mPreSubEffectId, destPos);
                        mIsPreEffectBtn = true;
                    }
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// On release of the 3D-touch object, and only when no pet is fighting, picks the first resting
    /// pet, in SortCD order, whose cooldown has passed and sends a single request for it; the break
    /// limits it to one request per release.
    /// </summary>
    public override void On3DPress(GameObject go, bool bPress)
    {
        if (go == null)
            return;
        if (go == m3DTouchOj)
        {
            if (bPress)
                return;
            if (Instance.Get<PetDataManager>().onFightPetVo != null)
                return;
            List<PetInfoVo> vo = new List<PetInfoVo>();
            Dictionary<string, PetInfoVo> data = Instance.Get<PetDataManager>().petVoDic;

            List<PetInfoVo> pets = new List<PetInfoVo>();
            foreach (KeyValuePair<string, PetInfoVo> pair in data)
            {
                PetInfoVo one = pair.Value;
                pets.Add(one);
            }
            // Pets are copied out of the dictionary so they can be sorted; the order set by
            // PetDataManager.SortCD decides which ready pet is chosen first.
            pets.Sort(PetDataManager.SortCD);
            for (int i = 0; i < pets.Count; i++)
            {
                vo.Add(pets[i]);
            }
            if (vo != null && vo.Count > 0)
            {
                for (int index = 0; index < vo.Count; index++)
                {
                    PetInfoVo one = vo[index];
                    if (one == null)
                        continue;
                    if (one.fightState == PetInfoVo.FIGHT_STATE.REST)
                    {
                        long totleSec = GameDefine.GetTotleSeconds();
                        // A resting pet becomes ready once the current total seconds reach
                        // lastRestTime plus deadCD; for example, lastRestTime 1000 and deadCD 60
                        // make it ready from 1060.
                        if (totleSec >= (one.lastRestTime + one.deadCD))
                        {
                            if (Instance.Get<PetDataManager>().onFightPetVo != null)
                                Instance.Get<PetDataManager>().OperateType = 3;
                            else
                                Instance.Get<PetDataManager>().OperateType = 1;
                            GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PET, new object[] { 7, one.uniqueID });
                            break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true when the click was handled: either the empty slot-5 case or any button bound to
    /// a key code, which is forwarded as a key-down.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        //处理受重翼按钮
        if (mbtnSkillAttacks[5] != null && go == mbtnSkillAttacks[5].gameObject)
        {
            string skill = SkillData.GetShortCutSkill((int)SkillIndex.Index5);
            // An empty slot 5 is handled here and the click is consumed even when ShouChong is
            // closed, so it never reaches the key-code path below.
            if (string.IsNullOrEmpty(skill))
            {
                if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShouChong))
                {
                    if (!wingSkillPrompt)
                    {
                        wingSkillPrompt = true;
                        int payFlag = -1;
                        if (ObjectManager.mRole != null)
                        {
                            ObjectManager.mRole.mDataObject.QueryPropInt("PayAlready", ref payFlag);
                            // The shop opens only when the role's PayAlready flag equals
                            // WingPayType.No and the shop view is not already open.
                            if (payFlag == (int)WingPayType.No && !GUIManager.HasView<ShopUIMain>())
                            {
                                GUIManager.ShowView<ShopUIMain>();
                            }
                        }
                    }
                    else
                    {
                        SystemText.ShowNoneSystemText(TextManager.GetString("ui_form_02"));
                    }
                }
                return true;
            }

        }
        int key = Instance.Get<VirtualKeyControl>().GetKeyCodeByGo(go);
        if (key != -1)
        {
            Instance.Get<VirtualKeyControl>().OnKeyDown(key);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Uses activeInHierarchy, so a slot hidden by any parent also reports false; it assumes the
    /// slot widget exists.
    /// </summary>
    public bool IsPetSkillShow()
    {
        return mbtnSkillAttacks[(int)SkillIndex.Index6].gameObject.activeInHierarchy;
    }
    public override void OnHide()
    {
        base.OnHide();
        OnSceneExit();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (Instance.Get<SkillManager>() != null && SkillManager.mCrossBossCall != null)
        {
            SkillManager.mCrossBossCall.RemoveCalls(ChangeBtnCall);
        }
    }

    /// <summary>
    /// On level change, refreshes slot 5 only when ShouChong is open and the slot has no shortcut
    /// skill, which may reveal the wing prompt icon; slot 8 is refreshed every time.
    /// </summary>
    private void OnLevelChanged(IGameSceneObj sceneObj)
    {
        if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShouChong))
        {
            string skill = SkillData.GetShortCutSkill((int)SkillIndex.Index5);
            if (string.IsNullOrEmpty(skill))
            {
                ShowSkillBtn((int)SkillIndex.Index5);
            }
        }

        ShowSkillBtn((int)SkillIndex.Index8);
    }

    /// <summary>
    /// Copies the current blood skill's photo and back sprite names onto the potion button and its
    /// mask; with no blood skill data nothing changes.
    /// </summary>
    void BloodSkillModifyCallBack(params object[] args)
    {
        SkillData.BloodSkillData data = SkillData.currentData.GetBloodSkill();
        if (data == null) return;

        if (mTempBloodBottle != null)
        {
            mTempBloodBottle.spriteName = data.photo;
            mTempBloodBottle.MakePixelPerfect();
        }

        if (mBloodTransform != null)
        {
            mBloodTransform.spriteName = data.back;
            mBloodTransform.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Applies one shortcut slot according to SkillManager.isCrossBoss. args[0] is the shortcut
    /// index, and indices at or beyond keyCodes.Length are ignored. The try/catch keeps one failing
    /// slot from stopping callers that loop over all 11 slots.
    /// </summary>
    void LoadShortCutRecordCallBack(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        if (index >= keyCodes.Length)
        {
            return;
        }
        //进程保护
        try
        {
            if (Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.Nothing)
            {
                //把按钮的位置固定回来
                isResetNormalSkill = true;
                Instance.Get<VirtualKeyControl>().OnKeyCodeBinding((int)keyCodes[index], new VirtualKeyInfo(SkillData.GetShortCutSkill(index), VirtualKeyLock.UnLock));
                // Slots below 5 are the UISprite buttons; they are shown and given the skill
                // atlas, and slot 0 also gets the normal attack sprite. A slot that is not a
                // UISprite returns here, skipping ResetOldSkill and ShowSkillBtn.
                if (index < 5)
                {
                    mbtnSkillAttacks[index].gameObject.SetActive(true);
                    UISprite tempSprite = mbtnSkillAttacks[index] as UISprite;
                    if (tempSprite == null) return;
                    tempSprite.atlas = SkillData.currentData.m_SkillAtlas;
                    if (index < 1)
                    {
                        SetSpriteSkillIcon(index, SkillData.currentData.normalSpriteName);
                    }
                }
                Instance.Get<SkillControl>().ResetOldSkill(true);
                ShowSkillBtn(index);
            }
            else if (Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.CrossBoss)
            {
                isResetNormalSkill = false;
                // A false result, meaning no config entry, an index out of range, a non-sprite
                // button or no skill, ends processing of this slot.
                if (!SetChangeSkillIcon("crossBossSkillIndex", index))
                    return;
            }
            else if (Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.ChangeCar
                || Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.GuildChangeCar)//国战战车
            {
                //把按钮的位置固定回来
                isResetNormalSkill = false;
                Instance.Get<VirtualKeyControl>().OnKeyCodeBinding((int)keyCodes[index], new VirtualKeyInfo(SkillData.GetShortCutSkill(index), VirtualKeyLock.UnLock));
                // In chariot modes all 11 buttons are hidden, then the first skillCount are shown, where
                // skillCount comes from ShapeChangeDataManager for the mode.
                for (int i = 0; i < 11; i++)
                {
                    mbtnSkillAttacks[i].gameObject.SetActive(false);
                }
                // For example, a skillCount of 3 leaves slots 0, 1 and 2 visible whatever slot is
                // being loaded; only that slot's sprite is changed below.
                int skillCount = ShapeChangeDataManager.GetSkillNumByType((int)Instance.Get<SkillManager>().isCrossBoss);
                for (int i = 0; i < skillCount; i++)
                {
                    mbtnSkillAttacks[i].gameObject.SetActive(true);
                }
                UISprite tempSprite = mbtnSkillAttacks[index] as UISprite;
                if (tempSprite != null)
                {
                    tempSprite.atlas = SkillData.currentData.m_CrossBossAtlas;
                    // The sprite name is "lingdiskill" plus the shortcut index, so index 2 uses
                    // "lingdiskill2".
                    tempSprite.spriteName = "lingdiskill" + index;
                }
            }
            else if (Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.Car)//氏族战车快捷键
            {
                isResetNormalSkill = false;
                SetChangeSkillIcon("changeCarSkillIndex", index);
                // The config value is a ';' list of "source,destination" slot pairs; "6,1;7,2"
                // moves button 1 to slot 6's recorded position and button 2 to slot 7's. An empty
                // entry or a pair without exactly two parts returns at once, which also skips the
                // official-skill check below.
                string Car_Skill_Skillpos_type = GameConfigManager.GetConfigDataById("changeCar_Index");
                if (string.IsNullOrEmpty(Car_Skill_Skillpos_type))
                    return;
                string[] str_Car_Skill_Skillpos = UtilTools.Split(Car_Skill_Skillpos_type, ';');
                for (int i = 0; i < str_Car_Skill_Skillpos.Length; i++)
                {
                    if (string.IsNullOrEmpty(str_Car_Skill_Skillpos[i]))
                        return;

                    string[] Car_skillpos = UtilTools.Split(str_Car_Skill_Skillpos[i], ',');
                    if (Car_skillpos.Length != 2)
                        return;
                    ChangeBtnPos(UtilTools.IntParse(Car_skillpos[0]), UtilTools.IntParse(Car_skillpos[1]));
                }
                string Car_Skill_Sum = GameConfigManager.GetConfigDataById("changeRole_Car_Skill_Sum");
                if (!string.IsNullOrEmpty(Car_Skill_Sum))
                {
                    int sum = UtilTools.IntParse(Car_Skill_Sum);
                    // When the shortcut index equals the configured skill count, the configured
                    // official slot is refreshed through ShowSkillBtn.
                    if (sum == index)
                    {
                        string Car_Skill_OfficialIndex = GameConfigManager.GetConfigDataById("changeRole_Car_Official_Index");
                        if (!string.IsNullOrEmpty(Car_Skill_OfficialIndex))
                        {
                            int OfficialIndex = UtilTools.IntParse(Car_Skill_OfficialIndex);
                            ShowSkillBtn(OfficialIndex);
                        }
                    }
                }


            }
        }
        catch (Exception e)
        {
            LogSystem.LogError("LoadShortCutRecordCallBack", e.ToString());
        }


    }



    /// <summary>
    /// Refreshes one slot from its shortcut skill. Indices outside [Index1, Index11) are ignored. A
    /// slot with a skill goes to ShowSkillIcon; an empty slot is hidden, except slot 5, which shows
    /// the wing prompt texture while ShouChong is open and the role is unpaid.
    /// </summary>
    void ShowSkillBtn(int index)
    {
        if (index < (int)SkillIndex.Index1 || (int)SkillIndex.Index11 <= index)
        {
            return;
        }
        string skill = SkillData.GetShortCutSkill(index);
        if (string.IsNullOrEmpty(skill))
        {
            if (mbtnSkillAttacks[index] == null)
            {
                LogSystem.LogWarning("you can't find SkillButton :", index - (int)SkillIndex.Index1, "  ShowSkillBtn");
                return;
            }
            if (index == (int)SkillIndex.Index5)
            {
                if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.ShouChong))
                {
                    if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
                    {
                        int payFlag = -1;
                        ObjectManager.mRole.mDataObject.QueryPropInt("PayAlready", ref payFlag);
                        if (payFlag == (int)WingPayType.No)
                        {
                            // The prompt icon is "wingskill0" under the wing icon path; it is
                            // applied only when the slot is a UITexture, and otherwise the slot is
                            // hidden.
                            string path = UtilTools.StringBuilder(ResourceDefine.WingSkillIconPath, "wingskill0");
                            UITexture tempSprite = mbtnSkillAttacks[index] as UITexture;
                            if (tempSprite != null)
                            {
                                UtilTools.SetMainTexture(tempSprite, path);
                                mbtnSkillAttacks[index].gameObject.SetActive(true);
                            }
                            else
                            {
                                mbtnSkillAttacks[index].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            mbtnSkillAttacks[index].gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    mbtnSkillAttacks[index].gameObject.SetActive(false);
                }
            }
            else
            {
                mbtnSkillAttacks[index].gameObject.SetActive(false);
            }
        }
        else
        {
            ShowSkillIcon(index);
        }
    }
    /// <summary>
    /// Chooses the icon source by skill type. The SKILL check stands on its own, so the else-if
    /// chain below still runs for every type; the Index8 branch is picked by slot, not by type, and
    /// applies to any entry not matched by the HorseSkill, SpecialSkill or WING tests.
    /// </summary>
    void ShowSkillIcon(int index)
    {
        if (index < (int)SkillIndex.Index1
            || (int)SkillIndex.Index11 <= index)
        {
            return;
        }
        if (mbtnSkillAttacks[index] == null)
        {
            LogSystem.LogWarning("you can't find SkillButton :", index, "  ShowSkillIcon");
            return;
        }
        string skill = SkillData.GetShortCutSkill(index);
        SkillData.SkillType skilltype = SkillData.GetSkillTypeByIndex(index);

        if (skilltype == SkillData.SkillType.SKILL)
        {
            SkillData.SkillInfo info = SkillData.GetSkillInfo(skill);
            if (info != null)
            {
                SetSpriteSkillIcon(index, info._spriteName);
                float cd = SkillControl.GetSkillCD(info._skillID);
                if (cd > 0.0f)
                {
                }
            }
        }

        if (skilltype == SkillData.SkillType.HorseSkill)
        {
            // Horse icons are named "MountSkill" plus the skill string under the horse icon path.
            SetTexSkillIcon(index, UtilTools.StringBuilder(ResourceDefine.horseSkillIconPath, UtilTools.StringBuilder("MountSkill", skill)));
        }
        else if (skilltype == SkillData.SkillType.SpecialSkill)
        {
            // The icon path from CrossTeamBossData is a format string whose placeholder is filled
            // with the current language version.
            SetTexSkillIcon(index, string.Format(CrossTeamBossData.GetIconPathBySkillId(skill), Language.LanguageVersion.ToString()));
        }
        else if (skilltype == SkillData.SkillType.WING)
        {
            // During a skin change a WING entry hides slot 5 instead of drawing an icon.
            if (ShapeChangeDataManager.IsChangeSkinState())
            {
                SetMagicWeaponBtnHide();
                return;
            }

            SkillData.WingSkill info = SkillData.GetWingSkill(skill);
            if (info == null)
            {
                return;
            }
            SetTexSkillIcon(index, UtilTools.StringBuilder(ResourceDefine.WingSkillIconPath, info.path));
            float cd = SkillControl.GetSkillCD(skill);
            if (cd > 0.0f)
            {
            }
        }
        else if (index == (int)SkillIndex.Index8)
        {
            //显示神灵图标
            
            if (FunctionUnLockDataManager.CheckOpenFunction(FunctionType.Shapechange))
            {
                SetTexSkillIcon(index, UtilTools.StringBuilder(ResourceDefine.godSkillIconPath, "heti"));
            }
            else
            {
                mbtnSkillAttacks[index].gameObject.SetActive(false);
            }

            // Runs after the icon is set, so a skin change still hides slot 8 even when
            // Shapechange is open.
            SetFengShenBtnHide();
        }
        else if (skilltype == SkillData.SkillType.PET)
        {
            //有车有赛事 暂不显示
            if (Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.Car
              || Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.CrossBoss
              || Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.ChangeCar
              || Instance.Get<SkillManager>().isCrossBoss == SkillManager.TaskChangeMode.GuildChangeCar)
                return;
            PetSkillInfo info = PetConfigManager.GetSkillInfoByID(skill);
            if (info == null)
            {
                return;
            }
            SetTexSkillIcon(index, UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, info.icon));
            float cd = SkillControl.GetSkillCD(skill);
            if (cd > 0.0f)
            {
            }
        }
        else if (skilltype == SkillData.SkillType.OFFICIAL)
        {
            SkillData.OfficailSkill info = SkillData.GetOfficialSkill(skill);
            if (info == null) return;

            SetTexSkillIcon(index, UtilTools.StringBuilder(ResourceDefine.OfficialSkillIconPath, info.path));
        }
    }

    /// <summary>
    /// Activates the slot first, then sets the texture only if the widget is a UITexture; a
    /// UISprite slot is shown without a texture change.
    /// </summary>
    private void SetTexSkillIcon(int index, string texturepath)
    {
        mbtnSkillAttacks[index].gameObject.SetActive(true);
        UITexture tempSprite = mbtnSkillAttacks[index] as UITexture;
        if (tempSprite == null) return;
        UtilTools.SetMainTexture(tempSprite, texturepath);
    }

    /// <summary>
    /// Activates the slot first, then sets the sprite name only if the widget is a UISprite; a
    /// UITexture slot is shown unchanged.
    /// </summary>
    private void SetSpriteSkillIcon(int index, string spritename)
    {
        mbtnSkillAttacks[index].gameObject.SetActive(true);
        UISprite tempSprite = mbtnSkillAttacks[index] as UISprite;
        if (tempSprite == null) return;
        tempSprite.spriteName = spritename;
    }

    /// <summary>
    /// 设置技能按钮背景图片
    /// </summary>
    /// <param name="spriteName"></param>
    public void SetSkillBack(int index, string spriteName)
    {
        // Skipped during a skin change. The index bound check covers only the upper end, and the
        // slot must have a child named "back".
        if (!ShapeChangeDataManager.IsChangeSkinState() && index < mbtnSkillAttacks.Length)
        {
            UISprite temp = mbtnSkillAttacks[index].transform.FindChild("back").GetComponent<UISprite>();
            if (temp != null)
                temp.spriteName = spriteName;
        }

    }

    /// <summary>
    /// Handles a single shortcut change: rebinds the slot key to the new skill and refreshes the
    /// slot, without the mode handling used by LoadShortCutRecordCallBack.
    /// </summary>
    void ShortCutPropChangeCallBack(params object[] args)
    {
        if (args == null) return;
        int index = (int)args[0];
        Instance.Get<VirtualKeyControl>().OnKeyCodeBinding((int)keyCodes[index], new VirtualKeyInfo(SkillData.GetShortCutSkill(index), VirtualKeyLock.UnLock));
        ShowSkillBtn(index);
    }

    /// <summary>
    /// Called when a skill unlocks. Its button slot is its xinfa index plus one, and that slot must
    /// fall within [Index1, Index5). The button is hidden and the skill queued, and the first entry
    /// in an empty queue starts the delayed effect chain.
    /// </summary>
    void UnlockSkillCallBack(params object[] args)
    {
        if (args == null) return;
        SkillData.SkillInfo skillInfo = args[0] as SkillData.SkillInfo;
        if (skillInfo == null || string.IsNullOrEmpty(skillInfo._skillID))
        {
            return;
        }

        int xinfaIndex = SkillData.GetXinfaIndex(skillInfo._skillID);

        // If the slot already holds a different shortcut skill, the unlock effect is skipped so
        // that the existing button stays untouched.
        if (!string.IsNullOrEmpty(SkillData.GetShortCutSkill(xinfaIndex + 1)) && skillInfo._skillID != SkillData.GetShortCutSkill(xinfaIndex + 1))
        {
            return;
        }

        if ((int)SkillIndex.Index1 > xinfaIndex + 1 || xinfaIndex + 1 >= (int)SkillIndex.Index5)
        {
            LogSystem.LogWarning("you can't find SkillButton :", xinfaIndex);
            return;
        }
        Transform tempSprite = mbtnSkillAttacks[xinfaIndex + 1].transform;

        if (tempSprite != null)
        {
            mbtnSkillAttacks[xinfaIndex + 1].gameObject.SetActive(false);
            unLockSkills.Add(skillInfo);
            // A count of 1 means no chain is running; later unlocks only join the queue and are
            // picked up by OnDelayShowUnLockEffect.
            if (unLockSkills.Count == 1)
            {
                DelayShowUnLockEffect();
            }
        }
        else
        {
            LogSystem.LogWarning("you can't find SkillButton :", xinfaIndex, "  UnlockSkillCallBack");
        }
    }

    /// <summary>
    /// Completion callback from SkillUnLockEffectPanel: re-shows the icon of the slot hidden at
    /// unlock time, again xinfa index plus one.
    /// </summary>
    void UnlockSkillEffectCallBack(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return;
        }
        int xinfaIndex = SkillData.GetXinfaIndex(id);
        ShowSkillIcon(xinfaIndex + 1);
    }

    void DelayShowUnLockEffect()
    {
        if (unLockSkills.Count > 0)
        {
            SkillData.SkillInfo skillInfo = unLockSkills[0];
            if (skillInfo == null)
            {
                return;
            }
            int xinfaIndex = SkillData.GetXinfaIndex(skillInfo._skillID);

            // Waits the skill's own _delay before showing the effect; the head entry stays queued
            // until the timer fires.
            TimerManager.AddTimer("DelayShowUnLockEffect", skillInfo._delay, OnDelayShowUnLockEffect, new object[] { xinfaIndex, skillInfo });
        }
    }

    /// <summary>
    /// Opens the unlock panel if needed and starts the guide for the queued skill, then removes the
    /// head and schedules the next one, so the effects appear one after another, each after its own
    /// delay.
    /// </summary>
    void OnDelayShowUnLockEffect(params object[] args)
    {
        int index = (int)args[0];
        SkillData.SkillInfo skillInfo = args[1] as SkillData.SkillInfo;
        if (!GUIManager.HasView<SkillUnLockEffectPanel>())
        {
            GUIManager.ShowView<SkillUnLockEffectPanel>();
        }
        GUIManager.CallViewFunc<SkillUnLockEffectPanel>(OnCallSkill, new object[] { index, skillInfo._skillID });
        if (unLockSkills.Count > 0)
        {
            unLockSkills.RemoveAt(0);
            DelayShowUnLockEffect();
        }
    }

    /// <summary>
    /// Expects exactly two arguments, the xinfa index and the skill id; the guide animates toward
    /// the button at slot xinfa index plus one.
    /// </summary>
    void OnCallSkill(IView view, params object[] args)
    {
        if (args == null || args.Length != 2) return;
        int xinfaIndex = (int)args[0];
        string skillId = args[1] as string;
        if (skillId == null) return;
        SkillUnLockEffectPanel panel = view as SkillUnLockEffectPanel;
        if (panel != null)
        {
            UIWidget trans = mbtnSkillAttacks[xinfaIndex + 1];
            if (trans != null)
            {
                panel.StartGuide(skillId, SkillData.currentData.m_SkillAtlas, trans.transform, UnlockSkillEffectCallBack);
            }
            else
            {
                LogSystem.LogWarning("you can't find SkillButton :", xinfaIndex, "  UnlockSkillCallBack");
            }
        }
    }

    /// <summary>
    /// Auto-potion tick, once per second: skips a missing or dead role and a potion that is still
    /// cooling down, then casts it when the HP fraction is at or below hpPromptF and the role may
    /// use bottles. For example, 300 of 1000 HP gives 0.3, which triggers at a threshold of 0.35.
    /// </summary>
    void BloodBottleUpdate()
    {
        if (ObjectManager.mRole == null)
        {
            return;
        }
        if (ObjectManager.mRole.mDead == 1)
        {
            return;
        }
        float cd = SkillControl.GetSkillCD("10999");
        if (cd > 0)
        {
            return;
        }
        float percentHp = ObjectManager.mRole.mHp / (float)ObjectManager.mRole.mMaxHP;
        if (percentHp <= hpPromptF && !ObjectManager.mRole.CantUseHPBottle)
        {
            Instance.Get<SkillControl>().CastSkill("10999");
        }
    }

    /// <summary>
    /// Guide-scene setup keyed by the role model string: writes the forced shortcut list into
    /// SkillData, then replays every slot as if loaded.
    /// </summary>
    private void ReadLocalSkillConfig()
    {
        if (ObjectManager.mRole == null) return;

        string localRoleName = ObjectManager.mRole.mstrModel;
        SpeGuideData speData = SpeGuideData.GetSpeGuideData(localRoleName);
        if (speData == null)
        {
            return;
        }

        FrocedSetShortCut(speData);
        MoniRecordLoadShortCut();
    }

    //调用--玩家快捷技能未确定时候
    /// <summary>
    /// 玩家未确定时,强制设置技能栏
    /// </summary>
    private void FrocedSetShortCut(SpeGuideData data)
    {
        // i holds the list count and j walks the entries, copying each index and id pair into
        // SkillData.
        for (int i = data.shortCutList.Count, j = 0; j < i; ++j)
        {
            SkillData.SetShortCutSkillList(data.shortCutList[j].index, data.shortCutList[j].id);
        }
    }

    //调用--玩家快捷技能未确定时候
    /// <summary>
    /// 调用的这个函数:根据强制更名,会立马读取快捷栏技能填充栏位
    /// </summary>
    private void MoniRecordLoadShortCut()
    {
        // Replays LoadShortCutRecordCallBack for slots 0 to 10, so the current change mode decides
        // how each slot is drawn.
        for (int i = 0; i < 11; i++)
        {
            LoadShortCutRecordCallBack(new object[] { i });
        }
    }

    #region -----------------按钮的状态表----/解锁-/---用于引导-/秘籍切换快捷键技能
    /// <summary>
    /// 获取所有技能位置位置
    /// </summary>
    private void GetAllSkillBtnPos()
    {
        // Slots with no widget still get a zero position, so every index from 0 to 10 has an entry
        // for the lookups below.
        skillBtnPosDic.Clear();
        for (int i = 0; i < mbtnSkillAttacks.Length; i++)
        {
            Vector3 pos = Vector3.zero;
            if (mbtnSkillAttacks[i] != null)
            {
                pos.x = mbtnSkillAttacks[i].gameObject.transform.localPosition.x;
                pos.y = mbtnSkillAttacks[i].gameObject.transform.localPosition.y;
                pos.z = mbtnSkillAttacks[i].gameObject.transform.localPosition.z;
            }
            skillBtnPosDic.Add(i, pos);
        }
    }
    /// <summary>
    /// 设置所有技能位置位置为预设位子
    /// </summary>
    private void ResetSkillBtnPos()
    {
        // Puts every button back at the position recorded in OnStart.
        for (int i = 0; i < mbtnSkillAttacks.Length; i++)
        {
            Vector3 pos = Vector3.zero;
            pos.x = skillBtnPosDic[i].x;
            pos.y = skillBtnPosDic[i].y;
            pos.z = skillBtnPosDic[i].z;
            mbtnSkillAttacks[i].gameObject.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// 设置技能位置
    /// </summary>
    private void ChangeBtnPos(int sourceIdx, int destIdx)
    {
        // Moves the destination button to the position recorded for the source slot, so repeated
        // calls always start from the original layout rather than from earlier moves.
        Vector3 pos = Vector3.zero;
        pos.x = skillBtnPosDic[sourceIdx].x;
        pos.y = skillBtnPosDic[sourceIdx].y;
        pos.z = skillBtnPosDic[sourceIdx].z;
        mbtnSkillAttacks[destIdx].gameObject.transform.localPosition = pos;
    }
    /// <summary>
    /// Callback from SkillManager.mCrossBossCall; args[0] is the new mode as an int. Only the
    /// Nothing mode does work: it restores the layout and, if the last shortcut load was in normal
    /// mode, restores the previous skills.
    /// </summary>
    private void ChangeBtnCall(params object[] args)
    {
        if (args == null)
        {
            return;
        }
        if (args.Length != 1)
        {
            return;
        }
        SkillManager.TaskChangeMode mode = (SkillManager.TaskChangeMode)(int)args[0];
        if (mode == SkillManager.TaskChangeMode.Nothing)
        {
            ResetSkillBtnPos();
            if (isResetNormalSkill)
            {
                Instance.Get<SkillControl>().ResetOldSkill(true);
            }
        }
    }

    /// <summary>
    /// Maps a shortcut index to a button slot through a comma list in config; with "0,1,2,5",
    /// shortcut 3 goes to button 5. It rebinds that slot's key, shows only the listed buttons, and
    /// sets the crossboss sprite looked up from "crossboss_skill_sprite_" plus the skill name.
    /// </summary>
    private bool SetChangeSkillIcon(string skillIndexName, int shortcutIndex)
    {
        string skillIndex = GameConfigManager.GetConfigDataById(skillIndexName);
        if (string.IsNullOrEmpty(skillIndex))
            return false;
        string[] intex = UtilTools.Split(skillIndex, ',');
        if (shortcutIndex >= intex.Length)
            return false;
        Instance.Get<VirtualKeyControl>().OnKeyCodeBinding((int)keyCodes[UtilTools.IntParse(intex[shortcutIndex])],
            new VirtualKeyInfo(SkillData.GetShortCutSkill(shortcutIndex), VirtualKeyLock.UnLock));
        for (int i = 0; i < 11; i++)
        {
            mbtnSkillAttacks[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < intex.Length; i++)
        {
            mbtnSkillAttacks[UtilTools.IntParse(intex[i])].gameObject.SetActive(true);
        }
        int realPostion = UtilTools.IntParse(intex[shortcutIndex]);
        UISprite tempSprite = mbtnSkillAttacks[realPostion] as UISprite;
        if (tempSprite == null) return false;
        tempSprite.atlas = SkillData.currentData.m_CrossBossAtlas;
        string skillName = SkillData.GetShortCutSkill(shortcutIndex);
        if (string.IsNullOrEmpty(skillName))
            return false;
        tempSprite.spriteName = TextManager.GetUIString(UtilTools.StringBuilder("crossboss_skill_sprite_", skillName));
        return true;
    }
    #endregion

    /// <summary>
    /// A ChangeSkin change reloads all 11 slots, so the current change mode redraws the whole bar.
    /// </summary>
    private void OnChangeSkinChange(IGameSceneObj sceneObj)
    {
        for (int i = 0; i < 11; i++)
        {
            LoadShortCutRecordCallBack(new object[] { i });
        }
    }

    /// <summary>
    /// Drag events reach SkillButtonAction only during a preview press, and OnDrag and OnDragEnd
    /// also require the object to map to a bound key.
    /// </summary>
    public override void OnDrag(GameObject go, object param)
    {
        if (!mIsPreEffectBtn) return;
        int key = Instance.Get<VirtualKeyControl>().GetKeyCodeByGo(go);
        if (key != -1)
        {
            SkillButtonAction.INSTANCE.OnDragFunc(go);
        }
    }

    public override void OnDragEnd(GameObject go)
    {
        if (!mIsPreEffectBtn) return;
        int key = Instance.Get<VirtualKeyControl>().GetKeyCodeByGo(go);
        if (key != -1)
        {
            SkillButtonAction.INSTANCE.OnDragEndFunc(go);
        }
    }
    public override void OnDragOver(GameObject go)
    {
        if (!mIsPreEffectBtn) return;
        SkillButtonAction.INSTANCE.OnDragOverFunc(go);
    }

    public override void OnDragOut(GameObject go)
    {
        if (!mIsPreEffectBtn) return;
        SkillButtonAction.INSTANCE.OnDragOutFunc(go);
    }

    /// <summary>
    /// A null object counts as stopped, which blocks the preview; a button without FreezeUI counts
    /// as not stopped.
    /// </summary>
    bool IsInStopSkillState(GameObject fObj)
    {
        if (fObj != null)
        {
            FreezeUI frui = fObj.GetComponent<FreezeUI>();
            if (frui == null)
            {
                return false;
            }
            return frui.IsStopSkillState;
        }
        return true;
    }

    /// <summary>
    /// Besides the CantUseSkillID binding, each button with a FreezeUI gets a cooldown-end
    /// callback, so disable markers are rechecked when a cooldown finishes.
    /// </summary>
    void RegisterDisskillProp()
    {
        BindPropManager.BindProp(ObjectManager.mRole, "CantUseSkillID", SkillDisablePropCallBack, true);
        for (int i = 0; i < mbtnSkillAttacks.Length; i++)
        {
            FreezeUI ui = mbtnSkillAttacks[i].GetComponent<FreezeUI>();
            if (ui != null)
            {
                ui.RegisterCdEndCall(CdEndCallback);
            }
        }
    }

    void UnregisterDisskillProp()
    {
        BindPropManager.UnBindProp(ObjectManager.mRole, "CantUseSkillID", SkillDisablePropCallBack);
        for (int i = 0; i < mbtnSkillAttacks.Length; i++)
        {
            FreezeUI ui = mbtnSkillAttacks[i].GetComponent<FreezeUI>();
            if (ui != null)
            {
                ui.UnRegisterCdEndCall(CdEndCallback);
            }
        }
    }

    /// <summary>
    /// Rechecks the role's disable state whenever a button cooldown ends; the argument is read but
    /// not used in the recheck.
    /// </summary>
    void CdEndCallback(params object[] args)
    {
        if (args != null)
        {
            string skillIndex = args[0] as string;
            if (ObjectManager.mRole != null && ObjectManager.mRole.mDataObject != null)
            {
                SkillDisablePropCallBack(ObjectManager.mRole.mDataObject);
            }
        }
    }

    /// <summary>
    /// Maps the role's CantUseSkillID value through JinyongConfigManager to a comma list of slots;
    /// with "1,3", slots 1 and 3 show the disable marker only when their FreezeUI reports no skill
    /// cooldown, and every other slot is cleared. An empty lookup or a skin change clears all
    /// slots.
    /// </summary>
    void SkillDisablePropCallBack(IGameSceneObj sceneObj)
    {
        if (sceneObj != null)
        {
            if (ShapeChangeDataManager.IsChangeSkinState())
            {
                SetAllDisspriteFalse();
                return;
            }
            int val = 0;
            sceneObj.QueryPropInt("CantUseSkillID", ref val);
            string tab = JinyongConfigManager.GetInfoByVal(val);
            if (!string.IsNullOrEmpty(tab))
            {
                string[] strCantUseSkillIndexs = UtilTools.Split(tab, ',');

                mJinyongIndexList.Clear();
                for (int i = 0; i < strCantUseSkillIndexs.Length; i++)
                {
                    mJinyongIndexList.Add(UtilTools.IntParse(strCantUseSkillIndexs[i]));

                }
                for (int i = 0; i < mbtnSkillAttacks.Length; i++)
                {
                    if (mJinyongIndexList.Contains(i))
                    {
                        if (mbtnSkillAttacks.Length > i)
                        {
                            FreezeUI frui = mbtnSkillAttacks[i].GetComponent<FreezeUI>();
                            if ((frui != null))
                            {
                                if (frui.IsNohasSkillCd())
                                {
                                    SetJinInfo(i, true);
                                }
                                else
                                {
                                    SetJinInfo(i, false);
                                }
                            }                       
                        }
                    }
                    else
                    {
                        SetJinInfo(i, false);
                    }
                }
            }
            else //清空所有Dis特效
            {
                SetAllDisspriteFalse();
            }
        }
    }

    /// <summary>
    /// Keeps the visible marker and the static index list in step; callers should use this instead
    /// of either half alone.
    /// </summary>
    private void SetJinInfo(int fIndex,bool fIsShow)
    {
        SetOneDisObjActive(fIndex, fIsShow);
        SetCurJinInfo(fIndex, fIsShow);

    }
    /// <summary>
    /// Toggles the "disableSkill" child of the slot when it exists; a slot without one is left
    /// unchanged.
    /// </summary>
    private void SetOneDisObjActive(int fIndex,bool fIsShow)
    {
        if(fIndex< mbtnSkillAttacks.Length)
        {
            Transform mObjParent = mbtnSkillAttacks[fIndex].transform;
            if(mObjParent !=null)
            {
                Transform mDisskill = mObjParent.FindChild("disableSkill");
              
                if(mDisskill !=null)
                {                                        
                        mDisskill.gameObject.SetActive(fIsShow);
                    
                }
            }
        }
    }

    /// <summary>
    /// Subtracts 3 from the key code; for example, 8 gives 5.
    /// </summary>
    private static int GetSkillIndexByKeyCode(int keyCode)
    {
        return keyCode - 3;
    }

    /// <summary>
    /// Static lookup for other code: true when the slot currently shows a disable marker.
    /// </summary>
    public static bool IsInJinyongKeyIndex(int skillIndex)
    {
        if (!mCurJinYongIndexList.Contains(skillIndex))
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Adds or removes a slot from the shared static list without creating duplicates.
    /// </summary>
    private void SetCurJinInfo(int fIndex,bool fIsShow)
    {
        if (fIsShow)
        {
            if (!mCurJinYongIndexList.Contains(fIndex))
            {
                mCurJinYongIndexList.Add(fIndex);
            }
        }
        else
        {
            if (mCurJinYongIndexList.Contains(fIndex))
            {
                mCurJinYongIndexList.Remove(fIndex);
            }
        }
    }
    private void SetAllDisspriteFalse()
    {
        for (int i = 0; i < mbtnSkillAttacks.Length; i++)
        {
            SetJinInfo(i, false);
        }
    }

}
