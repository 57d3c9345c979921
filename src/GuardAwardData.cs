
/// <summary>
/// 守护boss奖励数据：客户端不读表，加载步骤直接完成
/// </summary>
public class GuardAwardData
{
    /// <summary>
    /// Calls the callback at once, before returning, and a null callback is allowed.
    /// </summary>
    public static void Init(System.Action completeCallback)
    {
        if (completeCallback != null)
        {
            completeCallback();
        }
    }
}
