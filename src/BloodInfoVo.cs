using System;

/// <summary>
/// One blood slot of the player (BloodDataManager reads it from the blood records): its
/// quality, star, level and experience, and its battle ability.
/// </summary>
[Serializable]
public class BloodInfoVo
{
    public int bloodIndex;      // 血脉位置
    public int bloodQuality;    // 品质
    public int bloodStar;       // 星级
    public int bloodExp;        // 经验
    public int bloodLevel;      // 等级
    public int battleAbility;   // 战斗力
}
