// Stand-in for the game's server: player, config, chest, battle, leaderboard, invitation, payment and data-server routes.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Serves the player-side routes on the in-memory Store, each handler editing the held player
    /// JObjects in place and returning JSON, or an HTML page for Payment/Buy. The config route
    /// creates a player for an unknown id, while most other routes answer null, false or -1 for an
    /// unknown player or a refused step. Card, chest and experience rules come from Store helpers
    /// and from the Data and Config documents. Payment takes three calls: Buy records an unpaid
    /// invoice, test/payment/paid marks it paid, and GetResult grants gems or a package once, then
    /// marks it Checked. Each property of Data["Data"] is also served at data/ plus its name.
    /// </summary>
    public static class PlayerApi
    {
        public static void Map(WebApplication app, Store s)
        {
            app.R(s, "api/config/config", r =>
            {
                var p = s.Player(r.Q("playerId")) ?? s.NewPlayer(r.I("playerId"));
                var config = (JObject)s.Config.DeepClone();
                config["ServerTime"] = DateTime.Now.Ticks;
                return new JObject { ["Player"] = s.PlayerOut(p), ["Config"] = config, ["Pass"] = p["_pass"], ["LastWins"] = p["LastWins"] };
            });
            app.R(s, "api/Player/GetPlayer", r => { var p = s.Player(r.Q("PlayerId")); return p == null ? null : s.PlayerOut(p); });
            app.R(s, "api/Player/Login", r =>
            {
                string phone = (string)r.Body["Phone"] ?? "", pass = (string)r.Body["Password"] ?? "";
                if (phone == "" || pass == "") return null;
                var p = s.Players.Values.FirstOrDefault(x => (string)x["Phone"] == phone && (string)x["Password"] == pass);
                return p == null ? null : s.PlayerOut(p);
            });
            app.R(s, "api/player/UpdatePlayer", r =>
            {
                var p = s.Player((string)r.Body["PlayerId"]);
                string phone = ((string)r.Body["Phone"] ?? "").Trim(), pass = ((string)r.Body["Password"] ?? "").Trim();
                if (p == null || phone == "" || pass == "" || s.Players.Values.Any(x => x != p && (string)x["Phone"] == phone)) return false;
                p["Phone"] = phone;
                p["Password"] = pass;
                if (!string.IsNullOrEmpty((string)r.Body["Name"])) p["Name"] = r.Body["Name"];
                return true;
            });
            app.R(s, "api/player/IncreaseCoin", r =>
            {
                // Coins for a rewarded video: counted in ExtraSettings as the client's IncreaseCoin counts it, a day after SeenDate from 1 again.
                var p = s.Player(r.Q("playerId"));
                if (p == null || r.I("coinCount") < 0) return -1;
                var x = p["ExtraSettings"];
                bool newDay = (DateTime.Now - (DateTime)x["SeenDate"]).TotalDays >= 1;
                if (newDay) x["SeenDate"] = DateTime.Now;
                x["VidsGetCoinCount"] = newDay ? 1 : ((int?)x["VidsGetCoinCount"] ?? 0) + 1;
                return Add(p, "Coins", r.I("coinCount"));
            });
            app.R(s, "api/player/IncreaseGem", r => Add(s.Player(r.Q("playerId")), "Gems", r.I("gemCount")));
            app.R(s, "api/player/ChangeSetting", r =>
            {
                var p = s.Player(r.Q("playerId"));
                if (p == null) return -1;
                foreach (var k in new[] { "Music", "SFX", "Notifications", "LinkToMobile" }) p["Setting"][k] = (bool?)r.Body[k] ?? false;
                return 1;
            });
            app.R(s, "api/player/ChangeBattleDeck", r =>
            {
                var p = s.Players.Values.FirstOrDefault(x => x["CardsFound"].Any(c => (int)c["CardId"] == r.I("oldId")));
                var oldCard = p == null ? null : p["CardsFound"].First(c => (int)c["CardId"] == r.I("oldId"));
                var newCard = p == null ? null : p["CardsFound"].FirstOrDefault(c => (int)c["CardId"] == r.I("newId"));
                if (newCard == null || !(bool)oldCard["IsBattelCard"] || (bool)newCard["IsBattelCard"]) return -1;
                oldCard["IsBattelCard"] = false;
                newCard["IsBattelCard"] = true;
                return 0;
            });
            app.R(s, "api/player/UpgradeCard", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var card = p == null ? null : p["CardsFound"].FirstOrDefault(c => (string)c["CardName"] == r.Q("cardName"));
                if (card == null) return -1;
                var rarity = (string)s.Template((string)card["CardName"], 1)["Rarity"];
                var row = s.UpgradeRow(rarity, (int)card["Level"] + 1);
                if (row == null || (int)p["Coins"] < (int)row["Gold"] || (int)card["UpgradeCurrentProgress"] < (int)row["MaxProgress"]) return -1;
                p["Coins"] = (int)p["Coins"] - (int)row["Gold"];
                card["Level"] = (int)card["Level"] + 1;
                card["UpgradeCurrentProgress"] = (int)card["UpgradeCurrentProgress"] - (int)row["MaxProgress"];
                s.AddExperience(p, (int)row["Exprience"]);
                return card["Level"];
            });
            app.R(s, "api/player/StartChest", r =>
            {
                var p = s.Players.Values.FirstOrDefault(x => x["CurrentWinChests"].Any(c => (int)c["WinChestModelId"] == r.I("id")));
                if (p == null) return -1;
                var chest = p["CurrentWinChests"].First(c => (int)c["WinChestModelId"] == r.I("id"));
                bool busy = p["CurrentWinChests"].Any(c => (bool)c["Started"] && Remaining(c) > 0);
                if ((bool)chest["Started"] || busy) return -1;
                chest["Started"] = true;
                chest["StartTime"] = DateTime.Now;
                return 0;
            });
            app.R(s, "api/player/OpenChest", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var chest = p == null ? null : p["CurrentWinChests"].FirstOrDefault(c => (int)c["WinChestModelId"] == r.I("ChestId"));
                if (chest == null) return null;
                int gems = (bool)chest["Started"] ? (int)(6 * Remaining(chest)) : (int)(6 * (double)chest["Duration"]);
                if ((int)p["Gems"] < gems) return null;
                p["Gems"] = (int)p["Gems"] - gems;
                chest.Remove();
                p["OpenedWinChestCount"] = (int)p["OpenedWinChestCount"] + 1;
                return Http.Pair(s.OpenChest(p, (JObject)chest["Chest"]["Chest"]), s.CardsOut(p));
            });
            app.R(s, "api/player/OpenFreeChest", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var chest = p == null ? null : (JObject)p["FreeChests"].FirstOrDefault(c => (int)c["FreeChestModelId"] == r.I("ChestId"));
                if (chest == null || ((DateTime)chest["GetTime"]).AddHours((int)chest["Duration"]) > DateTime.Now) return null;
                chest.Remove();
                chest["Chest"] = s.OpenChest(p, (JObject)chest["Chest"]["Chest"]);
                chest["Opened"] = true;
                ((JArray)p["FreeChests"]).Add(s.NewFreeChest(p, false));
                if (p["FreeChests"].Count() == 2) foreach (var c in p["FreeChests"]) c["GetTime"] = DateTime.Now; // two left: both timers restart, as FreeChestController shows them
                return Http.Pair(new JArray(new[] { chest }.Concat(p["FreeChests"].Select(c => c.DeepClone()))), s.CardsOut(p));
            });
            app.R(s, "api/player/OpenCrownChest", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var crown = p == null ? null : (JObject)p["CrownChest"];
                if (crown == null || (int)crown["CurrentCrown"] < (int)crown["TotalCrown"]) return Http.Pair(null, null);
                crown["Chest"] = s.OpenChest(p, (JObject)crown["Chest"]["Chest"]);
                crown["Opend"] = true;
                p["CrownChest"] = s.NewCrownChest(p);
                return Http.Pair(new JArray(crown, p["CrownChest"].DeepClone()), s.CardsOut(p));
            });
            app.R(s, "api/player/IncreaseCrown", r =>
            {
                var p = s.Player(r.Q("playerId"));
                if (p == null || r.I("countCrown") < 0) return 0;
                var crown = p["CrownChest"];
                crown["CurrentCrown"] = Math.Min((int)crown["TotalCrown"], (int)crown["CurrentCrown"] + r.I("countCrown"));
                return crown["CurrentCrown"];
            });
            app.R(s, "api/player/ResetSeasonTrophy", r =>
            {
                var p = s.Player(r.Q("playerId"));
                if (p == null || (int)p["SeasonTrophy"] < 15000) return -1;
                int gems = s.Static("GemAward");
                p["SeasonTrophy"] = (int)p["SeasonTrophy"] - 15000;
                p["Gems"] = (int)p["Gems"] + gems;
                return gems;
            });
            app.R(s, "api/player/CanSendInboxMessage", r =>
            {
                var p = s.Player(r.Q("playerId"));
                return p != null && (string)p["Post"] == "Leader" && (int?)p["ClanId"] == r.I("clanId") ? 1 : 0;
            });
            app.R(s, "api/clanapi/Get", r => { var p = s.Player(r.Q("playerId")); return p == null ? new JArray() : s.CardsOut(p); });
            app.R(s, "api/battle/GetOpponent", r => Opponent(s, s.Player(r.Q("playerId")), false));
            app.R(s, "api/battle/GetExtremeOpponent", r => Opponent(s, s.Player(r.Q("playerId")), true));
            app.R(s, "api/battle/GameOver", r =>
            {
                var one = s.Player((string)r.Body["PlayerOneID"]);
                if (one == null) return null;
                int c1 = (int)r.Body["PlayerOneCrown"], c2 = (int)r.Body["PlayerTwoCrown"];
                var result = new JObject();
                result["POneTrophy"] = Finish(s, one, c1, c2, result);
                // Each client reports its own battle: the other side's change is only computed for the reply.
                result["PTwoTrophy"] = Finish(s, null, c2, c1, new JObject());
                return result;
            });
            app.R(s, "api/Leaderboard/{id}", r =>
            {
                var ranked = s.Ranked();
                int me = ranked.FindIndex(p => (string)p["PlayerId"] == (string)r.Ctx.Request.RouteValues["id"]);
                var clans = ClanApi.Ranked(s);
                return new JObject
                {
                    ["TopPlayer"] = new JArray(ranked.Take(50).Select(s.Summary)),
                    ["TopClans"] = new JArray(clans.Take(50).Select(c => ClanApi.Out(s, c, false))),
                    ["MyRankingList"] = new JArray(me < 0 ? new JObject[0] : ranked.Skip(Math.Max(0, me - 2)).Take(5).Select(s.Summary))
                };
            });
            app.R(s, "api/Invitation/AddToList", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var inviter = s.Player(r.Q("inviteCode").Trim());
                if (p == null) return null;
                if (inviter == null || inviter == p || (bool)p["IsInvited"]) return new JObject { ["Message"] = "invalid or used invitation code", ["Type"] = 1 };
                p["IsInvited"] = true;
                p["Coins"] = (int)p["Coins"] + s.Static("InviteReward");
                if (inviter["_invited"] == null) inviter["_invited"] = new JArray();
                ((JArray)inviter["_invited"]).Add(new JObject { ["InvitationModelId"] = s.NewId(), ["InvitedPlayerId"] = p["PlayerId"],
                    ["PlayerLevel"] = p["Level"], ["PlayerName"] = p["Name"], ["ClaimedPrizeProgress"] = 0, ["InviteProgress"] = 1 });
                return new JObject { ["Message"] = "invitation accepted", ["Type"] = "Success" };
            });
            app.R(s, "api/Invitation/GetList", r => { var p = s.Player(r.Q("playerId")); return p == null ? null : p["_invited"] ?? new JArray(); });

            app.R(s, "Payment/Buy", r =>
            {
                var p = s.Player(r.Q("playerId"));
                if (p == null) return new Html { Text = "<html><body>unknown player</body></html>" };
                int id = s.NewId();
                s.Invoices[id] = new JObject { ["PlayerId"] = p["PlayerId"], ["ProductType"] = r.I("produtType"), ["ProductId"] = r.I("packId"), ["Paid"] = false, ["Checked"] = false };
                return new Html { Text = "<html><body>invoice " + id + " <a href=\"uniwebview://callback?number=" + id + "\">back to the game</a></body></html>" };
            });
            app.R(s, "test/payment/paid", r =>
            {
                JObject inv;
                if (!s.Invoices.TryGetValue(r.I("invoiceId"), out inv)) return false;
                inv["Paid"] = true;
                return true;
            });
            app.R(s, "Api/Payment/GetResult", r =>
            {
                JObject inv;
                if (!s.Invoices.TryGetValue(r.I("invoiceId"), out inv) || (bool)inv["Checked"]) return new JObject { ["Invoice"] = null };
                bool paid = (bool)inv["Paid"];
                var result = new JObject { ["Invoice"] = new JObject { ["Consequently"] = paid ? "Successful" : "Unfinished" } };
                if (!paid) return result;
                inv["Checked"] = true;
                var p = s.Player((string)inv["PlayerId"]);
                if ((int)inv["ProductType"] == 0)
                {
                    var pack = s.Config["ShopGemconfig"].FirstOrDefault(g => (int)g["Id"] == (int)inv["ProductId"]);
                    result["Gem"] = pack == null ? 0 : (int)pack["Count"];
                    p["Gems"] = (int)p["Gems"] + (int)result["Gem"];
                }
                else result["Package"] = s.GivePackage(p, (int)inv["ProductId"]);
                result["PlayerCard"] = s.CardsOut(p);
                return result;
            });
            foreach (var f in ((JObject)s.Data["Data"]).Properties())
            {
                var token = f.Value;
                app.R(s, "data/" + f.Name, r => token);
            }
        }

        static object Add(JObject p, string key, int n)
        {
            if (p == null || n < 0) return -1;
            p[key] = (int)p[key] + n;
            return p[key];
        }

        /// <summary>Hours left on a started win chest.</summary>
        static double Remaining(JToken chest)
        {
            if (!(bool)chest["Started"]) return 0;
            return Math.Max(0, (double)chest["Duration"] - (DateTime.Now - (DateTime)chest["StartTime"]).TotalHours);
        }

        /// <summary>One side of a finished battle (null: the side that is not the reporting player): trophies, arena, wins and recent wins, crowns;
        /// a winner's gold and win chest (in a free slot) go into result. Returns the trophy change.</summary>
        static int Finish(Store s, JObject p, int crowns, int against, JObject result)
        {
            var b = s.Data["Battle"];
            int change = crowns > against ? (int)b["WinTrophies"] : crowns < against ? -(int)b["LossTrophies"] : 0;
            if (p == null) return change;
            p["Trophy"] = Math.Max(0, (int)p["Trophy"] + change);
            p["SeasonTrophy"] = Math.Max(0, (int)p["SeasonTrophy"] + change);
            p["HighestTrophy"] = Math.Max((int)p["HighestTrophy"], (int)p["Trophy"]);
            p["ArenaLevel"] = s.Config["ArenaConfig"].Where(a => (int)a["Trophyrequired"] <= (int)p["Trophy"]).Max(a => (int)a["Level"]);
            var recent = (JArray)(p["_recent"] ?? (p["_recent"] = new JArray()));
            recent.Add(crowns > against);
            if (recent.Count > (int)b["RecentBattles"]) recent.RemoveAt(0);
            p["LastWins"] = recent.Count(w => (bool)w);
            var crown = p["CrownChest"];
            crown["CurrentCrown"] = Math.Min((int)crown["TotalCrown"], (int)crown["CurrentCrown"] + crowns);
            if (crowns <= against) return change;
            var chests = b["WinChests"];
            string type = (string)chests[(int)p["Wins"] % chests.Count()];
            p["Wins"] = (int)p["Wins"] + 1;
            result["GoldCount"] = s.Arena((int)p["ArenaLevel"])["VictoryGold"];
            p["Coins"] = (int)p["Coins"] + (int)result["GoldCount"];
            var free = Enumerable.Range(0, 4).Except(p["CurrentWinChests"].Select(c => (int)c["Order"])).ToList();
            if (free.Count == 0) return change;
            result["WinChest"] = s.NewWinChest(p, type, free[0]);
            ((JArray)p["CurrentWinChests"]).Add(result["WinChest"].DeepClone());
            return change;
        }

        /// <summary>An RTViewModel for an AI battle: the held player closest in trophies (extreme: the strongest), else a bot with the player's own deck.</summary>
        static object Opponent(Store s, JObject me, bool extreme)
        {
            if (me == null) return null;
            var others = s.Players.Values.Where(p => p != me);
            var o = extreme ? others.OrderByDescending(p => (int)p["Trophy"] + 100 * (int)p["Level"]).FirstOrDefault()
                : others.OrderBy(p => Math.Abs((int)p["Trophy"] - (int)me["Trophy"])).FirstOrDefault();
            var v = o ?? me;
            return new JObject { ["userId"] = o == null ? 0 : (int)v["PlayerId"], ["userName"] = o == null ? "Bot" : v["Name"], ["userTrophy"] = v["Trophy"],
                ["userLevel"] = v["Level"], ["clanName"] = (string)v["ClanName"] ?? "",
                ["deck"] = JsonConvert.SerializeObject(new JArray(v["CardsFound"].Where(c => (bool)c["IsBattelCard"]).Select(c => s.CardOut((JObject)c)))) };
        }
    }
}
