/*
 * Binds a mount ID to its active skill and to the item and count used to reset skills.
 */
using System;

[Serializable]
/// <summary>
///  坐骑技能绑定表
/// </summary>
public class RideSkillInfo:IConfigCompare
{
    public string RideID;
    public string ActiveSkill;
    public string CostItemID;
    public int CostItemCount;//重置技能需要的道具数量

    public bool ConfigCompare(object obj)
    {
        var rideskillinfo = obj as RideSkillInfo;
        if (rideskillinfo == null)
        {
            return false;
        }

        // Matched by RideID, so rows that share a RideID count as the same entry.
        return this.RideID.Equals(rideskillinfo.RideID);
    }
}
