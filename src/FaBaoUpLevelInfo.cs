using System;

/// <summary>
/// One level of the magic weapon (法宝) level table: its cloud, order and level, the item and count
/// a level up costs, and the item and count an order (tier) advance costs.
/// </summary>
[Serializable]
public class FaBaoUpLevelInfo
{
    public int Cloud;                                   // 云
    public int Order;                                   // 阶
    public int Level;                                   // 等级
    public string NeedItemId = string.Empty;            // 升级消耗道具
    public int NeedItemCount;                           // 升级消耗数量
    public string CostItemOrderID = string.Empty;       // 升阶消耗道具
    public int CostItemOrderCount;                      // 升阶消耗数量
}
