/// <summary>
/// Sub messages (slot 2) of the master and apprentice message from the server.
/// </summary>
public enum SCMasterAprtcMsg
{
    SC_MASTERAPRTC_RECOMMAND = 1,               // 师徒信息
    SC_MASTERAPRTC_APPLY = 2,                   // 验证好友或是同步状态信息
    SC_MASTERAPRTC_INFO = 3,                    // 师徒信息列表
    SC_MASTERAPRTC_FIND = 4,                    // 查找师傅或徒弟
    SC_MASTERAPRTC_CONFIRM_REFUSE = 5,          // 发送师徒请求
    SC_MASTERAPRTC_RELEASE_TASK_REFUSE = 6,     // 发布任务
    SC_MASTERAPRTC_DELETE_REFUSE = 7,           // 移除关系
    SC_MASTERAPRTC_APPLYTASK_SHOW = 8,          // 师傅任务列表
    SC_MASTERAPRTC_GET_APPLYTASK_REFUSE = 9,    // 师傅接受徒弟引导任务
    SC_MASTERAPRTC_GIVEUP_TASK_REPLY = 10,      // 放弃任务
}
