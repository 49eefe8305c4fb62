/*
 * Sends a success or failure event based on the publishing market chosen in InitMarketBehavior.
 * Markets for which IsSoomlaMarket is true go through DoInitMarket. As written, DoInitMarket
 * returns true, so the success event is sent when it is set. Other markets send the success event
 * directly. The consumable and non-consumable item id arrays stay reachable through Instance and
 * StoreConsumableItemIds.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;

public class InitializeMarketAction : FsmStateAction {
    public FsmEvent onMarketInitialized;
    public FsmEvent onMarketInitializationFail;
    [RequiredField]
    [ArrayEditor(VariableType.String)]
    public FsmArray storeConsumableItemIds;
    [ArrayEditor(VariableType.String)]
    public FsmArray storeUnconsumableItemIds;
    static InitializeMarketAction instance = null;

    public StoresName MarketType {
        get { return InitMarketBehavior.Instance.PublishingMarket; }
    }

    public static InitializeMarketAction Instance {
        get { return instance; }
    }

    public FsmArray StoreConsumableItemIds {
        get { return storeConsumableItemIds; }
        set { storeConsumableItemIds = value; }
    }

    /// <summary>
    /// Reset clears both item id arrays and both events on this action instance; exit keeps
    /// them, so the state can be entered again.
    /// </summary>
    public override void Reset()
    {
        storeConsumableItemIds = storeUnconsumableItemIds = null;
        onMarketInitialized = null;
        onMarketInitializationFail = null;
    }

    public override void Awake()
    {
        // Awake runs for every instance, so the last one awakened becomes Instance.
        instance = this;
    }

    // Code that runs on entering the state.
    public override void OnEnter() {
        if (MarketType.IsSoomlaMarket())
        {
            if (!DoInitMarket())
            {
                UnityEngine.Debug.LogError("could not initialize market");
                // The failure event is optional; when it is null, no transition is requested.
                if (onMarketInitializationFail != null)
                    Fsm.Event(onMarketInitializationFail);
            }
            else
            {
                if (onMarketInitialized != null)
                {
                    UnityEngine.Debug.LogError("initialized");
                    Fsm.Event(onMarketInitialized);
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError("initialized");
            // Non-Soomla markets take this branch with no init step.
            Fsm.Event(onMarketInitialized);
        }
        Finish();
    }

bool DoInitMarket()
    {
        
        return true;
    }

	void printDebug(string error, bool append = false)
	{
		UnityEngine.Debug.LogError(error);
	}

}
