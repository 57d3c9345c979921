/*
 * Serializable record keyed by an integer ID whose ratios and random value bounds are held as
 * unparsed strings; ConfigCompare matches on ID alone and returns false for null or another type.
 */
using System;

[Serializable]
public class WingidstampactiveDataVo : IConfigCompare
{
    public int ID;

    public int WingidType;

    public int PropIndex;

    public string ActiveRatio;

    public string ReplaceRatio;

    public string BeReplaceRatio;

    public int MaxProgress;

    public string RandomInitValueLowest;

    public string RandomInitValueHightest;

    public string PassiveSkill;

    public string PackageId;

    public string SkillDesc;

    public bool ConfigCompare(object obj)
    {
        WingidstampactiveDataVo wingidstampactiveDataVo = obj as WingidstampactiveDataVo;
        if (wingidstampactiveDataVo != null && wingidstampactiveDataVo.ID == this.ID)
        {
            return true;
        }
        return false;
    }
}
