using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// References into the main menu scene that code outside the shop and clan tabs needs.
/// ChestOpening and PackageOpening are the reveal panels a shop purchase opens; MarketFade is the
/// overlay shown while a market purchase is pending.
/// </summary>
public class MainSceneContainer : MonoBehaviour
{
    private static MainSceneContainer instance;

    public static MainSceneContainer Instance
    {
        get { return instance; }
    }

    public List<GemOnSalecontroller> GemOnSaleControllers = new List<GemOnSalecontroller>();
    public ScrollRect StoreScrollRect;
    public GameObject ClanProfileLoading;
    public GameObject ChestOpening;
    public GameObject PackageOpening;
    public GameObject MarketFade;

    void Awake()
    {
        instance = this;
    }
}
