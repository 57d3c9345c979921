/*
 * Plain data holders for a wing upgrade feature: a display record with two skill lists, a
 * per-property progress record with stage, level, item cost and active flag, and a skill
 * background record of three strings. Constructors only copy arguments into public fields.
 */
using System.Collections.Generic;

public class WingflyupDataVo
{
    public int WingType;
    public string WingModel;
    public int Scale;
    public string WingPic;
    public string SkillPic;
    /// <summary>
    /// Both skill lists start empty, so callers can add without a null check; nothing keeps them
    /// the same length.
    /// </summary>
    public List<string> SkillId = new List<string>();
    public List<string> SkillDesc = new List<string>();
}

public class WingFlyUpPropInfo
{
    public string strPropName;
    public string strSkillId;
    public float fBaseValue;
    public float fMaxValue;
    public float fAddValue;
    public float fMaxProgress;
    public float fCurProgress;
    public int nCurStage = 0;
    public int nCurLvl = 0;
    public bool bIsRate;

    public string strConsumeItemId;
    public int nConsumeItemCount;
    public bool isActive;

    /// <summary>
    /// Leaves all fields at defaults: strings null, numbers zero, flags false.
    /// </summary>
    public WingFlyUpPropInfo()
    {

    }

    /// <summary>
    /// Later arguments are optional; no ordering between current and max progress or value is
    /// checked.
    /// </summary>
    public WingFlyUpPropInfo(string propName, bool isRate, string skillId, float baseValue, float maxValue, float addValue, float curProgress, float maxProgress, int curStage = 0, int curLvl = 0, string itemId = "", int itemCount = 0, bool active = false)
    {
        strPropName = propName;
        bIsRate = isRate;
        strSkillId = skillId;
        fBaseValue = baseValue;
        fMaxValue = maxValue;
        fAddValue = addValue;
        fCurProgress = curProgress;
        fMaxProgress = maxProgress;
        nCurStage = curStage;
        nCurLvl = curLvl;

        strConsumeItemId = itemId;
        nConsumeItemCount = itemCount;
        isActive = active;
    }
}

public class WingFlyUpSkillBg
{
    public string strSkillBg;
    public string strYuYinBgEffect;
    public string strSkillBgEffect;

    public WingFlyUpSkillBg(string skillBg, string yuyinEffect, string skillBgEffect)
    {
        strSkillBg = skillBg;
        strYuYinBgEffect = yuyinEffect;
        strSkillBgEffect = skillBgEffect;
    }
}
