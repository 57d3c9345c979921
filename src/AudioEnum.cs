
/// <summary>
/// 界面音效编号 (SoundControl.PlayUIAudio)
/// </summary>
public enum AudioEnum
{
    BTN_CLOSE,
    BTN_COMBINE,
    REFINE_FUSE,
}
