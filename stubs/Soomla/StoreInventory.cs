// Stand-in for Soomla's Soomla.Store billing (StoreInventory, StoreEvents, PurchasableVirtualItem): every purchase is cancelled (unpaid), unless a test sets SimulateNextPurchasePaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public class PurchasableVirtualItem
    {
        public string ItemId { get; private set; }

        public PurchasableVirtualItem(string itemId) { ItemId = itemId; }
    }

    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        /// <summary>
        /// Never raised in this stub; Soomla raises it on store errors.
        /// </summary>
        public static event Action<int> OnUnexpectedStoreError;

        internal static void Answer(PurchasableVirtualItem item, bool paid)
        {
            EngineLoop.Post(() =>
            {
                if (paid)
                {
                    var h = OnMarketPurchase;
                    // Payload and extras are always empty here, unlike Soomla's, which carry
                    // purchase details.
                    if (h != null) h(item, "", new Dictionary<string, string>());
                }
                else
                {
                    var h = OnMarketPurchaseCancelled;
                    if (h != null) h(item);
                }
            });
        }
    }

    public static class StoreInventory
    {
        /// <summary>Tests only: the next BuyItem is paid instead of cancelled.</summary>
        public static bool SimulateNextPurchasePaid;

        public static List<string> Requested = new List<string>();

        public static void BuyItem(string itemId)
        {
            Requested.Add(itemId);
            bool paid = SimulateNextPurchasePaid;
            SimulateNextPurchasePaid = false;
            StoreEvents.Answer(new PurchasableVirtualItem(itemId), paid);
        }
    }
}
