/*
 * Links a stage ID to its boss ids and air wall model; ConfigCompare returns true only for another
 * record with the same ID.
 */
using System;

[Serializable]
public class Guild_pve_boss_progressDataVo : IConfigCompare
{
	//关卡segID
	public int ID;
	public string[] BossIds;
	//大气墙模型ID
	public int WallAirID;
	
	public Guild_pve_boss_progressDataVo()
	{
	}

	public bool ConfigCompare (object obj)
    {
        Guild_pve_boss_progressDataVo vo = obj as Guild_pve_boss_progressDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}
