/*
 * Holds one scene id; ConfigCompare matches records whose sceneId values are equal.
 */
using System;

[Serializable]
public class LegendScene : IConfigCompare
{
	public int sceneId;
	
	public LegendScene ()
	{
	}
	
	public  bool ConfigCompare (object obj)
    {
        LegendScene vo = obj as LegendScene;
        if (vo != null && vo.sceneId == sceneId)
        {
            return true;
        }
        return false;
        
     }
}
