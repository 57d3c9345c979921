
/// <summary>
/// 红点通知：请求子类型与回复消息号 (与GuildInfoPanel所用的0和457相同)
/// </summary>
public enum CLIENT_CUSTOMMSG
{
    CLIENT_CUSTOM_ACTIVITY = 0,
    CLIENT_CUSTOMMSG_ACTIVITYINFO_REQUEST_RESPOND = 457,
}
