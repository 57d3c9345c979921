
/// <summary>
/// 服务器自定义消息号 (CharacterContainer.RoleEnter.cs以数字注册的同一回调)
/// </summary>
public enum CustomCallEvent
{
    RESPONDACTIVITYLISTEN = 205,
    OPENLIMITTIMEPETCLICK = 206,
    OnChangePkLimit = 476,
}
