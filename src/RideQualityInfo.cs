/*
 * Holds one mount quality row: mount ID, quality level, item cost for upgrading, experience
 * values, and flags for battle, skill bar and panel type.
 */
using System;

[Serializable]
/// <summary>
/// 坐骑品质配置表
/// </summary>
public class RideQualityInfo : IConfigCompare
{
    public int key;//表识符
    public string RideID;
    public int QualityLevel;//品质等级
    public string CostItemId;
    public int CostItemCount;//升阶消耗道具数量
    public int AddExp;//外部道具喂养战宠增加的经验
    public int AllExp;//外部道具喂养战宠增加的经验之和
    public bool bRideBattle;//坐骑是否能出战
    public bool bSkill;//是否拥有技能栏
    public bool bSurface;//属性面板所显示出的类型

    public bool ConfigCompare(object obj)
    {
        var RideQualityInfo = obj as RideQualityInfo;
        if (RideQualityInfo == null)
        {
            return false;
        }
        else
        {
            // Matching uses key alone, not RideID and QualityLevel, so each row needs its own key
            // even when several rows share a mount.
            return this.key.Equals(RideQualityInfo.key);
        }
    }

}
