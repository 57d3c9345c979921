/// <summary>
/// 好友子消息 (CLIENT_CUSTOMMSG_FRIEND): adding a named player, 1 (as the other callers send
/// 1, name, 0).
/// </summary>
public enum Custom_FriendManager
{
    OPEN_FRIEND_MANAGER_FROM_CITY = 1,
}
