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
    public string[] ConsumableItemIds = new string[0];
    public string[] NonConsumableItemIds = new string[0];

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
    /// Registers the shop's market product ids; null lists count as empty.
    /// </summary>
    public void InitSoomlaMarket(string[] consumableItemIds, string[] nonConsumableItemIds)
    {
        ConsumableItemIds = consumableItemIds ?? new string[0];
        NonConsumableItemIds = nonConsumableItemIds ?? new string[0];
    }
}
