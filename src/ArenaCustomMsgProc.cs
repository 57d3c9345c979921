
/// <summary>
/// 竞技场子消息 (CLIENT_CUSTOMMSG_ARENA_MSG): the numbers of AthleticsPanel.SERVER_SUB_AREAN and
/// AthieticsWindowPanel (6 countdown, 7 fight, 8 end, 9 leave).
/// </summary>
public enum ArenaCustomMsgProc
{
    ENTER_ARENA_BEFORE_WAIT_TM = 6,
    ENTER_ARENA = 7,
    END_ARENA = 8,
    LEAVE_ARENA = 9,
}
