/*
 * Describes one fashion phantom entry: equipment type, class limit, unlock data, effect position,
 * effect ids and icon; ConfigCompare matches entries by their string ID.
 */
using System;

[Serializable]
public class FashionphantomDataVo : IConfigCompare
{
	public string ID;
	public string EquipType;
	public string ClassLimit;
	public string FashionBox;
	public string FashionItem;
    public string UnLockGiveTime;
	public int EffectPos;
	public string EffectId;
	public string EffectDesc;
	public string Icon;
	public string PhantomEffectId = string.Empty;
	public bool UnlockFun;
	
	/// <summary>
	/// Skipped by serialization, so this flag and UnlockSkill come back false after deserializing,
	/// unlike UnlockFun.
	/// </summary>
	[NonSerialized]
	public bool UnlockEffect;
	
	[NonSerialized]
	public bool UnlockSkill;
	
	public FashionphantomDataVo()
	{
	}
	

	public bool ConfigCompare (object obj)
    {
        if (obj == null)
        {
            return false;
        }
        FashionphantomDataVo vo = obj as FashionphantomDataVo;
		if (vo != null)
		{
			return ID.Equals(vo.ID);
		}
		return false;
     }
}
