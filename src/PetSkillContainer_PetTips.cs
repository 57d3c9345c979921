/*
 * Fills one skill slot of a pet tooltip with the skill icon, the level text and an upgrade hint.
 * OnStart looks up the child widgets and reads two max-level config strings, so it must run before
 * OnShow. OnShow branches on the pet's reLifeLv. A zero value expects the arguments pet, skill
 * index, PV and owned flag, and shows stepped upgrade rules. Any other value expects the pet and a
 * skill id, and shows a level against a configured cap. OnDestroy and the finalizer only drop the
 * widget references.
 */
using UnityEngine;
using System;

public class PetSkillContainer_PetTips :SkillContainer
{
	private UITexture       skillIcon;                  //技能图标
    private UISprite        skillUpIcon;                //技能提示升级图片
    private UILabel         skillUpPoints;              //如果不能升级，则给出开启文本提示
    private UILabel         skillLevelLabel;            //技能等级显示
    private string petReLife_FuTiJiMaxLv = string.Empty;
    private string petRelifeSkillMaxLv = string.Empty;
    public PetSkillContainer_PetTips(GameObject go)
        :base(go)
    {
        this.Active = true;
    }
    ~PetSkillContainer_PetTips()
    {
        skillIcon = null;
        skillUpIcon = null;
        skillUpPoints = null;
        skillLevelLabel = null;
    }

    public UITexture SkillIcon
    {
        get { return skillIcon; }
    }

    public override void OnDestroy()
    {
        skillIcon = null;
        skillUpIcon = null;
        skillUpPoints = null;
        skillLevelLabel = null;
    }
    public override void OnStart()
    {
        skillIcon           = this.GetChild<UITexture>("icon");
        skillUpIcon         = this.GetChild<UISprite>("UpSprite");
        skillUpPoints       = this.GetChild<UILabel>("OpenLabel");
        skillLevelLabel     = this.GetChild<UILabel>("stackNumber");
        // Both strings are used only in the reLifeLv branch, and its level text is written only
        // when both are non-empty, so a missing config entry leaves that label unchanged.
        this.petReLife_FuTiJiMaxLv = GameConfigManager.GetConfigDataById("petReLife_FuTiJiMaxLv");
        this.petRelifeSkillMaxLv = GameConfigManager.GetConfigDataById("PetRelifeSkillMaxLv");
    }
   
