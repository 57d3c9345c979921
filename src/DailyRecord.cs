/*
 * Holds daily activity entries in Data, registers itself with Instance when constructed, and finds
 * an entry by its type.
 */
using UnityEngine;

public class DailyRecord : Record<DailyItemVo>
{
	public delegate void OnDailyStateChange(bool value);	
	public OnDailyStateChange m_changestatueFunc;
	
	public DailyRecord():base("daily_activity_rec", true)
	{	
		Instance.Set<DailyRecord>(this, true);	
	}
	
	public DailyItemVo GetDailyItemById(int type)
	{
		for(int i = 0; i < Data.Count; ++i)
		{
			if(Data[i].type == type)
			{
				return Data[i];	
			}	
		}
		// Null means no entry has this type; if several share it, the first wins.
		return null;
	}
}

public class DailyItemVo
{
    public int type;
    public int surplus;
    public int total;
    public int residueNum;
    public int state;
}
