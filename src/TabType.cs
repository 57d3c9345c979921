/// <summary>
/// Tabs of the magic weapon views. MagicWeaponPreview passes MAGIC as the quality of the base
/// properties it shows: a weapon not yet owned is previewed at the base quality (0).
/// </summary>
public enum TabType
{
    MAGIC = 0,
}
