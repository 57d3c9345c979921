/// <summary>
/// Rank query kinds (RankManager.QueryRankProp customID; the answer comes back under it).
/// </summary>
public enum emRankType
{
    /// <summary>
    /// 国战循环战报
    /// </summary>
    RankType_CircularBattle = 0,
}
