
/// <summary>
/// Looks up guild statue display data by rank. Each getter scans the array for the first entry
/// whose Rank matches and returns one of its fields, or an empty string or 0 when the array is null
/// or no rank matches. GetModePosition picks Pos1 or Pos2 by nation. Destroy leaves an empty array,
/// so later lookups still return those defaults and never hit a null array.
/// </summary>
public class GuildstatueDataList : BaseVoList
{
    [UnityEngine.SerializeField]
    public GuildstatueDataVo[] list;

    GuildstatueDataVo GetByRank(int rank)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].Rank == rank)
                {
                    return list[i];
                }
            }
        }
        return null;
    }

    public string GetModelName(int rank)
    {
        GuildstatueDataVo vo = GetByRank(rank);
        return vo != null ? vo.Modle : string.Empty;
    }

    public string GetTile(int rank)
    {
        GuildstatueDataVo vo = GetByRank(rank);
        return vo != null ? vo.Tile : string.Empty;
    }

    public float GetOffsetHight(int rank)
    {
        GuildstatueDataVo vo = GetByRank(rank);
        return vo != null ? vo.Offset : 0f;
    }

    /// <summary>
    /// Nation 1 stands at Pos1, the other nation at Pos2.
    /// </summary>
    public string GetModePosition(int rank, int nation)
    {
        GuildstatueDataVo vo = GetByRank(rank);
        if (vo == null)
        {
            return string.Empty;
        }
        return nation == 1 ? vo.Pos1 : vo.Pos2;
    }

    /// <summary>
    /// Leaves an empty array, never null.
    /// </summary>
    public override void Destroy()
    {
        list = new GuildstatueDataVo[0];
    }
}
