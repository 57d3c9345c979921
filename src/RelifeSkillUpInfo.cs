using System;
using UnityEngine;

/// <summary>
/// 配置表Relifeskillup(宠物重生技能升级.csv) 数据对象定义
/// </summary>
[Serializable]
public class RelifeSkillUpInfo:IConfigCompare
{
	public string skillId; /// 重生技能ID UInt64

	public int skillLv; /// 技能等级 Int32

	public int petType; /// 宠物类型 Int32

	public int reLifeStepNeedLv; /// 重生阶级要求 Int32

	public string reLifeSkillBookId; /// 重生技能书 UInt32

	public int reLifeSkillBookConsume; /// 技能升级所需重生技能书数量 Int32

	/// <summary>
	/// Quality is held as a plain int; the field comment ties it to ItemQuality.
	/// </summary>
	public int skillBookQuailty; /// 技能书 品质 toEnum<ItemQuality>  道具品质--注意下拉菜单中的品质ITEM_QUALITY_TYPE 是品质code表  UShort

	public int useTarget; /// 技能作用目标 UShort

	public string skillDes; /// 技能描述 Utf8String

	public int skillBookType; /// 技能书 道具类型 UShort

    /// <summary>
    /// Keyed by skillId alone; skillLv plays no part, so rows for one skill at different levels
    /// compare equal.
    /// </summary>
    public bool ConfigCompare(object obj)
    {
        var skill = obj as RelifeSkillUpInfo;
        if (skill == null)
        {
            return false;
        }

        return this.skillId.Equals(skill.skillId);
    }
}
