/// <summary>
/// 组队邀请子消息 (CLIENT_CUSTOMMSG_REQUEST): the team invitation of a named player,
/// GameSystemMsgEmRequest.REQUST_TEAM_INVITE (2).
/// </summary>
public enum Custom_TeamInvite
{
    INVITE_PLAYER_CITY_FROM_PLATFORM = 2,
}
