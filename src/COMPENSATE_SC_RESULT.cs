/// <summary>
/// Results of a compensation claim (the server's compensate reward message, after the 2 that marks
/// a claim answer).
/// </summary>
public enum COMPENSATE_SC_RESULT
{
    CompensateGetResult_Succ = 0,           //领取成功
    CompensateGetResult_NoThreeStar = 1,    //没有三星
    CompensateGetResult_NoneReward = 2,     //没有可领取的奖励
    CompensateGetResult_CapitalLack = 3,    //货币不足
    CompensateGetResult_BagSpace = 4,       //背包空间不足
    CompensateGetResult_UnKnown = 5,        //未知
}
