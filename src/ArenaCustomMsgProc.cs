
/// <summary>
/// 竞技场子消息 (CLIENT_CUSTOMMSG_ARENA_MSG)
/// </summary>
public enum ArenaCustomMsgProc
{
    ENTER_ARENA_BEFORE_WAIT_TM,
    ENTER_ARENA,
    END_ARENA,
    LEAVE_ARENA,
}
