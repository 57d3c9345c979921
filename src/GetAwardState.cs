/// <summary>
/// Award states run 0 to 3 by position, so their order fixes their values.
/// </summary>
public enum GetAwardState
{
	ACT_AWARD_STATE_UNKOWN,
	ACT_AWARD_STATE_CANNOT,
	ACT_AWARD_STATE_GOT,
	ACT_AWARD_STATE_CAN
}
