/// <summary>
/// Sub-types of the league watch room's packets (CLIENT_CUSTOMMSG_LEAGUE_ROOM replies), numbered
/// from 1 like the league's other sub-messages.
/// </summary>
public class CrossLeagueWatchMapPanel
{
    public enum RoomPacketSubType
    {
        ROOM_MSG_BASE_INFO = 1,             // 比赛基本信息
        ROOM_MSG_ENTER_SUCC,                // 成功进入
        ROOM_MSG_ENTER_FAIL,                // 进入失败
        ROOM_MSG_UPDATE_GUILD_DATA,         // 更新门派数据
        ROOM_MSG_UPDATE_MEMBER_DATA,        // 更新成员血量数据
        ROOM_MSG_UPDATE_MEMBER_DIE_DATA,    // 更新成员死亡数据
    }
}
