/// <summary>
/// The voice message state changed (LanvaVan.PlayAudioState as an int).
/// </summary>
public delegate void SnailAudioSoundCallBack(int state);
