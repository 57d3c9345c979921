/*
 * Holds one level entry with its order, level and list of attribute packages; ConfigCompare calls
 * two entries the same record when their key values match, whatever the other fields hold.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FaBaoLevelPackgeInfo : IConfigCompare
{
	public int key;
	/// <summary>
	/// 还有剩余
	/// </summary>
	public int Cloud;
	/// <summary>
	/// 顺序
	/// </summary>
	public int Order;
	/// <summary>
	/// 等级
	/// </summary>
	public int Level;
	/// <summary>
	/// 各种属性加成
	/// </summary>
	public List<Package> Packges = new List<Package>();
	
	public FaBaoLevelPackgeInfo()
	{
	}
	public  bool ConfigCompare (object obj)
    {
        FaBaoLevelPackgeInfo vo = obj as FaBaoLevelPackgeInfo;
        // A null argument or one of another type returns false.
        if (vo == null)
        {
            return false;
        }
        return key.Equals(vo.key);
        
    }
}
