/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_REQUEST: 2 invites a player (by name) into one's team, as
/// the friend and partner views send it.
/// </summary>
public enum GameSystemMsgEmRequest
{
    REQUST_TEAM_INVITE = 2,
}
