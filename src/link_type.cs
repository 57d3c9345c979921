/// <summary>
/// Link table kinds as ints for LinkDataManager.GetLinkByTypeAndConfigID; both name the item
/// rows (1), which hold items and money such as "CapitalCopper".
/// </summary>
public static class link_type
{
    public const int EQUIP = 1;
    public const int ITEM_BASE = 1;
}
