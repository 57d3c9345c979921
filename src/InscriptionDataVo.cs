/*
 * Describes one inscription item: name, suit type, art, description, item and equip type, color
 * level, amounts, level limit and price. ConfigCompare matches records by the string ID; a null
 * argument or one of another type returns false.
 */
using System;

[Serializable]
public class InscriptionDataVo : IConfigCompare
{
	//ID
	public string ID;
	//铭文名称
	public string Name;
	//套装类型
	public int SuitType;
	//图标和模型资源
	public string Photo;
	//硅显示效果
	public string Effect;
	//铭文描述
	public string Script;
	//类型
	public int ItemType;
	//铭文效果显示种类
	public int EquipType;
	//铭文颜色等级
	public int ColorLevel;
	//默认数量
	public string Amount;
	//最大数量
	public string MaxAmount;
	//需求等级
	public int LimitLevel;
	//出售价格
	public int SellPrice;
	//装备栏铭文图显示
	public string Resource;
	public InscriptionDataVo()
	{
	}

	public bool ConfigCompare (object obj)
    {
        InscriptionDataVo vo = obj as InscriptionDataVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}
