/// <summary>
/// Indexes of interface sounds in the sounds table (SoundControl.PlayUIAudio).
/// </summary>
public enum UIAudio
{
    /// <summary>
    /// 接受任务
    /// </summary>
    GAIN_QUEST = 3,
}
