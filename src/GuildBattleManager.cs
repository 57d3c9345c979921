/// <summary>
/// The cross-server guild battle's answers: each has the number of the request it answers
/// (CrossTeamBossData.GUILD_BATTLE).
/// </summary>
public class GuildBattleManager
{
    public enum CALLBACK_TYPE
    {
        /// <summary>
        /// 查询位置 (GUILD_BATTLE_QUERY_POS)
        /// </summary>
        GUILD_BATTLE_CALLBACK_TYPE_QUERY_POS = 10,
    }
}
