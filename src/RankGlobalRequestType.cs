
/// <summary>
/// 全服排行请求类型 (跨服帮会排行): the global rank callback type, the command of the request whose
/// answer it takes: RankManager.GetGlobalRank(rankName, start, rows) sends 5.
/// </summary>
public enum RankGlobalRequestType
{
    RGRT_UNIQUE_RANK = 5,
}
