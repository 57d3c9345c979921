/// <summary>
/// Slots of the appearance pieces selected in the character panel's collection view.
/// </summary>
public enum eEquipPos
{
    WEAPON = 0,
    CLOTH = 1,
}
