
/// <summary>
/// 转阵营时是否有恋人，发给服务器
/// </summary>
public enum ChangeCampLover
{
    NOLOVER,
    HASLOVER = 1,
}
