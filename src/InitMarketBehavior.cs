using UnityEngine;

/// <summary>
/// Kept across scenes: the market the build is published on, its version code and ad keys. It
/// also hosts coroutines that must outlive their caller (AsyncUtils, MarketUtility).
/// </summary>
public class InitMarketBehavior : MonoBehaviour
{
    private static InitMarketBehavior instance;

    public static InitMarketBehavior Instance
    {
        get { return instance; }
    }

    public StoresName PublishingMarket = StoresName.GooglePlay;
    public int VersionCode = 1;
    public string TapsellKey = string.Empty;
    public string TapsellZone = string.Empty;

    /// <summary>
    /// Market product ids registered by InitSoomlaMarket.
    /// </summary>
    public string[] ConsumableItemIds;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Registers the shop's market product ids; the shop has no non-consumable ones.
    /// </summary>
    public void InitSoomlaMarket(string[] consumableItemIds, string[] nonConsumableItemIds)
    {
        ConsumableItemIds = consumableItemIds;
    }
}
