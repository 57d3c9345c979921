
/// <summary>
/// A product as the App Store reports it: id, localized price and price symbol.
/// </summary>
public class IAPProductInfo
{
    public string PId;
    public string Price;
    public string PriceSymbol;

    public IAPProductInfo(string pId, string title, string description, string price, string priceSymbol, string currencyCode)
    {
        PId = pId;
        Price = price;
        PriceSymbol = priceSymbol;
    }
}
