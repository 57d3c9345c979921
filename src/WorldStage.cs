
/// <summary>
/// 游戏世界阶段：是否为断线重连进入
/// </summary>
public class WorldStage
{
    public static bool mbReConnected = false;
}
