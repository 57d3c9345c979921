/// <summary>
/// The cross-server resource war's answers (CrossResourceWarManager.R2C_CrossResourceWar_RoomMsg).
/// </summary>
public class Guild_resManager
{
    public enum REQUEST_TYPE
    {
        /// <summary>
        /// 小地图信息 (RC_SUB_QUERY_MAP)
        /// </summary>
        REQUEST_TYPE_GUILD_RES_POS = 5,
    }
}
