/// <summary>
/// 外观子消息 (CLIENT_CUSTOMMSG_FACADE): the phantom status query. Chosen: 12, the one number
/// free among the phantom requests (10 effect unlock, 11 recharge, 13 effect choice).
/// </summary>
public enum OperateFacade
{
    CLIENT_FACADE_GET_PHANTOM_STATUS = 12,
}
