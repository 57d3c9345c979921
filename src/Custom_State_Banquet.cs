
/// <summary>
/// 国宴子消息 (CLIENT_CUSTOMMSG_STATE_BANQUET)
/// </summary>
public enum Custom_State_Banquet
{
    STATE_BANQUET_SUB_OTHER_ENCOURAGE,
}
