/// <summary>
/// Sub messages of CustomHeader.CLIENT_CUSTOMMSG_MASTER_APPRENTICE (requests of the master and
/// apprentice system).
/// </summary>
public enum CSMasterAprtcMsg
{
    CS_MASTERAPRTC_REQUEST_RELA = 1,        // 申请师徒关系
    CS_MASTERAPRTC_AGREE_REFUSE = 2,        // 同意或拒绝
    CS_MASTERAPRTC_TEACHER_INFO = 3,        // 推荐列表
    CS_MASTERAPRTC_DELETE_REQUEST = 4,      // 解除关系
    CS_MASTERAPRTC_INFO = 5,                // 师徒信息
    CS_MASTERAPRTC_FIND = 6,                // 查找
    CS_MASTERAPRTC_APPLYTASK_LIST = 7,      // 任务列表
    CS_MASTERAPRTC_RELEASE_TASK = 8,        // 发布任务
    CS_MASTERAPRTC_APPLY_TASK = 9,          // 申请任务
    CS_MASTERAPRTC_AGREE_TASK = 10,         // 同意任务
    CS_MASTERAPRTC_REQUEST_TASK_STATE = 11, // 任务状态
    CS_MASTERAPRTC_GIVEUP_TASK = 12,        // 放弃任务
}
