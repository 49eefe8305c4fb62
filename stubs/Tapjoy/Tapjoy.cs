// Stand-in for the Tapjoy SDK (TapjoyUnity): connecting succeeds, placements answer with no content.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;

        public static bool IsConnected { get; private set; }
        public static string UserID { get; private set; }

        /// <summary>
        /// Always succeeds and posts OnConnectSuccess; the real SDK can fail to connect and raise
        /// OnConnectFailure.
        /// </summary>
        public static void Connect()
        {
            IsConnected = true;
            EngineLoop.Post(() => { var h = OnConnectSuccess; if (h != null) h(); });
        }

        public static void SetUserID(string userId) { UserID = userId; }
    }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;

        public string Name { get; private set; }

        public static TJPlacement CreatePlacement(string name)
        {
            return new TJPlacement { Name = name };
        }

        /// <summary>
        /// Always posts OnRequestSuccess with no content, so OnContentReady is never raised, unlike
        /// a filled placement in the SDK.
        /// </summary>
        public void RequestContent()
        {
            EngineLoop.Post(() => { var h = OnRequestSuccess; if (h != null) h(this); });
        }

        public bool IsContentReady() { return false; }

        public bool IsContentAvailable() { return false; }

        public void ShowContent() { }
    }
}
