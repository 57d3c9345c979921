/// <summary>
/// Slots of the player's equipment view, as RoleEquipmentInfo keys them.
/// </summary>
public class PlayerEquipKind
{
    // The magic treasure slot (MagicWeaponPanel.mFaBaoEquIdx).
    public const int EquipDLFaBao = 11;
}
