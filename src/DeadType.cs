/// <summary>
/// Values of an object's Dead property (CGameObject.mDead).
/// </summary>
public enum DeadType
{
    DT_DEAD = 1,
}
