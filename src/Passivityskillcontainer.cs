/*
 * Runs the passive-skill panel: OnStart caches child widgets and builds skillObjectList, which
 * holds up to five PassivitySkillObject slots per skill type group. OnShow registers SkillManager
 * callbacks, binds the role's SkillPoint property and fills every slot from SkillData, and OnHide
 * undoes each of those steps. Selecting a slot routes through OnSkillSelectedCallBack, which fills
 * the detail labels and sets upFlag; OnClick then reads upFlag to decide what the upgrade button
 * does. A successful reset starts a timer-driven chain: icons pop in sequence, gather onto one
 * slot, explode, and ResetIconObject restores the panel. The fields len, i, j, count, delay,
 * method, mbComleted and f carry that chain's state between timer ticks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenvaLor.Interface;
/// <summary>
/// 被动技能
/// </summary>
public class PassivityskillContainer : SkillContainer
{
    private UIButton upgradeBtn;  //升级
    private UILabel upgradeContent;
    private UIButton resetBtn;    //重置

    private UILabel sltSkillName; //名字
    private UILabel sltSkillLv;   //当前等级
    private UILabel sltSkillCurDesc;
    private UILabel sltSkillNextDesc;
    private UILabel up_role_lv;
    private UILabel up_skill_lv;
    private UILabel up_skill_point;
    private UILabel up_item_cost;
    private UILabel up_capital_type;
    private UILabel up_capital_count;
    private GameObject maxObj;
    private GameObject unMaxObj;

    private UISpriteAnimation skillUpgradeEffect=null;
    private UISprite skillUpgradePrompt=null;

    /// <summary>
    /// Keyed by skill type (0, 1, 2 from the type1, type2 and type3 children); each list holds the
    /// slots in skill1..skill5 order, so a list position matches the index passed to
    /// SkillData.GetPassivitySkill(type, index). The loops below index keys by position 0..Count-1,
    /// so the keys must run contiguously from 0.
    /// </summary>
    private DictionaryEx<int, List<PassivitySkillObject>> skillObjectList = new DictionaryEx<int, List<PassivitySkillObject>>();
    /// <summary>
    /// OnSkillSelectedCallBack also sets 5 when the role level or the prerequisite skill level is
    /// too low, and OnClick has no branch for 5. Each failed check overwrites the previous value,
    /// so the last failing check wins: a role short of both skill points and copper ends with 2.
    /// </summary>
    private int upFlag = 0; //0升级,1技能点,2铜币,3元宝,4物品不足
    /// <summary>
    /// -1 means no selection. OnShow resets it, and the item-shortage branch of OnClick acts only
    /// when it is above 0.
    /// </summary>
    private int selectedSkillId = -1;

    private GameObject mask;
    private GameObject descRoot;   //技能描述根节点
    private UISprite helpBtn;

    /// <summary>
    /// delay, method, len, i, j, count and mbComleted belong to the icon pop timer; IconPopEffect
    /// resets them before each run, and delay drops by 0.1 after each type group.
    /// </summary>
    private float delay = 0.3f;
    private CTweener.Method method = CTweener.Method.BounceIn;
    bool mbComleted = false;
    private int len = 0;
    private int i = 0, j = 0;
    private float count = 0.0f;
    /// <summary>
    /// Shared fade value for the explosion timer; StartSkillObjectExplosionEffect sets it back to 1
    /// before each run.
    /// </summary>
    float f = 1.0f;

    public PassivityskillContainer(GameObject go) : base(go) { }
    /// <summary>
    /// Only drops widget references; OnDestroy does the same and also empties skillObjectList.
    /// </summary>
    ~PassivityskillContainer()
    {
        upgradeBtn = null;
        upgradeContent = null;
        resetBtn = null;
        sltSkillName = null;
        sltSkillLv = null;
        sltSkillCurDesc = null;
        sltSkillNextDesc = null;
        up_role_lv = null;
        up_skill_lv = null;
        up_skill_point = null;
        up_item_cost = null;
        up_capital_type = null;
        up_capital_count = null;
        maxObj = null;
        unMaxObj = null;

        skillUpgradeEffect = null;
        skillUpgradePrompt = null;
        mask = null;
        descRoot = null;
        helpBtn = null;
    }

    /// <summary>
    /// Replaces any list already stored for the type with a fresh one, then appends only the
    /// children named skill1..skill5 that exist. If skill2 is absent, skill3 lands at index 1,
    /// which shifts the slot-to-SkillData index mapping. A null go leaves an empty list registered
    /// under the key.
    /// </summary>
    private void AddSkillObject(int type, GameObject go)
    {
        skillObjectList[type] = new List<PassivitySkillObject>();
        if (null == go)
            return;

        GameObject obj = GetChild("skill1", go);
        if (null != obj)
            skillObjectList[type].Add(new PassivitySkillObject(obj));
        obj = GetChild("skill2", go);
        if (null != obj)
            skillObjectList[type].Add(new PassivitySkillObject(obj));
        obj = GetChild("skill3", go);
        if (null != obj)
            skillObjectList[type].Add(new PassivitySkillObject(obj));
        obj = GetChild("skill4", go);
        if (null != obj)
            skillObjectList[type].Add(new PassivitySkillObject(obj));
        obj = GetChild("skill5", go);
        if (null != obj)
            skillObjectList[type].Add(new PassivitySkillObject(obj));
    }

    /// <summary>
    /// Child paths are relative to the container's root; a group whose typeN child is absent gets
    /// no key at all in skillObjectList.
    /// </summary>
    public override void OnStart()
    {
        mask = GetChild("mask");
        skillUpgradeEffect = GetChild<UISpriteAnimation>("upeffect");
        skillUpgradePrompt = GetChild<UISprite>("effect");

        upgradeBtn = GetChild<UIButton>("upgradeBtn");
        upgradeContent = GetChild<UILabel>("upgradeBtn/Label");
        resetBtn = GetChild<UIButton>("resertBtn");
        descRoot = GetChild("skillDesc");
        maxObj = GetChild("skillDesc/Max");
        unMaxObj = GetChild("skillDesc/UnMax");
        sltSkillName = GetChild<UILabel>("skillDesc/Name");
        sltSkillLv = GetChild<UILabel>("skillDesc/lv");
        sltSkillCurDesc = GetChild<UILabel>("skillDesc/curDesc");
        sltSkillNextDesc = GetChild<UILabel>("skillDesc/UnMax/nextDesc");
        up_role_lv = GetChild<UILabel>("skillDesc/UnMax/roleLv");
        up_skill_lv = GetChild<UILabel>("skillDesc/UnMax/skillLv");
        up_skill_point = GetChild<UILabel>("skillDesc/UnMax/skillPoint");
        up_item_cost = GetChild<UILabel>("skillDesc/UnMax/item");
        up_capital_type = GetChild<UILabel>("skillDesc/UnMax/capitalType");
        up_capital_count = GetChild<UILabel>("skillDesc/UnMax/capitalAmount");

        GameObject go = GetChild("type1");
        if (null != go)
            AddSkillObject(0, go);
        go = GetChild("type2");
        if (null != go)
            AddSkillObject(1, go);
        go = GetChild("type3");
        if (null != go)
            AddSkillObject(2, go);
        helpBtn = GetChild<UISprite>("help");
    }

    /// <summary>
    /// The order matters: selection and effects are cleared first, callbacks and the SkillPoint
    /// binding are attached, and only then are the slots filled. Any slot still marked as the
    /// static selection is re-selected afterwards so the detail panel shows the fresh data.
    /// </summary>
    public override void OnShow(params object[] args)
    {
        Active = true;
        if (null != mask)
            mask.SetActive(false);
        selectedSkillId = -1;
        // These four objects are dereferenced without null checks, so the prompt, effect, Max and
        // UnMax children must exist under the container.
        skillUpgradePrompt.gameObject.SetActive(false);
        skillUpgradeEffect.gameObject.SetActive(false);
        maxObj.SetActive(false);
        unMaxObj.SetActive(false);
       
        //regist 
        Instance.Get<SkillManager>().RegistPassivitySkillLockCallBack(OnPassivitySkillUnLock);
        Instance.Get<SkillManager>().RegistPassivitySkillModifyCallBack(OnPassivitySkillModify);
        Instance.Get<SkillManager>().RegistResetPassivityPointCallBack(OnPassivityResetSuccessCallBack);

        // onSelectedEvent is static and shared by every PassivitySkillObject. Each OnShow
        // overwrites it and OnHide sets it to null, so only one shown container receives selection
        // events.
        PassivitySkillObject.onSelectedEvent = OnSkillSelectedCallBack;

        //Bind
        if (null != ObjectManager.mRole)
            BindPropManager.BindProp(ObjectManager.mRole, "SkillPoint", SkillPointCallBack);
        InitPassivitySkillObjectData();

        if (null != PassivitySkillObject.selectedObj)
            PassivitySkillObject.selectedObj.OnSelected();
    }

    /// <summary>
    /// Mirrors OnShow: it unregisters the same three callbacks, unbinds SkillPoint and clears the
    /// static selection. It then stops the pop timer and resets the icons, so hiding mid-animation
    /// does not leave the mask up or the icons hidden.
    /// </summary>
    public override void OnHide()
    {
        Active = false;
        //unRegist 

        Instance.Get<SkillManager>().UnRegistPassivitySkillLockCallBack(OnPassivitySkillUnLock);
        Instance.Get<SkillManager>().UnRegistPassivitySkillModifyCallBack(OnPassivitySkillModify);
        Instance.Get<SkillManager>().UnRegistResetPassivityPointCallBack(OnPassivityResetSuccessCallBack);

        PassivitySkillObject.onSelectedEvent = null;

        // unbind
        if (null != ObjectManager.mRole)
            BindPropManager.UnBindProp(ObjectManager.mRole, "SkillPoint", SkillPointCallBack);
        if (null != PassivitySkillObject.selectedObj)
        {
            PassivitySkillObject.selectedObj.OnUnSelected();
            PassivitySkillObject.selectedObj = null;
        }
        if (TimerManager.IsHaveTimer("PassivityIconPopEffect"))
            TimerManager.DestroyTimer("PassivityIconPopEffect");
        ResetIconObject();
    }

    /// <summary>
    /// Clears the slot map as well as the widget references, so OnShow after this has no slots to
    /// fill.
    /// </summary>
    public override void OnDestroy()
    {
        upgradeBtn = null;
        upgradeContent = null;
        resetBtn = null;
        sltSkillName = null;
        sltSkillLv = null;
        sltSkillCurDesc = null;
        sltSkillNextDesc = null;
        up_role_lv = null;
        up_skill_lv = null;
        up_skill_point = null;
        up_item_cost = null;
        up_capital_type = null;
        up_capital_count = null;
        maxObj = null;
        unMaxObj = null;
        if (null != skillObjectList)
            skillObjectList.Clear();

        skillUpgradeEffect = null;
        skillUpgradePrompt = null;
        mask = null;
        descRoot = null;
        helpBtn = null;
    }
    static PromptType.CallFunction wy;
    /// <summary>
    /// Callback for GUIManager.CallViewFunc, used when upFlag is 1. It takes a PromptType from the
    /// pool, sets it as a non-top, unstyled line and appends it to the SystemText view; views of
    /// any other type are ignored.
    /// </summary>
    private void Onclick_upFlag_1_CallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;
        SystemText _view = view as SystemText;
        if (_view != null)
        {
            PromptType par = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            par.top = false;
            par.content = TextManager.GetString("sys_info_ps_upgrade_failed1");
            par.style = PromptType.Style.NONE;
            _view.AddText(par);
        }
    }

	/// <summary>
	/// Same pattern as the upFlag 1 callback, but with the text shown for upFlag 2 (not enough
	/// copper).
	/// </summary>
	private void Onclick_upFlag_2_CallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;
        SystemText _view = view as SystemText;
        if (_view != null)
        {
            PromptType par = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            par.top = false;
            par.content = TextManager.GetString("sys_strengthen_130003");
            par.style = PromptType.Style.NONE;
            _view.AddText(par);
        }
    }
	
	/// <summary>
	/// Fills the SystemPrompt with a confirm/cancel dialog whose content is formatted with the
	/// total from GiveBackPassiveSkillCost. OK only sends the reset request; the panel changes
	/// later, when SkillManager invokes OnPassivityResetSuccessCallBack.
	/// </summary>
	private void Onclick_resetBtn_CallSystemText(IView view, params object[] args)
    {
        if (view == null)
            return;
        SystemPrompt _view = view as SystemPrompt;
        if (null != _view)
        {
            PromptType par = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
            par.layer = 3;
            par.title = TextManager.GetUIString("UI30108");
            par.content = TextManager.GetString("sys_info_ps_reset_success1", GiveBackPassiveSkillCost());
            par.style = PromptType.Style.CANCEL;
            par.callback_ok = (PromptType type) =>
            {
                GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_RESET_PASSIVE_SKILL);
            };

            _view.UpdateContent(par);
        }
    }


    /// <summary>
    /// Checks the upgrade, reset and help buttons in turn, then offers the click to the skill
    /// slots. The return value tells the caller whether this container consumed the click.
    /// </summary>
    public override bool OnClick(GameObject go)
    {

        if (go == upgradeBtn.gameObject)
        {//升级
            // Acts only when the cooldown manager's Click accepts this button with a 0.3f
            // interval; a rejected press still returns true, so the click counts as handled.
            if (Instance.Get<ButtonCoolTimerManager>().Click(upgradeBtn.gameObject, 0.3f))
            {
                if (upFlag == 0)
                {
                    // Sends the upgrade request for selectedSkillId. The new level arrives through
                    // OnPassivitySkillModify, not from this call.
                    GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_PASSIVE_SKILL_UPGRADE, selectedSkillId);
                    SoundControl.PlayUIAudio(UIPlaySound.SoundMode.SkillUpgrade);
                }
                else if (upFlag == 1)//1技能点
                {
                    if (!GUIManager.HasView<SystemText>())
                        GUIManager.ShowView<SystemText>();
                    GUIManager.CallViewFunc<SystemText>(Onclick_upFlag_1_CallSystemText);
                }
                else if (upFlag == 2)//2铜币
                {
                    if (!GUIManager.HasView<SystemText>())
                        GUIManager.ShowView<SystemText>();
                    GUIManager.CallViewFunc<SystemText>(Onclick_upFlag_2_CallSystemText);

                    // Looks up the acquisition link for copper (link type 1, config
                    // "CapitalCopper"). If there is none, it alerts and returns false, so this
                    // upgrade-button click is reported as not handled.
                    LinkVo vo = LinkDataManager.GetLinkByTypeAndConfigID(1, "CapitalCopper");
                    if (vo == null)
                    {
                        PetTool.Alert(TextManager.GetUIString("UI210110")); //还不开启铜币获取途径
                        return false;
                    }
                    LinkTipPanel.Show(vo, this.upgradeBtn.transform.position, "SkillPanel");
                }
                else if (upFlag == 3)//3元宝
                {
                    string content = string.Empty;
                    content = TextManager.GetUIString("UIpay000022");
                    PromptType des = PoolManager.PopObject<PromptType>(PoolObjType.PromptType);
                    des.layer = 3;
                    des.title = TextManager.GetUIString("UI50022");
                    des.content = content;
                    des.style = PromptType.Style.CANCEL;
                    des.callback_ok = ConfirmQuit;
                    // Destroys any existing SystemPrompt first so that ShowView creates a new one
                    // with des. Its OK button opens the shop through ConfirmQuit.
                    if (GUIManager.HasView<SystemPrompt>())
                    {
                        GUIManager.DestroyView<SystemPrompt>();
                    }
                    GUIManager.ShowView<SystemPrompt>(des);
                }
                else if (upFlag == 4 && selectedSkillId > 0)// 4物品
                {
                    // Uses the grade info for the selected skill's next upgrade to find the cost
                    // item and shows that item's acquisition link at the button.
                    PassiveSkillGradeInfo upgradeInfo = SkillData.GetPassivitySkillGradeInfo(selectedSkillId);
                    if (upgradeInfo != null && !string.IsNullOrEmpty(upgradeInfo.costItemId))
                    {
                        LinkVo vo = LinkDataManager.GetLinkByTypeAndConfigID(1, upgradeInfo.costItemId);
                        LinkTipPanel.Show(vo, this.upgradeBtn.transform.position,"SkillPanel");
                    }
                }
            }
            return true;
        }
        else if (go == resetBtn.gameObject)
        {//重置技能点
            if (!GUIManager.HasView<SystemPrompt>())
                GUIManager.ShowView<SystemPrompt>();
            GUIManager.CallViewFunc<SystemPrompt>(Onclick_resetBtn_CallSystemText);
            return true;
        }
        else if (go == helpBtn.gameObject)
        {//show help panel
            GUIManager.ShowView<HelpPanel>("PSkilltips");
            return true;
        }

        // Not one of the panel buttons, so each slot gets a chance to claim the click.
        return OnClickPassivitySkillObject(go);
    }


    // 元宝不足跳转到商城
    void ConfirmQuit(PromptType data)
    {
        // Opens the shop only if it is not already open; the PromptType argument is not read.
        if (!GUIManager.HasView<ShopUIPanel>())
            GUIManager.ShowView<ShopUIPanel>();
    }

    /// <summary>
    /// Calls SkillData.GetPassivitySkill(type, slot) for every slot position. Slots with no
    /// configured skill are deactivated and the rest are activated and shown; with three skills
    /// configured for a group of five slots, slots 3 and 4 are hidden.
    /// </summary>
    private void InitPassivitySkillObjectData()
    {
        int len = skillObjectList.Count;

        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;

            for (int j = 0; j < skillCount; ++j)
            {
                //根据类型组装数据
                SkillData.PassiveSkill skill = SkillData.GetPassivitySkill(i, j);
                if (null == skill)
                {
                    // Active is checked before it is assigned, so unchanged slots are left alone.
                    if (skillObjectList[i][j].Active)
                        skillObjectList[i][j].Active = false;
                    continue;
                }

                if (!skillObjectList[i][j].Active)
                    skillObjectList[i][j].Active = true;

                skillObjectList[i][j].OnShow(skill);
            }
        }
    }

    /// <summary>
    /// 被动技能对接点击技能回调
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    private bool OnClickPassivitySkillObject(GameObject go)
    {
        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                if (null == skillObjectList[i][j])
                    continue;

                if (skillObjectList[i][j].OnClick(go))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 被动技能有修改
    /// </summary>
    /// <param name="args"></param>
    private void OnPassivitySkillModify(params object[] args)
    {
        if (null == args)
            return;
        int id = (int)args[0];
        SkillData.PassiveSkill skill = SkillData.GetPassivitySkill(id);
        OnPassivitySkillUnLock(skill);
        PassivitySkillUpgradeEffect(skill);
    }

    /// <summary>
    /// 重置技能成功
    /// </summary>
    /// <param name="args"></param>
    private void OnPassivityResetSuccessCallBack(params object[] args)
    {
        IconPopEffect();
        SoundControl.PlayUIAudio(UIPlaySound.SoundMode.system_remind_all_36);
    }

    /// <summary>
    /// 被动技能某一项 解锁回调
    /// </summary>
    /// <param name="args"></param>
    private void OnPassivitySkillUnLock(params object[] args)
    {
        if (null == args)
            return;

        SkillData.PassiveSkill skill = args[0] as SkillData.PassiveSkill;

        if (null == skill)
            return;

        if (skillObjectList.ContainsKey(skill.type))
        {
            //更新被动技能
            if (skillObjectList[skill.type].Count > skill.index)
                skillObjectList[skill.type][skill.index].OnUpdate(skill);
            // 更新下一个激活的被动技能
            if (skillObjectList[skill.type].Count > skill.index + 1)
            {
                SkillData.PassiveSkill nSkill = SkillData.GetPassivitySkill(skill.type, skill.index + 1);
                if (null != nSkill)
                    skillObjectList[skill.type][skill.index + 1].OnUpdate(nSkill);
            }
        }
        // Redraws the detail panel only when the changed skill is the selected one.
        if (skill.id == selectedSkillId)//更新选中技能
        {
            OnSkillSelectedCallBack(skill);
        }
        // Level 1 here is the first learned level, which gets the same effect as an upgrade.
        if (skill.lv == 1)
        {//加载升级特效
            PassivitySkillUpgradeEffect(skill);
        }
    }

    /// <summary>
    /// skillobject被点击回掉
    /// </summary>
    /// <param name="skill"></param>
    private void OnSkillSelectedCallBack(SkillData.PassiveSkill skill)
    {
        if (null == skill)
            return;
        upFlag = 0;
        selectedSkillId = skill.id;

        if (null != sltSkillName)
            sltSkillName.text = skill.name;
        if (null != sltSkillLv)
            sltSkillLv.text = GetSkillLvlStr(skill);
        if (null != sltSkillCurDesc)
        {
            // An unlearned skill (lv below 1) has no current effect text. Descriptions are keyed
            // by the skill id and the effective level from GetSkillLvl: id 3001 at lv 2 with
            // _soulAddLvl 1 uses level 3 for the current text and level 4 for the next.
            if (skill.lv < 1)
                sltSkillCurDesc.text = string.Empty;
            else
                sltSkillCurDesc.text = SkillDesc(skill.desc_, UtilTools.StringBuilder(skill.id, "_", GetSkillLvl(skill)));
        }
        if (skill.Max)
        {
            maxObj.SetActive(true);
            unMaxObj.SetActive(false);
        }
        else
        {
            PassiveSkillGradeInfo gradeInfo = SkillData.GetPassivitySkillGradeInfo(skill);
            if (null == gradeInfo)
            {
                maxObj.SetActive(true);
                unMaxObj.SetActive(false);
                return;
            }

            maxObj.SetActive(false);
            unMaxObj.SetActive(true);

            if (null != sltSkillNextDesc)
                sltSkillNextDesc.text = SkillDesc(skill.desc_, UtilTools.StringBuilder(skill.id, "_", GetSkillLvl(skill) + 1));
            if (null != up_role_lv)
            {
                // The required role level always shows; red and upFlag 5 mark a role below it.
                // With no role loaded, it shows white and is not checked.
                up_role_lv.text = gradeInfo.roleLimitLv.ToString();
                if (null != ObjectManager.mRole)
                {
                    //role lv
                    if (ObjectManager.mRole.mLevel >= gradeInfo.roleLimitLv)
                    {
                        up_role_lv.color = Color.white;
                    }
                    else
                    {
                        upFlag = 5;
                        up_role_lv.color = Color.red;
                    }
                }
                else
                    up_role_lv.color = Color.white;
            }


            if (null != up_skill_lv)
            {
                // When the prerequisite id does not resolve to a skill, the requirement shows the
                // placeholder text "UI20153" in white and is not checked.
                SkillData.PassiveSkill preSkill = SkillData.GetPassivitySkill(gradeInfo.preSkillId);
                if (null == preSkill)
                {
                    up_skill_lv.text = TextManager.GetUIString("UI20153");
                    up_skill_lv.color = Color.white;
                }
                else
                {
                    up_skill_lv.text = UtilTools.StringBuilder(preSkill.name, " Lv", gradeInfo.preSkillLv);

                    //pre skill lv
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
            //skill point
            if (null != up_skill_point)
            {
                // Compares the role's SkillPoint with the grade's costSkillPoint; a shortfall sets
                // upFlag 1. The bound SkillPointCallBack re-runs this method when points change.
                up_skill_point.text = gradeInfo.costSkillPoint.ToString();
                if (null != ObjectManager.mRole)
                {
                    if (ObjectManager.mRole.SkillPoint >= gradeInfo.costSkillPoint)
                        up_skill_point.color = Color.white;
                    else
                    {
                        upFlag = 1;
                        up_skill_point.color = Color.red;
                    }
                }
                else
                    up_skill_point.color = Color.white;
            }


            if (null != up_item_cost)
            {
                // When historyMaxLv is above lv, no item cost is shown or checked, the same as for
                // a grade with no costItemId, so upFlag cannot become 4 for such a level.
                if (skill.historyMaxLv > skill.lv)
                {
                    up_item_cost.text = TextManager.GetUIString("UI20153");
                    up_item_cost.color = Color.white;
                }
                else if (string.IsNullOrEmpty(gradeInfo.costItemId))
                {
                    up_item_cost.text = TextManager.GetUIString("UI20153");
                    up_item_cost.color = Color.white;
                }
                else 
                {
                    up_item_cost.text = UtilTools.StringBuilder(TextManager.GetNameString(gradeInfo.costItemId), " * ", gradeInfo.costItemCount);


                    // Counts held items of kind "ToolItem" with the cost item id; fewer than
                    // costItemCount sets upFlag 4.
                    int itemHasCount = PackageDataManager.Instance.GetCertainKindItemCount("ToolItem", gradeInfo.costItemId);
                    if (itemHasCount < gradeInfo.costItemCount)
                    {
                        upFlag = 4;
                        up_item_cost.color = Color.red;
                    }
                    else
                        up_item_cost.color = Color.white;
                }
            }
            // capitalType 0 uses the copper label; any other value uses the second label.
            if (null != up_capital_type)
                up_capital_type.text = gradeInfo.capitalType == 0 ? TextManager.GetUIString("UI30102") : TextManager.GetUIString("UI250009");

            if (null != up_capital_count)
            {
                up_capital_count.text = gradeInfo.capitalAmount.ToString();

                // Type 0 compares MGold with the amount (upFlag 2) and type 1 compares MIngot
                // (upFlag 3); any other type is displayed but never checked.
                if (gradeInfo.capitalType == 0)
                {
                    if (Instance.Get<MoneyData>().MGold < gradeInfo.capitalAmount)
                    {
                        upFlag = 2;
                        up_capital_count.color = Color.red;
                    }
                    else
                        up_capital_count.color = Color.white;
                }
                else if (gradeInfo.capitalType == 1)
                {
                    if (Instance.Get<MoneyData>().MIngot < gradeInfo.capitalAmount)
                    {
                        upFlag = 3;
                        up_capital_count.color = Color.red;
                    }
                    else
                        up_capital_count.color = Color.white;
                }
            }
        }
        // up btn state
        if (null != upgradeBtn)
        {
            // The state code ignores skill points, items and currency, so the button can stay
            // enabled when upFlag is non-zero; pressing it then shows the shortage instead of
            // sending a request.
            int state = GetUpGradeBtnStateByPassivitySkill(skill);
            upgradeBtn.isEnabled = (state == 1 || state == 3);

            if (null != upgradeContent)
            {
                if (state == 2 || state == 3 || state == 4)
                    upgradeContent.text = TextManager.GetUIString("UI210036");
                else
                    upgradeContent.text = TextManager.GetUIString("UI250007");
            }
        }
    }

    /// <summary>
    /// 技能等级(含附加等级)
    /// </summary>
    /// <param name="skillInfo"></param>
    public int GetSkillLvl(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo != null)
        {
            return skillInfo.lv + skillInfo._soulAddLvl;
        }
        return 0;
    }


    /// <summary>
    /// 技能等级显示文本
    /// </summary>
    public string GetSkillLvlStr(SkillData.PassiveSkill skillInfo)
    {
        if (skillInfo._soulAddLvl > 0)
        {
            return UtilTools.StringBuilder("Lv ", skillInfo.lv, TextManager.GetString("UIFourStageSoul_6", skillInfo._soulAddLvl));
        }
        return UtilTools.StringBuilder("Lv ", skillInfo.lv);
    }

    /// <summary>
    /// skill point callback
    /// </summary>
    /// <param name="sceneObj"></param>
    private void SkillPointCallBack(IGameSceneObj sceneObj)
    {
        SkillData.PassiveSkill skill = SkillData.GetPassivitySkill(selectedSkillId);
        if (null == skill)
            return;

        OnSkillSelectedCallBack(skill);
    }

    /// <summary>
    /// 技能描述
    /// </summary>
    /// <param name="descID"></param>
    /// <param name="curPorpPackID"></param>
    /// <returns></returns>
    private string SkillDesc(string descID, string curPorpPackID)
    {
        string skillDesc = string.Empty;
        PropPack skillDescPropPack = PropManager.GetSkillDescPropPack(curPorpPackID);
        if (skillDescPropPack != null)
        {
            int skillDescCount = skillDescPropPack.Keys.Count;

            string[] skillDescArray = new string[skillDescCount];

            int index = 0;
            foreach (string propKey in skillDescPropPack.Keys)
            {
                skillDescArray[index] = LabelTool.RedString(skillDescPropPack.GetPropValue(propKey).ToString());
                index++;
            }

            skillDesc = TextManager.GetString(descID, skillDescArray);


        }

        return skillDesc;
    }


    /// <summary>
    /// Unlearned skills (lv 0) get no effect. The animation is placed at the slot's position plus
    /// its parent's local position, which puts it in the container's space relative to its centre.
    /// It hides itself through m_callBack when playback ends.
    /// </summary>
    void PassivitySkillUpgradeEffect(SkillData.PassiveSkill skill)
    {
        if (skill == null) return;
        if (skill.lv == 0)
        {//没有习得
            return;
        }
        //技能习得加载特效,
        if (null != skillUpgradeEffect)
        {
            int type = skill.type;
            int index = skill.index;
            List<PassivitySkillObject> lst = null;
            skillObjectList.TryGetValue(type, out lst);
            if (lst != null)
            {
                if (index >= 0 && index < lst.Count)
                {
                    PassivitySkillObject skillobj = lst[index];
                    if (skillobj != null && skillobj.transform != null && skillobj.transform.parent != null)
                    {
                        skillUpgradeEffect.transform.localPosition = (skillobj.position + skillobj.transform.parent.localPosition); //相对中心位置
                        skillUpgradeEffect.gameObject.SetActive(true);
                        skillUpgradeEffect.m_callBack = delegate() { skillUpgradeEffect.gameObject.SetActive(false); };
                        skillUpgradeEffect.Reset(1);
                    }
                }
            }
        }
        // The prompt scales from zero to 1.5 over 0.4 seconds. The one-second timer hides it and
        // sets its scale back to zero for the next run.
        if (skillUpgradePrompt)
        {
            skillUpgradePrompt.gameObject.SetActive(true);
            CTweenScale scales = TweenerManager.Instance.BeginScale(skillUpgradePrompt.gameObject, 0.4f, Vector3.one * 1.5f, "", 0); //缩放动画
            scales.from = Vector3.zero;
            scales.to = Vector3.one * 1.5f;
            TimerManager.AddDelayTimer("SkillPanelxinfaUpgradePrompt", 1.0f, OnSkillPanelxinfaUpgradePrompt);
        }
    }

    void OnSkillPanelxinfaUpgradePrompt()
    {
        if (skillUpgradePrompt != null)
        {
            skillUpgradePrompt.gameObject.SetActive(false);
            skillUpgradePrompt.transform.localScale = Vector3.zero;
        }
    }


    /// <summary>
    /// Code meanings: 0 hidden, 1 enabled, 2 disabled but learned, 3 enabled as unlocked, 4 at max.
    /// A learned skill blocked by role level or prerequisite returns 2 and an unlearned one returns
    /// 0. Only preSkillId values above 0 are checked here, while the detail panel looks up the
    /// prerequisite for any id. If no block applies, UnLock gives 3 and anything else gives 1.
    /// </summary>
    private int GetUpGradeBtnStateByPassivitySkill(SkillData.PassiveSkill skill)
    {
        //0隐藏按钮，1显示按钮并可以点击 2隐藏按钮 3显示按钮提示,4就是学会了灰色不可可点击
        if (skill == null) return 0;
        if (skill.Max)
        {
            //学满了只显示提示
            return 4;
        }

        if (null == ObjectManager.mRole)
            return 0;

        //是否角色等级满足
        PassiveSkillGradeInfo gradeInfo = SkillData.GetPassivitySkillGradeInfo(skill);
        if (null == gradeInfo)
            return 0;

        if (ObjectManager.mRole.mLevel < gradeInfo.roleLimitLv)
        {
            if (skill.lv > 0)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        //前置技能
        if (gradeInfo.preSkillId > 0)
        {
            SkillData.PassiveSkill preSkill = SkillData.GetPassivitySkill(gradeInfo.preSkillId);
            if (null == preSkill)
                return 0;

            if (gradeInfo.preSkillLv > preSkill.lv)
            {
                if (skill.lv > 0)
                    return 2;
                else
                    return 0;
            }
        }

        if (skill.UnLock)
            return 3;

        return 1;
    }

    /// <summary>
    /// 技能按钮做的特效
    /// </summary>
    void IconPopEffect()
    {
        //1屏蔽 2技能icon渐变显示，二级展开技能开始弹出，描述面板关闭 3所有技能图标往技能书中心聚集 4学习按钮滑出 5遮罩取消
        HideEffectObject();
        if (null != mask)
            mask.SetActive(true);
        if (TimerManager.IsHaveTimer("PassivityIconPopEffect"))
            TimerManager.DestroyTimer("PassivityIconPopEffect");
        len = skillObjectList.Count;
        i = 0;
        j = 0;
        delay = 0.3f;
        count = 0.0f;
        method = CTweener.Method.BounceIn;
        mbComleted = false;
        TimerManager.AddTimerRepeat("PassivityIconPopEffect", 0, OnPassivityIconPopEffect);
    }

    /// <summary>
    /// Runs every frame. Once count reaches delay, it pops slot (i, j) with that delay and easing
    /// and moves to the next slot. Group 0 pops every 0.3s with BounceIn; group 1 pops every 0.2s
    /// and group 2 every 0.1s, both with EaseIn. After the last group, it waits just over 0.3s,
    /// starts the gather and stops itself.
    /// </summary>
    void OnPassivityIconPopEffect()
    {
        if (mbComleted)
        {
            count += Time.deltaTime;
            if (count > 0.3f)
            {
                GatherSkillObject();
                TimerManager.DestroyTimer("PassivityIconPopEffect");
            }

            return;
        }

        count += Time.deltaTime;
        if (count < delay)
            return;
        count = 0;

        // Every group list is indexed from position 0 here, so each type group must hold at least
        // one slot.
        if (null != skillObjectList[i][j])
            skillObjectList[i][j].PopEffect(delay, method);

        j++;
        int skillCount = skillObjectList[i].Count;
        if (j >= skillCount)
        {
            i++;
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

    /// <summary>
    /// Moves every slot over 1.0s onto the third slot of type group 1, so that slot must exist. The
    /// explosion starts 1.1s later, just after the gather ends.
    /// </summary>
    void GatherSkillObject()
    {
        //获取最终聚集点
        Transform gatherPoint = skillObjectList[1][2].transform;
        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                if (null != skillObjectList[i][j])
                    skillObjectList[i][j].GatherToCenter(gatherPoint, 1.0f);
            }
        }
        if (TimerManager.IsHaveTimer("PassivitySGatherSkillObject"))
            TimerManager.DestroyTimer("PassivitySGatherSkillObject");

        TimerManager.AddTimer("PassivitySGatherSkillObject", 1.1f, OnPassivitySGatherSkillObject);
    }

    void OnPassivitySGatherSkillObject()
    {
        StartSkillObjectExplosionEffect();
    }

    /// <summary>
    /// 点火特效
    /// </summary>
    /// <param name="callback"></param>
    void StartSkillObjectFireEffect(Action callback)
    {
        if (TimerManager.IsHaveTimer("PassivityStartSkillObjectFireEffect"))
            TimerManager.DestroyTimer("PassivityStartSkillObjectFireEffect");
        TimerManager.AddTimerRepeat("PassivityStartSkillObjectFireEffect", 0, OnSkillObjectFireEffect);
    }

    /// <summary>
    /// Each tick passes f to FireEffect on every slot. Once f falls below zero, every slot gets 0,
    /// the timer stops and OnExplosionEffectWait is scheduled 0.2s later.
    /// </summary>
    void OnSkillObjectFireEffect()
    {
        float f = 1.0f;
        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                if (null != skillObjectList[i][j])
                    skillObjectList[i][j].FireEffect(f);
            }
        }
        f -= Time.deltaTime;
        if (f < 0.0f)
        {
            len = skillObjectList.Count;
            for (int i = 0; i < len; ++i)
            {
                int skillCount = skillObjectList[i].Count;
                for (int j = 0; j < skillCount; ++j)
                {
                    if (null != skillObjectList[i][j])
                        skillObjectList[i][j].FireEffect(0);
                }
            }
            TimerManager.DestroyTimer("PassivityStartSkillObjectFireEffect");
            if (TimerManager.IsHaveTimer("PassivityStartSkillObjectFireEffectWait"))
                TimerManager.DestroyTimer("PassivityStartSkillObjectFireEffectWait");
            TimerManager.AddTimer("PassivityStartSkillObjectFireEffectWait", 0.2f, OnExplosionEffectWait);
        }
    }

    /// <summary>
    /// 爆炸特效
    /// </summary>
    void StartSkillObjectExplosionEffect()
    {
        Transform gatherPoint = skillObjectList[1][2].transform;

        Vector3 scale = Vector3.zero;
        scale.x = 350f;
        scale.y = 350f;
        scale.z = 350f;

        Vector3 pos = Vector3.zero;
        pos.x = -1f;

        if(!UtilTools.InstantiateUIEffectLayer(gatherPoint, "ui_skill_chongzhi_1", scale, pos))
            LogSystem.LogWarning("Load ui_skill_chongzhi_1 failed!!!");

        if (TimerManager.IsHaveTimer("PassivityStartSkillObjectExplosionEffect"))
            TimerManager.DestroyTimer("PassivityStartSkillObjectExplosionEffect");
        f = 1.0f;
        TimerManager.AddTimerRepeat("PassivityStartSkillObjectExplosionEffect", 0, OnObjectExplosionEffect);
    }

    /// <summary>
    /// f loses 5 units per second, so the fade from 1 to below 0 takes about 0.2s. Every slot is
    /// then forced to 0, and ResetIconObject runs 0.8s after that.
    /// </summary>
    void OnObjectExplosionEffect()
    {
        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                if (null != skillObjectList[i][j])
                    skillObjectList[i][j].ExplosionDisappear(f);
            }
        }
        f -= Time.deltaTime * 5;
        if (f < 0.0f)
        {
            len = skillObjectList.Count;
            for (int i = 0; i < len; ++i)
            {
                int skillCount = skillObjectList[i].Count;
                for (int j = 0; j < skillCount; ++j)
                {
                    if (null != skillObjectList[i][j])
                        skillObjectList[i][j].ExplosionDisappear(0);
                }
            }
            TimerManager.DestroyTimer("PassivityStartSkillObjectExplosionEffect");
            
            if (TimerManager.IsHaveTimer("PassivityStartSkillObjectExplosionEffectWait"))
                TimerManager.DestroyTimer("PassivityStartSkillObjectExplosionEffectWait");
            TimerManager.AddTimer("PassivityStartSkillObjectExplosionEffectWait", 0.8f, OnExplosionEffectWait);
        }
    }

    /// <summary>
    /// 爆炸之后收起
    /// </summary>
    void OnExplosionEffectWait()
    {
        ResetIconObject();
    }

    //隐藏特效期间的对象
    private void HideEffectObject()
    {
        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                if (null != skillObjectList[i][j])
                    skillObjectList[i][j].HideObject();
            }
        }

        if (null != descRoot)
            descRoot.SetActive(false);
        if (null != upgradeBtn)
            upgradeBtn.gameObject.SetActive(false);
    }

    //重置
    private void ResetIconObject()
    {
        if (null != mask)
            mask.SetActive(false);
        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                if( null!= skillObjectList[i][j] )
                    skillObjectList[i][j].Reset();
            }
        }

        if (null != descRoot)
            descRoot.SetActive(true);
        if (null != upgradeBtn)
            upgradeBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// 重置技能点获取返还点数
    /// </summary>
    /// <returns></returns>
    private int GiveBackPassiveSkillCost()
    {
        int cost = 0;

        int len = skillObjectList.Count;
        for (int i = 0; i < len; ++i)
        {
            int skillCount = skillObjectList[i].Count;
            for (int j = 0; j < skillCount; ++j)
            {
                SkillData.PassiveSkill skill = SkillData.GetPassivitySkill(i, j);
                if( null == skill )
                    continue;
                cost += GiveBackOnePassiveSkill(skill);
            }
        }

        return cost;
    }


    /// <summary>
    /// 一个被动技能返回点
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    private int GiveBackOnePassiveSkill(SkillData.PassiveSkill skill)
    {
        if (null == skill || !skill.UnLock)
            return 0;

        int lv = skill.lv;
        int cost = 0;
        for (int i = 1; i <= lv; ++i)
        {
             PassiveSkillGradeInfo gradeInfo = SkillData.GetPassivitySkillGradeInfo(skill.id, i);
             if (null != gradeInfo)
             {
                 cost += gradeInfo.capitalAmount;
             }
             else
                continue;
        }

        return cost;
    }

}
