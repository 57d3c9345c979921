/*
 * Maps a string ID to one modify package string; ConfigCompare treats records with equal IDs as
 * the same entry.
 */
using System;


[Serializable]
public class Legend_god_quenching_basepackDataVo : IConfigCompare
{
	public string ID;
	public string ModifyPack;
	
	public Legend_god_quenching_basepackDataVo()
	{
		
	}
	
    public  bool ConfigCompare (object obj)
    {
        Legend_god_quenching_basepackDataVo vo = obj as Legend_god_quenching_basepackDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
        
        
    }
}
