
/// <summary>
/// 自动分解设置，两个开关的组合，发给服务器
/// </summary>
public enum FriendState
{
    NONE = 0,
    OPEN_MAIN = 1,
    OPEN_ASSISTANT = 2,
    OPEN_BOTH = 3,
}
