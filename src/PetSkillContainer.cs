/*
 * Fills one pet skill slot widget. OnStart caches the child widgets and two level-cap config
 * strings, and OnShow fills them from a PetInfoVo. For pets with reLifeLv 0, OnShow takes a slot
 * index, intimacy points and an open flag, and shows either a locked slot with its unlock
 * requirement or the skill icon, level and upgrade mark. For reborn pets it takes a skill id and
 * shows the icon, the level against a config cap, and a quality frame. OnDestroy and the finalizer
 * release the widget references.
 */
using UnityEngine;
public class PetSkillContainer : SkillContainer
{
    private UITexture skillIcon = null;
    private UISprite skillUpIcon = null;
    private UILabel skillUpPoints = null;
    private UILabel skillLevelLabel = null;
    private UISprite skillBg = null;
    private UISprite skillQuaity = null;
    /// <summary>
    /// Level caps read as raw strings in OnStart; the reborn level label is written only when both
    /// are non-empty.
    /// </summary>
    private string petRelifeSkillMaxLv = string.Empty;
    private string petReLife_FuTiJiMaxLv = string.Empty;

    public UITexture SkillIcon
    {
        get { return skillIcon; }
    }
    public UISprite SkillBg
    {
        get { return skillBg; }
    }
    public PetSkillContainer(GameObject go)
        :base(go)
    {
        Active = true;
    }
    ~PetSkillContainer()
    {
        skillIcon = null;
        skillUpIcon = null;
        skillUpPoints = null;
        skillLevelLabel = null;
        skillBg = null;
    }
    /// <summary>
    /// Releases the widget references so the container holds no scene objects after it is
    /// destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        skillIcon = null;
        skillUpIcon = null;
        skillUpPoints = null;
        skillLevelLabel = null;
        skillBg = null;
        skillQuaity = null;
    }
    /// <summary>
    /// Widgets are found by child name under the slot root; skillBg is the root's own sprite.
    /// </summary>
    public override void OnStart()
    {
        skillIcon = this.GetChild<UITexture>("icon");
        skillUpIcon = this.GetChild<UISprite>("UpSprite");
        skillUpPoints = this.GetChild<UILabel>("OpenLabel");
        skillLevelLabel = this.GetChild<UILabel>("stackNumber");
        skillBg = root.GetComponent<UISprite>();
        skillQuaity = this.GetChild<UISprite>("Quailty");
        petRelifeSkillMaxLv = GameConfigManager.GetConfigDataById("PetRelifeSkillMaxLv");
        petReLife_FuTiJiMaxLv = GameConfigManager.GetConfigDataById("petReLife_FuTiJiMaxLv");
    }
    /// <summary>
    /// paramArgs[0] -宠物信息
    /// paramArgs[1] -技能的索引
    /// paramArgs[2] -宠物当前的亲密度（开启技能用的）
    /// paramArgs[3] -宠物是否开启该技能
    /// </summary>
    public override void OnShow(params object[] paramArgs)
    {
        // paramArgs[0] must be a PetInfoVo; reLifeLv 0 selects the index-based layout, and any
        // other level selects the skill-id layout.
        PetInfoVo petInfo = paramArgs[0] as PetInfoVo;
        if (petInfo.reLifeLv == 0)
        {
            int skillIdx = UtilTools.IntParse(paramArgs[1].ToString());
            int pointsPV = UtilTools.IntParse(paramArgs[2].ToString());
            bool isShow = UtilTools.BoolParse(paramArgs[3].ToString());
            int curShowSkillLevel = 0;
            // A slot not yet open hides the icon, level and upgrade mark, shows the unlock text
            // with the level-1 actStarLevel, and disables the background collider so the slot
            // cannot be clicked.
            if (false == isShow)
            {
                PetSkillUp nextPetSkill = null;
                //待开启
                nextPetSkill = PetConfigManager.GetSkillUpInfoByIDAndLevel(petInfo.skillArray[skillIdx], 1);
                // With no level-1 data, a warning is logged and the widgets are left as they were.
                if (null == nextPetSkill)
                {
                    LogSystem.LogWarning("Pet config error,error pet is", TextManager.GetNameString(petInfo.petName), "，skill index is", skillIdx);
                    return;
                }
                skillLevelLabel.gameObject.SetActive(false);
                skillUpIcon.gameObject.SetActive(false);
                skillIcon.gameObject.SetActive(false);
                skillUpPoints.gameObject.SetActive(true);
                skillBg.spriteName = PetTool.WUPINKUANG;
                BoxCollider bc = skillBg.GetComponent<BoxCollider>();
                if (null != bc)
                {
                    bc.enabled = false;
                }
                skillUpPoints.text = string.Format(TextManager.GetUIString("UI210029") , nextPetSkill.actStarLevel.ToString());

            }
            else
            {
                PetSkillUp curPetSkill = null;
                skillLevelLabel.gameObject.SetActive(true);
                skillUpIcon.gameObject.SetActive(true);
                skillIcon.gameObject.SetActive(true);
                // An open slot turns the collider back on, in case an earlier locked display
                // turned it off.
                BoxCollider bc = skillBg.GetComponent<BoxCollider>();
                if (null != bc && !bc.enabled)
                {
                    bc.enabled = true;
                }
                skillUpPoints.gameObject.SetActive(false);
                PetSkillInfo curPetSkillInfo = PetConfigManager.GetSkillInfoByID(petInfo.skillArray[skillIdx]);
                if (null == curPetSkillInfo)
                {
                    LogSystem.LogWarning("Pet config error,error pet is", TextManager.GetNameString(petInfo.petName), "，skill index is", skillIdx);
                    return;
                }
                // A skill missing from skilllDic leaves the level label and icon as they were.
                if (petInfo.skilllDic.ContainsKey(curPetSkillInfo.skillID))
                {
                    curShowSkillLevel = petInfo.skilllDic[curPetSkillInfo.skillID];
                    PetStepsUp stepsUp = PetConfigManager.GetStepsInfoByIDAndStepsLevel(petInfo.petID, petInfo.stepLevel);
                    curPetSkill = PetConfigManager.GetSkillUpInfoByIDAndLevel(curPetSkillInfo.skillID, petInfo.skilllDic[curPetSkillInfo.skillID]);
                    // skillType 2 shows the level against the step cap, so level 3 with maxSL 10
                    // reads 3/10; other types show the level alone.
                    if (2 == curPetSkill.skillType)
                    {
                        skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), curShowSkillLevel, "/", stepsUp.maxSL);
                    }
                    else
                    {
                        skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), curShowSkillLevel);
                    }
                    // The next-level entry decides the upgrade mark; with no such entry the skill
                    // is at its top level and the mark is hidden.
                    curPetSkill = PetConfigManager.GetSkillUpInfoByIDAndLevel(curPetSkillInfo.skillID,
                                                                                        petInfo.skilllDic[curPetSkillInfo.skillID] + 1);
                    if (null != curPetSkill)
                    {
                        if (2 == curPetSkill.skillType)
                        {
                            // Type 2 needs room under the step cap and enough intimacy points to
                            // cover consumePV; other types need the pet's step level to reach
                            // needStepLevel.
                            if (curShowSkillLevel < stepsUp.maxSL && pointsPV >= curPetSkill.consumePV)
                            {
                                skillUpIcon.gameObject.SetActive(true);
                            }
                            else
                            {
                                skillUpIcon.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (curPetSkill.needStepLevel <= petInfo.stepLevel)
                            {
                                skillUpIcon.gameObject.SetActive(true);
                            }
                            else
                            {
                                skillUpIcon.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        skillUpIcon.gameObject.SetActive(false);
                    }
                    // The icon is loaded only when no texture is set or its name differs from the
                    // configured icon, so redrawing the same skill does not reload it.
                    bool isNeedLoading = false;
                    if (null == skillIcon.mainTexture)
                    {
                        isNeedLoading = true;
                    }
                    else if (!skillIcon.mainTexture.name.Equals(curPetSkillInfo.icon))
                    {
                        isNeedLoading = true;
                    }
                    if (isNeedLoading)
                    {
                        UtilTools.SetMainTexture(skillIcon, UtilTools.StringBuilder(
                        ResourceDefine.PetSkillIconPath, curPetSkillInfo.icon));
                    }
                }
            }
        }
        else
        {
            //恨位的时候这里只有技能没排序,参数改了其他方法调用了如果复用的话，可能会引起问题
            string skillStay = paramArgs[1].ToString();
            RelifeSkillUpInfo curSkillUp = null;
            int curShowSkillLevel = 0;
            // Reborn pets never show the upgrade mark; the level comes from skilllDic and the
            // rebirth config for that level.
            skillLevelLabel.gameObject.SetActive(true);
            skillUpIcon.gameObject.SetActive(false);
            skillIcon.gameObject.SetActive(true);
            skillUpPoints.gameObject.SetActive(false);
            PetSkillInfo curPetSkillInfo = PetConfigManager.GetSkillInfoByID(skillStay);
            if (null == curPetSkillInfo)
            {
                LogSystem.LogWarning("Pet config error,error pet is", TextManager.GetNameString(petInfo.petName), " id:"+skillStay);
                return;
            }
            curShowSkillLevel = petInfo.skilllDic[curPetSkillInfo.skillID];
            curSkillUp = PetConfigManager.GetRelifeSkillUpInfoBySkillId(curPetSkillInfo.skillID, petInfo.skilllDic[curPetSkillInfo.skillID]);
            //设置
            if (null != curSkillUp)
            {
                if (!string.IsNullOrEmpty(petRelifeSkillMaxLv) && !string.IsNullOrEmpty(petReLife_FuTiJiMaxLv))
                {
                    // petType 2 caps the level at PetRelifeSkillMaxLv and other types at
                    // petReLife_FuTiJiMaxLv, giving for example 4/10 when the cap is 10.
                    if (2 == curSkillUp.petType)
                    {
                        skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), curShowSkillLevel, "/", petRelifeSkillMaxLv);
                    }
                    else
                    {
                        skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), curShowSkillLevel, "/", petReLife_FuTiJiMaxLv);
                    }
                }
                // Only petType 2 shows a quality frame, whose sprite name is "quality" followed by
                // skillBookQuailty.
                if (2 == curSkillUp.petType)
                {
                    skillQuaity.gameObject.SetActive(true);
                    skillQuaity.spriteName = UtilTools.StringBuilder( "quality",curSkillUp.skillBookQuailty);
                }
                else
                {
                    //讲道理感觉不用隐藏，没品质就是0，保险起见
                    skillQuaity.gameObject.SetActive(false);
                }
                bool isNeedLoading = false;
                if (null == skillIcon.mainTexture)
                {
                    isNeedLoading = true;
                }
                else if (!skillIcon.mainTexture.name.Equals(curPetSkillInfo.icon))
                {
                    isNeedLoading = true;
                }
                if (isNeedLoading)
                {
                    UtilTools.SetMainTexture(skillIcon, UtilTools.StringBuilder(
                    ResourceDefine.PetSkillIconPath, curPetSkillInfo.icon));
                }

            }
        }
    }
}
