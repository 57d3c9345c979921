/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_LEAGUE_ROOM (the cross league watch map).
/// </summary>
public enum TrustTeamOperateType
{
    /// <summary>
    /// 查看建筑/NPC: object id
    /// </summary>
    CHECK_BUILDINGNPC = 3,
}
