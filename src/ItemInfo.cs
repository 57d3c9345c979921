using System;

/// <summary>
/// Base row of the item configuration tables (items, equipment, souls, jewels, runes). Every string
/// field starts empty, not null. The kind of an item (type) follows its row class, or its script
/// for a plain row (FastEquip copies equipment into a plain ItemInfo).
/// </summary>
[Serializable]
public class ItemInfo
{
    public enum Type
    {
        Item,       // 普通道具
        Equip,      // 装备
        Fuwen,      // 符文
        Soul,       // 魂珠
        CapitalOre, // 矿石（拾取即得）
    }

    // 物品ID
    public string strID = string.Empty;
    // 图标
    public string strPhoto = string.Empty;
    // 脚本类型（Equipment、Soul、Wraithstone ...），也是放入的包裹类型
    public string strScript = string.Empty;
    // 场景掉落模型
    public string strResource = string.Empty;
    // 附加参数
    public string strParamEx = string.Empty;
    // 物品类型
    public int iItemType;
    // 品质颜色
    public int iColorLevel;
    // 使用等级
    public int iLimitLevel;
    // 出售价格，小于0不可出售
    public int iSellPrice;
    // 淬炼值
    public int mCuiLianPrice;

    public Type type
    {
        get
        {
            if (this is EquipItemInfo || strScript == "Equipment")
            {
                return Type.Equip;
            }
            if (this is RuneConfigInfo)
            {
                return Type.Fuwen;
            }
            if (this is SoulItemInfo || strScript == "Soul")
            {
                return Type.Soul;
            }
            if (strScript == "CapitalOre")
            {
                return Type.CapitalOre;
            }
            return Type.Item;
        }
    }

    public bool IsEquip()
    {
        return type == Type.Equip;
    }

    public bool IsSoul()
    {
        return type == Type.Soul;
    }
}
