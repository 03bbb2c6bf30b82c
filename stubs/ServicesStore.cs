// Stand-in for CalvoRoIAP, the in-app purchase store: a billing service that answers unpaid. QueryPrice and BuyProduct
// confirm nothing by themselves; only the host-side TestAnswerPrice and TestConfirmPurchase, for tests only, raise the callbacks.
using System;

public static class CalvoRoIAP
{
    static Action<string> queryFinish, transactionFinish;

    public static void InitQueryFinishCallback(Action<string> callback) { queryFinish = callback; }
    public static void InitTransactionFinishCallback(Action<string> callback) { transactionFinish = callback; }
    public static void QueryPrice(string productId) { }
    public static void BuyProduct(string productId) { }

    // For tests only: the store answers a price query with this product JSON ({"ItemID":..., "PriceString":...}).
    public static void TestAnswerPrice(string json) { queryFinish?.Invoke(json); }
    // For tests only: the store confirms a paid purchase of this product.
    public static void TestConfirmPurchase(string productId) { transactionFinish?.Invoke(productId); }
}
