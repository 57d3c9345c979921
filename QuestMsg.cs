/// <summary>
/// Quest message sub commands (CLIENT_CUSTOMMSG_QUEST_MSG) of the guild station, in the quest
/// numbering (TASK_CLIENT_SECOND).
/// </summary>
public enum QuestMsg
{
    UPDATE_QUEUE_INFO_BY_TYPE = TASK_CLIENT_SECOND.CLIENT_QUEST_SUB_DETAIL_INFO_REQ,    // 按类型请求任务信息
    EXECUTE = TASK_CLIENT_SECOND.TASK_SWITCH_SCENE,                                     // 执行任务(前往)
}
