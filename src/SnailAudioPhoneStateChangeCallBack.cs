/// <summary>
/// The phone state of a user in a voice room changed.
/// </summary>
public delegate void SnailAudioPhoneStateChangeCallBack();
