/// <summary>
/// Server messages the region map listens to for member positions (CallbackDefine numbers: the
/// answers of the room requests the map sends).
/// </summary>
public enum CustomTag
{
    CLIENT_CUSTOMMSG_CVC_WARMAP_MEMBNEW_INFO = CallbackDefine.SERVER_CUSTOMMSG_CVC_WAR_ROOM,       //行会战成员位置
    CLIENT_CUSTOMMSG_MATCH_MAPINFO_SYNC = CallbackDefine.SERVER_CUSTOMMSG_CROSS_DIG_TREASURE_ROOM, //夺宝地图同步
    CLIENT_CUSTOMMSG_CROSS_GUILD_BATTLE = CallbackDefine.SERVER_CUSTOMMSG_GUILD_BATTLE,            //联盟争霸
    CLIENT_CUSTOMMSG_CROSS_GUILD_RES_BATTLE = CallbackDefine.SERVER_CUSTOMMSG_EXPLOIT_RES_ROOM,    //跨服资源战
    CLIENT_CUSTOMMSG_GUILD_ZONE_ROOM = CallbackDefine.SERVER_CUSTOMMSG_TEAM,                       //队员位置
}
