/*
 * Drives the one-on-one passive skill page. It fills up to three rows of skill slots from
 * SkillData, shows the selected skill's current and next-level text with its requirements, and
 * sends upgrade or reset requests. OnStart must run before OnShow. OnShow registers SkillManager
 * callbacks, binds the role's SVSSkillPoint property and sets the static PassivitySkillObject
 * selection event, and OnHide undoes each of these. Server replies come back through those
 * callbacks, which refresh the affected slots and the detail panel. A successful reset starts a
 * chain of timer-driven, per-frame steps: slots pop row by row, gather to a center slot, fade out
 * in an explosion effect and are then restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OneOnOnePassivityskillContainer : SkillContainer
{
    private UIButton upgradeBtn;

    private UILabel upgradeContent;

    private UIButton resetBtn;

    private UILabel sltSkillName;

    private UILabel sltSkillLv;

    private UILabel sltSkillCurDesc;

    private UILabel sltSkillNextDesc;

    private UILabel up_role_lv;

    private UILabel up_skill_lv;

    private UILabel up_skill_point;

    private GameObject maxObj;

    private GameObject unMaxObj;

    private UISpriteAnimation skillUpgradeEffect;

    private UISprite skillUpgradePrompt;

    /// <summary>
    /// Maps a row number (0 for type1, 1 for type2, 2 for type3) to that row's slot objects in
    /// skill1..skill5 order. Loops throughout index it by 0..Count-1, so they rely on the keys
    /// being contiguous from 0. GatherSkillObject and StartSkillObjectExplosionEffect also need row
    /// 1 to hold at least three slots.
    /// </summary>
    private DictionaryEx<int, List<PassivitySkillObject>> skillObjectList = new DictionaryEx<int, List<PassivitySkillObject>>();

    /// <summary>
    /// Id of the skill shown in the detail panel. -1 means none, and every OnShow sets it back to
    /// -1.
    /// </summary>
    private int selectedSkillId = -1;

    /// <summary>
    /// Picks what the upgrade button does in OnClick. OnSkillSelectedCallBack sets 0 when
    /// requirements are met, 5 when the role level or prerequisite level is too low, and 1 when
    /// skill points are short. The point check runs last, so 1 wins over 5. OnClick handles 0 to 4.
    /// </summary>
    private int upFlag;

    private GameObject mask;

    private GameObject descRoot;

    private UISprite helpBtn;

    public OneOnOnePassivityskillContainer(GameObject go)
        : base(go)
    {

    }

    /// <summary>
    /// Finalizer drops the widget references. OnDestroy does the same and also clears the slot map.
    /// </summary>
    ~OneOnOnePassivityskillContainer()
    {
        this.upgradeBtn = null;
        this.upgradeContent = null;
        this.resetBtn = null;
        this.sltSkillName = null;
        this.sltSkillLv = null;
        this.sltSkillCurDesc = null;
        this.sltSkillNextDesc = null;
        this.up_role_lv = null;
        this.up_skill_lv = null;
        this.up_skill_point = null;
        this.maxObj = null;
        this.unMaxObj = null;
        this.skillUpgradeEffect = null;
        this.skillUpgradePrompt = null;
        this.mask = null;
        this.descRoot = null;
        this.helpBtn = null;
    }

    private void AddSkillObject(int type, GameObject go)
    {
        // The row entry is created before the null check, so the key exists even when go is null.
        skillObjectList[type] = new List<PassivitySkillObject>();

        if (go == null)
            return;

        // Slots are appended in name order and missing children are skipped. A list index
        // therefore matches the slot number only while no earlier child is missing, and
        // InitPassivitySkillObjectData uses that index as the skill index.
        var skill1 = GetChild("skill1", go);

        if (skill1 != null)
            skillObjectList[type].Add(new PassivitySkillObject(skill1));

        var skill2 = GetChild("skill2", go);

        if (skill2 != null)
            skillObjectList[type].Add(new PassivitySkillObject(skill2));

        var skill3 = GetChild("skill3", go);

        if (skill3 != null)
            skillObjectList[type].Add(new PassivitySkillObject(skill3));

        var skill4 = GetChild("skill4", go);

        if (skill4 != null)
            skillObjectList[type].Add(new PassivitySkillObject(skill4));

        var skill5 = GetChild("skill5", go);

        if (skill5 != null)
            skillObjectList[type].Add(new PassivitySkillObject(skill5));
    }

    public override void OnStart()
    {
        // Caches widgets by hierarchy path. OnShow uses skillUpgradePrompt, skillUpgradeEffect,
        // maxObj and unMaxObj without null checks, so those paths must exist.
        mask = GetChild("mask");
        skillUpgradeEffect = this.GetChild<UISpriteAnimation>("upeffect");
        skillUpgradePrompt = this.GetChild<UISprite>("effect");
        upgradeBtn = this.GetChild<UIButton>("upgradeBtn");
        upgradeContent = this.GetChild<UILabel>("upgradeBtn/Label");
        resetBtn = this.GetChild<UIButton>("resertBtn");
        descRoot = GetChild("skillDesc");
        maxObj = GetChild("skillDesc/Max");
        unMaxObj = GetChild("skillDesc/UnMax");
        sltSkillName = this.GetChild<UILabel>("skillDesc/Name");
        sltSkillLv = this.GetChild<UILabel>("skillDesc/lv");
        sltSkillCurDesc = this.GetChild<UILabel>("skillDesc/curDesc");
        sltSkillNextDesc = this.GetChild<UILabel>("skillDesc/UnMax/nextDesc");
        up_role_lv = this.GetChild<UILabel>("skillDesc/UnMax/roleLv");
        up_skill_lv = this.GetChild<UILabel>("skillDesc/UnMax/skillLv");
        up_skill_point = this.GetChild<UILabel>("skillDesc/UnMax/skillPoint");


        // Rows are added only for the type children that exist, keyed 0, 1 and 2 in that order.
        var type = GetChild("type1");
        if (type != null)
        {
            AddSkillObject(0, type);
        }

        type = GetChild("type2");
        if (type != null)
        {
            AddSkillObject(1, type);
        }

        type = GetChild("type3");
        if (type != null)
        {
            AddSkillObject(2, type);
        }

        helpBtn = this.GetChild<UISprite>("help");
    }

    public override void OnShow(params object[] args)
    {
        Active = true;

        if (mask != null)
        {
            mask.SetActive(false);
        }

        // Clears the selection and hides both effects and both requirement blocks until a skill is
        // selected.
        selectedSkillId = -1;
        skillUpgradePrompt.gameObject.SetActive(false);
        skillUpgradeEffect.gameObject.SetActive(false);
        maxObj.SetActive(false);
        unMaxObj.SetActive(false);

        // Each registration here has a matching removal in OnHide. The selection event is a static
        // field, so only the container that was shown last receives slot selections.
        Instance.Get<SkillManager>().RegistSVSPassivitySkillLockCallBack(OnPassivitySkillUnLock);
        Instance.Get<SkillManager>().RegistSVSPassivitySkillModifyCallBack(OnPassivitySkillModify);
        Instance.Get<SkillManager>().RegistResetSVSPassivityPointCallBack(OnPassivityResetSuccessCallBack);
        PassivitySkillObject.onSelectedEvent = OnSkillSelectedCallBack;

        if (ObjectManager.mRole != null)
        {
            // The binding lets SkillPointCallBack redraw the cost colour when the role's points
            // change.
            BindPropManager.BindProp(ObjectManager.mRole, "SVSSkillPoint", new BindCallBackDelelage(SkillPointCallBack), false);
        }

        // Slots are filled before the selection is reapplied, so the detail panel reads current
        // data.
        InitPassivitySkillObjectData();

        // If a selection exists after filling, OnSelected is invoked on it again.
        if (PassivitySkillObject.selectedObj != null)
        {
            PassivitySkillObject.selectedObj.OnSelected();
        }
    }

    public override void OnHide()
    {
        Active = false;

        Instance.Get<SkillManager>().UnRegistSVSPassivitySkillLockCallBack(OnPassivitySkillUnLock);
        Instance.Get<SkillManager>().UnRegistSVSPassivitySkillModifyCallBack(OnPassivitySkillModify);
        Instance.Get<SkillManager>().UnRegistResetSVSPassivityPointCallBack(OnPassivityResetSuccessCallBack);
        // Clearing the static handler stops slot selections from reaching this hidden container.
        PassivitySkillObject.onSelectedEvent = null;

        if (ObjectManager.mRole != null)
        {
            BindPropManager.UnBindProp(ObjectManager.mRole, "SVSSkillPoint", new BindCallBackDelelage(SkillPointCallBack));
        }

        // Deselects and clears the static selection so it does not carry over to the next show.
        if (PassivitySkillObject.selectedObj != null)
        {
            PassivitySkillObject.selectedObj.OnUnSelected();
            PassivitySkillObject.selectedObj = null;
        }

        // A pop step that is still running is stopped. ResetIconObject then puts the mask, slots,
        // description and upgrade button back to their idle state.
        if (TimerManager.IsHaveTimer("SVSPassivityIconPopEffect"))
        {
            TimerManager.DestroyTimer("SVSPassivityIconPopEffect");
        }

        ResetIconObject();
    }

    public override void OnDestroy()
    {
        this.upgradeBtn = null;
        this.upgradeContent = null;
        this.resetBtn = null;
        this.sltSkillName = null;
        this.sltSkillLv = null;
        this.sltSkillCurDesc = null;
        this.sltSkillNextDesc = null;
        this.up_role_lv = null;
        this.up_skill_lv = null;
        this.up_skill_point = null;
        this.maxObj = null;
        this.unMaxObj = null;
        // Clearing the map leaves every loop over it with nothing to visit, since they all run to
        // skillObjectList.Count.
        if (this.skillObjectList != null)
        {
            this.skillObjectList.Clear();
        }
        this.skillUpgradeEffect = null;
        this.skillUpgradePrompt = null;
        this.mask = null;
        this.descRoot = null;
        this.helpBtn = null;
    }

    /// <summary>
    /// Passed to CallViewFunc. Adds the upFlag 1 message to the SystemText view, and does nothing
    /// if the view is missing or of another type.
    /// </summary>
    private void Onclick_upFlag_1_CallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;
        SystemText targetView = view as SystemText;
        if (targetView != null)
        {
            PromptType pt1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt1.top = false;
            pt1.content = TextManager.GetString("sys_info_ps_upgrade_failed1");
            pt1.style = PromptType.Style.NONE;
            targetView.AddText(pt1);
        }
    }

    /// <summary>
    /// Same as the upFlag 1 handler but with the upFlag 2 text. OnClick follows it with a link tip
    /// for CapitalCopper.
    /// </summary>
    private void Onclick_upFlag_2_CallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;
        SystemText targetView = view as SystemText;
        if (targetView != null)
        {
            PromptType pt1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt1.top = false;
            pt1.content = TextManager.GetString("sys_strengthen_130003");
            pt1.style = PromptType.Style.NONE;
            targetView.AddText(pt1);
        }
    }

    /// <summary>
    /// Builds a two-button confirmation in SystemPrompt. Only the OK callback sends the reset
    /// request; a successful reset then reaches OnPassivityResetSuccessCallBack through the
    /// registered SkillManager callback.
    /// </summary>
    private void Onclick_resetBtn_CallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;
        SystemPrompt targetView = view as SystemPrompt;
        if (targetView != null)
        {
            PromptType pt1 = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            pt1.layer = 3;
            pt1.title = TextManager.GetUIString("UI30108");
            pt1.content = TextManager.GetString("sys_info_ps_reset_SVSskill");
            pt1.style = PromptType.Style.CANCEL;

            pt1.callback_ok = ((PromptType type) =>
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RESET_SVS_PASSIVE_SKILL);
            });

            targetView.UpdateContent(pt1);
        }
    }

    /// <summary>
    /// Routes a click to the upgrade, reset or help button, and otherwise offers it to each slot.
    /// Returning true marks the click as handled.
    /// </summary>
    public override bool OnClick(GameObject go)
    {
        if (go == upgradeBtn.gameObject)
        {
            // Click limits the button to one action per 0.3 s. A rejected click is still reported
            // as handled.
            if (Instance.Get<ButtonCoolTimerManager>().Click(upgradeBtn.gameObject, 0.3f))
            {
                if (upFlag == 0)
                {
                    // Requests an upgrade of the selected skill. The result comes back through the
                    // modify or unlock callbacks registered in OnShow.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_SVS_PASSIVE_SKILL_UPGRADE, selectedSkillId);
                    SoundControl.PlayUIAudio(UIPlaySound.SoundMode.SkillUpgrade);
                }
                else if (upFlag == 1)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(Onclick_upFlag_1_CallSystemText));
                }
                else if (upFlag == 2)
                {
                    if (!GUIManager.HasView<SystemText>())
                    {
                        GUIManager.ShowView<SystemText>();
                    }
                    GUIManager.CallViewFunc<SystemText>(new GUIManager.OnCallView(Onclick_upFlag_2_CallSystemText));
                    // With no link entry for CapitalCopper an alert is shown, and this is the one
                    // upgrade path that reports the click as unhandled.
                    var vo = LinkDataManager.GetLinkByTypeAndConfigID(1, "CapitalCopper");
                    if (vo == null)
                    {
                        PetTool.Alert(TextManager.GetUIString("UI210110"));
                        return false;
                    }
                    LinkTipPanel.Show(vo, upgradeBtn.transform.position, "SkillPanel", true);
                }
                else if (upFlag == 3)
                {
                    // Opens a confirmation whose OK callback, ConfirmQuit, opens the shop. Any
                    // existing SystemPrompt is destroyed first so this content is shown fresh.
                    string sPath = string.Empty;
                    sPath = TextManager.GetUIString("UIpay000022");
                    PromptType pt = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    pt.layer = 3;
                    pt.title = TextManager.GetUIString("UI50022");
                    pt.content = sPath;
                    pt.style = PromptType.Style.CANCEL;
                    pt.callback_ok = new PromptType.CallFunction(ConfirmQuit);
                    if (GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.DestroyView<SystemPrompt>();
                    }
                    GUIManager.ShowView<SystemPrompt>(pt);
                }
                else if (upFlag == 4)
                {
                    // Shows a link tip for the item the next grade costs. This happens only when a
                    // skill is selected and its grade info names a cost item.
                    if (selectedSkillId > 0)
                    {
                        var gradeInfo = SkillData.GetPassivitySkillGradeInfo(selectedSkillId);
                        if (gradeInfo != null && !string.IsNullOrEmpty(gradeInfo.costItemId))
                        {
                            var vo = LinkDataManager.GetLinkByTypeAndConfigID(1, gradeInfo.costItemId);
                            LinkTipPanel.Show(vo, upgradeBtn.transform.position, "SkillPanel", true);
                        }
                    }
                }
            }
            return true;
        }

        else if (go == resetBtn.gameObject)
        {
            if (!GUIManager.HasView<SystemPrompt>())
            {
                GUIManager.ShowView<SystemPrompt>();
            }
            GUIManager.CallViewFunc<SystemPrompt>(new GUIManager.OnCallView(Onclick_resetBtn_CallSystemText));
            return true;
        }

        else if (go == helpBtn.gameObject)
        {
            GUIManager.ShowView<HelpPanel>("PSkilltips");
            return true;
        }

        return OnClickPassivitySkillObject(go);
    }

    /// <summary>
    /// OK handler for the upFlag 3 prompt. It opens the shop only if the shop is not already shown.
    /// </summary>
    private void ConfirmQuit(PromptType data)
    {
        if (!GUIManager.HasView<ShopUIPanel>())
        {
            GUIManager.ShowView<ShopUIPanel>();
        }
    }

    /// <summary>
    /// Fills slot j of row i with SkillData.GetSVSPassivitySkill(i, j), so list position is the
    /// lookup key. Slots without data are hidden; slots with data are shown and given their skill.
    /// The Active checks avoid setting a state that already holds.
    /// </summary>
    private void InitPassivitySkillObjectData()
    {
        int count1 = skillObjectList.Count;
        for (int i = 0; i < count1; i++)
        {
            int count2 = skillObjectList[i].Count;
            for (int j = 0; j < count2; j++)
            {
                SkillData.PassiveSkill skillInfo = SkillData.GetSVSPassivitySkill(i, j);
                if (skillInfo == null)
                {
                    if (skillObjectList[i][j].Active)
                    {
                        skillObjectList[i][j].Active = false;
                    }
                    continue;
                }
                if (!skillObjectList[i][j].Active)
                {
                    skillObjectList[i][j].Active = true;
                }
                skillObjectList[i][j].OnShow(skillInfo);
            }
        }
    }

    /// <summary>
    /// Stops at the first slot whose OnClick claims the object, so at most one slot handles a
    /// click. False lets the caller treat the click as unhandled.
    /// </summary>
    private bool OnClickPassivitySkillObject(GameObject go)
    {
        int count1 = skillObjectList.Count;
        for (int i = 0; i < count1; i++)
        {
            int count2 = skillObjectList[i].Count;
            for (int j = 0; j < count2; j++)
            {
                if (skillObjectList[i][j] != null)
                {
                    if (skillObjectList[i][j].OnClick(go))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Server notice that a skill changed, carrying its position in args[0] as an int.
    /// </summary>
    private void OnPassivitySkillModify(params object[] args)
    {
        if (args == null)
            return;
        var skillPos = (int)args[0];
        // The found skill is passed as the only argument of OnPassivitySkillUnLock. If the lookup
        // fails, that handler and the effect both return at their null checks.
        SkillData.PassiveSkill skillInfo = SkillData.GetSVSPassivitySkill(skillPos);
        OnPassivitySkillUnLock(skillInfo);

        PassivitySkillUpgradeEffect(skillInfo);
    }

    private void OnPassivityResetSuccessCallBack(params object[] args)
    {
        IconPopEffect();
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_36);
    }

    /// <summary>
    /// Refreshes slots after a skill is unlocked or changed. args[0] must be a
    /// SkillData.PassiveSkill, or nothing happens.
    /// </summary>
    private void OnPassivitySkillUnLock(params object[] args)
    {
        if (args == null)
            return;

        SkillData.PassiveSkill skillInfo = args[0] as SkillData.PassiveSkill;
        if (skillInfo == null)
            return;

        //更新技能信息
        if (skillObjectList.ContainsKey(skillInfo.type))
        {
            // The count checks keep the index inside the row. For example, index 4 in a five-slot
            // row updates slot 4 only, because there is no slot 5.
            if (skillObjectList[skillInfo.type].Count > skillInfo.index)
            {
                skillObjectList[skillInfo.type][skillInfo.index].OnUpdate(skillInfo);
            }
            // The next slot in the same row is refreshed too, with its own current data, when that
            // slot exists and the lookup finds data.
            if (skillObjectList[skillInfo.type].Count > skillInfo.index + 1)
            {
                var preSkillInfo = SkillData.GetSVSPassivitySkill(skillInfo.type, skillInfo.index + 1);
                if (preSkillInfo != null)
                {
                    skillObjectList[skillInfo.type][skillInfo.index + 1].OnUpdate(preSkillInfo);
                }
            }
        }

        // The detail panel is redrawn only when the changed skill is the selected one.
        if (skillInfo.id == selectedSkillId)
        {
            OnSkillSelectedCallBack(skillInfo);
        }
        // At lv 1 the skill has just been learned, and the upgrade effect also plays.
        if (skillInfo.lv == 1)
        {
            PassivitySkillUpgradeEffect(skillInfo);
        }
    }

    /// <summary>
    /// Effective level is the base lv plus the soul bonus: lv 3 with _soulAddLvl 2 gives 5, and
    /// null gives 0. This number picks the description prop pack.
    /// </summary>
    public int GetSkillLvl(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo != null)
        {
            return skillInfo.lv + skillInfo._soulAddLvl;
        }
        return 0;
    }

    /// <summary>
    /// Shows the base level and appends the localized soul bonus text only when the bonus is
    /// positive, e.g. "Lv 3" followed by the UIFourStageSoul_6 text built with 2. Unlike
    /// GetSkillLvl it has no null check.
    /// </summary>
    public string GetSkillLvlStr(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo._soulAddLvl > 0)
        {
            return UtilTools.StringBuilder("Lv ", skillInfo.lv, TextManager.GetString("UIFourStageSoul_6", skillInfo._soulAddLvl));
        }
        else
        {
            return UtilTools.StringBuilder("Lv ", skillInfo.lv);
        }
    }

    /// <summary>
    /// Rebuilds the detail panel for a skill and recomputes upFlag and the upgrade button state. It
    /// is called by slot selection, by unlock refreshes and by skill-point changes.
    /// </summary>
    private void OnSkillSelectedCallBack(SkillData.PassiveSkill skill)
    {
        if (skill == null)
            return;
        // upFlag starts at 0 and the requirement checks below may override it. A null skill
        // returns before this line, leaving the previous upFlag and selection in place.
        upFlag = 0;
        selectedSkillId = skill.id;
        if (sltSkillName != null)
        {
            sltSkillName.text = skill.name;
        }
        if (sltSkillLv != null)
        {
            sltSkillLv.text = GetSkillLvlStr(skill);
        }
        if (sltSkillCurDesc != null)
        {
            // An unlearned skill (lv below 1) has no current effect text.
            if (skill.lv < 1)
            {
                sltSkillCurDesc.text = string.Empty;
            }
            else
            {
                // The prop pack id is id, an underscore, then the effective level. A skill with id
                // 101 at lv 3 with soul bonus 2 gives "101_5".
                sltSkillCurDesc.text = SkillDesc(skill.desc_, UtilTools.StringBuilder(skill.id, "_", GetSkillLvl(skill)));
            }
        }
        if (skill.Max)
        {
            maxObj.SetActive(true);
            unMaxObj.SetActive(false);
        }
        else
        {
            // With no grade info for the next level the skill is shown like a maxed one. The
            // method then returns before the upgrade button is updated.
            var gradeInfo = SkillData.GetPassivitySkillGradeInfo(skill);
            if (gradeInfo == null)
            {
                maxObj.SetActive(true);
                unMaxObj.SetActive(false);
                return;
            }
            maxObj.SetActive(false);
            unMaxObj.SetActive(true);

            if (null != sltSkillNextDesc)
            {
                // The next-level text uses the effective level plus one, which gives "101_6" in
                // the example above.
                sltSkillNextDesc.text = SkillDesc(skill.desc_, UtilTools.StringBuilder(skill.id, "_", GetSkillLvl(skill) + 1));
            }

            // up_role_lv is a Unity object, so this implicit bool test also fails for a destroyed
            // widget.
            if (up_role_lv)
            {
                up_role_lv.text = gradeInfo.roleLimitLv.ToString();

                if (ObjectManager.mRole != null)
                {
                    if (ObjectManager.mRole.mLevel >= gradeInfo.roleLimitLv)
                    {
                        up_role_lv.color = Color.white;
                    }
                    else
                    {
                        // A role level that is too low turns the requirement red and sets upFlag
                        // to 5.
                        upFlag = 5;
                        up_role_lv.color = Color.red;
                    }
                }
                else
                {
                    up_role_lv.color = Color.white;
                }
            }

            if (null != up_skill_lv)
            {
                // preSkillId is looked up even when it is zero. A missing prerequisite shows the
                // UI20153 text in white and sets no flag.
                var preSkill = SkillData.GetSVSPassivitySkill(gradeInfo.preSkillId);
                if (preSkill == null)
                {
                    up_skill_lv.text = TextManager.GetUIString("UI20153");
                    up_skill_lv.color = Color.white;
                }
                else
                {
                    up_skill_lv.text = UtilTools.StringBuilder(preSkill.name, " Lv", gradeInfo.preSkillLv);

                    // Compares against the prerequisite's base lv, not its effective level.
                    if (gradeInfo.preSkillLv > preSkill.lv)
                    {
                        upFlag = 5;
                        up_skill_lv.color = Color.red;
                    }
                    else
                    {
                        up_skill_lv.color = Color.white;
                    }
                }
            }

            if (null != up_skill_point)
            {
                up_skill_point.text = gradeInfo.costSkillPoint.ToString();

                if (ObjectManager.mRole != null)
                {
                    // This check runs last, so a shortfall in points sets upFlag 1 over any
                    // earlier 5.
                    if (ObjectManager.mRole.SVSSkillPoint >= gradeInfo.costSkillPoint)
                    {
                        up_skill_point.color = Color.white;
                    }
                    else
                    {
                        upFlag = 1;
                        up_skill_point.color = Color.red;
                    }
                }
                else
                {
                    up_skill_point.color = Color.white;
                }
            }
        }

        if (null != upgradeBtn)
        {
            // The button is enabled only for state 1 or 3. States 2, 3 and 4 use the UI210036
            // label; 0 and 1 use UI250007.
            int state = GetUpGradeBtnStateByPassivitySkill(skill);
            upgradeBtn.isEnabled = (state == 1 || state == 3);

            if (null != upgradeContent)
            {
                if (state == 2 || state == 3 || state == 4)
                {
                    upgradeContent.text = TextManager.GetUIString("UI210036");
                }
                else
                {
                    upgradeContent.text = TextManager.GetUIString("UI250007");
                }
            }
        }
    }

    /// <summary>
    /// Bound to the role's SVSSkillPoint property. Redraws the selected skill's panel so the cost
    /// colour and upFlag follow the new total, and returns when the selected id finds no skill.
    /// </summary>
    private void SkillPointCallBack(ZenvaLor.Interface.IGameSceneObj sceneObj)
    {
        SkillData.PassiveSkill curSkill = SkillData.GetSVSPassivitySkill(selectedSkillId);
        if (curSkill == null)
        {
            return;
        }

        OnSkillSelectedCallBack(curSkill);
    }

    /// <summary>
    /// Turns each value in the level's prop pack into red-marked text in key enumeration order,
    /// then formats the descID string with those values as arguments. The argument order must match
    /// the placeholders in the text. Returns an empty string when no pack exists.
    /// </summary>
    private string SkillDesc(string descID, string curPorpPackID)
    {
        string descStr = string.Empty;
        PropPack propPack = PropManager.GetSkillDescPropPack(curPorpPackID);
        if (propPack != null)
        {
            var count = propPack.Keys.Count;
            var array = new string[count];
            int i = 0;
            foreach (string key in propPack.Keys)
            {
                array[i] = LabelTool.RedString(propPack.GetPropValue(key).ToString());
                ++i;
            }
            descStr = TextManager.GetString(descID, array);
        }
        return descStr;
    }

    /// <summary>
    /// Plays the level-up effect on the slot of a learned skill (lv above 0) and pops the shared
    /// prompt sprite.
    /// </summary>
    private void PassivitySkillUpgradeEffect(SkillData.PassiveSkill skill)
    {
        if (skill == null)
        {
            return;
        }

        if (skill.lv == 0)
        {
            return;
        }

        if (skillUpgradeEffect != null)
        {
            int type = skill.type;
            int index = skill.index;
            List<PassivitySkillObject> objList = null;
            skillObjectList.TryGetValue(type, out objList);
            if (objList != null)
            {
                if (index >= 0 && index < objList.Count)
                {
                    PassivitySkillObject obj = objList[index];
                    if (obj != null && obj.transform != null && obj.transform.parent != null)
                    {
                        // The effect sits in the container's space, so the slot's position is
                        // offset by its row parent's local position.
                        skillUpgradeEffect.transform.localPosition = obj.position + obj.transform.parent.localPosition;
                        skillUpgradeEffect.gameObject.SetActive(true);
                        // The effect hides itself when it invokes m_callBack.
                        skillUpgradeEffect.m_callBack = (() =>
                        {
                            skillUpgradeEffect.gameObject.SetActive(false);
                        });
                        skillUpgradeEffect.Reset(1);
                    }
                }
            }
        }

        if (skillUpgradePrompt)
        {
            skillUpgradePrompt.gameObject.SetActive(true);
            // The prompt scales from zero to 1.5 times over 0.4 s. A 1 s timer then hides it and
            // sets its scale back to zero for the next run.
            CTweenScale cTween = TweenerManager.Instance.BeginScale(skillUpgradePrompt.gameObject, 0.4f, Vector3.one * 1.5f, string.Empty);
            cTween.from = Vector3.zero;
            cTween.to = Vector3.one * 1.5f;
            TimerManager.AddDelayTimer("SkillPanelxinfaUpgradePrompt", 1.0f, new TimerManager.TimerManagerHandler(OnSkillPanelxinfaUpgradePrompt));
        }
    }

    private void OnSkillPanelxinfaUpgradePrompt()
    {
        if (skillUpgradePrompt != null)
        {
            skillUpgradePrompt.gameObject.SetActive(false);
            skillUpgradePrompt.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Returns 4 for a maxed skill. Returns 1 or 3 when every requirement is met, 3 if the skill is
    /// already unlocked. Returns 2 when a learned skill misses the role or prerequisite level.
    /// Returns 0 for no skill, no role, no grade info, a missing prerequisite, or an unlearned
    /// skill that misses a requirement.
    /// </summary>
    private int GetUpGradeBtnStateByPassivitySkill(SkillData.PassiveSkill skill)
    {
        if (skill == null)
            return 0;

        if (skill.Max)
            return 4;

        if (ObjectManager.mRole == null)
            return 0;

        var gradeInfo = SkillData.GetPassivitySkillGradeInfo(skill);
        if (gradeInfo == null)
            return 0;

        if (ObjectManager.mRole.mLevel < gradeInfo.roleLimitLv)
        {
            return skill.lv > 0 ? 2 : 0;
        }

        // Only a positive preSkillId is checked here, while OnSkillSelectedCallBack labels the
        // prerequisite regardless.
        if (gradeInfo.preSkillId > 0)
        {
            var preSkill = SkillData.GetSVSPassivitySkill(gradeInfo.preSkillId);
            if (preSkill == null)
            {
                return 0;
            }

            if (gradeInfo.preSkillLv > preSkill.lv)
            {
                return skill.lv > 0 ? 2 : 0;
            }
        }

        if (skill.UnLock)
            return 3;

        return 1;
    }

    #region
    /// <summary>
    /// Cursor for the pop animation: len is the row count, i the row and j the slot. Other loops
    /// declare their own i and j, so only OnPassivityIconPopEffect moves these.
    /// </summary>
    private int len, i, j;
    /// <summary>
    /// Seconds gathered since the last pop, or since the pop sequence finished.
    /// </summary>
    private float count;
    /// <summary>
    /// Wait between pops. It starts at 0.3 s and drops by 0.1 s after each finished row.
    /// </summary>
    private float delay = 0.3f;
    private CTweener.Method method = CTweener.Method.BounceIn;
    private bool mbComleted;
    /// <summary>
    /// Explosion fade factor. StartSkillObjectExplosionEffect sets it to 1, and
    /// OnObjectExplosionEffect lowers it each frame.
    /// </summary>
    private float f = 1.0f;

    /// <summary>
    /// Starts the reset animation: hides the slots, description and upgrade button, shows the mask,
    /// and restarts the per-frame pop timer with fresh cursor state. A second call therefore begins
    /// again from the first slot.
    /// </summary>
    private void IconPopEffect()
    {
        HideEffectObject();

        if (mask != null)
        {
            mask.SetActive(true);
        }
        if (TimerManager.IsHaveTimer("SVSPassivityIconPopEffect"))
        {
            TimerManager.DestroyTimer("SVSPassivityIconPopEffect");
        }
        len = skillObjectList.Count;
        i = 0;
        j = 0;
        delay = 0.3f;
        count = 0.0f;
        method = CTweener.Method.BounceIn;
        mbComleted = false;
        TimerManager.AddTimerRepeat("SVSPassivityIconPopEffect", 0.0f, new TimerManager.TimerManagerHandler(OnPassivityIconPopEffect));
    }

    /// <summary>
    /// Per-frame step. With five-slot rows, row 0 pops one slot every 0.3 s with BounceIn, row 1
    /// every 0.2 s and row 2 every 0.1 s with EaseIn. After the last row it waits a further 0.3 s,
    /// then starts the gather and stops its own timer.
    /// </summary>
    private void OnPassivityIconPopEffect()
    {
        if (mbComleted)
        {
            count += Time.deltaTime;
            if (count > 0.3f)
            {
                GatherSkillObject();
                TimerManager.DestroyTimer("SVSPassivityIconPopEffect");
            }
            return;
        }

        count += Time.deltaTime;
        if (count < delay)
            return;

        count = 0.0f;
        if (skillObjectList[i][j] != null)
        {
            skillObjectList[i][j].PopEffect(delay, method);
        }
        // Moving j past the row's end starts the next row, so rows are visited in key order
        // 0..len-1.
        ++j;
        int count2 = skillObjectList[i].Count;
        if (j >= count2)
        {
            ++i;
            delay -= 0.1f;
            method = CTweener.Method.EaseIn;
            j = 0;
        }
        if (i >= len)
        {
            mbComleted = true;
            count = 0.0f;
        }
    }

    private void GatherSkillObject()
    {
        // Slot 2 of row 1 is the center that every slot moves to over 1 s. The explosion starts
        // 1.1 s later, once the move has ended.
        Transform centerTrans = skillObjectList[1][2].transform;
        int countType = skillObjectList.Count;
        for (int i = 0; i < countType; ++i)
        {
            int countSkill = skillObjectList[i].Count;
            for (int j = 0; j < countSkill; ++j)
            {
                if (skillObjectList[i][j] != null)
                {
                    skillObjectList[i][j].GatherToCenter(centerTrans, 1.0f);
                }
            }
        }
        if (TimerManager.IsHaveTimer("SVSPassivitySGatherSkillObject"))
        {
            TimerManager.DestroyTimer("SVSPassivitySGatherSkillObject");
        }
        TimerManager.AddTimer("SVSPassivitySGatherSkillObject", 1.1f, new TimerManager.TimerManagerHandler(OnPassivitySGatherSkillObject));
    }

    private void OnPassivitySGatherSkillObject()
    {
        StartSkillObjectExplosionEffect();
    }

    private void StartSkillObjectFireEffect(Action callback)
    {
        if (TimerManager.IsHaveTimer("PassivityStartSkillObjectFireEffect"))
        {
            TimerManager.DestroyTimer("PassivityStartSkillObjectFireEffect");
        }
        TimerManager.AddTimerRepeat("PassivityStartSkillObjectFireEffect", 0.0f, new TimerManager.TimerManagerHandler(OnSkillObjectFireEffect));
    }

    private void OnSkillObjectFireEffect()
    {
        float f = 1.0f;
        int countType = skillObjectList.Count;
        for (int i = 0; i < countType; ++i)
        {
            int countSkill = skillObjectList[i].Count;
            for (int j = 0; j < countSkill; ++j)
            {
                if (skillObjectList[i][j] != null)
                {
                    skillObjectList[i][j].FireEffect(f);
                }
            }
        }
        f -= Time.deltaTime;
        if (f < 0)
        {
            int countType2 = skillObjectList.Count;
            for (int i = 0; i < countType2; ++i)
            {
                int countSkill = skillObjectList[i].Count;
                for (int j = 0; j < countSkill; ++j)
                {
                    if (skillObjectList[i][j] != null)
                    {
                        skillObjectList[i][j].FireEffect(0.0f);
                    }
                }
            }
            TimerManager.DestroyTimer("PassivityStartSkillObjectFireEffect");
            if (TimerManager.IsHaveTimer("PassivityStartSkillObjectFireEffectWait"))
            {
                TimerManager.DestroyTimer("PassivityStartSkillObjectFireEffectWait");
            }
            TimerManager.AddTimer("PassivityStartSkillObjectFireEffectWait", 0.2f, new TimerManager.TimerManagerHandler(OnExplosionEffectWait));
        }
    }

    /// <summary>
    /// Spawns the ui_skill_chongzhi_1 effect on the center slot with a 350 offset on each axis, and
    /// logs a warning if it fails to load. The slots then fade on a per-frame timer.
    /// </summary>
    private void StartSkillObjectExplosionEffect()
    {
        Transform explosionTrans = skillObjectList[1][2].transform;
        Vector3 explosionPositionOffset = Vector3.zero;
        explosionPositionOffset.x = 350;
        explosionPositionOffset.y = 350;
        explosionPositionOffset.z = 350;
        Vector3 explosionRotation = Vector3.zero;
        explosionRotation.x = -1.0f;
        if (!UtilTools.InstantiateUIEffectLayer(explosionTrans, "ui_skill_chongzhi_1", explosionPositionOffset, explosionRotation, null, -1, 1))
        {
            LogSystem.LogWarning("Load ui_skill_chongzhi_1 failed!!!");
        }

        if (TimerManager.IsHaveTimer("SVSPassivityStartSkillObjectExplosionEffect"))
        {
            TimerManager.DestroyTimer("SVSPassivityStartSkillObjectExplosionEffect");
        }
        f = 1.0f;
        TimerManager.AddTimerRepeat("SVSPassivityStartSkillObjectExplosionEffect", 0.0f, new TimerManager.TimerManagerHandler(OnObjectExplosionEffect));
    }

    private void OnObjectExplosionEffect()
    {
        int countType = skillObjectList.Count;
        for (int i = 0; i < countType; ++i)
        {
            int countSkill = skillObjectList[i].Count;
            for (int j = 0; j < countSkill; ++j)
            {
                if (skillObjectList[i][j] != null)
                {
                    skillObjectList[i][j].ExplosionDisappear(f);
                }
            }
        }
        // f falls by five times the frame time, so the fade from 1 to 0 takes about 0.2 s. Slots
        // then get 0, and ResetIconObject runs 0.8 s later.
        f -= (Time.deltaTime * 5);
        if (f < 0)
        {
            int countType2 = skillObjectList.Count;
            for (int i = 0; i < countType2; ++i)
            {
                int countSkill = skillObjectList[i].Count;
                for (int j = 0; j < countSkill; ++j)
                {
                    if (skillObjectList[i][j] != null)
                    {
                        skillObjectList[i][j].ExplosionDisappear(0);
                    }
                }
            }
            TimerManager.DestroyTimer("SVSPassivityStartSkillObjectExplosionEffect");
            if (TimerManager.IsHaveTimer("SVSPassivityStartSkillObjectExplosionEffect"))
            {
                TimerManager.DestroyTimer("SVSPassivityStartSkillObjectExplosionEffectWait");
            }
            TimerManager.AddTimer("SVSPassivityStartSkillObjectExplosionEffectWait", 0.8f, new TimerManager.TimerManagerHandler(OnExplosionEffectWait));
        }
    }

    /// <summary>
    /// Final step of the reset animation.
    /// </summary>
    private void OnExplosionEffectWait()
    {
        ResetIconObject();
    }

    /// <summary>
    /// Hides every slot plus the description and upgrade button while the reset animation plays.
    /// ResetIconObject reverses this.
    /// </summary>
    private void HideEffectObject()
    {
        int countType = skillObjectList.Count;
        for (int i = 0; i < countType; ++i)
        {
            int countSkill = skillObjectList[i].Count;
            for (int j = 0; j < countSkill; ++j)
            {
                if (skillObjectList[i][j] != null)
                {
                    skillObjectList[i][j].HideObject();
                }
            }
        }
        if (descRoot != null)
        {
            descRoot.SetActive(false);
        }
        if (upgradeBtn != null)
        {
            upgradeBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns everything to the idle state: mask off, slots reset, description and upgrade button
    /// shown. Runs at the end of the explosion and from OnHide.
    /// </summary>
    private void ResetIconObject()
    {
        if (mask != null)
        {
            mask.SetActive(false);
        }

        int countType = skillObjectList.Count;
        for (int i = 0; i < countType; ++i)
        {
            int countSkill = skillObjectList[i].Count;
            for (int j = 0; j < countSkill; ++j)
            {
                if (skillObjectList[i][j] != null)
                {
                    skillObjectList[i][j].Reset();
                }
            }
        }
        if (descRoot != null)
        {
            descRoot.SetActive(true);
        }
        if (upgradeBtn != null)
        {
            upgradeBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sums capitalAmount over grades 1 to lv, so lv 3 with amounts 10, 20 and 30 gives 60. Grades
    /// without info add nothing, and a null or locked skill gives 0.
    /// </summary>
    private int GiveBackOnePassiveSkill(SkillData.PassiveSkill skill)
    {
        if (skill == null || !skill.UnLock)
        {
            return 0;
        }
        int level = skill.lv;
        int beValue = 0;
        for (int i = 1; i <= level; ++i)
        {
            var gradeInfo = SkillData.GetPassivitySkillGradeInfo(skill.id, i);
            if (gradeInfo != null)
            {
                beValue += gradeInfo.capitalAmount;
            }
        }
        return beValue;
    }
    #endregion
}
