
/// <summary>
/// 铭文子消息 (CLIENT_CUSTOMMSG_INSCRIPTION)
/// </summary>
public enum COUSTOMINSCRIPTION
{
    cis_locked,
}
