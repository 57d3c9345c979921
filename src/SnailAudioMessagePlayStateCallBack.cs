/// <summary>
/// Playback of a voice message changed state; intval is the download progress for DOWN.
/// </summary>
public delegate void SnailAudioMessagePlayStateCallBack(int roomtype, PlayState state, int intval);
