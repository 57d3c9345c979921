/// <summary>
/// Login state of a voice room (3 already joined, 4 failed, 5 failed and retrying).
/// </summary>
public delegate void SnailAudioMessageLoginStateCallBack(int roomtype, int loginState);
