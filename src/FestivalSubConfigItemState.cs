
/// <summary>
/// 节日活动子项状态
/// </summary>
public enum FestivalSubConfigItemState
{
    PROGRESS,
}
