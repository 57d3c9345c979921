
/// <summary>
/// 自定义消息参数位置：0为消息号，1为操作类型，其后为数据
/// </summary>
public enum UserCustomValue
{
    OperatorType = 1,
}
