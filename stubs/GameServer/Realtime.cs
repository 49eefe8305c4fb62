// Stand-in for the game's realtime (Pomelo) server: TCP, one JSON object a line; matchmaking and relay between the two players of a pair.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Realtime
    {
        class Conn
        {
            public StreamWriter Writer;
            public int UserId = -1;
            public void Send(JObject msg)
            {
                try { lock (this) { Writer.Write(msg.ToString(Formatting.None) + "\n"); Writer.Flush(); } }
                catch (Exception) { }
            }
        }

        readonly TcpListener listener;
        readonly object gate = new object();
        readonly Dictionary<int, Conn> users = new Dictionary<int, Conn>();
        readonly Dictionary<int, JObject> waiting = new Dictionary<int, JObject>();
        readonly Dictionary<int, int> pairs = new Dictionary<int, int>();

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public Realtime(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        async Task Accept()
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                var _ = Task.Run(() => Serve(client));
            }
        }

        async Task Serve(TcpClient client)
        {
            var conn = new Conn { Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) };
            var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            try
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Trim() == "") continue;
                    JObject msg;
                    try { msg = JObject.Parse(line); } catch (JsonException) { continue; }
                    var body = msg["body"] as JObject ?? new JObject();
                    JObject reply;
                    lock (gate) reply = Handle(conn, (string)msg["route"], body);
                    int id = (int?)msg["id"] ?? 0;
                    if (id > 0) conn.Send(new JObject { ["id"] = id, ["body"] = reply });
                }
            }
            catch (Exception) { }
            lock (gate)
            {
                Conn bound;
                if (users.TryGetValue(conn.UserId, out bound) && bound == conn)
                {
                    users.Remove(conn.UserId);
                    waiting.Remove(conn.UserId);
                }
            }
            client.Close();
        }

        JObject Ok() { return new JObject { ["code"] = 200 }; }

        void Push(int userId, string route, JObject body)
        {
            Conn c;
            if (users.TryGetValue(userId, out c)) c.Send(new JObject { ["route"] = route, ["body"] = body });
        }

        void Bind(Conn conn, int userId) { conn.UserId = userId; users[userId] = conn; }

        void EndPair(int userId)
        {
            int other;
            if (!pairs.TryGetValue(userId, out other)) return;
            pairs.Remove(userId);
            pairs.Remove(other);
            Push(other, "onTerminateSession", new JObject { ["userId"] = userId });
        }

        JObject Handle(Conn conn, string route, JObject body)
        {
            int user = (int?)body["userId"] ?? (int?)body["hpid"] ?? conn.UserId;
            switch (route)
            {
                case "realtime.matchMaker.resumeMatch":
                    Bind(conn, user);
                    if (pairs.ContainsKey(user)) { Push(user, "onResumeBattle", new JObject { ["userId"] = user }); return Ok(); }
                    return FindMatch(user, body);
                case "realtime.matchMaker.findMatch":
                    Bind(conn, user);
                    EndPair(user);
                    return FindMatch(user, body);
                case "realtime.matchMaker.cancelFindMatch":
                    waiting.Remove(user);
                    return Ok();
                case "realtime.matchMaker.terminateSession":
                case "realtime.actionHandler.onTerminateSession":
                    waiting.Remove(user);
                    EndPair(user);
                    return Ok();
                case "realtime.actionHandler.onCharacterDeploy":
                    return Relay(user, "onCharacterDeploy", body, "characterName", "tileNum", "tileRowNum", "localTime");
                case "realtime.actionHandler.onDarkElixirActive":
                    return Relay(user, "onDarkElixirActive", body, "effect");
                case "realtime.actionHandler.onChat":
                    return Relay(user, "onChat", body, "chat");
            }
            return new JObject { ["code"] = 500, ["error"] = "unknown route " + route };
        }

        JObject FindMatch(int user, JObject model)
        {
            foreach (var w in waiting)
            {
                if (w.Key == user || !users.ContainsKey(w.Key)) continue;
                waiting.Remove(w.Key);
                pairs[user] = w.Key;
                pairs[w.Key] = user;
                var start = new JObject { ["playerOne"] = w.Value.ToString(Formatting.None), ["playerTwo"] = model.ToString(Formatting.None) };
                int other = w.Key;
                // Pushed a moment later: the client registers its push handlers just after sending findMatch.
                Task.Delay(100).ContinueWith(_ => { lock (gate) { Push(other, "onStartBattle", start); Push(user, "onStartBattle", (JObject)start.DeepClone()); } });
                return Ok();
            }
            waiting[user] = model;
            return Ok();
        }

        JObject Relay(int from, string route, JObject body, params string[] keys)
        {
            int to;
            if (!pairs.TryGetValue(from, out to)) return new JObject { ["code"] = 500, ["error"] = "not in a battle" };
            var push = new JObject { ["from"] = from, ["target"] = to };
            foreach (var k in keys) push[k] = body[k];
            Push(to, route, push);
            return Ok();
        }
    }
}
