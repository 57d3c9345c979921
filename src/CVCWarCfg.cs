
/// <summary>
/// 跨服boss (CVC战) 设置：复活倒计时和求助冷却，取自游戏配置的CVCWar*项
/// </summary>
public class CVCWarCfg
{
    private static int mReviveTime = -1;
    private static int mHelpCD = -1;

    public static void Init(System.Action completeCallback)
    {
        // The values are read from GameConfig on first use, after that table has loaded.
        mReviveTime = -1;
        mHelpCD = -1;
        if (completeCallback != null)
        {
            completeCallback();
        }
    }

    /// <summary>
    /// Seconds until revive; 0 when the setting is missing.
    /// </summary>
    public static int GetReviveTime()
    {
        if (mReviveTime < 0)
        {
            mReviveTime = UtilTools.IntParse(GameConfigManager.GetConfigDataById("CVCWarReviveTime"), 0);
        }
        return mReviveTime;
    }

    /// <summary>
    /// Seconds between two calls for help; 10, the panel's own default, when the setting is missing.
    /// </summary>
    public static int GetHelpCD()
    {
        if (mHelpCD < 0)
        {
            mHelpCD = UtilTools.IntParse(GameConfigManager.GetConfigDataById("CVCWarHelpCD"), 10);
        }
        return mHelpCD;
    }
}
