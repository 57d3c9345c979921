/// <summary>
/// Interface sounds of the strengthen panel, by their row of the sound table (SoundControl.PlayUIAudio).
/// </summary>
public enum SoundAudioID
{
    COMMON_BUTTON = 1,  //按钮
    WEAPON_TIPS = 1,    //打开装备提示(按钮音)
    STRENGTHEN = 24,    //强化成功
}
