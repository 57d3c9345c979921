
/// <summary>
/// 队伍成员的信息 (队长以外的成员)，取自队伍表的一行
/// </summary>
public class TeamMemberInfo
{
    /// <summary>
    /// Text fields start empty rather than null; the numeric fields start at zero.
    /// </summary>
    public string name = string.Empty;
    public int country;
    public int level;
    public string guildname = string.Empty;
    public int sex;
    public int job;
}
