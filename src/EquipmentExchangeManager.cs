/// <summary>
/// Exchange shops by the currency they take; values are EquipmenetShopPanel.SHOP_TYPE values.
/// </summary>
public class EquipmentExchangeManager
{
    public enum EXCHANGE_TYPE
    {
        // Arena prestige shop (SHOP_TYPE_ACHIETICS).
        ShengWang = 3,
    }
}
