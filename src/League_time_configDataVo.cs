/*
 * Holds the apply, start and over times for one day as strings; ConfigCompare treats two records
 * with the same ID as one entry.
 */
using System;


[Serializable]
public class League_time_configDataVo : IConfigCompare
{
	public int ID;
	public int Day;
	public string ApplyTime;
	public string StartTime;
	public string OverTime;
	
	public League_time_configDataVo()
	{
	}

	public bool ConfigCompare (object obj)
    {
        League_time_configDataVo vo = obj as League_time_configDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}
