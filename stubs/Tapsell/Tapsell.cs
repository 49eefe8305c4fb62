// Stand-in for the Tapsell ad SDK (TapsellSDK.Tapsell): every request answers "no ad available", unless a test sets SimulateNextAdRewarded.
using System;
using UnityEngine;

namespace TapsellSDK
{
    public static class Tapsell
    {
        /// <summary>Tests only: the next request gets an ad whose showing completes and rewards.</summary>
        public static bool SimulateNextAdRewarded;

        public static string Key;
        static Action<TapsellAdFinishedResult> rewardListener;

        public static void initialize(string key) { Key = key; }

        /// <summary>
        /// This setting and the bandwidth limit below are ignored here; the SDK applies them.
        /// </summary>
        public static void setAutoHandlePermissions(bool handle) { }

        public static void setMaxAllowedBandwidthUsagePercentage(int percent) { }

        public static void setRewardListener(Action<TapsellAdFinishedResult> listener) { rewardListener = listener; }

        public static void requestAd(string zoneId, bool cached, Action<TapsellAd> onAdAvailable, Action<string> onNoAdAvailable,
            Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellAd> onExpiring)
        {
            if (SimulateNextAdRewarded)
            {
                SimulateNextAdRewarded = false;
                var ad = new TapsellAd { adId = "simulated-" + zoneId, zoneId = zoneId };
                EngineLoop.Post(() => onAdAvailable(ad));
            }
            else
                EngineLoop.Post(() => onNoAdAvailable(zoneId));
        }

        public static void showAd(string adId, TapsellShowOptions options)
        {
            if (adId == null || !adId.StartsWith("simulated-"))
                return;
            // Ten is the length of the "simulated-" prefix, so the zone id is the rest of the id
            // made in requestAd.
            var result = new TapsellAdFinishedResult { adId = adId, zoneId = adId.Substring(10), completed = true, rewarded = true };
            EngineLoop.Post(() => { if (rewardListener != null) rewardListener(result); });
        }
    }

    public class TapsellAd
    {
        public string adId;
        public string zoneId;
    }

    public class TapsellError
    {
        public string error;
    }

    public class TapsellAdFinishedResult
    {
        public string adId;
        public string zoneId;
        public bool completed;
        public bool rewarded;
    }

    public class TapsellShowOptions
    {
        public const int ROTATION_LOCKED_LANDSCAPE = 2;
        public bool backDisabled;
        public bool immersiveMode;
        public int rotationMode;
        public bool showDialog;
    }
}
