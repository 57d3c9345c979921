/// <summary>
/// Global movement and sync settings held as public static fields, so any code can change them at
/// run time and every reader sees the new value.
/// </summary>
public class SyncSetting
{
    public static float joyStep = 1.0f;
    public static float clientMoveSpd = 6f;
    public static float clientThirdMoveSpd = 4f;
    public static float normalizeddashSpeed = 20;
    public static float serverMoveSpd = 8f;
	public static float normalizedRunSpd = 4;
    public static float clientSkillMoveSpd = 2f;
    public static float offest = 0.2f;
    public static float frameTime = 0.033f;
    public static float SyncDistance = 0.5f;
    public static float normalDistance = 4.0f;
    public static float dashDistance = 8.0f;
}
