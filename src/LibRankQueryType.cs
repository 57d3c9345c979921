/// <summary>
/// Rank query kinds (RankManager custom id): the whole list by page, the player's place in the
/// server rank, the player's place in the nation rank.
/// </summary>
public class LibRankQueryType
{
    public const int RANK_QUERY_TYPE_ALL = 21;
    public const int RANK_QUERY_TYPE_SERVER = 22;
    public const int RANK_QUERY_TYPE_NATION = 23;
}
