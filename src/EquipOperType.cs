/// <summary>
/// Open types of EquipmentTipsPanel.InitTipsPanel: ONLY_SHOW is its display-only type (3, no
/// buttons).
/// </summary>
public enum EquipOperType
{
    ONLY_SHOW = 3,
}
