/// <summary>
/// The hook that shakes the scene camera: FirstPersonCameraControl sets it to its shake routine.
/// </summary>
public class SceneShakeCamera
{
    public delegate void ShakeCameraHandler(float shakeStrength, float rate, float shakeTime);

    public static ShakeCameraHandler ShakeCamera;
}
