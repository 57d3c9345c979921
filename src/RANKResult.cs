
/// <summary>
/// 排行查询结果 (跨服帮会排行)，RR_ERROR为未收到结果
/// </summary>
public enum RANKResult
{
    RR_ERROR = -1,
    RR_SUCCEED = 0,
    RR_END = 1,
}
