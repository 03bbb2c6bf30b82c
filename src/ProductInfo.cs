/// <summary>
/// A store product's price, as the store's price query answers it in JSON.
/// </summary>
public class ProductInfo
{
    public string ItemID;
    public string PriceString;
}
