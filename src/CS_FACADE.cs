
/// <summary>
/// 外观请求子消息
/// </summary>
public enum CS_FACADE
{
    CS_FACADE_APPEARANCE_CHANGE_INFO_REQ,
}
