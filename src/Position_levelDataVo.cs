/*
 * Names one position level with the buzz value needed to rise and the amount lost on demotion;
 * ConfigCompare matches records by integer ID.
 */
using System;

[Serializable]
public class Position_levelDataVo : IConfigCompare
{
	public int ID;
	/// <summary>
	/// 官职名字
	/// </summary>
	public string Position;
	/// <summary>
	/// 提升需要经验
	/// </summary>
	public int UpAddBuzzValue;
	/// <summary>
	/// 降级需要减少
	/// </summary>
	public int DownMinusBuzzValue;
	
	public Position_levelDataVo()
	{
	}
	
	public  bool ConfigCompare (object obj)
    {
        Position_levelDataVo vo = obj as Position_levelDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}
