using System;

/// <summary>
/// 血脉品质星级强化属性 (ride_equip_color_star)
/// </summary>
[Serializable]
public class BloodQualityUp
{
    public int quality;
    public int star;
    public int strengthlv;
    /// <summary>
    /// 每个血脉索引一个属性包ID，第0个属于血脉1
    /// </summary>
    public string[] addPackage;
}
