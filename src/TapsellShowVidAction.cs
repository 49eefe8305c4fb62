/*
 * Requests a Tapsell rewarded video ad on entering the state and shows it as soon as one is
 * available, then maps the ad's finish result to OnShownEvent or OnFailEvent. Tapsell is
 * initialized once per run, and only when the config picks it as video provider. The options,
 * reward listener and ad request are set on every entry. The static ad and available fields hold
 * the current ad id and whether one is waiting to be shown, shared by all instances.
 */
using System;
using HutongGames.PlayMaker;
using TapsellSDK;
using UnityEngine;

public class TapsellShowVidAction : FsmStateAction
{
    public static String ad;

    [RequiredField]
    public FsmEvent OnFailEvent;

    [RequiredField]
    public FsmEvent OnShownEvent;

    public FsmInt storeRewardedCoin;
    public FsmInt storeRewardedGem;
    private static bool initialized = false;

    public TapsellShowVidAction()
    {
    }

    public override void OnEnter()
    {
        // The catch covers only exceptions thrown here; failures reported later arrive through the
        // request callbacks.
        try
        {
            Debug.Log("OnEnter");
            if (!initialized && ValueUtility.Instance.Config.VideoAdsProvider == VidAdsProviders.Tapsell)
            {
                initialized = true;
                Tapsell.initialize(InitMarketBehavior.Instance.TapsellKey);
                Debug.LogError("Initialized");
            }

            Tapsell.setAutoHandlePermissions(true);
            Tapsell.setMaxAllowedBandwidthUsagePercentage(50);
            Tapsell.setRewardListener(OnSuccess);
            requestAd(InitMarketBehavior.Instance.TapsellZone, false);
        }
        catch (Exception)
        {
            Fsm.Event(OnFailEvent);
        }
    }

    private void requestAd(string zone, bool cached)
    {
        // The callbacks, in order, handle an available ad, no ad, an error, no network and an
        // expiring ad; the middle three send OnFailEvent.
        Tapsell.requestAd(zone, cached,
                          result =>
                          {
                              Debug.LogError("Action: onAdAvailable");
                              available = true;
                              ad = result.adId;
                              Show();
                          },
                          zoneId =>
                          {
                              Debug.LogError("No Ad Available");
                              Fsm.Event(OnFailEvent);
                          },
                          error =>
                          {
                              Debug.LogError(error.error);
                              Fsm.Event(OnFailEvent);
                          },
                          zoneId =>
                          {
                              Debug.LogError("No Network");
                              Fsm.Event(OnFailEvent);
                          },
                          result =>
                          {
                              // An expiring ad is dropped and a new request is made for the same
                              // zone with cached set to true, which shows the new ad when it
                              // becomes available.
                              Debug.LogError("Expiring");
                              available = false;
                              ad = null;
                              requestAd(result.zoneId, true);
                          });
    }

    public static bool available = false;

    public void Show()
    {
        Debug.LogError("Show");
        available = false;
        TapsellShowOptions tapsellShowOptions = new TapsellShowOptions();
        tapsellShowOptions.backDisabled = false;
        tapsellShowOptions.immersiveMode = false;
        tapsellShowOptions.rotationMode = TapsellShowOptions.ROTATION_LOCKED_LANDSCAPE;
        tapsellShowOptions.showDialog = true;
        Tapsell.showAd(ad, tapsellShowOptions);
    }

    private void OnSuccess(TapsellAdFinishedResult res)
    {
        Debug.LogError("OnSuccess");
        // Reward amounts come from config and are written before the check, so they are set even
        // when OnFailEvent follows.
        storeRewardedGem.Value = ValueUtility.Instance.Config.TapsellGemReward;
        storeRewardedCoin.Value = ValueUtility.Instance.Config.TapsellCoinReward;
        if (res.completed && res.rewarded)
        {
            Fsm.Event(OnShownEvent);
        }
        else
        {
            Fsm.Event(OnFailEvent);
        }
    }

    public override void OnExit()
    {
    }
}
