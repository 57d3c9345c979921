/*
 * Maps a building level to its first-rank award list; ConfigCompare matches on Level, which stays
 * -1 when no value is set.
 */
using System;

[Serializable]
public class Guild_build_commonDataVo : IConfigCompare
{
	//建筑等级
	public int Level = -1;
	//第一名奖励奖励列表
	public string FirstRankAwardList = string.Empty;
	
	public Guild_build_commonDataVo()
	{
	}

	public  bool ConfigCompare (object obj)
    {
        Guild_build_commonDataVo vo = obj as Guild_build_commonDataVo;
        if (vo == null)
        {
            return false;
        }
        return Level.Equals(vo.Level);
        
     }
}
