/// <summary>
/// Quest message sub commands (CLIENT_CUSTOMMSG_QUEST_MSG) of the master and apprentice view, in
/// the quest numbering (TASK_CLIENT_SECOND).
/// </summary>
public enum UISystemMsgEm
{
    TASK_5 = TASK_CLIENT_SECOND.CLIENT_QUEST_SUB_DETAIL_INFO_REQ,   // 按类型请求任务信息
    TEACHER_TASK_5 = TASK_CLIENT_SECOND.RESETSTAR,                  // 买五星
}
