
/// <summary>
/// 全服排行请求类型 (跨服帮会排行)
/// </summary>
public enum RankGlobalRequestType
{
    RGRT_UNIQUE_RANK,
}
