using System;

/// <summary>
/// Suit bonus row keyed by the string ID. Type, count and level may repeat across rows.
/// </summary>
[Serializable]
public class FuwensoulDataVo : IConfigCompare
{
	public string ID;
	/// <summary>
	/// 套装类型
	/// </summary>
	public int suitType = 0;
	/// <summary>
	/// 套装数量
	/// </summary>
	public int suitNum = 0;
	/// <summary>
	/// 套装等级
	/// </summary>
	public int suitLevel = 0;
	/// <summary>
	/// 套装加成属性包Id
	/// </summary>
	public string suitPackageID;
	/// <summary>
	/// 套装技能
	/// </summary>
	public string suitSkill;
	/// <summary>
	/// 套装技能等级
	/// </summary>
	public int suitSkillLevel = 0;
	/// <summary>
	/// 增加装备战斗
	/// </summary>
	public int addBattleAbility = 0;
	public string SkillDesID;

	public FuwensoulDataVo()
	{
	}
	
	/// <summary>
	/// Only ID is compared. This row's ID must be non-null or the call throws.
	/// </summary>
	public  bool ConfigCompare (object obj)
    {
        FuwensoulDataVo vo = obj as FuwensoulDataVo;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
        
     }
}
