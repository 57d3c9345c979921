/// <summary>
/// Declares three integer action codes, numbered 1 through 3, as constants under one class.
/// </summary>
internal class SERVER_SUB_DAILY
{
	public const int SERVER_SUB_DAILY_ACT_AWD_STATE_RESPONSE = 1;

	public const int SERVER_SUB_DAILY_ACT_SHOW_AWD = 2;

	public const int SERVER_SUB_DAILY_ACT_QUERY_MAIN = 3;
}
