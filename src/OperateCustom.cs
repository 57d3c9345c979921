
/// <summary>
/// 服务器自定义消息号 (LegendGodPanel以0x26D、MailPanel以448注册同一回调)
/// </summary>
public enum OperateCustom
{
    CUSTOM_OPERATE_TYPE_KIN_COIN = 448,
    CUSTOM_OPERATE_TYPE_GOD_MSG = 0x26D,
}
