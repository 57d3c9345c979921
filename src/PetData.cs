using UnityEngine;

/// <summary>
/// 食欲值配置
/// </summary>
public class SkillPointsInfo
{
    public int vipLevel;            // Vip等级
    /// <summary>
    /// Every timeInterval seconds grants getPoint points. With 60 and 2 that is 2 points per
    /// minute.
    /// </summary>
    public int timeInterval;        // 时间间隔 s
    public int getPoint;            // 时间间隔点数
    public int buyCount;            // 购买次数
    public int price;               // 次数价格 元宝

    public SkillPointsInfo()
    {

    }
}

/// <summary>
/// 成长区间配置表
/// </summary>
public class PetGrowupRangeInfo
{
    public string lv = string.Empty;//等级品质id
    /// <summary>
    /// Growth rate range as floats; min should not exceed max.
    /// </summary>
    public float min = 0;//最低成长率
    public float max = 0;//最高
    public int juLingLvSum = 0;//剧灵等级和
    public int xianHunSum = 0;//仙魂个数和
    public string juLingLvId = string.Empty;//剧灵id
    public int colorValue = 0;//颜色值
    /// <summary>
    /// Unlike lv and juLingLvId, this starts as null, not empty.
    /// </summary>
    public string nextQualityId;//下一个品质id

    public PetGrowupRangeInfo()
    {

    }
}

/// <summary>
/// 宠物宝石配置表
/// </summary>
public class PetJewelInfo
{
    public int quailty = 0;//品质
    public int jewelLv = 0;//宝石等级
    public float min = 0;//最低成长率
    public float max = 0;//最高

    public PetJewelInfo()
    { }
}

/// <summary>
/// 技能书使用概率配置
/// </summary>
public class SkillBookUseInfo
{
    public int level;                   // 技能书等级
    /// <summary>
    /// initSuccess is the base chance. oneAddPercent is added per item, at most addMaxTimes times.
    /// </summary>
    public float initSuccess;           // 初始成功概率
    public string itemId;               // 提升道具Id
    public float oneAddPercent;         // 单个道具提升的概率
    public int addMaxTimes;             // 最大次数

    public SkillBookUseInfo()
    {

    }
}
