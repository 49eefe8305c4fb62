// Stand-in for the game's server: the in-memory state and the game data it answers from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Players, clans and messages as JSON objects in the shapes the client reads; invoices are the server's own.
    /// Keys starting with '_' are server-only and are stripped from replies.
    /// </summary>
    public class Store
    {
        public readonly object Gate = new object();
        public readonly JObject Data;
        /// <summary>The config the client reads: the game data's Config, with every card at every level and the dark elixirs in each experience level.</summary>
        public readonly JObject Config;
        public readonly Dictionary<int, JObject> Players = new Dictionary<int, JObject>();
        public readonly Dictionary<int, JObject> Clans = new Dictionary<int, JObject>();
        public readonly List<JObject> Messages = new List<JObject>();
        public readonly Dictionary<int, JObject> Invoices = new Dictionary<int, JObject>();
        public readonly List<JObject> SupportMessages = new List<JObject>();
        readonly Random rng = new Random();
        int nextPlayer, nextClan, nextId = 1000;

        public Store(string dataPath)
        {
            Data = JObject.Parse(File.ReadAllText(dataPath));
            Config = (JObject)Data["Config"];
            var all = new JArray();
            foreach (JObject c in Data["Cards"])
                for (int l = 1; l == 1 || UpgradeRow((string)c["Rarity"], l) != null; l++)
                {
                    var card = (JObject)c.DeepClone();
                    card["Level"] = l;
                    foreach (var k in new[] { "Hitpoint", "Damage", "DamageWithCharge", "CrownTowerDamage", "AreaDamage" })
                        if (card[k] != null) card[k] = (int)Math.Round((double)card[k] * Math.Pow(1.1, l - 1));
                    var up = UpgradeRow((string)c["Rarity"], l + 1);
                    card["UpgradeMaxProgress"] = up == null ? 0 : (int)up["MaxProgress"];
                    all.Add(card);
                }
            Config["CardsConfig"] = new JObject { ["AllCards"] = all };
            foreach (JObject e in Config["ExprienceConfigs"]) e["DarkElixirs"] = Data["DarkElixirs"].DeepClone();
        }

        public int NewId() { return ++nextId; }
        public int Rand(int from, int to) { return to <= from ? from : rng.Next(from, to + 1); }
        public int Static(string name) { return int.Parse((string)Config["StaticValues"].First(s => (string)s["Name"] == name)["Value"]); }

        public JObject UpgradeRow(string rarity, int level)
        {
            return (JObject)Config["CardsUpgrade"].FirstOrDefault(r => (string)r["Rarity"] == rarity && (int)r["Level"] == level);
        }

        public JObject Template(string name, int level)
        {
            return (JObject)Config["CardsConfig"]["AllCards"].FirstOrDefault(c => (string)c["CardName"] == name && (int)c["Level"] == level);
        }

        public JObject Arena(int level)
        {
            var arenas = Config["ArenaConfig"];
            return (JObject)(arenas.FirstOrDefault(a => (int)a["Level"] == level) ?? arenas.First());
        }

        public JObject BaseChest(JObject p, string type)
        {
            return (JObject)Arena((int)p["ArenaLevel"])["BattleChestConfigs"].First(c => (string)c["ChestType"] == type).DeepClone();
        }

        public JObject Player(string id)
        {
            int i; JObject p;
            return int.TryParse(id, out i) && Players.TryGetValue(i, out p) ? p : null;
        }

        /// <summary>A new player with a starting deck; an unknown id asked for (a client that kept its id across a server restart) is reused.</summary>
        public JObject NewPlayer(int wanted = 0)
        {
            int id = wanted > 0 && !Players.ContainsKey(wanted) ? wanted : nextPlayer + 1;
            nextPlayer = Math.Max(nextPlayer, id);
            var np = Data["NewPlayer"];
            var p = new JObject
            {
                ["PlayerId"] = id, ["Name"] = "Player" + id, ["Phone"] = null, ["Password"] = null,
                ["Coins"] = np["Coins"], ["Gems"] = np["Gems"], ["Level"] = 1, ["OldLevel"] = 1, ["CurrentExperience"] = 0,
                ["Trophy"] = 0, ["HighestTrophy"] = 0, ["SeasonTrophy"] = 0, ["Rank"] = 0, ["ChangeRank"] = 0,
                ["Wins"] = 0, ["LastWins"] = 0, ["ArenaLevel"] = 0, ["OpenedWinChestCount"] = 0, ["DailyVideoAdsViews"] = np["DailyVideoAdsViews"],
                ["IsInvited"] = false, ["ClanId"] = null, ["ClanName"] = null, ["ClanImage"] = null, ["Post"] = "NoClan",
                ["TotalDonation"] = 0, ["DonationPerWeek"] = 0, ["CardsFound"] = new JArray(), ["CurrentWinChests"] = new JArray(),
                ["FreeChests"] = new JArray(), ["InboxMessages"] = new JArray(),
                ["Setting"] = new JObject { ["Music"] = true, ["SFX"] = true, ["Notifications"] = true, ["LinkToMobile"] = false },
                ["ExtraSettings"] = new JObject { ["SeenDate"] = DateTime.Now, ["UseMapDate"] = DateTime.Now, ["OpenedChests"] = new JArray() },
                ["_pass"] = Guid.NewGuid().ToString("N"), ["_created"] = DateTime.Now, ["_achievements"] = new JObject(),
                ["_claimed"] = new JArray(), ["_bought"] = new JArray()
            };
            foreach (var n in Data["StartingDeck"]) AddCard(p, (string)n, (int)Data["StartingProgress"] + 1, true);
            foreach (var n in Data["StartingOwned"]) AddCard(p, (string)n, (int)Data["StartingProgress"] + 1, false);
            int order = 0;
            foreach (var t in np["WinChests"]) ((JArray)p["CurrentWinChests"]).Add(NewWinChest(p, (string)t, order++));
            for (int i = 0; i < (int)np["FreeChests"]; i++) ((JArray)p["FreeChests"]).Add(NewFreeChest(p, true));
            p["CrownChest"] = NewCrownChest(p);
            Players[id] = p;
            return p;
        }

        /// <summary>An unopened ChestModel of the player's arena; its config's Duration is the chest's hours.</summary>
        JObject Unopened(JObject p, string type)
        {
            return new JObject { ["ChestId"] = NewId(), ["Cards"] = new JArray(), ["Chest"] = BaseChest(p, type) };
        }

        public JObject NewWinChest(JObject p, string type, int order)
        {
            var c = Unopened(p, type);
            return new JObject { ["WinChestModelId"] = NewId(), ["Order"] = order, ["Chest"] = c,
                ["StartTime"] = null, ["Duration"] = c["Chest"]["Duration"], ["Started"] = false, ["Opend"] = false };
        }

        /// <summary>A free chest got now, or (ready) one whose hours have already passed.</summary>
        public JObject NewFreeChest(JObject p, bool ready)
        {
            var c = Unopened(p, "Free");
            int hours = (int)c["Chest"]["Duration"];
            return new JObject { ["FreeChestModelId"] = NewId(), ["Chest"] = c, ["GetTime"] = DateTime.Now.AddHours(ready ? -hours : 0), ["Duration"] = hours, ["Opened"] = false };
        }

        public JObject NewCrownChest(JObject p)
        {
            var c = Unopened(p, "Crown");
            return new JObject { ["CrownChestModelId"] = NewId(), ["Chest"] = c,
                ["CreatTime"] = DateTime.Now, ["Duration"] = c["Chest"]["Duration"], ["CurrentCrown"] = 0, ["TotalCrown"] = 10, ["Opend"] = false };
        }

        /// <summary>Adds copies of a card: an owned card gains progress, a new card starts at level 1.</summary>
        public void AddCard(JObject p, string name, int copies, bool battle = false)
        {
            var own = p["CardsFound"].FirstOrDefault(c => (string)c["CardName"] == name);
            if (own != null) { own["UpgradeCurrentProgress"] = (int)own["UpgradeCurrentProgress"] + copies; return; }
            ((JArray)p["CardsFound"]).Add(new JObject { ["CardId"] = NewId(), ["CardName"] = name, ["Level"] = 1,
                ["UpgradeCurrentProgress"] = Math.Max(0, copies - 1), ["IsBattelCard"] = battle, ["Usage"] = 0 });
        }

        public JObject CardOut(JObject own)
        {
            var c = (JObject)Template((string)own["CardName"], (int)own["Level"]).DeepClone();
            foreach (var k in new[] { "CardId", "UpgradeCurrentProgress", "IsBattelCard", "Usage" }) c[k] = own[k];
            c["IsOwner"] = true;
            return c;
        }

        public JArray CardsOut(JObject p) { return new JArray(p["CardsFound"].Select(c => CardOut((JObject)c))); }

        /// <summary>Rolls the contents of a chest config, gives them to the player and returns the ChestModel.</summary>
        public JObject OpenChest(JObject p, JObject b)
        {
            int total = (int?)b["TotalCards"] ?? 0, epic = (int?)b["EpicGuaranteed"] ?? 0, rare = (int?)b["RareGuaranteed"] ?? 0;
            if (rng.NextDouble() < ((double?)b["ChanceOfAnotherEpic"] ?? 0)) epic++;
            var chest = new JObject { ["ChestId"] = NewId(), ["Coins"] = Rand((int?)b["GoldFrom"] ?? 0, (int?)b["GoldTo"] ?? 0),
                ["Gem"] = Rand((int?)b["GemFrom"] ?? 0, (int?)b["GemTo"] ?? 0), ["Chest"] = b.DeepClone() };
            chest["Cards"] = RollCards(p, (int?)b["ArenaLevel"] ?? 0, new Dictionary<string, int> { { "Common", total - rare - epic }, { "Rare", rare }, { "Epic", epic } });
            p["Coins"] = (int)p["Coins"] + (int)chest["Coins"];
            p["Gems"] = (int)p["Gems"] + (int)chest["Gem"];
            return chest;
        }

        /// <summary>Splits each rarity's count over up to two cards of the arena; the copies sit in UpgradeCurrentProgress.</summary>
        public JArray RollCards(JObject p, int arena, Dictionary<string, int> counts)
        {
            var result = new JArray();
            foreach (var kv in counts.Where(k => k.Value > 0))
            {
                var pool = Data["Cards"].Where(c => (string)c["Rarity"] == kv.Key && (int)c["ArenaLevel"] <= arena).Select(c => (string)c["CardName"]).ToList();
                if (pool.Count == 0) pool = Data["Cards"].Where(c => (string)c["Rarity"] == kv.Key).Select(c => (string)c["CardName"]).ToList();
                var picked = pool.OrderBy(x => rng.Next()).Take(Math.Min(2, kv.Value)).ToList();
                for (int i = 0; i < picked.Count; i++)
                {
                    int n = i == picked.Count - 1 ? kv.Value - (kv.Value / picked.Count) * i : kv.Value / picked.Count;
                    AddCard(p, picked[i], n);
                    var own = (JObject)p["CardsFound"].First(c => (string)c["CardName"] == picked[i]);
                    var shown = (JObject)Template(picked[i], (int)own["Level"]).DeepClone();
                    shown["UpgradeCurrentProgress"] = n;
                    result.Add(shown);
                }
            }
            return result;
        }

        /// <summary>Adds experience; at most one level is gained, as the client does.</summary>
        public void AddExperience(JObject p, int xp)
        {
            int exp = (int)p["CurrentExperience"] + xp;
            var row = Config["ExprienceConfigs"].FirstOrDefault(e => (int)e["Level"] == (int)p["Level"]);
            if (row != null && exp >= (int)row["Total"]) { exp -= (int)row["Total"]; p["Level"] = (int)p["Level"] + 1; }
            p["CurrentExperience"] = exp;
        }

        /// <summary>The public face of a player (leaderboards, clans, messages).</summary>
        public JObject Summary(JObject p)
        {
            var s = new JObject();
            foreach (var k in new[] { "PlayerId", "Name", "Level", "Trophy", "HighestTrophy", "SeasonTrophy", "Rank", "ChangeRank", "Wins",
                "ArenaLevel", "ClanId", "ClanName", "ClanImage", "Post", "TotalDonation", "DonationPerWeek" }) s[k] = p[k];
            return s;
        }

        /// <summary>Players as the leaderboard orders them (most trophies first, then the lower id), each given his Rank.</summary>
        public List<JObject> Ranked()
        {
            var list = Players.Values.OrderByDescending(p => (int)p["Trophy"]).ThenBy(p => (int)p["PlayerId"]).ToList();
            for (int i = 0; i < list.Count; i++) list[i]["Rank"] = i + 1;
            return list;
        }

        public JObject PlayerOut(JObject p)
        {
            Ranked();
            var o = new JObject();
            foreach (var prop in p.Properties().Where(x => !x.Name.StartsWith("_"))) o[prop.Name] = prop.Value.DeepClone();
            o["CardsFound"] = CardsOut(p);
            o["Achievements"] = Achievements(p);
            o["Shop"] = Shop(p);
            if (!o["InboxMessages"].HasValues) o["InboxMessages"] = null; // an empty inbox is sent as null, as InboxButton and InboxMessagePanelController read it
            return o;
        }

        public JArray Achievements(JObject p)
        {
            return new JArray(Data["Achievements"].Select(a => new JObject {
                ["AchievementsModelId"] = a["Id"], ["CurrentProgress"] = Math.Min((int?)p["_achievements"][(string)a["Title"]] ?? 0, (int)a["TotalProgress"]),
                ["GetAward"] = p["_claimed"].Any(c => (int)c == (int)a["Id"]),
                ["Config"] = new JObject { ["Title"] = a["Title"], ["Level"] = a["Level"], ["TotalProgress"] = a["TotalProgress"], ["Gem"] = a["Gem"], ["Experience"] = a["Experience"] } }));
        }

        /// <summary>The player's shop: unbought packages and three card offers renewed each day.</summary>
        public JObject Shop(JObject p)
        {
            if (p["_cardOffers"] == null || (DateTime)p["_cardOffersDate"] < DateTime.Now.AddDays(-1))
            {
                p["_cardOffersDate"] = DateTime.Now;
                p["_cardOffers"] = new JArray(new[] { "Common", "Rare", "Epic" }.Select(r => Data["Cards"]
                    .Where(c => (string)c["Rarity"] == r && (int)c["ArenaLevel"] <= Math.Max(1, (int)p["ArenaLevel"])).OrderBy(x => rng.Next()).FirstOrDefault())
                    .Where(c => c != null).Select(c => new JObject { ["ClientCardsOnSaleModelId"] = NewId(), ["Card"] = Template((string)c["CardName"], 1).DeepClone(),
                        ["GetDate"] = DateTime.Now, ["TotalPurchased"] = 0 }));
            }
            return new JObject
            {
                ["CurrentPackage"] = new JArray(Data["Packages"].Where(k => !p["_bought"].Any(b => (int)b == (int)k["Id"]))
                    .Select(k => new JObject { ["ClientPackageModelId"] = k["Id"], ["Package"] = k.DeepClone(), ["Cards"] = new JArray(), ["GetDate"] = p["_created"] })),
                ["Cards"] = p["_cardOffers"].DeepClone(), ["Chests"] = new JArray(), ["Coins"] = new JArray(), ["Gems"] = new JArray()
            };
        }

        /// <summary>Gives a package's coins, gems and cards; returns the ClientPackageModel, or null if already bought.</summary>
        public JObject GivePackage(JObject p, int packageId)
        {
            var k = Data["Packages"].FirstOrDefault(x => (int)x["Id"] == packageId);
            if (k == null || p["_bought"].Any(b => (int)b == packageId)) return null;
            ((JArray)p["_bought"]).Add(packageId);
            p["Coins"] = (int)p["Coins"] + (int)k["Coins"];
            p["Gems"] = (int)p["Gems"] + (int)k["Gems"];
            var cards = RollCards(p, 99, new Dictionary<string, int> { { "Common", (int)k["CommonCardsCount"] }, { "Rare", (int)k["RareCardsCount"] },
                { "Epic", (int)k["EpicCardsCount"] }, { "Legendary", (int)k["LegendaryCardsCount"] } });
            return new JObject { ["ClientPackageModelId"] = packageId, ["Package"] = k.DeepClone(), ["Cards"] = cards, ["GetDate"] = DateTime.Now };
        }

        public JObject NewClan() { var c = new JObject { ["ClanId"] = ++nextClan }; Clans[(int)c["ClanId"]] = c; return c; }
    }
}
