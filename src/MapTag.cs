/// <summary>
/// Kinds of the nation war map points in the pillar info records (NWarSelectNationPanel: the
/// first value of each record).
/// </summary>
public enum MapTag
{
    /// <summary>
    /// 战旗
    /// </summary>
    MapTag_Flag = 1,
}
