using System;
using UnityEngine;

/// <summary>
/// 配置表Petskillup(宠物技能升级.csv) 数据对象定义
/// </summary>
[Serializable]
public class PetSkillUp:IConfigCompare
{
	public string skillID; /// ID UInt:64

	public int skillType; /// 技能类型 UShort

	public int useTarget; /// 作用目标 UShort

	public int actStarLevel; /// 激活星级 Int32

	public int skillLevel; /// 技能等级 Int32

	public string consumeMT; /// 消耗道具ID UInt32

	public int consumeMN; /// 消耗道具数量 Int32

	public int consumePV; /// 消耗元宝 Int32

	public int needStepLevel; /// 技能激活阶级 Int32

	public string skillDes; ///  技能说明 Utf8String


    /// <summary>
    /// Rows match on skillID alone, so skillLevel and actStarLevel play no part. skillID must be
    /// set before comparing, since Equals is called on it.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        var petSkillUp = obj as PetSkillUp;
        if (petSkillUp == null)
        {
            return false;
        }

        return this.skillID.Equals(petSkillUp.skillID);
    }
}

[Serializable]
public struct stRewardItemInfo
{
    public string strItemId;
    public int nCount;

    /// <summary>
    /// As a struct, each assignment copies both the item id and the count.
    /// </summary>
    public stRewardItemInfo(string itemid, int count)
    {
        strItemId = itemid;
        nCount = count;
    }
}
