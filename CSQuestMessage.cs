/// <summary>
/// Quest message sub commands (CLIENT_CUSTOMMSG_QUEST_MSG) of the teacher view, in the quest
/// numbering (TASK_CLIENT_SECOND).
/// </summary>
public enum CSQuestMessage
{
    CS_QUEST_OP_COMPLETE = TASK_CLIENT_SECOND.COMPLETETASK,     // 完成任务
    CS_QUEST_OP_CLICK = TASK_CLIENT_SECOND.TASK_SWITCH_SCENE,   // 点击任务(前往)
}
