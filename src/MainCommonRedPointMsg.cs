/// <summary>
/// Sparse explicit codes: GUILD 0, ACTIVITY 7, SHOP 9, listed out of numeric order.
/// </summary>
public enum MainCommonRedPointMsg
{
	NEW_NOTIFY_Main_ACTIVITY = 7,
	NEW_NOTIFY_Main_GUILD = 0,
	NEW_NOTIFY_Main_SHOP = 9
}
