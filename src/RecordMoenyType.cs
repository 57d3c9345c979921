/// <summary>
/// Money kinds of the money record (MoneyDataUnit.m_flag, MoneyData.CapitalType numbers).
/// </summary>
public enum RecordMoenyType
{
    ArmyContruct = MoneyData.CapitalType.CAPITAL_PUBLIC_OFFICE,    //军功(公职)
}
