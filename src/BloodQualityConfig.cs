/*
 * A plain data row with no logic of its own: one quality and star count, with their experience and
 * money values.
 */
using System.Collections.Generic;

/// <summary>
/// 血脉品质星级配置 (ride_equip_color)，BloodConfigManager读表生成
/// </summary>
public class BloodQualityConfig
{
    public int ID;
    public int quality;
    public int stars;
    public int UpExp;
    public int UpMoney;
    /// <summary>
    /// 每个血脉索引一个属性包ID，第0个属于血脉1
    /// </summary>
    public List<string> extraPackage = new List<string>();
}
