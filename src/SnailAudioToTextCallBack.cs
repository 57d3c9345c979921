/// <summary>
/// A voice message was turned into text.
/// </summary>
public delegate void SnailAudioToTextCallBack(uint messageId, string text);
