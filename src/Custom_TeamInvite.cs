
/// <summary>
/// 组队邀请子消息 (CLIENT_CUSTOMMSG_REQUEST)
/// </summary>
public enum Custom_TeamInvite
{
    INVITE_PLAYER_CITY_FROM_PLATFORM,
}
