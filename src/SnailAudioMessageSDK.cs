
/// <summary>
/// 语音消息SDK
/// </summary>
public class SnailAudioMessageSDK
{
    /// <summary>
    /// 语音房间类型，与聊天频道ChatDataManager.ChatType同值 (私聊0、帮会4、跨服战队13)
    /// </summary>
    public enum SnailAudioType
    {
        Type_Private = 0,
        Type_Tong = 4,
        Type_ZhanDui = 13,
    }
}
