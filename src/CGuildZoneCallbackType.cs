/// <summary>
/// Sub-commands of the guild zone room answers (slot 2 of the custom message).
/// </summary>
public enum CGuildZoneCallbackType
{
    /// <summary>
    /// 队员位置信息
    /// </summary>
    GUILDZONECALLBACK_QUERY_MEM_INFO = 1,
}
