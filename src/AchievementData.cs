using System;

/// <summary>
/// Game Center成就 (GameCenterAchievementData)：成就ID、前置成就和进度
/// </summary>
[Serializable]
public class AchievementData
{
    public string id = string.Empty;
    /// <summary>
    /// 前置成就ID，为空则没有
    /// </summary>
    public string before = string.Empty;
    public float curProgress;
    public float totalProgress;
}
