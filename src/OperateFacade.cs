
/// <summary>
/// 外观子消息 (CLIENT_CUSTOMMSG_FACADE)
/// </summary>
public enum OperateFacade
{
    CLIENT_FACADE_GET_PHANTOM_STATUS,
}
