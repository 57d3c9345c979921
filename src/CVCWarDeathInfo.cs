/// <summary>
/// Values of the role's Dead property: 1 is dead, as CHelper.IsDead reads it.
/// </summary>
public enum CVCWarDeathInfo
{
    INFO_DEAD_VALUE_ALIVE = 0,
    INFO_DEAD_VALUE_DEAD = 1,
}
