/*
 * Places one guild battle monster by monster id and X, Y, Z and O values; ConfigCompare matches
 * records only by their integer ID, not by position.
 */
using System;

[Serializable]
public class Guild_battle_monsterDataVo : IConfigCompare
{
	public int ID;
	//1.地图挂SC脚本怪物   2.地图挂怪方式
	public int MonsterType;
	public string MonsterID;
	public float X;
	public float Y;
	public float Z;
	public float O;
	
	public Guild_battle_monsterDataVo()
	{
	}
	
	public  bool ConfigCompare (object obj)
    {
        Guild_battle_monsterDataVo vo = obj as Guild_battle_monsterDataVo;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
     }
}
