/// <summary>
/// Two payment sub-types: NOT_TOTAL is 0 and GIFT is 1.
/// </summary>
public enum PaySubType
{
	CS_MSG_PAY_NOT_TOTAL,
	CS_MSG_PAY_GIFT
}
