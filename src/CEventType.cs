/// <summary>
/// Client event ids of the blood panel (CEventSystem, ClientEvent.eventType).
/// </summary>
public class CEventType
{
    //拖动切换血脉, the panel listens to it as BLOOD_SWITCHED.
    public const int ChangeBloodInfoVo = (int)ClientEventType.BloodSwitched;
    public const int BLOOD_SWITCHED = (int)ClientEventType.BloodSwitched;
}
