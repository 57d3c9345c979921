/// <summary>
/// Where a rank query starts (RankManager.QueryRankProp startIndex): value_int reads the list
/// from its first row, as the other rank views pass 1.
/// </summary>
public enum emRankValueType
{
    value_int = 1,
}
