/*
 * Holds one strength level's requirements: money, an item ID with its count, and a list of added
 * package entries.
 */
using System.Collections.Generic;

/// <summary>
/// 血脉强化等级配置 (ride_equip_strength)
/// </summary>
public class BloodLevelUp
{
    public int level;
    public int needMoney;
    public string needItemID = string.Empty;
    public int needCount;
    public List<string> addPackage = new List<string>();
}
