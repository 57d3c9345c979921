
/// <summary>
/// 官职子消息 (CLIENT_CUSTOMMSG_PUBLIC_OFFICE)
/// </summary>
public enum PUBLIC_OFFICE
{
    PUBLIC_OFFICE_GET_EVERYDAY_AWARD,
}
