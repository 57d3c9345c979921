
/// <summary>
/// Called when a camera shake ends (CameraShake.shakeCallBack).
/// </summary>
public delegate void ShakeEvent(CameraShake shake);
