/// <summary>
/// Equipment slots past the worn ones (the magic treasure is 11, PlayerEquipKind.EquipDLFaBao). A
/// fashion phantom effect position at or above EquipDLFashionCloth is the cloth's; below it the
/// weapon's, 1 to 4.
/// </summary>
public enum EnumEquipDL
{
    EquipDLFashionCloth = 13,
}
