/*
 * Gives the currency type, amount and inscription cost to open one suit stage; ConfigCompare
 * matches records by string ID alone.
 */
using System;

[Serializable]
public class Open_suit_consumeDataVo : IConfigCompare
{
	//key[√]
	public string ID;
	//开启套装阶数
	public int OpenSuitStage;
	//货币类型
	public int CapitalType;
	//消耗货币数
	public int Consume;
	//铭文消耗数量
	public string InsValueConsumeCapital;
	public Open_suit_consumeDataVo()
	{
	}
	
	public  bool ConfigCompare (object obj)
    {
        Open_suit_consumeDataVo vo = obj as Open_suit_consumeDataVo;
        if (vo == null)
        {
            return false;
        }
        return ID.Equals(vo.ID);
        
    }
}
