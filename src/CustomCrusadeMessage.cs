
/// <summary>
/// 场景道具子消息 (CLIENT_CUSTOMMSG_ITEM_SCENE)
/// </summary>
public enum CustomCrusadeMessage
{
    CUSTOM_CRUSADE_ENTER,
}
