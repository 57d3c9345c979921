/// <summary>
/// UI sounds of the arena: rows of the sound table, played with SoundControl.PlayUIAudio.
/// </summary>
public class SoundEffect
{
    public const int ACHIETICS_START_COUNT = 9;
    public const int ACHIETICS_WIN = 10;
    public const int ACHIETICS_FAIL = 11;
}
