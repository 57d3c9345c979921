/// <summary>
/// A voice recording ended (0 recorded, 1 too short, 2 too long, 3 cancelled).
/// </summary>
public delegate void SnailAudioRecordAudioStateCallback(int roomtype, int state);
