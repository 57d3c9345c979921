/*
 * Pairs a rank level with its award string; ConfigCompare treats records with equal rankLv as the
 * same entry.
 */
using System;

[Serializable]
public class FengLuVo : IConfigCompare
{
    public int rankLv;
    public string strAward;
	public FengLuVo ()
	{
	}
	
	public  bool ConfigCompare (object obj)
    {
        FengLuVo vo = obj as FengLuVo;
        if (vo == null)
        {
            return false;
        }
        return rankLv.Equals(vo.rankLv);
        
     }
}
