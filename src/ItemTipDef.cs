/// <summary>
/// How a tip panel is opened (the type of InitTipsPanel).
/// </summary>
public class ItemTipDef
{
    public enum Style
    {
        // From the bag (EquipmentTipsPanel's PACKPANEL).
        BAG = 1,
    }
}
