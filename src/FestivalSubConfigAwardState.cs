
/// <summary>
/// 节日活动子项奖励状态
/// </summary>
public enum FestivalSubConfigAwardState
{
    NOTHING,
    CURRENT,
}
