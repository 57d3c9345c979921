/// <summary>
/// How a target is selected (GameCommand.Select functionId): 1 is a plain select, as RoleControl
/// sends it.
/// </summary>
public enum WndSelectWay
{
    WND_SELECT_BY_NORMAL = 1,
}
