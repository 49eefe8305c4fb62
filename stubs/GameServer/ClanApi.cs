// Stand-in for the game's server: clan routes (members, posts, join requests, chat, card requests and donations).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Serves the clan routes on the in-memory Store: each handler reads query values or the JSON
    /// body, edits the held player and clan JObjects in place and returns JSON, mostly small codes
    /// where -1 means refused. Membership is kept only on players (ClanId, Post), and Members scans
    /// all players, so counts, averages and the leader are recomputed on each call. Rank is a
    /// post's index in Posts, NoClan 0 to Leader 4, and it gates accepting, denying, kicking,
    /// promoting and demoting. Leave deletes an emptied clan with its messages or passes a
    /// departing leader's post on, and join requests, chat and card requests all live in
    /// s.Messages.
    /// </summary>
    public static class ClanApi
    {
        static readonly string[] Posts = { "NoClan", "Member", "Elder", "CoLeader", "Leader" };
        static readonly string[] ClanTypes = { "Open", "Close", "InviteOnly" };
        static readonly string[] MessageTypes = { "ChatMessage", "Donation", "RequestJoin", "InMemeber", "OutMember" };
        static readonly string[] Settings = { "Title", "Description", "TypeOfClane", "ReTtrophy", "ClanImage" };
        const int MaxMembers = 50;

        /// <summary>An enum from a client body: Newtonsoft writes it as its number, a name is accepted too.</summary>
        static JToken Name(JToken value, string[] names)
        {
            if (value == null || value.Type != JTokenType.Integer) return value;
            int i = (int)value;
            return i >= 0 && i < names.Length ? names[i] : null;
        }
        static int Rank(JObject p) { return Array.IndexOf(Posts, (string)p["Post"]); }

        public static List<JObject> Members(Store s, JObject clan)
        {
            return s.Players.Values.Where(p => (int?)p["ClanId"] == (int)clan["ClanId"]).ToList();
        }

        public static List<JObject> Ranked(Store s)
        {
            var list = s.Clans.Values.OrderByDescending(c => Members(s, c).Sum(p => (int)p["Trophy"])).ToList();
            for (int i = 0; i < list.Count; i++) list[i]["Rank"] = i + 1;
            return list;
        }

        public static JObject Out(Store s, JObject clan, bool withMembers)
        {
            var members = Members(s, clan);
            var o = (JObject)clan.DeepClone();
            o["CountOfMemebers"] = members.Count;
            o["OnlineCount"] = members.Count;
            o["AverageTrophy"] = members.Count == 0 ? 0 : (int)members.Average(p => (int)p["Trophy"]);
            o["DonaitionPerWeek"] = members.Sum(p => (int)p["DonationPerWeek"]);
            var leader = members.FirstOrDefault(p => (string)p["Post"] == "Leader");
            o["Admin"] = leader == null ? null : s.Summary(leader);
            o["Members"] = withMembers ? new JArray(members.Select(s.Summary)) : null;
            return o;
        }

        static JObject AddMessage(Store s, JObject clan, JObject sender, string type, string title)
        {
            var m = new JObject { ["MessageId"] = s.NewId(), ["Title"] = title, ["MessageType"] = type, ["Sender"] = s.Summary(sender),
                ["Clan"] = clan["ClanId"], ["SendMessageTime"] = DateTime.Now, ["Show"] = true, ["CountOfDonat"] = 0 };
            s.Messages.Add(m);
            return m;
        }

        static void Join(Store s, JObject clan, JObject p, string post)
        {
            p["ClanId"] = clan["ClanId"];
            p["ClanName"] = clan["Title"];
            p["ClanImage"] = clan["ClanImage"]?.DeepClone();
            p["Post"] = post;
            AddMessage(s, clan, p, "InMemeber", p["Name"] + "");
        }

        static void Leave(Store s, JObject p)
        {
            var clan = ClanOf(s, p);
            if (clan == null) return;
            bool wasLeader = (string)p["Post"] == "Leader";
            AddMessage(s, clan, p, "OutMember", p["Name"] + "");
            p["ClanId"] = null; p["ClanName"] = null; p["ClanImage"] = null; p["Post"] = "NoClan";
            var rest = Members(s, clan);
            if (rest.Count == 0) { s.Clans.Remove((int)clan["ClanId"]); s.Messages.RemoveAll(m => (int)m["Clan"] == (int)clan["ClanId"]); }
            else if (wasLeader) rest.OrderByDescending(Rank).ThenByDescending(x => (int)x["Trophy"]).First()["Post"] = "Leader";
        }

        static JObject Clan(Store s, int id) { JObject c; return s.Clans.TryGetValue(id, out c) ? c : null; }

        static JObject ClanOf(Store s, JObject p) { return p == null ? null : Clan(s, (int?)p["ClanId"] ?? 0); }

        static JObject JoinRequest(Store s, JObject clan, JObject p)
        {
            return s.Messages.FirstOrDefault(m => (string)m["MessageType"] == "RequestJoin" && (int)m["Clan"] == (int)clan["ClanId"] && (int)m["Sender"]["PlayerId"] == (int)p["PlayerId"]);
        }

        /// <summary>Copies the settings the body holds; the type may come as its number.</summary>
        static void Apply(JObject clan, JObject body)
        {
            foreach (var k in Settings) if (body[k] != null) clan[k] = body[k].DeepClone();
            clan["TypeOfClane"] = Name(clan["TypeOfClane"], ClanTypes) ?? "Open";
        }

        /// <summary>When the player may ask for a card again.</summary>
        static DateTime NextRequest(Store s, JObject p)
        {
            return p["_lastRequest"] == null ? DateTime.MinValue : ((DateTime)p["_lastRequest"]).AddHours(s.Static("CardRequestHours"));
        }

        static bool InClan(JObject p, JObject clan) { return p != null && clan != null && (int?)p["ClanId"] == (int)clan["ClanId"]; }

        public static void Map(WebApplication app, Store s)
        {
            app.R(s, "api/clanapi/CreatClan", r =>
            {
                var p = s.Player(r.Q("playerId"));
                string title = ((string)r.Body["Title"] ?? "").Trim();
                int cost = s.Static("CreateClanCost");
                if (p == null || title.Length < 3 || (int)p["Coins"] < cost || p["ClanId"].Type != JTokenType.Null) return -1;
                var clan = s.NewClan();
                Apply(clan, r.Body);
                if (clan["ClanImage"] is JObject) clan["ClanImage"]["ImageId"] = s.NewId();
                clan["Title"] = title;
                p["Coins"] = (int)p["Coins"] - cost;
                Join(s, clan, p, "Leader");
                return clan["ClanId"];
            });
            app.R(s, "api/clanapi/ClanUpdate", r =>
            {
                var clan = Clan(s, (int?)r.Body["ClanId"] ?? -1);
                if (clan == null) return -1;
                Apply(clan, r.Body);
                foreach (var m in Members(s, clan)) { m["ClanName"] = clan["Title"]; m["ClanImage"] = clan["ClanImage"]?.DeepClone(); }
                return 0;
            });
            app.R(s, "api/ClanApi/GetClanInfo", r =>
            {
                int per = r.I("perOrNot");
                if (per == -1)
                    return new JArray(s.Clans.Values.Where(c => ((string)c["Title"]).IndexOf(r.Q("name"), StringComparison.OrdinalIgnoreCase) >= 0).Select(c => Out(s, c, false)));
                var clan = per == 1 ? ClanOf(s, s.Player(r.Q("id"))) : Clan(s, r.I("id"));
                return clan == null ? new JArray() : new JArray(Out(s, clan, per == 0));
            });
            app.R(s, "api/ClanApi/AddMember", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var clan = Clan(s, r.I("clanId"));
                if (p == null || clan == null || p["ClanId"].Type != JTokenType.Null || Members(s, clan).Count >= MaxMembers) return -1;
                if ((int)p["Trophy"] < ((int?)clan["ReTtrophy"] ?? 0) || (string)clan["TypeOfClane"] == "InviteOnly") return -2;
                if ((string)clan["TypeOfClane"] == "Close")
                {
                    if (JoinRequest(s, clan, p) == null) AddMessage(s, clan, p, "RequestJoin", p["Name"] + "");
                    return 1;
                }
                Join(s, clan, p, "Member");
                return 0;
            });
            app.R(s, "api/ClanApi/LeftClan", r =>
            {
                var p = s.Player(r.Q("playerId"));
                if (p == null || p["ClanId"].Type == JTokenType.Null) return -1;
                Leave(s, p);
                return 0;
            });
            app.R(s, "api/ClanApi/AcceptJoin", r =>
            {
                var clan = Clan(s, r.I("clanId"));
                var admin = s.Player(r.Q("AdminId"));
                var p = s.Player(r.Q("MemberId"));
                var req = clan == null || p == null ? null : JoinRequest(s, clan, p);
                if (req == null || !InClan(admin, clan) || Rank(admin) < 3) return -1;
                s.Messages.Remove(req);
                if (p["ClanId"].Type != JTokenType.Null || Members(s, clan).Count >= MaxMembers) return -1;
                Join(s, clan, p, "Member");
                return 0;
            });
            app.R(s, "api/ClanApi/DenyJoin", r =>
            {
                var clan = Clan(s, r.I("clanId"));
                var admin = s.Player(r.Q("adminId"));
                var req = s.Messages.FirstOrDefault(m => (int)m["MessageId"] == r.I("messageId") && (string)m["MessageType"] == "RequestJoin");
                if (req == null || !InClan(admin, clan) || Rank(admin) < 3 || (int)req["Clan"] != (int)clan["ClanId"]) return -1;
                s.Messages.Remove(req);
                return 0;
            });
            app.R(s, "api/ClanApi/PromotePlayer", r => ChangePost(s, r.Q("PlayerId"), r.Q("senderId"), r.I("clanId"), +1));
            app.R(s, "api/ClanApi/DemotePlayer", r => ChangePost(s, r.Q("PlayerId"), r.Q("senderId"), r.I("clanId"), -1));
            app.R(s, "api/ClanApi/KickMember", r =>
            {
                var clan = Clan(s, r.I("clanId"));
                JObject p = s.Player(r.Q("PlayerId")), sender = s.Player(r.Q("SenderId"));
                if (!InClan(p, clan) || !InClan(sender, clan) || Rank(sender) < 2 || Rank(sender) <= Rank(p)) return -1;
                Leave(s, p);
                return 0;
            });
            app.R(s, "api/ClanApi/SendMessage", r =>
            {
                var p = s.Player((string)r.Body["Sender"]?["PlayerId"]);
                var clan = ClanOf(s, p);
                string type = (string)Name(r.Body["MessageType"], MessageTypes) ?? "ChatMessage";
                if (clan == null || (type != "ChatMessage" && type != "Donation")) return -1;
                if (type == "ChatMessage" && string.IsNullOrWhiteSpace((string)r.Body["Title"])) return -1;
                JObject card = null;
                if (type == "Donation")
                {
                    var own = p["CardsFound"].FirstOrDefault(c => (int)c["CardId"] == ((int?)r.Body["CardRequested"]?["CardId"] ?? 0));
                    card = own == null ? null : s.Template((string)own["CardName"], 1);
                    if (card == null || NextRequest(s, p) > DateTime.Now) return -1;
                    p["_lastRequest"] = DateTime.Now;
                }
                var m = AddMessage(s, clan, p, type, (string)r.Body["Title"]);
                if (card != null)
                {
                    var arena = s.Arena((int)p["ArenaLevel"]);
                    m["CardRequested"] = card.DeepClone();
                    m["CardRequestedId"] = card["CardId"];
                    m["NumberOfReq"] = (string)card["Rarity"] == "Common" ? arena["CommonRequestCount"] : arena["RareRequestCount"];
                    m["DonattersCard"] = new JArray();
                }
                return m["MessageId"];
            });
            app.R(s, "api/ClanApi/GetLastMessages", r =>
            {
                var p = s.Player(r.Q("playerId"));
                if (p == null || (int?)p["ClanId"] != r.I("clanId")) return new JArray();
                return new JArray(s.Messages.Where(m => (int)m["Clan"] == r.I("clanId") && (int)m["MessageId"] > r.I("messageId"))
                    .Select(m => { var o = m.DeepClone(); o["ShowForCurrentPlayer"] = (int)m["Sender"]["PlayerId"] != (int)p["PlayerId"]; return o; }));
            });
            app.R(s, "api/ClanApi/NextRequest", r =>
            {
                var p = s.Player(r.Q("playerId"));
                return p == null ? 0L : Math.Max(0L, (NextRequest(s, p) - DateTime.Now).Ticks);
            });
            app.R(s, "api/ClanApi/Donate", r =>
            {
                var m = s.Messages.FirstOrDefault(x => (int)x["MessageId"] == r.I("messageId") && (string)x["MessageType"] == "Donation");
                var donor = s.Player(r.Q("senderId"));
                if (m == null || donor == null || (int?)donor["ClanId"] != (int)m["Clan"] || (int)m["Sender"]["PlayerId"] == (int)donor["PlayerId"]) return -1;
                string name = (string)m["CardRequested"]["CardName"], rarity = (string)m["CardRequested"]["Rarity"];
                var own = donor["CardsFound"].FirstOrDefault(c => (string)c["CardName"] == name);
                var asker = s.Player((string)m["Sender"]["PlayerId"]);
                if (own == null || (int)own["UpgradeCurrentProgress"] < 1 || (int)m["CountOfDonat"] >= ((int?)m["NumberOfReq"] ?? 0) || asker == null || rarity == "Epic" || rarity == "Legendary") return -1;
                own["UpgradeCurrentProgress"] = (int)own["UpgradeCurrentProgress"] - 1;
                s.AddCard(asker, name, 1);
                m["CountOfDonat"] = (int)m["CountOfDonat"] + 1;
                ((JArray)m["DonattersCard"]).Add(new JObject { ["PlayerCardId"] = s.NewId(), ["SendCard"] = s.Summary(donor), ["NumberSend"] = 1, ["CardDonat"] = m["CardRequested"].DeepClone() });
                bool common = rarity == "Common";
                donor["Coins"] = (int)donor["Coins"] + s.Static(common ? "GoldForCommonDonate" : "GoldForRareDonate");
                s.AddExperience(donor, s.Static(common ? "ExperienceForCommonDonate" : "ExperienceForRareDonate"));
                donor["TotalDonation"] = (int)donor["TotalDonation"] + 1;
                donor["DonationPerWeek"] = (int)donor["DonationPerWeek"] + 1;
                return 1;
            });
            app.R(s, "api/ClanApi/SendMessageClanMembers", r =>
            {
                var clan = Clan(s, r.I("clanId"));
                var sender = s.Player((string)r.Body["Sender"]);
                if (!InClan(sender, clan) || (string)sender["Post"] != "Leader") return -1;
                foreach (var p in Members(s, clan))
                {
                    var msg = (JObject)r.Body.DeepClone();
                    msg["MessageId"] = s.NewId();
                    ((JArray)p["InboxMessages"]).Add(msg);
                }
                return 1;
            });
        }

        /// <summary>Promote or demote one step; the sender must rank above the target's new post (a leader may hand over leadership).</summary>
        static object ChangePost(Store s, string playerId, string senderId, int clanId, int step)
        {
            var clan = Clan(s, clanId);
            JObject p = s.Player(playerId), sender = s.Player(senderId);
            if (!InClan(p, clan) || !InClan(sender, clan) || p == sender || Rank(sender) <= Rank(p)) return -1;
            int to = Rank(p) + step;
            if (to < 1 || to > Rank(sender) || to == Rank(sender) && (string)sender["Post"] != "Leader") return -1;
            if (to == 4) sender["Post"] = "CoLeader";
            p["Post"] = Posts[to];
            return 0;
        }
    }
}
