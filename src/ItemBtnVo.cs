/*
 * Lists the buttons shown for an item type; ConfigCompare treats records with the same item ID as
 * one entry.
 */
using System;

[Serializable]
public class ItemBtnVo : IConfigCompare
{
	//ID:道具表ID
	public int ID;
	//物品类型
	public string ItemType;
	//显示按钮
	public string BtnName;
	
	public ItemBtnVo()
	{
	}

	public bool ConfigCompare (object obj)
    {
        ItemBtnVo vo = obj as ItemBtnVo;
        if (vo != null && vo.ID.Equals(ID))
        {
            return true;
        }
        return false;
     }
}
