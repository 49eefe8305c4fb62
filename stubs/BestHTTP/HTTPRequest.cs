// Replaces BestHTTP's HTTPRequest: real HTTP through HttpClient, file: URIs read from disk, callback on the engine's main loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// Send clears the last result and starts Run on the thread pool. Run marks the request
    /// Processing, then picks the outcome state from whichever token fired. Report applies the
    /// state, response and exception together on the engine loop, just before the callback.
    /// </summary>
    public class HTTPRequest
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// BestHTTP requests have an Abort method that cancels them. This stub has none and never
        /// cancels this source, so the Aborted state never comes up.
        /// </summary>
        CancellationTokenSource abort;
        int generation;
        int sentEpoch;

        public HTTPRequest(Uri uri, bool isKeepAlive, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, isKeepAlive, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback) : this(uri, methodType, true, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            IsKeepAlive = isKeepAlive;
            Callback = callback;
            Timeout = HTTPManager.RequestTimeout;
            State = HTTPRequestStates.Initial;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public bool IsKeepAlive { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public byte[] RawData { get; set; }
        /// <summary>
        /// BestHTTP uses these flags to bypass its response cache and its automatic retry. This
        /// stub stores them but never caches or retries.
        /// </summary>
        public bool DisableCache { get; set; }
        public bool DisableRetry { get; set; }
        public TimeSpan Timeout { get; set; }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        // A request may be sent again once it is done; only the latest send reports.
        public HTTPRequest Send()
        {
            int gen = Interlocked.Increment(ref generation);
            sentEpoch = HTTPManager.Epoch;
            abort = new CancellationTokenSource();
            Response = null;
            Exception = null;
            State = HTTPRequestStates.Queued;
            var token = abort.Token;
            Task.Run(() => Run(gen, token));
            return this;
        }

        async Task Run(int gen, CancellationToken aborted)
        {
            State = HTTPRequestStates.Processing;
            var timeout = new CancellationTokenSource(Timeout);
            try
            {
                HTTPResponse response;
                if (Uri.IsFile)
                    response = new HTTPResponse(200, "OK", File.ReadAllBytes(Uri.LocalPath));
                else
                    response = await SendHttp(CancellationTokenSource.CreateLinkedTokenSource(aborted, timeout.Token).Token);
                Report(gen, HTTPRequestStates.Finished, response, null);
            }
            catch (Exception e)
            {
                HTTPRequestStates state = HTTPRequestStates.Error;
                if (aborted.IsCancellationRequested) state = HTTPRequestStates.Aborted;
                else if (timeout.IsCancellationRequested) state = HTTPRequestStates.TimedOut;
                else if (IsConnectTimeout(e)) state = HTTPRequestStates.ConnectionTimedOut;
                Report(gen, state, null, e);
            }
        }

        async Task<HTTPResponse> SendHttp(CancellationToken token)
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            bool hasBody = RawData != null || MethodType == HTTPMethods.Post || MethodType == HTTPMethods.Put || MethodType == HTTPMethods.Patch;
            if (hasBody) message.Content = new ByteArrayContent(RawData ?? new byte[0]);
            foreach (var h in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            if (!IsKeepAlive) message.Headers.ConnectionClose = true;
            using (var reply = await HTTPManager.Client.SendAsync(message, token))
            {
                var data = await reply.Content.ReadAsByteArrayAsync(token);
                return new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, data);
            }
        }

        static bool IsConnectTimeout(Exception e)
        {
            for (var x = e; x != null; x = x.InnerException)
                if (x is TimeoutException) return true;
            return false;
        }

        void Report(int gen, HTTPRequestStates state, HTTPResponse response, Exception e)
        {
            int epoch = HTTPManager.Epoch;
            EngineLoop.Post(() =>
            {
                if (gen != generation || epoch != sentEpoch) return;
                State = state;
                Response = response;
                Exception = e;
                if (Callback != null) Callback(this, response);
            });
        }
    }
}
