// Stand-in for the Soomla Store billing SDK (market in-app billing): no market, no payment. A
// purchase answers unpaid (cancelled) on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public class PurchasableVirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;

        public PurchasableVirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount)
            : base(name, description, itemId)
        {
            CurrencyAmount = currencyAmount;
        }
    }

    public static class SoomlaStore
    {
        internal static Dictionary<string, PurchasableVirtualItem> Items;

        public static void Initialize(IStoreAssets assets)
        {
            Items = new Dictionary<string, PurchasableVirtualItem>();
            // Only currency packs are registered, so only they can be bought here. Soomla's store
            // also holds the other virtual goods and currencies that the assets declare.
            foreach (var pack in assets.GetCurrencyPacks())
            {
                Items[pack.ItemId] = pack;
            }
            Debug.Log("Soomla: store initialised with " + Items.Count + " items");
        }
    }

    public static class StoreInventory
    {

        public static void BuyItem(string itemId, string payload)
        {
            PurchasableVirtualItem item = null;
            // An unknown item is reported through OnUnexpectedStoreError on a later frame.
            // Soomla's BuyItem throws VirtualItemNotFoundException instead.
            if (SoomlaStore.Items == null || itemId == null || !SoomlaStore.Items.TryGetValue(itemId, out item))
            {
                string message = SoomlaStore.Items == null ? "store not initialised" : "unknown item " + itemId;
                NextFrame.Later(() => StoreEvents.OnUnexpectedStoreError?.Invoke(message));
                return;
            }
            Debug.Log("Soomla: purchase of " + itemId + " not paid (no market here)");
            NextFrame.Later(() => StoreEvents.OnMarketPurchaseCancelled?.Invoke(item));
        }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action<string> OnUnexpectedStoreError;
    }

}
