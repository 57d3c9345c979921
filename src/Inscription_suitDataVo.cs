/*
 * Gives the bonus package for a suit type at a given piece count and level; ConfigCompare matches
 * records by ID, not by those values.
 */
using System;

[Serializable]
public class Inscription_suitDataVo : IConfigCompare
{
	//配置ID
	public int ID;
	//套装类型
	public int SuitType;
	//套装数量
	public int SuitNum;
	//套装等级
	public int SuitLevel;
	//加成属性包Id
	public int PackId;
	public Inscription_suitDataVo()
	{
	}


	public bool ConfigCompare (object obj)
    {
        Inscription_suitDataVo vo = obj as Inscription_suitDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}
