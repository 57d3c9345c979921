
/// <summary>
/// 好友子消息 (CLIENT_CUSTOMMSG_FRIEND)
/// </summary>
public enum Custom_FriendManager
{
    OPEN_FRIEND_MANAGER_FROM_CITY,
}
