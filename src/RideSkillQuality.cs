using System;

[Serializable]
/// <summary>
///  坐骑技能绑定表
/// </summary>
public class RideSkillQuality : IConfigCompare
{
    /// <summary>
    /// 技能id
    /// </summary>
    public string SkillID;
    /// <summary>
    /// 品质
    /// </summary>
    public int SkillQuality;
    /// <summary>
    /// 技能图标
    /// </summary>
    public string SkillPhoto;

    /// <summary>
    /// Matches on SkillID alone, so SkillQuality and SkillPhoto never affect lookup. SkillID must
    /// be set before comparing.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        var RideQualityInfo = obj as RideSkillQuality;
        if (RideQualityInfo == null)
        {
            return false;
        }
        else
        {
            return this.SkillID.Equals(RideQualityInfo.SkillID);
        }
    }
}
