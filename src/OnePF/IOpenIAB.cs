/*
 * Declares the in-app billing operations an implementation must provide: setup and SKU mapping,
 * inventory queries, purchases, consumption, restoring transactions and debug logging switches.
 */
namespace OnePF
{
    public interface IOpenIAB
    {
        void init(Options options);
        void mapSku(string sku, string storeName, string storeSku);
        void unbindService();
        bool areSubscriptionsSupported();
        void queryInventory();
        /// <summary>
        /// This overload limits the query to the given in-app SKUs.
        /// </summary>
        void queryInventory(string[] inAppSkus);
        void purchaseProduct(string sku, string developerPayload = "");
        void purchaseSubscription(string sku, string developerPayload = "");
        void consumeProduct(Purchase purchase);
        void restoreTransactions();
        bool isDebugLog();
        void enableDebugLogging(bool enabled);
        void enableDebugLogging(bool enabled, string tag);
    }
}
