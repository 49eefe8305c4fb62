/*
 * Starts an in-app purchase from a PlayMaker state and answers with the complete or fail event.
 * OnEnter reads the market type from InitializeMarketAction. Soomla markets go through store
 * events wrapped around StoreInventory.BuyItem, and every other market goes through a
 * SamanKishBuyAction built with success and error callbacks. Both paths end in purchaseComplete,
 * which sends the matching event and finishes the state. Any exception raised during OnEnter is
 * written to the error label and log and counted as a failure.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;
using System;

public class BeginMarketPurchase : FsmStateAction {
    [RequiredField]
    public FsmString itemStoreId;
    [RequiredField]
    public FsmEvent purchaseCompleteEvent;
    public FsmEvent purchaseFailEvent;
    [ObjectType(typeof(Text))]
    public FsmGameObject errorText;
    [RequiredField]
    public FsmInt PackageId;
    public FsmBool showBusyIndicator;
    SamanKishBuyAction samanKish;
    [RequiredField]
    public ProductType ProductType = ProductType.Gem;

    public override void OnEnter() {
        try {
            printDebug("item store id: " + itemStoreId.Value, true);
            var marketName = InitializeMarketAction.Instance.MarketType;
            if (marketName.IsSoomlaMarket()) {
                DoPurchaseSoomla();
            } else {
                DoPurchaseSamanKish();
            }
        } catch (Exception ex) {
            printDebug(string.Format("{0}\t{1}", ex.Message, string.IsNullOrEmpty(ex.StackTrace) ? string.Empty : ex.StackTrace), true);
            purchaseComplete(false);
        }
    }

    /// <summary>
    /// Writes to the optional Text label and always to the error log. Appending joins with no
    /// separator, so the messages "a" then "b" read "ab".
    /// </summary>
    void printDebug(string error, bool append = false) {
        if (errorText != null && errorText.Value != null) {
            var label = errorText.Value.GetComponent<Text>();
            label.text = append ? label.text + error : error;
        }
        Debug.LogError(error);
    }


    private void DoPurchaseSamanKish() {
        // This path buys by PackageId and ProductType, not by itemStoreId, and the error value
        // passed to the callback is dropped.
        samanKish = new SamanKishBuyAction(PackageId.Value, this.ProductType, () => {
            purchaseComplete(true);
        }, err => {
            purchaseComplete(false);
        } );
    }

    private void DoPurchaseSoomla() {
        // The store's answer arrives through its events; each handler unhooks all three so only
        // this purchase is answered.
        Action<Soomla.Store.PurchasableVirtualItem, string, System.Collections.Generic.Dictionary<string, string>> paid = null;
        Action<Soomla.Store.PurchasableVirtualItem> cancelled = null;
        Action<int> storeError = null;
        Action unhook = () => {
            Soomla.Store.StoreEvents.OnMarketPurchase -= paid;
            Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= cancelled;
            Soomla.Store.StoreEvents.OnUnexpectedStoreError -= storeError;
        };
        paid = (item, payload, extra) => { unhook(); purchaseComplete(true); };
        cancelled = item => { unhook(); purchaseComplete(false); };
        storeError = code => { unhook(); OnUnexpectedStoreError(code); };
        Soomla.Store.StoreEvents.OnMarketPurchase += paid;
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += cancelled;
        Soomla.Store.StoreEvents.OnUnexpectedStoreError += storeError;
        try {
            Soomla.Store.StoreInventory.BuyItem(itemStoreId.Value);
        } catch (Exception) {
            // Removing the handlers before rethrowing keeps them from answering a later purchase.
            // The rethrow reaches OnEnter's catch, which reports failure.
            unhook();
            throw;
        }
    }


    /// <summary>
    /// An unassigned event is simply not sent, but Finish runs in every case.
    /// </summary>
    void purchaseComplete(bool complete) {
        if (complete && purchaseCompleteEvent != null)
            Fsm.Event(purchaseCompleteEvent);
        else if (!complete && purchaseFailEvent != null)
            Fsm.Event(purchaseFailEvent);

        Finish();
    }

    void OnUnexpectedStoreError(int i) {
        printDebug("OnUnexpectedStoreError :|||", true);
        purchaseComplete(false);
    }

    public override void OnExit() {
        printDebug("onExit :|||", true);
    }
}
