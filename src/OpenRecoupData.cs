
/// <summary>
/// 开服活动一天的找回奖励：花费、各项奖励和领取状态 (3为可找回)
/// </summary>
public class OpenRecoupData
{
    public int daynum;
    public int state;
    public int costMoney;
    /// <summary>
    /// exp and money are long because the recoup message carries them as 64-bit values.
    /// </summary>
    public long exp;
    public long money;
    public int exploit;
    public int donate;
    public int weapons;
}
