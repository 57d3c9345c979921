/// <summary>
/// The guild ranks of the manor war points list that have their own colour.
/// </summary>
public enum GUILD_POINT_RANK
{
    FIRST_RANK = 1,
    SECOND_RANK = 2,
    THIRD_RANK = 3,
}
