/// <summary>
/// Rank lists as RankManager queries them (the customID of a rank query).
/// </summary>
public enum RankType
{
    // The arena rank.
    AthleticRank = 20,
}
