/// <summary>
/// Money kinds as MoneyData numbers them (MoneyData.CapitalType, the m_flag of a money row).
/// </summary>
public enum MoneyType
{
    MONEY_MONEY = MoneyData.CapitalType.CAPITAL_COPPER,     //铜钱
    Smelt = MoneyData.CapitalType.CAPITAL_SMELT,            //熔炼值
    BLOODSOUL = MoneyData.CapitalType.CAPITAL_BLOOD_SOUL,   //血魂
}
