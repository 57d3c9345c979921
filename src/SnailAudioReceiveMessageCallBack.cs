/// <summary>
/// A voice message arrived in a room of this type (LanvaVan.MessageCallBack).
/// </summary>
public delegate void SnailAudioReceiveMessageCallBack(int roomtype, SnailAudioMessage message);
