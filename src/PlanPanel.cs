using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 开服活动：可找回的活动奖励列表 (OpenRecoupData)，GetRecoupPanel按序号读取
/// </summary>
public class PlanPanel : IView
{
    GameObject mClose;

    public PlanPanel()
        : base("PlanPanel")
    {
        isPop = true;
    }

    public override void OnStart()
    {
        mClose = GetChild("close");
    }

    public override void OnClick(GameObject sender, object param)
    {
        if (mClose != null && sender == mClose)
        {
            Hiding();
        }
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
