/// <summary>
/// Guild definitions: the range of the guild positions that have a name ("GuildLevel" + position):
/// from the first position to one past the last (GuildData.GuildPosition, MASTER 0 to GUILDER 4).
/// </summary>
public class GuildDataDefine
{
    public enum GuildPosition
    {
        MEMBER = GuildData.GuildPosition.MASTER,
        COUNT = GuildData.GuildPosition.GUILDER + 1,
    }
}
