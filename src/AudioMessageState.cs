/// <summary>
/// What the voice message client is doing (LanvaVan.PlayAudioState). RECORDING is 1, the value
/// ChatContainer reads as SnailAudioMessageState.Start.
/// </summary>
public enum AudioMessageState
{
    STOP = 0,
    RECORDING = 1,
    SEND,
    PLAYING,
}
