
/// <summary>
/// 求助子消息 (CLIENT_CUSTOMMSG_REQUEST_CALLHELP)
/// </summary>
public enum CallHelpType
{
    CALLHELPTYPE_KILLER_XIANGCHOU,
}
