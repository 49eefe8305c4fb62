// Stand-in for the Fyber SDK's FyberPlugin callbacks, requesters and ad types: every request answers "no ad", nothing rewards.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { REWARDED_VIDEO, OFFER_WALL }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;
        public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

        internal static void NoAd(AdFormat format)
        {
            EngineLoop.Post(() => { var h = AdNotAvailable; if (h != null) h(format); });
        }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }

        /// <summary>
        /// Shows nothing, where the Fyber SDK plays the video or opens the offer wall.
        /// </summary>
        public void Start() { }
    }

    public class RequestError
    {
        public string Description { get; set; }
    }

    public class VirtualCurrencyResponse
    {
        public double DeltaOfCoins { get; set; }
        public string LatestTransactionId { get; set; }
        public string CurrencyId { get; set; }
        public string CurrencyName { get; set; }
    }

    public class VirtualCurrencyErrorResponse
    {
        public string Type { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class OfferWallRequester
    {
        public static OfferWallRequester Create() { return new OfferWallRequester(); }

        public void Request() { FyberCallback.NoAd(AdFormat.OFFER_WALL); }
    }

    public class RewardedVideoRequester
    {
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }

        /// <summary>
        /// The flag is ignored here; in the Fyber SDK it turns on a notice to the user when the
        /// video completes.
        /// </summary>
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { return this; }

        public void Request() { FyberCallback.NoAd(AdFormat.REWARDED_VIDEO); }
    }

    public static class CacheManager
    {
        public static bool HasCachedVideos() { return false; }
    }
}
