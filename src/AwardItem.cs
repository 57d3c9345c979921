using System;

/// <summary>
/// One entry of an award as shown: an item, an equipment (with its quality), or a value award
/// (isValue: experience or a capital, whose id is both itemId and name).
/// </summary>
[Serializable]
public class AwardItem
{
    public enum AwardType
    {
        Item,           // 道具
        Equip,          // 装备
        Exp,            // 经验
        PropertyValue,  // 属性值
    }

    public AwardType type = AwardType.Item;
    // 数值奖励（经验、货币）
    public bool isValue;
    public string itemId = string.Empty;
    public string name = string.Empty;
    public int num;
    public int quality;
}
