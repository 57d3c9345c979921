
/// <summary>
/// 召唤仪式 (召唤配置在CallBossCfg，召唤状态由服务器消息带来)
/// </summary>
public class CallBoss
{
    /// <summary>
    /// Called by GameEntry.ClearGame; the client holds no summon state between games.
    /// </summary>
    public static void Clear()
    {
    }
}
