using SysUtils;
using UnityEngine;

/// <summary>
/// 任务系统消息 (SERVER_CUSTOMMSG_QUEST_MSG, sub-commands of TASK_CLIENT_SECOND): the task detail
/// and nation task replies go to their listeners, as (message, index of the first value); a
/// point task sets the escort position until its arrow ends.
/// </summary>
public class TaskCustomLogic
{
    // 护送（寻点）任务的目标位置，Vector3.zero 为无
    public static Vector3 escortPos = Vector3.zero;

    // 任务详细信息：[任务类型, ...]
    public UserDelegate TaskInfoCallBack = new UserDelegate();
    // 国家任务信息：[条数, 每条的数值 ...]
    public UserDelegate NationTaskCallBack = new UserDelegate();

    /// <summary>
    /// Asks for the task of an activity (the activity's type).
    /// </summary>
    public void RequestActivityTask(int type)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_QUEST_MSG, TASK_CLIENT_SECOND.ACCEPT, type);
    }

    /// <summary>
    /// args: count, header, sub-command, its values.
    /// </summary>
    public void OnTaskRecive(VarList args)
    {
        if (args == null || args.GetCount() < 3)
        {
            return;
        }
        int index = 2;
        int sub = args.GetInt(index++);
        switch (sub)
        {
            case TASK_CLIENT_SECOND.SERVER_QUEST_SUB_DETAIL_INFO:
                TaskInfoCallBack.ExecuteCalls(args, index);
                break;
            case TASK_CLIENT_SECOND.SERVER_QUEST_SUB_NATION_INFO:
                NationTaskCallBack.ExecuteCalls(args, index);
                break;
            case TASK_CLIENT_SECOND.TASK_RECIVE_PLAY:
                escortPos = new Vector3(args.GetFloat(index), args.GetFloat(index + 1), args.GetFloat(index + 2));
                break;
            case TASK_CLIENT_SECOND.TASK_RECIVE_ARROW_END:
                escortPos = Vector3.zero;
                break;
            default:
                LogSystem.Log("TaskCustomLogic::OnTaskRecive sub ", sub);
                break;
        }
    }
}
