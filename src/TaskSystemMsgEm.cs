/// <summary>
/// Quest message sub commands (CLIENT_CUSTOMMSG_QUEST_MSG) of the master and apprentice tasks, in
/// the quest numbering (TASK_CLIENT_SECOND).
/// </summary>
public enum TaskSystemMsgEm
{
    REQ_FINISH = TASK_CLIENT_SECOND.COMPLETETASK,           // 完成任务
    REQ_FINISH_RELA_TASK = TASK_CLIENT_SECOND.COMPLETETASK, // 完成师徒任务
    EXCUTE_TASK = TASK_CLIENT_SECOND.TASK_SWITCH_SCENE,     // 执行任务(前往)
}
