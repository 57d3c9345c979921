/*
 * Holds one key/value setting as strings; ConfigCompare identifies records by key alone, so two
 * rows with one key match.
 */
using System;

[Serializable]
public class GameConfigVo : IConfigCompare
{
	public string key;
	public string strValue;
	
	public GameConfigVo()
	{
	}

	public  bool ConfigCompare (object obj)
    {
        GameConfigVo vo = obj as GameConfigVo;
        if (vo == null)
        {
            return false;
        }
        return key.Equals(vo.key);
        
    }
}
