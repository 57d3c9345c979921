/// <summary>
/// Timer names (TimerManager).
/// </summary>
public class TimeID
{
    public const string UPDATE_CD_TIME = "ManorPointPanelUpdateCDTime";
}
