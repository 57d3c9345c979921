/// <summary>
/// Sub-commands of CLIENT_CUSTOMMSG_SHOP that buy: an item for ingots, or a gift pack (3, id and
/// count, as ShopUIPanel buys one).
/// </summary>
public class Shop
{
    public enum PayWay
    {
        GiftItem = 3,
        Ingot = 5,
    }
}
