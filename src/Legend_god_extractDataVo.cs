/*
 * Holds the image names and prop text for one extraction entry; ConfigCompare matches records by
 * string ID and returns false for null arguments.
 */
using System;

[Serializable]
public class Legend_god_extractDataVo : IConfigCompare
{
	public string ID;
	public string ExtractImg;
	public string ExtractLeftImg;
	public string ExtractRightImg;
	public string FeedImg;
	public string ExtractPropWord;
	
	public Legend_god_extractDataVo()
	{
	}
	
	public  bool ConfigCompare (object obj)
    {
        Legend_god_extractDataVo vo = obj as Legend_god_extractDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
        
     }
}
