
/// <summary>
/// 全服排行分类 (跨服个人排行): the global rank callback type, the command of the request whose
/// answer it takes: RankManager.GetGlobalRank(rankName, start, rows) sends 5.
/// </summary>
public enum RankViewType
{
    PER_ARENA_MONTH = 5,
}
