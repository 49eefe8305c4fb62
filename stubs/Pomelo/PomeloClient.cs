// Replaces the Pomelo .NET client: plain TCP, one JSON object per line; callbacks run on the socket thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using SimpleJson;

namespace Pomelo.DotNetClient
{
    public class PomeloClient : IDisposable
    {
        readonly Dictionary<int, Action<JsonObject>> pending = new Dictionary<int, Action<JsonObject>>();
        readonly Dictionary<string, List<Action<JsonObject>>> pushHandlers = new Dictionary<string, List<Action<JsonObject>>>();
        readonly object writeLock = new object();
        TcpClient socket;
        StreamWriter writer;
        int lastId;
        bool closing;

        public event Action<NetWorkState> NetWorkStateChangedEvent;

        // Opens the socket in the background; the callback runs once it is connected. Push handlers
        // belong to one connection: the callback registers them anew.
        public void initClient(string host, int port, Action callback)
        {
            closing = false;
            lock (pushHandlers) pushHandlers.Clear();
            ChangeState(NetWorkState.CONNECTING);
            new Thread(() =>
            {
                try
                {
                    var tcp = new TcpClient();
                    tcp.Connect(host, port);
                    socket = tcp;
                    writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                }
                catch (Exception)
                {
                    ChangeState(NetWorkState.ERROR);
                    return;
                }
                ChangeState(NetWorkState.CONNECTED);
                new Thread(ReadLoop) { IsBackground = true, Name = "Pomelo reader" }.Start();
                if (callback != null) callback();
            }) { IsBackground = true, Name = "Pomelo connect" }.Start();
        }

        // No handshake on this wire: an open socket is a connection, so the callback runs at once.
        public void connect(JsonObject user, Action<JsonObject> handshakeCallback)
        {
            if (socket != null && handshakeCallback != null) handshakeCallback(new JsonObject());
        }

        public void request(string route, JsonObject msg, Action<JsonObject> action)
        {
            int id = Interlocked.Increment(ref lastId);
            lock (pending) pending[id] = action;
            Write(id, route, msg);
        }

        public void notify(string route, JsonObject msg)
        {
            Write(0, route, msg);
        }

        public void on(string eventName, Action<JsonObject> action)
        {
            lock (pushHandlers)
            {
                List<Action<JsonObject>> list;
                if (!pushHandlers.TryGetValue(eventName, out list)) pushHandlers[eventName] = list = new List<Action<JsonObject>>();
                list.Add(action);
            }
        }

        public void disconnect()
        {
            closing = true;
            var s = socket;
            socket = null;
            if (s != null) s.Close();
            ChangeState(NetWorkState.CLOSED);
        }

        public void Dispose()
        {
            disconnect();
        }

        void Write(int id, string route, JsonObject body)
        {
            // Each message is one line of JSON holding id, route and body, with id 0 for a notify;
            // the real client sends binary Pomelo packages after a handshake.
            var line = JsonConvert.SerializeObject(new Dictionary<string, object> { { "id", id }, { "route", route }, { "body", body ?? new JsonObject() } });
            try
            {
                lock (writeLock)
                {
                    if (socket == null) return;
                    writer.WriteLine(line);
                }
            }
            catch (Exception)
            {
                Lost();
            }
        }

        /// <summary>
        /// No heartbeat is sent or expected here, unlike the real client, so a silent peer is
        /// noticed only when a read fails or the stream ends.
        /// </summary>
        void ReadLoop()
        {
            var s = socket;
            try
            {
                var reader = new StreamReader(s.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    try { Dispatch(line); }
                    catch (Exception e) { UnityEngine.Debug.LogError(e.ToString()); }
                }
            }
            catch (Exception)
            {
            }
            if (s == socket) Lost();
        }

        void Dispatch(string line)
        {
            var msg = SimpleJson.SimpleJson.DeserializeObject(line) as JsonObject;
            if (msg == null) return;
            object value;
            var body = msg.TryGetValue("body", out value) ? value as JsonObject ?? new JsonObject() : new JsonObject();
            long id = msg.TryGetValue("id", out value) && value is long ? (long)value : 0;
            if (id > 0)
            {
                Action<JsonObject> cb;
                lock (pending)
                {
                    if (!pending.TryGetValue((int)id, out cb)) return;
                    pending.Remove((int)id);
                }
                if (cb != null) cb(body);
                return;
            }
            string route = msg.TryGetValue("route", out value) ? value as string : null;
            if (route == null) return;
            Action<JsonObject>[] handlers;
            lock (pushHandlers)
            {
                List<Action<JsonObject>> list;
                if (!pushHandlers.TryGetValue(route, out list)) return;
                handlers = list.ToArray();
            }
            foreach (var h in handlers) h(body);
        }

        void Lost()
        {
            if (closing) return;
            var s = socket;
            socket = null;
            if (s == null) return;
            s.Close();
            ChangeState(NetWorkState.DISCONNECTED);
        }

        void ChangeState(NetWorkState state)
        {
            var h = NetWorkStateChangedEvent;
            if (h != null) h(state);
        }
    }
}
