using SysUtils;

/// <summary>
/// 跨服阵营战 (CVC war): the activity's state, the player's requests, and the server's member
/// (SERVER_CUSTOMMSG_CVC_WAR_MEMBER) and room (SERVER_CUSTOMMSG_CVC_WAR_ROOM) messages, which
/// go to the CVC screens that are open and to the main screen's match and entry prompts.
/// </summary>
public class CVCWarManager
{
    /// <summary>
    /// The activity's state as the activity message sends it.
    /// </summary>
    public enum CVCWarState
    {
        WAR_STATE_CLOSE = 0,    // 未开启
        WAR_STATE_OPEN = 1,     // 进行中
    }

    /// <summary>
    /// A side's npc in the room message.
    /// </summary>
    public enum CVC_NPC_STATE
    {
        CVC_NPC_STATE_NONE = 0,
        CVC_NPC_STATE_OK = 1,
        CVC_NPC_STATE_DEAD = 2,
    }

    // 成员消息(2005)子消息：匹配阶段 [阶段 CVCWarEnter.CVCPhase, 剩余秒数]；求助 [队伍, 房间]
    const int MEMBER_PHASE = 1;
    const int MEMBER_HELP = 2;
    // 房间消息(2006)子消息：战况 [剩余秒数, 红方人数, 蓝方人数, 红方积分, 蓝方积分, 红方npc, 蓝方npc, 房间]；结束
    const int ROOM_STATE = 1;
    const int ROOM_END = 2;

    // 客户端请求子消息（其余见 CVCWarEnter、CVCWarFight、CVCWarHelpPrompt）
    const int REQ_MEMBER_STATUS = 1;
    const int REQ_MEMBER_ENTER = 5;
    const int REQ_ROOM_GIVE_HELP = 4;

    static CVCWarState mWarState = CVCWarState.WAR_STATE_CLOSE;

    // 本场跨服战已结束
    public static bool bIsCVCEnd = false;

    public static void SetCVCWarStatus(CVCWarState state)
    {
        mWarState = state;
    }

    public static bool IsCVCWarOpen()
    {
        return mWarState == CVCWarState.WAR_STATE_OPEN;
    }

    public static bool IsCVCWarScene()
    {
        return GameSceneManager.mode == SceneMode.CVCWar;
    }

    public static void ReqActivityStatus()
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_MEMBER, REQ_MEMBER_STATUS);
    }

    public static void ReqEnterCVCWar(int nTickets)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_MEMBER, REQ_MEMBER_ENTER, nTickets);
    }

    public static void ReqGiveHelp(int nationId, int wagonId, int type)
    {
        GameCommand.SendCustom(CustomHeader.CLIENT_CUSTOMMSG_CVC_WAR_ROOM, REQ_ROOM_GIVE_HELP, nationId, wagonId, type);
    }

    /// <summary>
    /// The reminder's confirm: enter with one ticket.
    /// </summary>
    public static void OnRemindUseEnterServer()
    {
        ReqEnterCVCWar(1);
    }

    /// <summary>
    /// args: count, header, sub-message, its values.
    /// </summary>
    public static void OnProcessServerMsg(VarList args)
    {
        if (args == null || args.GetCount() < 3)
        {
            return;
        }
        int header = args.GetInt(1);
        int sub = args.GetInt(2);
        int index = 3;
        if (header == CallbackDefine.SERVER_CUSTOMMSG_CVC_WAR_MEMBER)
        {
            if (sub == MEMBER_PHASE)
            {
                CVCWarEnter.CVCPhase phase = (CVCWarEnter.CVCPhase)args.GetInt(index++);
                int time = args.GetInt(index++);
                // 主界面提示：匹配中显示找队友，匹配成功显示进入，无阶段都关闭
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CVCMate, phase == CVCWarEnter.CVCPhase.SIGNUP ? time : -1);
                FastFunctionManager.SetFunctionOpenOrClose(FastFunctionManager.FunctionType.CVCEnter, phase == CVCWarEnter.CVCPhase.ENTERING ? time : -1);
                CVCWarEnter enter = GUIManager.GetViewRuning<CVCWarEnter>("CVCWarEnter");
                if (enter != null)
                {
                    enter.RefreshBtn(phase, time);
                }
            }
            else if (sub == MEMBER_HELP)
            {
                int teamId = args.GetInt(index++);
                int roomId = args.GetInt(index++);
                GUIManager.ShowView<CVCWarHelpPrompt>(new object[] { teamId, roomId });
            }
        }
        else if (header == CallbackDefine.SERVER_CUSTOMMSG_CVC_WAR_ROOM)
        {
            if (sub == ROOM_STATE)
            {
                bIsCVCEnd = false;
                CVCWarFight fight = CVCWarFight.InstanceCVCWarFight;
                if (fight != null)
                {
                    fight.SetTeamData(args.GetInt(index), args.GetInt(index + 1), args.GetInt(index + 2), args.GetInt(index + 3),
                        args.GetInt(index + 4), args.GetInt(index + 5), args.GetInt(index + 6), args.GetInt(index + 7));
                }
            }
            else if (sub == ROOM_END)
            {
                bIsCVCEnd = true;
            }
        }
    }
}
