
/// <summary>
/// 语音房间类型，与聊天频道ChatDataManager.ChatType同值
/// </summary>
public enum SnailAudioChannelType
{
    Wolrd = 2,
}
