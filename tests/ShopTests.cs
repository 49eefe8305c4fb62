/*
 * Drives the shop against the test server. OpenShop builds the store tiles, popups and market
 * setup that the scene would hold, clicks the Shop tab and waits for the fetched offers. Each test
 * then clicks tiles or popups and checks three things: the client player, the server's record and
 * the market requests. The seeded player starts at 1500 coins and 100 gems. ServerInt reads the
 * server's copy of a field, so each purchase is checked on both sides. StoreInventory.Requested
 * logs every product id asked of the market and is cleared at each OpenShop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using HutongGames.PlayMaker;
using Soomla.Store;
using TapsellSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    PlayerModel player;
    MainSceneContainer container;
    /// <summary>
    /// Filled by OpenShop: cards holds three tiles, while chests, coins and gems hold two each.
    /// </summary>
    CardOnSaleController[] cards;
    ChestOnSalecontroller[] chests;
    CoinOnSaleController[] coins;
    GemOnSalecontroller[] gems;
    PackageOnSaleController pack;

    /// <summary>The shop panel as the scene wires it, then the Shop tab clicked.</summary>
    void OpenShop(StoresName market = StoresName.GooglePlay, bool click = true)
    {
        player = StartGame();
        // Cleared after StartGame so that asserts on the requested ids see only this test's
        // purchases.
        StoreInventory.Requested.Clear();
        // The market is set before InitializeMarketAction runs, so the action initializes the
        // market this test asked for.
        InitMarketBehavior.Instance.PublishingMarket = market;
        FsmRunner.Enter(new InitializeMarketAction());
        new GameObject("MarketInit", typeof(PlayMakerFSM)).tag = "MarketInitObject";
        container = Add<MainSceneContainer>();
        // Chest and package openings get separate objects, each with an FSM whose sent events can
        // be read back.
        container.ChestOpening = Opening();
        container.PackageOpening = Opening();
        var store = Add<StoreController>();
        // The package tile is made first, then the card, chest, coin and gem tiles; coin and gem
        // tiles carry FSMs named differently from the default.
        pack = Tile<PackageOnSaleController>(store.PackagParent);
        cards = new[] { 0, 1, 2 }.Select(i => Tile<CardOnSaleController>(store.CardsParent)).ToArray();
        chests = new[] { 0, 1 }.Select(i => Tile<ChestOnSalecontroller>(store.ChestsParent)).ToArray();
        coins = new[] { 0, 1 }.Select(i => Tile<CoinOnSaleController>(store.CoinsParent, "FSMbutton")).ToArray();
        gems = new[] { 0, 1 }.Select(i => Tile<GemOnSalecontroller>(store.GemsParent, "Purchase FSM")).ToArray();
        foreach (var c in chests) { c.Badge = Add<OffController>(); c.Title = Named(); }
        foreach (var c in coins) c.Badge = Add<OffController>();
        foreach (var g in gems) g.Badge = Add<OffController>();
        // Gem tiles are registered with the container as well as parented under the store.
        container.GemOnSaleControllers.AddRange(gems);
        EngineLoop.RunFrames(2);
        // With click false the caller clicks the Shop tab itself, as the fetch-retry test does
        // after breaking the host.
        if (!click) return;
        Add<MainMenuController>().Shopclick();
        // The second gem tile holding its model marks the fetched shop data as applied to the
        // tiles.
        Until(() => gems[1].Gem != null);
    }

    /// <summary>
    /// Builds one tile whose object already has its named FSM and its parent under the store
    /// section before T is added last.
    /// </summary>
    static T Tile<T>(GameObject parent, string fsmName = "FSM") where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(PlayMakerFSM));
        go.GetComponent<PlayMakerFSM>().FsmName = fsmName;
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    static GameObject Opening()
    {
        return new GameObject("Opening", typeof(PlayMakerFSM), typeof(ChestOpeningController));
    }

    static Text Named()
    {
        return Add<PersianTextScript>().GetComponent<Text>();
    }

    /// <summary>
    /// Reads the field from the server's record for the player ValueUtility holds, so it can differ
    /// from the client model until a request lands.
    /// </summary>
    static int ServerInt(string key)
    {
        return (int)ServerPlayer(ValueUtility.Instance.GetPlayer.PlayerId)[key];
    }

    /// <summary>
    /// Hangs a popup controller under the container and runs one frame before returning it, so it
    /// is called only after OpenShop.
    /// </summary>
    T Popup<T>() where T : Component
    {
        var popup = new GameObject(typeof(T).Name, typeof(PlayMakerFSM)).AddComponent<T>();
        popup.transform.parent = container.transform;
        EngineLoop.RunFrames(1);
        return popup;
    }

    [Fact]
    public void ShopTabFillsPackagesCardsChestsCoinsAndGems()
    {
        OpenShop();
        // Seeded values: card 0 costs 20 coins, chest 0 costs 80 gems, coin tile 0 gives 1000
        // coins and gem tile 1 gives 500 gems.
        Assert.Equal(3, player.Shop.Cards.Count);
        Assert.Equal("20", cards[0].CardCost.GetComponent<Text>().text);
        Assert.Equal(player.Shop.Cards[0].ClientCardsOnSaleModelId, cards[0].GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("CardId").Value);
        Assert.Equal("80", chests[0].ChestPrice.GetComponent<Text>().text);
        Assert.Equal("1000", coins[0].Count.text);
        Assert.Equal(500, gems[1].CountInt);
        Assert.Equal("gems_500", gems[1].GetComponent<PlayMakerFSM>().FsmVariables.GetFsmString("ItemID").Value);
        Assert.Equal(1, pack.Pack.ClientPackageModelId);
        // The package id comes first, then the gem packs in tile order.
        Assert.Equal(new[] { "pack_starter", "gems_80", "gems_500" }, InitMarketBehavior.Instance.ConsumableItemIds);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AShopFetchThatFailedIsMadeAgainAtTheNextShopClick()
    {
        OpenShop(click: false);
        var menu = Add<MainMenuController>();
        bool failed = false;
        System.Action<string> onError = e => failed = true;
        CHTTPRequest.OnError += onError;
        StaticValue.HostName = "http://127.0.0.1:1/"; // the network is down
        menu.Shopclick();
        // The wait ends only once the first fetch has really failed against the broken host.
        Until(() => failed);
        // The handler is removed and the host restored before the retry, so the second click
        // fetches from the test server.
        CHTTPRequest.OnError -= onError;
        StaticValue.HostName = HttpBase;
        menu.Shopclick();
        Until(() => gems[1].Gem != null);
        Assert.Equal("1000", coins[0].Count.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CardsAreBoughtWithCoinsAndTooFewCoinsBuysNothing()
    {
        OpenShop();
        var popup = Popup<CardInShopPopUpController>();
        popup.CardNameText = Named();
        Enter(new GetShopData { CardId = cards[0].GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("CardId") });
        // The first step costs 1100 coins, so 1500 − 1100 leaves the 400 waited for below.
        Assert.Equal("1100", popup.StpOnePrice.text);

        popup.St1Click();
        Until(() => player.Coins == 400);
        Assert.Equal(10, player.Shop.Cards[0].TotalPurchased);
        Assert.Equal(400, ServerInt("Coins"));
        // After ten cards are bought the unit price rises from 20 to 220, and the shop tile shows
        // the same price.
        Assert.Equal("220", popup.UnitPrice.text);
        Assert.Equal("220", cards[0].CardCost.GetComponent<Text>().text);

        popup.St2Click(); // 40 more cost 24400
        // Fifty frames pass with no wait condition; coins stay 400 on both sides because 24400 is
        // more than the 400 owned.
        EngineLoop.RunFrames(50);
        Assert.Equal(400, player.Coins);
        Assert.Equal(400, ServerInt("Coins"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AChestIsBoughtWithGemsAndOpenedAndTooFewGemsBuysNothing()
    {
        OpenShop();
        var popup = Popup<ChestPopUpController>();
        popup.Name = Named();
        popup.ArenaLevel = Named();

        chests[1].OnBuyChest(); // 140 gems, 100 owned
        popup.BuyClick();
        // The purchase is refused because 140 is over 100, so the server still holds 100 gems.
        EngineLoop.RunFrames(50);
        Assert.Equal(100, ServerInt("Gems"));
        Assert.Equal(new[] { "gems_80" }, StoreInventory.Requested); // the smallest gem pack covering 40 was offered

        // Chest 0 costs 80 gems, leaving 100 − 80 = 20.
        chests[0].OnBuyChest();
        Assert.Equal("80", popup.Price.text);
        popup.BuyClick();
        Until(() => player.Gems == 20);
        Assert.Equal(20, ServerInt("Gems"));
        // A bought chest also sends OpenChest to the chest-opening FSM and hides the popup.
        Assert.Contains(StaticValue.OpenChest, container.ChestOpening.GetComponent<PlayMakerFSM>().SentEvents);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void GoldIsBoughtWithGemsAndTooFewGemsBuysNothing()
    {
        OpenShop();
        var popup = Popup<GoldPopUpController>();
        coins[1].OnBuyCoin(); // 500 gems
        popup.BuyClick();
        // 500 gems is over the 100 owned, so coins stay at 1500.
        EngineLoop.RunFrames(50);
        Assert.Equal(1500, player.Coins);

        // Coin tile 0 gives 1000 coins, 1500 + 1000 = 2500, and gems fall from 100 to 40, a price
        // of 60.
        coins[0].OnBuyCoin();
        popup.BuyClick();
        Until(() => player.Coins == 2500);
        Assert.Equal(40, player.Gems);
        Assert.Equal(40, ServerInt("Gems"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void GemsAndPackagesAreCreditedOnlyWhenTheMarketPaid()
    {
        OpenShop();
        // Without SimulateNextPurchasePaid the market purchase fails, so neither gems nor the
        // package credit anything.
        gems[0].Onclick();
        Until(() => gems[0].GetComponent<PlayMakerFSM>().SentEvents.Contains("PurchaseFailed"));
        // The package tile reports through TargetFsm, pointed here at its own FSM so that its sent
        // events can be read.
        pack.TargetFsm = pack.GetComponent<PlayMakerFSM>();
        pack.PackageOnclick();
        Until(() => pack.TargetFsm.SentEvents.Contains("PurchaseFailed"));
        Assert.Equal(100, player.Gems);
        Assert.Equal(100, ServerInt("Gems"));

        // With the market paying, gems_80 adds 80 gems (100 → 180). The starter package adds 200
        // gems and 2000 coins (180 → 380, 1500 → 3500). The flag is set again before each
        // purchase.
        StoreInventory.SimulateNextPurchasePaid = true;
        gems[0].Onclick();
        Until(() => gems[0].GetComponent<PlayMakerFSM>().SentEvents.Contains("PurchaseSuccess"));
        Assert.Equal(180, player.Gems);
        StoreInventory.SimulateNextPurchasePaid = true;
        pack.PackageOnclick();
        Until(() => pack.TargetFsm.SentEvents.Contains("PurchaseSuccess"));
        Assert.Equal(380, player.Gems);
        Assert.Equal(3500, player.Coins);
        Assert.Equal(380, ServerInt("Gems"));
        // Every request is logged in click order, the failed ones too.
        Assert.Equal(new[] { "gems_80", "pack_starter", "gems_80", "pack_starter" }, StoreInventory.Requested.ToArray());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheGemPopupAsksTheMarketForTheOfferedPackItShows()
    {
        OpenShop(StoresName.Myket);
        var popup = Popup<GemPopUpController>();
        foreach (var g in gems)
        {
            // Each gem model gets an off carrying market-specific ids, and a popup message is sent
            // for each gem; the request below shows that the popup buys the last one, gem tile 1.
            g.Gem.Gem = new ShopOffModel { Off = new OffModel { MyketStoreId = "_off", SamanKishId = "_sk" } };
            CodeControl.Message.Send(StaticValue.PopUpInShop, new BuyGemMessage { Gem = g.Gem });
        }
        popup.BuyClick();
        // The Myket off id is appended to the base id: "gems_500" + "_off".
        Assert.Equal(new[] { "gems_500_off" }, StoreInventory.Requested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WebCheckoutCreditsGemsOnlyForAPaidInvoice()
    {
        OpenShop(StoresName.SamanKish);
        // Under SamanKish, gem tile 0 still carries the item id gems_80.
        Assert.Equal("gems_80", gems[0].GetComponent<PlayMakerFSM>().FsmVariables.GetFsmString("ItemID").Value);
        // The static result is reset so the checkout outcome read is this test's own.
        SamanKishBuyAction.lastResult = null;
        var http = new HttpClient();
        foreach (bool paid in new[] { false, true })
        {
            gems[0].Onclick();
            if (paid) // unpaid: the page left as it is answers by itself
            {
                // For the paid pass, the test fetches the newest web view's page and pulls the
                // invoice number from it. It then marks that invoice paid on the test server and
                // delivers the callback to the view with the same number.
                var view = Object.FindObjectsOfType<UniWebView>().Last();
                string invoice = Regex.Match(http.GetStringAsync(view.url).Result, "number=(\\d+)").Groups[1].Value;
                http.PostAsync(HttpBase + "test/payment/paid?invoiceId=" + invoice, null).Wait();
                view.ReceiveMessage("callback", new Dictionary<string, string> { { "number", invoice } });
            }
            Until(() => gems[0].GetComponent<PlayMakerFSM>().SentEvents.Contains(paid ? "PurchaseSuccess" : "PurchaseFailed"));
            // Only the paid pass credits 80 gems (100 → 180), on client and server alike.
            Assert.Equal(paid ? 180 : 100, player.Gems);
            Assert.Equal(paid ? 180 : 100, ServerInt("Gems"));
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void PurchasesTheServerRefusesChangeNothing()
    {
        OpenShop();
        // The server's gems drop to 0 while the client still shows 100.
        ServerPlayer(player.PlayerId)["Gems"] = 0;
        int card = player.Shop.Cards[0].ClientCardsOnSaleModelId;
        foreach (var buy in new[] {
            new Buy { BuyTypEnum = new FsmEnum { Value = OnSaleType.Coin }, StoreItemId = 1 },
            new Buy { BuyTypEnum = new FsmEnum { Value = OnSaleType.Chest }, StoreItemId = 1, ChestOpening = new FsmGameObject { Value = container.ChestOpening } },
            new Buy { BuyTypEnum = new FsmEnum { Value = OnSaleType.Card }, StoreItemId = card, CountOfCard = 51 } })
            Assert.Equal(new[] { "Faield" }, Enter(buy).SentEvents);
        // Nothing changes on the client: still 100 gems, 1500 coins and no cards bought.
        Assert.Equal(100, player.Gems);
        Assert.Equal(1500, player.Coins);
        Assert.Equal(0, player.Shop.Cards[0].TotalPurchased);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARewardedVideoGivesCoinsUntilTheDailyLimit()
    {
        player = StartGame();
        // Tapsell is picked as the provider; the first show fails because no rewarded ad is
        // simulated.
        Assert.Contains("EventTapsell", Enter(new DetectVideoProvider()).SentEvents);
        Assert.Contains("OnFailEvent", Enter(new TapsellShowVidAction()).SentEvents); // no ad

        // With a rewarded ad simulated the show succeeds, and the action's storeRewardedCoin is
        // then credited three times.
        Tapsell.SimulateNextAdRewarded = true;
        var video = new TapsellShowVidAction();
        Assert.Contains("OnShownEvent", Enter(video).SentEvents);
        for (int i = 1; i <= 3; i++)
        {
            Assert.Contains("Success", Enter(new IncreaseCoin { CoinCount = video.storeRewardedCoin }).SentEvents);
            // Each reward adds 10 coins: 1510, 1520, 1530.
            Assert.Equal(1500 + 10 * i, player.Coins);
        }
        Assert.Equal(1530, ServerInt("Coins"));
        Assert.Equal(3, (int)ServerPlayer(player.PlayerId)["ExtraSettings"]["VidsGetCoinCount"]); // the count a new start loads
        // After three rewards the provider check sends EventDontShow.
        Assert.Contains("EventDontShow", Enter(new DetectVideoProvider()).SentEvents);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
