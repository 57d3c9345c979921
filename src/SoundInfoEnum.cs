/// <summary>
/// UI sounds by their row of the sound table, played with SoundControl.PlayUIAudio.
/// </summary>
public class SoundInfoEnum
{
    public const int AUDIO_INFO_143 = 143;
}
