using Backends;

namespace Core
{
    /// <summary>
    /// A store that IngameBilling buys through: AndroidBillingService talks to Google Play through the
    /// Java proxy, InMemoryBillingStore is the test double. Results go to the callback the store was made
    /// with; the On* methods take the Java proxy's callback payloads.
    /// </summary>
    internal interface IBillingStore
    {
        void Connect();
        bool IsReady { get; }
        bool IsSupported { get; }
        ProductInfo GetProduct(string sku);
        void BuySku(string sku);
        void ConsumeSku(string purchaseToken);
        void OnBought(string data);
        void OnConsumed(string data);
        void OnPurchasesLoaded(string data);
    }
}
