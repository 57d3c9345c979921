/// <summary>
/// The voice client reported an error (LanvaVan.SnailAudioMessageErrorHander passes its arguments on).
/// </summary>
public delegate void SnailAudioErrorCallBack(object[] args);
