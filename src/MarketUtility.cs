using System;
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Starts a shop purchase through the project's PlayMaker actions, each entered on its own FSM:
/// gems and packages are paid with money through BeginMarketPurchase first and then credited by
/// Buy; coins, cards and chests go straight to Buy. success or fail is called once, when the last
/// action sends its event.
/// </summary>
public static class MarketUtility
{
    private const string SuccessEvent = "Success";
    private const string FailEvent = "Failed";

    public static void BeginPurchase(string storeItemId, int itemId, ProductType productType, OnSaleType saleType, Action success, Action fail, int count = 1)
    {
        if (saleType == OnSaleType.Gem || saleType == OnSaleType.Package)
        {
            SetFade(true);
            var marketPurchase = new BeginMarketPurchase
            {
                itemStoreId = storeItemId,
                PackageId = itemId,
                ProductType = productType,
                purchaseCompleteEvent = new FsmEvent(SuccessEvent),
                purchaseFailEvent = new FsmEvent(FailEvent)
            };
            Run(marketPurchase, () => StartBuy(itemId, saleType, count, success, fail), () => Answer(fail));
        }
        else
        {
            StartBuy(itemId, saleType, count, success, fail);
        }
    }

    /// <summary>
    /// Hides the overlay shown while a market purchase is pending; the purchase itself goes on.
    /// </summary>
    public static void SetFadeDeactive()
    {
        SetFade(false);
    }

    private static void StartBuy(int itemId, OnSaleType saleType, int count, Action success, Action fail)
    {
        var container = MainSceneContainer.Instance;
        var buy = new Buy
        {
            BuyTypEnum = new FsmEnum { Value = saleType },
            CountOfCard = count,
            StoreItemId = itemId,
            Success = new FsmEvent(SuccessEvent),
            Faield = new FsmEvent(FailEvent),
            ChestOpening = new FsmGameObject { Value = container != null ? container.ChestOpening : null },
            PackageOpening = new FsmGameObject { Value = container != null ? container.PackageOpening : null }
        };
        Run(buy, () => Answer(success), () => Answer(fail));
    }

    private static void Answer(Action callBack)
    {
        SetFadeDeactive();
        if (callBack != null)
        {
            callBack();
        }
    }

    private static void Run(FsmStateAction action, Action success, Action fail)
    {
        var fsm = FsmRunner.Enter(action, new GameObject(action.GetType().Name));
        InitMarketBehavior.Instance.StartCoroutine(WaitForEvent(fsm, success, fail));
    }

    /// <summary>
    /// An FSM destroyed before it answered (a scene change) counts as a failure.
    /// </summary>
    private static IEnumerator WaitForEvent(PlayMakerFSM fsm, Action success, Action fail)
    {
        while (fsm != null && !fsm.SentEvents.Contains(SuccessEvent) && !fsm.SentEvents.Contains(FailEvent))
        {
            yield return null;
        }
        var succeeded = fsm != null && fsm.SentEvents.Contains(SuccessEvent);
        if (fsm != null)
        {
            Object.Destroy(fsm.gameObject);
        }
        if (succeeded)
        {
            success();
        }
        else
        {
            fail();
        }
    }

    private static void SetFade(bool active)
    {
        if (MainSceneContainer.Instance != null && MainSceneContainer.Instance.MarketFade != null)
        {
            MainSceneContainer.Instance.MarketFade.SetActive(active);
        }
    }
}
