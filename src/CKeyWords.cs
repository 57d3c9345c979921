/// <summary>
/// Names and text pieces of the manor war views: role properties, the quality sprite prefix, the
/// rank and nation marks of a guild line ("1.name(nation)").
/// </summary>
public class CKeyWords
{
    public const string DEAD = "Dead";
    public const string SERVER_ID = "ServerID";
    public const string GUILD_RES_BATTLE_SELF_SCORE = "GuildResBattleSelfScore";
    public const string QUALITY = "quality";
    public const string POINT_KEY = ".";
    public const string LEFT_PARANTHESIS_KEY = "(";
    public const string RIGHT_PARANTHESIS_KEY = ")";
}
