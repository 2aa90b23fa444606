/*
 * Subscribes to the store's purchase, cancel and error events on construction and forwards each to
 * InAppScript._inapp; a completed purchase is first copied into a purC.
 */
using System.Collections.Generic;

namespace Soomla.Store.Example
{
    /// <summary>
    /// Hands the billing SDK's purchase events to InAppScript.
    /// </summary>
    public class ExampleEventHandler
    {
        public ExampleEventHandler()
        {
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
            StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
        }

        public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            var purchase = new purC();
            purchase.id = pvi.ItemId;
            purchase.payload = payload;
            // Both purchaseToken and orderId must be in extra, since the Dictionary indexer throws
            // when a key is missing.
            purchase.purchaseToken = extra["purchaseToken"];
            purchase.orderId = extra["orderId"];
            InAppScript._inapp.InAppPurchaseCompleted(purchase);
        }

        public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            InAppScript._inapp.InAppPurchaseCancel();
        }

        public void onUnexpectedStoreError(string errorMessage)
        {
            // An unexpected store error ends the purchase flow the same way a cancel does.
            InAppScript._inapp.InAppPurchaseCancel();
        }
    }
}
