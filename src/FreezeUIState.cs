/// <summary>
/// What a skill button's cooldown overlay shows (FreezeUI).
/// </summary>
public enum FreezeUIState
{
    none = 0,
    publiccd = 1,
    charge = 2,
    skillcd = 3,
}
