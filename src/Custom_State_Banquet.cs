/// <summary>
/// 国宴子消息 (CLIENT_CUSTOMMSG_STATE_BANQUET): helping another player's banquet is 10, as
/// HelpFriendsPanel sends it (the same flow: only from the nation's main scene).
/// </summary>
public enum Custom_State_Banquet
{
    STATE_BANQUET_SUB_OTHER_ENCOURAGE = 10,
}
