/// <summary>
/// 外观请求子消息 (CLIENT_CUSTOMMSG_FACADE): the appearance info request is 7, as StrengthenPanel
/// sends it before its 424 reply (OnEnterFashinonTab).
/// </summary>
public enum CS_FACADE
{
    CS_FACADE_APPEARANCE_CHANGE_INFO_REQ = 7,
}
