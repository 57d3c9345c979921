using System.Collections.Generic;

/// <summary>
/// 开服活动：可找回的活动奖励列表 (OpenRecoupData)，GetRecoupPanel按序号读取
/// </summary>
public class PlanPanel : IView
{
    public PlanPanel()
        : base("PlanPanel")
    {
        isPop = true;
    }

    /// <summary>
    /// 开服活动子消息 (CLIENT_CUSTOMMSG_OPEN_SERVER_DETAIL)
    /// </summary>
    public enum Detail
    {
        GvgRecoup = 1,
    }

    public static List<object> mRecoupList = null;
}
