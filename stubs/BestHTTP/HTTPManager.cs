// Replaces BestHTTP's HTTPManager: global timeouts and the one HttpClient every request goes through.
using System;
using System.Net.Http;
using System.Threading;

namespace BestHTTP
{
    public static class HTTPManager
    {
        static HttpClient client;

        // Bumped by EngineLoop.Reset: replies of requests sent before it are dropped.
        internal static int Epoch;

        static HTTPManager()
        {
            UnityEngine.EngineLoop.OnReset += () => Interlocked.Increment(ref Epoch);
        }

        public static TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);
        public static int MaxConnectionPerServer = 4;

        // Built on first use, so settings made before the first request apply.
        internal static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    var handler = new SocketsHttpHandler
                    {
                        ConnectTimeout = ConnectTimeout,
                        MaxConnectionsPerServer = Math.Max(1, MaxConnectionPerServer),
                        UseCookies = false
                    };
                    Interlocked.CompareExchange(ref client, new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan }, null);
                }
                return client;
            }
        }
    }
}
