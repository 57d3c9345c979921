
/// <summary>
/// 服务器自定义消息号：转阵营回复 (与ServerCustom、NationInfoInformation所用1107相同)
/// </summary>
public enum UserCustomHeader
{
    RetCustomCustom = 1107,
}
