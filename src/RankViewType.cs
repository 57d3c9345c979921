
/// <summary>
/// 全服排行分类 (跨服个人排行)
/// </summary>
public enum RankViewType
{
    PER_ARENA_MONTH,
}
