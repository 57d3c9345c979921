/// <summary>
/// Activity ids of the activity table (ActivityVo.id).
/// </summary>
public enum ActivityType
{
    // Supply escort.
    E_ACTIVITY_TYPE_TRANSPORT = 5,
    // Camp fire raid.
    E_ACTIVITY_TYPE_FIRE = 6,
}
