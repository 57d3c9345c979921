/*
 * Maps an integer ID to a skill key string; ConfigCompare matches records by ID and returns false
 * for null or other types.
 */
using System;

[Serializable]
public class Jinyong_skillDataVo : IConfigCompare
{
	public int ID;
	/// <summary>
	/// 技能Key
	/// </summary>
	public string SKillIndex;
	
	public Jinyong_skillDataVo()
	{
	}
	
	public bool ConfigCompare (object obj)
    {
        Jinyong_skillDataVo vo = obj as Jinyong_skillDataVo;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
     }
}
