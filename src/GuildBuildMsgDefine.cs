/// <summary>
/// Gives the numeric codes of the guild building custom message. The client-to-server codes go in
/// outgoing payloads, such as the boss coordinate query in GuildBuildLeftPanel.OnShow. The
/// server-to-client codes are matched against the sub-tag read from replies. The two enums share
/// values from 12 to 17, so a query and its reply carry the same number. At 4, though, the names
/// differ between the two directions.
/// </summary>
public class GuildBuildMsgDefine
{
    public enum GuildBuildClientMsgToServer
    {
        GUILD_BUILDING_NONE,			    //未知
        OPERATE_BUILDING_UPGRADE = 1,       //升级
        OPERATE_BUILDING_QUERY_TECH = 2,    //查询科技树
        OPERATE_BUILDING_LEARN = 3,         //学习科技
        OPERATE_BUILDING_PLAYER_GET_MATERIAL = 4,//领取物资
        /// <summary>
        /// With no explicit value this takes 5, one past the entry before it. No entry in either
        /// enum is given 6.
        /// </summary>
        OPERATE_BUILDING_PLAYER_IS_CAN_GET_MATERIAL,//检查今日是否可以领取物资
        OPERATE_BUILDING_RESET_TECH_POINT = 7, //重置技能点
        OPERATE_BUILDING_TRADE_QUERY = 8, //查询交易信息
        OPERATE_BUILDING_TRADE_SEND = 9, //投放
        OPERATE_BUILDING_TRADE_WANT = 10, //求求
        OPERATE_BUILDING_TRADE_CANCEL = 11, //取消
        OPERATE_BUILDING_DP_QUERY_BOSS_COORD = 12, //查询BOSS坐标及出现时间
        OPERATE_BUILDING_DP_GET_AWARD = 13, //查询排行奖励
        OPERATE_BUILDING_DP_SUMMON_BOSS = 14, //召唤BOSS
        OPERATE_BUILDING_DP_QUERY_INFO = 15, //查询触发时间
        OPERATE_BUILDING_DP_HURT_RANK_INFO = 16, //查询排名奖励
        OPERATE_BUILDING_DP_BOSS_BE_KILL = 17, //BOSS死亡
    };

    public enum GuildBuildServerMsgToClient
    {
        GUILD_BUILDING_NONE,			    //未知
        OPERATE_BUILDING_UPGRADE = 1,       //升级
        OPERATE_BUILDING_QUERY_TECH = 2,    //查询科技树
        OPERATE_BUILDING_LEARN = 3,         //学习科技
				
        OPERATE_BUILDING_QUERY_MINE_INFO = 4,//查询货物信息
        OPERATE_BUILDING_PLAYER_IS_CAN_GET_MATERIAL,//检查今日是否可以领取物资
				
        OPERATE_BUILDING_RESET_TECH_POINT = 7, //重置技能点
        OPERATE_BUILDING_TRADE_QUERY = 8, //查询交易信息
        OPERATE_BUILDING_DP_QUERY_BOSS_COORD = 12, //查询BOSS坐标及出现时间
        OPERATE_BUILDING_DP_GET_AWARD = 13, //查询排行奖励
        OPERATE_BUILDING_DP_SUMMON_BOSS = 14, //召唤BOSS
        OPERATE_BUILDING_DP_QUERY_INFO = 15, //查询触发时间
        OPERATE_BUILDING_DP_HURT_RANK_INFO = 16, //查询排名奖励
        OPERATE_BUILDING_DP_BOSS_BE_KILL = 17, //BOSS死亡
    }
}
