using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;

/// <summary>
/// Shop requests. Every callback runs once: with the parsed reply when the request finished with
/// a success status, otherwise with the failure value each method names.
/// </summary>
public static class ShopService
{
    /// <summary>
    /// Stores the player's shop in GetPlayer.Shop; true when it arrived.
    /// </summary>
    public static void GetShope(Action<bool> callBack)
    {
        Send<ShopModel>("api/Shop/GetShop/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId + "&store=" + InitMarketBehavior.Instance.PublishingMarket, HTTPMethods.Get,
            shop =>
            {
                if (shop != null)
                {
                    ValueUtility.Instance.GetPlayer.Shop = shop;
                }
                callBack(shop != null);
            });
    }

    /// <summary>
    /// Item1 is the amount granted (coins, gems or cards), -1 when refused; Item2 the player's cards.
    /// </summary>
    public static void Buy(int playerId, int storeItemId, OnSaleType type, Action<Tuple<int, List<CardModel>>> callBack, int count)
    {
        Send<Tuple<int, List<CardModel>>>("api/Shop/Buy/?playerId=" + playerId + "&storeItemId=" + storeItemId + "&type=" + type + "&count=" + count, HTTPMethods.Put,
            result => callBack(result ?? new Tuple<int, List<CardModel>>(-1, null)));
    }

    /// <summary>
    /// Item1 is the bought chest, null when refused.
    /// </summary>
    public static void BuyChest(int playerId, int storeItemId, Action<Tuple<ChestModel, List<CardModel>>> callBack)
    {
        Send<Tuple<ChestModel, List<CardModel>>>("api/Shop/BuyChest/?playerId=" + playerId + "&storeItemId=" + storeItemId, HTTPMethods.Put,
            result => callBack(result ?? new Tuple<ChestModel, List<CardModel>>(null, null)));
    }

    /// <summary>
    /// Item1 is the bought package, null when refused.
    /// </summary>
    public static void BuyPackage(int playerId, int storeItemId, Action<Tuple<ClientPackageModel, List<CardModel>>> callBack)
    {
        Send<Tuple<ClientPackageModel, List<CardModel>>>("api/Shop/BuyPackage/?playerId=" + playerId + "&storeItemId=" + storeItemId, HTTPMethods.Put,
            result => callBack(result ?? new Tuple<ClientPackageModel, List<CardModel>>(null, null)));
    }

    /// <summary>
    /// The callback gets the parsed reply, or null when the request failed.
    /// </summary>
    static void Send<T>(string path, HTTPMethods method, Action<T> callBack) where T : class
    {
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + path), method,
            (request, response) =>
            {
                callBack(request.State == HTTPRequestStates.Finished && response.IsSuccess ? JsonConvert.DeserializeObject<T>(response.DataAsText) : null);
            });
        cHTTPRequest.Send(false, true);
    }
}
