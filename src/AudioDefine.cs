/// <summary>
/// Indexes of interface sounds in the sounds table (SoundControl.PlayUIAudio).
/// </summary>
public enum AudioDefine
{
    /// <summary>
    /// 庄园战奖励飞入
    /// </summary>
    MANOR_SOUND_EFFECT = 1,
}
