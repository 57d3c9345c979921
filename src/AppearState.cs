
/// <summary>
/// NPC出场方式 (ObjectInfo.aAppear)：动作、特效或两者，及消失
/// </summary>
public enum AppearState
{
    APPEAR_ACTION = 1,
    APPEAR_EFFECT = 2,
    APPEAR_ACTION_EFFECT = 3,
    DISAPPEAR = 4,
}
