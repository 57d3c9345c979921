using System;

/// <summary>
/// A soul stone as the view holds it (BloodDataManager): config id, level, type and experience.
/// addExp is the experience it gives when fed to another stone (0: the configured amount).
/// </summary>
[Serializable]
public class SoulStoneInfoVo
{
    public string stoneID = string.Empty;
    public int stoneLevel;
    public long stoneExp;
    public int stoneType;
    public long stoneExpNeed;   // 升级所需经验
    public long addExp;

    public SoulStoneInfoVo(string id, int level, long exp, int type, long expNeed)
    {
        stoneID = id;
        stoneLevel = level;
        stoneExp = exp;
        stoneType = type;
        stoneExpNeed = expNeed;
    }
}
