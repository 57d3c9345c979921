using System;

/// <summary>
/// 宝珠（宝石）配置 (JewelList): a gem's level, what it upgrades into and at what cost, and the
/// cost of mounting and removing it.
/// </summary>
[Serializable]
public class JewelItemInfo : ItemInfo
{
    public enum GemType
    {
        Normal = 0,     // 普通宝石
        Special = 1,    // 特殊宝石（红钻）
    }

    public int isSpecial;                           // GemType
    public int iLevel;                              // 宝石等级
    public string strBasePackage = string.Empty;    // 属性包
    public string strUpItem = string.Empty;         // 升级后的宝石
    public int iUpLevel;                            // 升级所需等级
    public int iUpAmount;                           // 升级所需数量
    public int iUpMoney;                            // 升级所需金钱
    public int iMountCost;                          // 镶嵌费用
    public int iExtirpateCost;                      // 摘除费用
}
