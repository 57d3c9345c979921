/// <summary>
/// Declares five integer action codes, numbered 1 through 5, as constants grouped under one class.
/// </summary>
internal class CLIENT_SUB_DAILY
{
	public const int CLIENT_SUB_DAILY_ACT_TAKE_AWD = 1;

	public const int CLIENT_SUB_DAILY_ACT_REQ_AWD_STATE = 2;

	public const int CLIENT_SUB_DAILY_ACT_REQ_ACCEPT_TASK = 3;

	public const int CLIENT_SUB_DAILY_ACT_UPLEVEL_AWD = 4;

	public const int CLIENT_SUB_DAILY_ACT_TIMES = 5;
}