    public override void OnShow(params object[] paramArgs)
    {
        // paramArgs[0] must be a PetInfoVo, because a null or other type makes the next line
        // throw.
        PetInfoVo pet = paramArgs[0] as PetInfoVo;
        if (pet.reLifeLv == 0)
        {
            #region 提升类型宠物技能

            // Arguments are parsed through ToString, so either boxed numbers or strings work, for
            // example "2" or 2 both give index 2. Unparsable values fall back to 0 or false.
            int skillIndex = UtilTools.IntParse(paramArgs[1].ToString(), 0);
            int petPV = UtilTools.IntParse(paramArgs[2].ToString(), 0);
            bool havenPet = UtilTools.BoolParse(paramArgs[3].ToString(), false);
            PetSkillUp skillUpVo = null;
            int skillLevel = 0;

            //默认有技能等级，技能升级提示  技能旁边的描述  且 图片正常
            skillLevelLabel.gameObject.SetActive(true);
            skillUpIcon.gameObject.SetActive(true);
            skillIcon.gameObject.SetActive(true);
            skillUpPoints.gameObject.SetActive(false);
            //获取技能表数据
            PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(pet.skillArray[skillIndex]);
            if (skillInfo == null)
            {
                LogSystem.LogWarning("Pet config error,error pet is", TextManager.GetNameString(pet.petName), "，skill index is", skillIndex);
                return;
            }

            // Level text and upgrade hint are set only for an owned pet that has learned this
            // skill. Otherwise the upgrade hint and the level label are hidden.
            if (havenPet && pet.skilllDic.ContainsKey(skillInfo.skillID))
            {
                skillLevel = pet.skilllDic[skillInfo.skillID];
                // The step info supplies maxSL, the level cap that type-2 skills are measured
                // against.
                PetStepsUp stepsUpInfo = PetConfigManager.GetStepsInfoByIDAndStepsLevel(pet.petID, pet.stepLevel);

                // The current level's upgrade row decides the label format: type 2 shows level
                // over cap, for example level 3 with maxSL 5 gives the UI210002 prefix then "3/5",
                // and other types show the level alone.
                skillUpVo = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillInfo.skillID, pet.skilllDic[skillInfo.skillID]);
                if (skillUpVo.skillType == 2)
                {
                    skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), skillLevel,//Lv
                        "/", stepsUpInfo.maxSL);
                }
                else
                {
                    skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), skillLevel);
                }

                // The row for the next level (level + 1) decides the hint. A null row means no
                // further level exists, so the hint is hidden.
                skillUpVo = PetConfigManager.GetSkillUpInfoByIDAndLevel(skillInfo.skillID, pet.skilllDic[skillInfo.skillID] + 1);
                if (skillUpVo != null)
                {
                    if (skillUpVo.skillType == 2)
                    {
                        // A type-2 skill needs both room under the cap and enough PV. For example,
                        // level 5 with maxSL 5 hides the hint whatever the PV, and level 4 shows
                        // it only if petPV reaches consumePV. Other types only need the pet's
                        // stepLevel to reach needStepLevel.
                        if (skillLevel < stepsUpInfo.maxSL && petPV >= skillUpVo.consumePV)          //当技能可以升级
                        {
                            skillUpIcon.gameObject.SetActive(true);
                        }
                        else
                        {
                            skillUpIcon.gameObject.SetActive(false);
                        }
                    }
                    else if (skillUpVo.needStepLevel <= pet.stepLevel)          //当技能可以升级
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
                    skillUpIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                skillUpIcon.gameObject.SetActive(false);
                skillLevelLabel.gameObject.SetActive(false);
            }
            //设置图片的显示
            bool isReImageLoad = false;
            // The texture is reloaded only when none is set or its name differs from the
            // configured icon, so showing the same skill again skips the load.
            if (skillIcon.mainTexture == null)
            {
                isReImageLoad = true;
            }
            else if(skillIcon.mainTexture.name.Equals(skillInfo.icon) == false)
            {
                isReImageLoad = true;
            }
            if (isReImageLoad)
            {
               UtilTools.SetMainTexture(skillIcon, UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, skillInfo.icon));
            }
            //未拥有宠物时技能为灰名
            if (havenPet == true)
            {
                skillIcon.color = ColorDefine.White;
            }
            else
            {
                // A pet that is not owned gets a grey icon with the hint and level label hidden.
                // SetObjDisActive changes them only if they are still active.
                skillIcon.color = ColorDefine.Grey;
                SetObjDisActive(skillUpIcon.gameObject);
                SetObjDisActive(skillLevelLabel.gameObject);
            }
            #endregion
        }
        else  //懒人魔方的
        {
            #region 懒人魔方技能
            
            // In this branch the skill id comes straight from the arguments instead of from an
            // index into skillArray.
            string skillID = paramArgs[1].ToString();
            int skillLevel = 0;

            skillLevelLabel.gameObject.SetActive(true);
            // The upgrade hint is always hidden for these skills.
            skillUpIcon.gameObject.SetActive(false);
            skillIcon.gameObject.SetActive(true);
            skillUpPoints.gameObject.SetActive(false);

            PetSkillInfo skillInfo = PetConfigManager.GetSkillInfoByID(skillID);
            if (skillInfo == null)
            {
                LogSystem.LogWarning("Pet config error,error pet is", TextManager.GetNameString(pet.petName), " id:" + skillID);
                return;
            }
            // Only a learned skill gets its level text and icon refreshed here.
            if (pet.skilllDic.ContainsKey(skillInfo.skillID))
            {
                skillLevel = pet.skilllDic[skillInfo.skillID];
                RelifeSkillUpInfo skillUpVo = PetConfigManager.GetRelifeSkillUpInfoBySkillId(skillInfo.skillID, pet.skilllDic[skillInfo.skillID]);
                if (skillUpVo != null && !string.IsNullOrEmpty(this.petRelifeSkillMaxLv) &&!string.IsNullOrEmpty(this.petReLife_FuTiJiMaxLv) )
                {
                    // petType 2 is capped by PetRelifeSkillMaxLv, and every other type is capped
                    // by petReLife_FuTiJiMaxLv. For example, level 4 gives the prefix then "4/"
                    // and the configured value.
                    if (skillUpVo.petType == 2)
                    {
                        skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"), 
                            skillLevel,"/",this.petRelifeSkillMaxLv);
                    }
                    else
                    {
                        skillLevelLabel.text = UtilTools.StringBuilder(TextManager.GetUIString("UI210002"),
                            skillLevel, "/", this.petReLife_FuTiJiMaxLv);
                    }
                }
           
                //加载图片

                bool isReImageLoad = false;
                // Same reload rule as the other branch: load only when the texture is missing or
                // its name does not match the skill icon.
                if (skillIcon.mainTexture == null)
                {
                    isReImageLoad = true;
                }
                else if (skillIcon.mainTexture.name.Equals(skillInfo.icon) == false)
                {
                    isReImageLoad = true;
                }
                if (isReImageLoad)
                {
                    UtilTools.SetMainTexture(skillIcon, UtilTools.StringBuilder(ResourceDefine.PetSkillIconPath, skillInfo.icon));
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Deactivates only when the object is active itself, so repeated calls change nothing.
    /// </summary>
    private void SetObjDisActive(GameObject obj)
    {
        if (obj.activeSelf)
        {
            obj.SetActive(false);
        }
    }
}
