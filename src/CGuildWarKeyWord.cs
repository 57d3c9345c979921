/// <summary>
/// Text keys of the guild war (manor) texts (TextManager.GetUIString), as "UIGuildWar013".
/// </summary>
public class CGuildWarKeyWord
{
    public const string GUILDWAR002_TXT = "UIGuildWar002";
    public const string GUILDWAR015_TXT = "UIGuildWar015";
}
