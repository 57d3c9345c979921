
/// <summary>
/// 语音频道类型
/// </summary>
public enum GotyeChannelType
{
    NONE,
    NationWar,
    Guild,
}
