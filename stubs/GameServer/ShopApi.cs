// Stand-in for the game's server: shop, achievement and support routes (paths as the client's ShopService, AchievementService and SupportService write them).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class ShopApi
    {
        /// <summary>The client's StaticValue.PriceFormola: the sum of unit * (from+1 .. from+count).</summary>
        static int Price(int count, int unit, int from)
        {
            Func<int, int> full = n => (int)(n / 2.0f * (2 * unit + (n - 1) * unit));
            return full(from + count) - full(from);
        }

        public static void Map(WebApplication app, Store s)
        {
            app.R(s, "api/Shop/GetShop", r => { var p = s.Player(r.Q("playerId")); return p == null ? null : s.Shop(p); });
            app.R(s, "api/Shop/Buy", r =>
            {
                var p = s.Player(r.Q("playerId"));
                int id = r.I("storeItemId"), count = r.I("count");
                string type = r.Q("type");
                var fail = Http.Pair(-1, null);
                if (p == null) return fail;
                if (type == "Card")
                {
                    s.Shop(p);
                    var offer = p["_cardOffers"].FirstOrDefault(o => (int)o["ClientCardsOnSaleModelId"] == id);
                    var conf = offer == null ? null : s.Config["ShopCardConfig"].FirstOrDefault(c => (string)c["Rarity"] == (string)offer["Card"]["Rarity"]);
                    if (conf == null || count < 1 || (int)offer["TotalPurchased"] + count > (int)conf["StepTwoCount"]) return fail;
                    int price = Price(count, (int)conf["UnitPrice"]["Coin"], (int)offer["TotalPurchased"]);
                    if ((int)p["Coins"] < price) return fail;
                    p["Coins"] = (int)p["Coins"] - price;
                    offer["TotalPurchased"] = (int)offer["TotalPurchased"] + count;
                    s.AddCard(p, (string)offer["Card"]["CardName"], count);
                    return Http.Pair(count, s.CardsOut(p));
                }
                if (type == "Coin")
                {
                    var pack = s.Config["ShopCoinConfig"].FirstOrDefault(c => (int)c["Id"] == id);
                    if (pack == null || (int)p["Gems"] < (int)pack["Cost"]["Gem"]) return fail;
                    p["Gems"] = (int)p["Gems"] - (int)pack["Cost"]["Gem"];
                    p["Coins"] = (int)p["Coins"] + (int)pack["Count"];
                    return Http.Pair((int)pack["Count"], s.CardsOut(p));
                }
                if (type == "Gem")
                {
                    var pack = s.Config["ShopGemconfig"].FirstOrDefault(c => (int)c["Id"] == id);
                    if (pack == null) return fail;
                    p["Gems"] = (int)p["Gems"] + (int)pack["Count"];
                    return Http.Pair((int)pack["Count"], s.CardsOut(p));
                }
                return fail;
            });
            app.R(s, "api/Shop/BuyChest", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var conf = p == null ? null : s.Arena((int)p["ArenaLevel"])["ShopChestConfigs"].FirstOrDefault(c => (int)c["Id"] == r.I("storeItemId"));
                if (conf == null || (int)p["Gems"] < (int)conf["UnitPrice"]["Gem"]) return Http.Pair(null, null);
                p["Gems"] = (int)p["Gems"] - (int)conf["UnitPrice"]["Gem"];
                return Http.Pair(s.OpenChest(p, (JObject)conf["Chest"]), s.CardsOut(p));
            });
            app.R(s, "api/Shop/BuyPackage", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var pack = p == null ? null : s.GivePackage(p, r.I("storeItemId"));
                return pack == null ? Http.Pair(null, null) : Http.Pair(pack, s.CardsOut(p));
            });

            app.R(s, "api/Achievement/GetAchievements", r => { var p = s.Player(r.Q("playerId")); return p == null ? null : s.Achievements(p); });
            app.R(s, "api/Achievement/SendAchievement", r =>
            {
                var p = s.Player(r.Q("playerId"));
                string type = r.Q("type");
                if (p == null || r.I("level") < 0 || !s.Data["Achievements"].Any(a => (string)a["Title"] == type)) return -1;
                p["_achievements"][type] = Math.Max((int?)p["_achievements"][type] ?? 0, r.I("level"));
                return s.Achievements(p).Where(a => (string)a["Config"]["Title"] == type).Max(a => (int)a["CurrentProgress"]);
            });
            app.R(s, "api/Achievement/Complete", r =>
            {
                var p = s.Player(r.Q("playerId"));
                var a = s.Data["Achievements"].FirstOrDefault(x => (int)x["Id"] == r.I("achievementsModelId"));
                if (p == null || a == null || p["_claimed"].Any(c => (int)c == (int)a["Id"])
                    || ((int?)p["_achievements"][(string)a["Title"]] ?? 0) < (int)a["TotalProgress"]) return -1;
                ((JArray)p["_claimed"]).Add(a["Id"]);
                p["Gems"] = (int)p["Gems"] + (int)a["Gem"];
                s.AddExperience(p, (int)a["Experience"]);
                return 1;
            });

            app.R(s, "api/Support/SendMessage", r =>
            {
                if (string.IsNullOrWhiteSpace((string)r.Body["Message"]) || string.IsNullOrWhiteSpace((string)r.Body["PhoneOrMail"])) return false;
                var m = (JObject)r.Body.DeepClone();
                m["Id"] = s.NewId();
                s.SupportMessages.Add(m);
                return true;
            });
        }
    }
}
