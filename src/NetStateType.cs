/// <summary>
/// NONE=0 means no network; the NotifyType codes run 1 to 4.
/// </summary>
public enum NetStateType
{
	NONE = 0,
	WIFI,
	GPRS
}
public enum NotifyType
{
	NotifyType_AppointTime = 1,
	NotifyType_DelayTime = 2,
	NotifyType_EveryDay = 3,
	NotifyType_EveryWeek = 4
}
