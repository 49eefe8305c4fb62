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
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Shop/GetShop/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId +
            "&store=" + InitMarketBehavior.Instance.PublishingMarket), HTTPMethods.Get,
            (request, response) =>
            {
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    var shop = JsonConvert.DeserializeObject<ShopModel>(response.DataAsText);
                    if (shop != null)
                    {
                        ValueUtility.Instance.GetPlayer.Shop = shop;
                        callBack(true);
                        return;
                    }
                }
                callBack(false);
            });
        cHTTPRequest.Send(false, true);
    }

    /// <summary>
    /// Item1 is the amount granted (coins, gems or cards), -1 when refused; Item2 the player's cards.
    /// </summary>
    public static void Buy(int playerId, int storeItemId, OnSaleType type, Action<Tuple<int, List<CardModel>>> callBack, int count)
    {
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Shop/Buy/?playerId=" + playerId + "&storeItemId=" + storeItemId +
            "&type=" + type + "&count=" + count), HTTPMethods.Put,
            (request, response) =>
            {
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    var result = JsonConvert.DeserializeObject<Tuple<int, List<CardModel>>>(response.DataAsText);
                    if (result != null)
                    {
                        callBack(result);
                        return;
                    }
                }
                callBack(new Tuple<int, List<CardModel>>(-1, null));
            });
        cHTTPRequest.Send(false, true);
    }

    /// <summary>
    /// Item1 is the bought chest, null when refused.
    /// </summary>
    public static void BuyChest(int playerId, int storeItemId, Action<Tuple<ChestModel, List<CardModel>>> callBack)
    {
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Shop/BuyChest/?playerId=" + playerId + "&storeItemId=" + storeItemId), HTTPMethods.Put,
            (request, response) =>
            {
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    var result = JsonConvert.DeserializeObject<Tuple<ChestModel, List<CardModel>>>(response.DataAsText);
                    if (result != null)
                    {
                        callBack(result);
                        return;
                    }
                }
                callBack(new Tuple<ChestModel, List<CardModel>>(null, null));
            });
        cHTTPRequest.Send(false, true);
    }

    /// <summary>
    /// Item1 is the bought package, null when refused.
    /// </summary>
    public static void BuyPackage(int playerId, int storeItemId, Action<Tuple<ClientPackageModel, List<CardModel>>> callBack)
    {
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Shop/BuyPackage/?playerId=" + playerId + "&storeItemId=" + storeItemId), HTTPMethods.Put,
            (request, response) =>
            {
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    var result = JsonConvert.DeserializeObject<Tuple<ClientPackageModel, List<CardModel>>>(response.DataAsText);
                    if (result != null)
                    {
                        callBack(result);
                        return;
                    }
                }
                callBack(new Tuple<ClientPackageModel, List<CardModel>>(null, null));
            });
        cHTTPRequest.Send(false, true);
    }
}
