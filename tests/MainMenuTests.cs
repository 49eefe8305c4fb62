/*
 * Tests the main-menu screens, built from bare GameObjects after StartGame: HUD, menu buttons,
 * card tab and popups, card upgrades, level-ups, leaderboard, profile and season-trophy reset.
 * Helpers rebuild what the scene holds. CardPanel makes 8 deck slots and a row of collection slots
 * under their parents and wires them into a CardPanelController before it wakes. Rows and
 * Leaderboard do the same for leaderboard rows and open that tab through the menu. Expected
 * numbers come from the server's starting player: 1500 coins, 100 gems, 11 of 25 cards found with
 * 8 in the deck.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.CustomActions;
using CodeControl;
using HutongGames.PlayMaker;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so these slots and this panel belong to one test
    /// only and are filled by CardPanel.
    /// </summary>
    DeckCardItemCardPanelController[] deck;
    CardPanelCardItemController[] others;
    CardPanelController panel;

    // The scene's card tab: deck and collection slots under their parents, before the panel wakes.
    void CardPanel(int otherSlots = 5)
    {
        deck = Slots<DeckCardItemCardPanelController>(8, out var deckParent);
        others = Slots<CardPanelCardItemController>(otherSlots, out var otherParent);
        var go = new GameObject("panel");
        // Unity delays Awake on an inactive object until it is activated, so the two parents are
        // assigned before the panel's Awake runs.
        go.SetActive(false);
        panel = go.AddComponent<CardPanelController>();
        panel.BattelDeckParent = deckParent;
        panel.OtherCardParent = otherParent;
        go.SetActive(true);
        EngineLoop.RunFrames(2);
    }

    static T[] Slots<T>(int n, out GameObject parent) where T : Component
    {
        // An out parameter can't be captured by the lambda below, so a local copy of the new
        // parent is used.
        var p = parent = new GameObject("slots");
        return Enumerable.Range(0, n).Select(i =>
        {
            // Each slot carries an Animator, as in the scene, and sits under the shared parent.
            var slot = new GameObject("slot" + i, typeof(Animator));
            slot.transform.SetParent(p.transform);
            return slot.AddComponent<T>();
        }).ToArray();
    }

    static JToken ServerCard(int playerId, int cardId)
    {
        // First throws if the player's server record lacks this card, so a missing card fails the
        // test at once.
        return ServerPlayer(playerId)["CardsFound"].First(c => (int)c["CardId"] == cardId);
    }

    static PlayMakerFSM Upgrade(CardName card)
    {
        // UpgradInServer sends the upgrade to the server, and Enter waits until the action sends
        // its first event.
        return Enter(new CardUpgrade { NameOfCard = new FsmEnum { Value = card }, UpgradInServer = true });
    }

    [Fact]
    public void MenuButtonsSendClicksAndTheHudFollowsPlayerChanged()
    {
        PlayerModel p = StartGame();
        var flag = Add<ClanImageController>();
        var hud = Add<HUDController>();
        hud.clanImage = flag;
        // After these frames the HUD shows the starting player: trophy 0, experience 0/20 at level
        // 1, 100 gems and 1500 coins.
        EngineLoop.RunFrames(60);
        Assert.Equal(new[] { p.Name, "0", "0/20", "1", "100", "1500" },
            new[] { hud.PlayerName.text, hud.Trophy.text, hud.Exp.text, hud.Level.text, hud.Gem.text, hud.Gold.text });

        p.Trophy = 30;
        p.Coins = 7;
        // The model is changed first and then announced through PlayerChanged, which the HUD
        // follows.
        Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = p });
        EngineLoop.RunFrames(60);
        Assert.Equal("30", hud.Trophy.text);
        Assert.Equal("7", hud.Gold.text);

        var clicks = new List<ButtonName>();
        // Each menu click sends one ClickMessage, so the list keeps the buttons in call order.
        Message.AddListener<ClickMessage>(m => clicks.Add(m.ButtonClickedName));
        var menu = Add<MainMenuController>();
        menu.Cardclick();
        menu.LeaderBordClick();
        menu.Shopclick();
        Assert.Equal(new[] { ButtonName.Card, ButtonName.Leaderboard, ButtonName.Shop }, clicks);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheHudGainsNoLevelWithoutItsRowAndFollowsTheReloadedPlayer()
    {
        PlayerModel p = StartGame();
        p.Level = 6; // the top level: no experience row
        var flag = Add<ClanImageController>();
        var hud = Add<HUDController>();
        hud.clanImage = flag;
        EngineLoop.RunFrames(2);
        // Level 6 has no row of experience data, so the HUD shows 0/0 and the level must stay at
        // 6.
        Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = p });
        Assert.Equal(new[] { "6", "0/0" }, new[] { hud.Level.text, hud.Exp.text });
        Assert.Equal(6, p.Level);

        // Taken into a clan meanwhile; a reload (as after a chest) brings it.
        lock (Server.Gate)
        {
            // The clan is made under the server's lock because requests read the same store.
            JObject clan = Server.NewClan();
            clan["Title"] = "Keepers"; // a clan the search route can read
            ServerPlayer(p.PlayerId)["ClanId"] = clan["ClanId"];
        }
        // The reload puts a new PlayerModel in place, so the wait is for GetPlayer to stop being
        // p.
        ValueUtility.Instance.UpdatePlayer();
        Until(() => ValueUtility.Instance.GetPlayer != p);
        ClanProfileMessage opened = null;
        Message.AddListener<ClanProfileMessage>(StaticValue.ClanProfileClicked, m => opened = m);
        hud.ClanProfileOnClick();
        // The HUD opens the clan of the reloaded player, not of the model it was first given.
        Assert.Equal(ValueUtility.Instance.GetPlayer.ClanId, opened.Clan.ClanId);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CardTabLaysOutDeckAndCollectionAndTapsOpenThePopups()
    {
        StartGame();
        CardPanel();
        var popup = Add<CardPanelPopUpController>();
        // The notice text carries a PersianTextScript, as in the scene.
        popup.Notif.gameObject.AddComponent<PersianTextScript>();
        var deckPopup = Add<DeckCardPopUpController>();
        EngineLoop.RunFrames(2);

        Add<MainMenuController>().Cardclick();
        // The player owns 11 cards and 8 of them are in the deck, so only the first 3 of the 5
        // collection slots are owned.
        Assert.Equal("11/25", panel.CountOfCardsFound.text);
        Assert.True(deck.All(d => d.Card.IsBattelCard && d.Card.IsOwner));
        Assert.Equal(new[] { true, true, true, false, false }, others.Select(c => c.Card.IsOwner));

        // An owned collection card offers an upgrade.
        others[0].OnClick();
        Assert.True(popup.UpgradeButton.gameObject.activeSelf);
        // A card not owned can be neither used nor upgraded and only offers info, with a notice
        // containing " 1 ".
        others[3].OnClick();
        Assert.Same(others[3].Card, CardPanelPopUpController.Model);
        Assert.False(popup.UseButton.enabled || popup.UpgradeButton.gameObject.activeSelf);
        Assert.True(popup.InfoButton.gameObject.activeSelf);
        Assert.Contains(" 1 ", popup.Notif.text);
        // Going back to an owned card clears that notice.
        others[0].OnClick();
        Assert.Equal("", popup.Notif.text);
        // A deck slot opens the deck popup instead, showing that card's elixir cost.
        deck[2].OnClick();
        Assert.Equal(deck[2].Card.ElixirCost.ToString(), deckPopup.ElixirCost.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UsingACollectionCardSwapsItIntoTheDeckOnTheServerAndTheTiles()
    {
        PlayerModel p = StartGame();
        CardPanel();
        var popup = Add<CardPanelPopUpController>();
        EngineLoop.RunFrames(2);
        Add<MainMenuController>().Cardclick();
        // The ids are read before the swap so the trade can be checked on both sides afterwards.
        int leaving = deck[2].Card.CardId, coming = others[0].Card.CardId;

        // The order matters: pick the collection card, press Use, then tap the deck slot it
        // replaces.
        others[0].OnClick();
        popup.UseClick();
        deck[2].OnClick();
        Until(() => (bool)ServerCard(p.PlayerId, coming)["IsBattelCard"]);
        // The tile swap is finished by calling SwitchSprites directly.
        deck[2].SwitchSprites();

        Assert.False((bool)ServerCard(p.PlayerId, leaving)["IsBattelCard"]);
        Assert.Equal(new[] { coming, leaving }, new[] { deck[2].Card.CardId, others[0].Card.CardId });
        Assert.True(deck[2].Card.IsBattelCard && !others[0].Card.IsBattelCard && CardPanelController.ViewMoode);
        // FsmArray.Values holds objects, so the id is boxed for Contains, which then compares by
        // value.
        Assert.Contains((object)leaving, panel.CardPanelFsm.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmArray(StaticValue.CardPanelOtherCardsIds).Values);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CardInfoPopupShowsTheCardStatsAndFailsForACardNotOwned()
    {
        StartGame();
        var prefab = Add<TroopCardGroupOneInfoPopUpController>();
        // The prefab is kept inactive and handed to the controller before the controller object is
        // activated.
        prefab.CardRarity.transform.SetParent(prefab.transform);
        prefab.gameObject.SetActive(false);
        var go = new GameObject("info");
        go.SetActive(false);
        go.AddComponent<CardInfoPopupController>().TroopCardGroupOneInfoPopUpControllerPref = prefab;
        go.SetActive(true);

        var open = new OpenCardInfoPopup { cardName = new FsmEnum { Value = CardName.musketeer }, IsOwner = true };
        // Musketeer's shown stats come from the loaded tables: 340 hit points, 100 damage, 90 per
        // second, range 6 and elixir 4.
        Assert.Equal("Success", Enter(open).SentEvents.Last());
        // FindObjectOfType finds only active objects, so it returns the shown popup and not the
        // inactive prefab.
        var shown = Object.FindObjectOfType<TroopCardGroupOneInfoPopUpController>();
        Assert.Equal(new[] { "340", "100", "90", "6", "4" },
            new[] { shown.HitPoint.text, shown.Damage.text, shown.DamagePerSecond.text, shown.Range.text, shown.ElixirCost.text });

        // IsOwner is true here too, but the player has no pekka card, so the action fails.
        var notOwned = new OpenCardInfoPopup { cardName = new FsmEnum { Value = CardName.pekka }, IsOwner = true };
        Assert.Equal("Failed", Enter(notOwned).SentEvents.Last());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UpgradingACardChargesCoinsRaisesItsLevelAndAddsTheServersExperience()
    {
        PlayerModel p = StartGame();
        CardPanel();
        var screen = Add<CardUpgradeController>();
        var first = FsmRunner.Enter(new FirstCardUpgrade());
        Until(() => first.SentEvents.Count > 0);
        // The first upgrade question is answered with Yes.
        Assert.Equal("Yes", first.SentEvents.Single());

        Assert.Equal("Success", Upgrade(CardName.valkyrie).SentEvents.Last());
        CardModel valkyrie = p.CardsFound.First(c => c.CardName == CardName.valkyrie);
        JObject server = ServerPlayer(p.PlayerId);
        // Valkyrie goes from level 1 to 2 for 50 coins, so 1500 becomes 1450, and its progress
        // restarts at 0 of 4.
        Assert.Equal(new[] { 1450, 2, 0, 4 }, new[] { p.Coins, valkyrie.Level, valkyrie.UpgradeCurrentProgress, valkyrie.UpgradeMaxProgress });
        // The player's experience is taken from the server's reply, so both sides agree.
        Assert.Equal((int)server["CurrentExperience"], p.CurrentExperience);
        Assert.Equal(2, screen.FsmTarget.FsmVariables.GetFsmInt(screen.TotalcardsVariableName).Value);
        Assert.Equal("Success", Enter(new CheckUpgrade()).SentEvents.Single());

        // Refused: a card not owned, and one without enough progress; nothing is charged.
        Assert.Equal("Failed", Upgrade(CardName.pekka).SentEvents.Last());
        // Valkyrie now has 0 of 4 progress, so a second upgrade is refused.
        Assert.Equal("Failed", Upgrade(CardName.valkyrie).SentEvents.Last());
        // Neither refusal charged anything, on the client or the server.
        Assert.Equal(1450, p.Coins);
        Assert.Equal(1450, (int)server["Coins"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ALevelGainedByAnUpgradeIsReportedOnceWithItsKingTowerGain()
    {
        PlayerModel p = StartGame();
        // Both sides are set to 18 so they agree. Level 1 ends at 20, as the HUD's 0/20 shows, so
        // the upgrade's experience crosses it and leaves 4 at level 2.
        ServerPlayer(p.PlayerId)["CurrentExperience"] = 18;
        p.CurrentExperience = 18;
        Upgrade(CardName.valkyrie);
        Assert.Equal(2, p.Level);
        Assert.Equal(4, p.CurrentExperience);

        var check = new CheckLevelUp();
        // CheckLevelUp reports the old and new levels once, and a second check fails.
        Assert.Equal("Success", Enter(check).SentEvents.Single());
        Assert.Equal(new[] { 1, 2 }, new[] { check.OLevel.Value, check.CLevel.Value });
        var data = new GetLevelData { OLevel = 1, CLevel = 2 };
        Assert.Equal("Success", Enter(data).SentEvents.Single());
        // Going from level 1 to 2 adds 170 hit points and 4 damage to the king tower, and level 2
        // needs 50 experience in total.
        Assert.Equal(new[] { 170, 4, 50 }, new[] { data.AddHp.Value, data.AddDamage.Value, data.CTotalExp.Value });
        Assert.Equal("Failed", Enter(new CheckLevelUp()).SentEvents.Single());
    }

    // Leaderboard rows as the scene has them: a flag and an Image on each.
    static PlayerItemController[] Rows(int n, out GameObject parent)
    {
        // As in Slots, a local copy stands in for the out parameter inside the lambda.
        var p = parent = new GameObject("rows");
        return Enumerable.Range(0, n).Select(i =>
        {
            var row = new GameObject("row" + i, typeof(UnityEngine.UI.Image));
            row.transform.SetParent(p.transform);
            var item = row.AddComponent<PlayerItemController>();
            // Each row gets its own clan flag.
            item.ClanImage = Add<ClanImageController>();
            return item;
        }).ToArray();
    }

    TopPointsController Leaderboard(out PlayerItemController[] top, out PlayerItemController[] mine)
    {
        var board = Add<TopPointsController>();
        // The board's panel fields are passed as out arguments, so Rows fills them directly: 3 top
        // rows and 5 rows around the player.
        top = Rows(3, out board.PlayerPanel);
        mine = Rows(5, out board.MyScorePanel);
        board.ClanPanel = new GameObject("clans");
        board.Fade = new GameObject("fade", typeof(Animator));
        EngineLoop.RunFrames(2);
        // Opening the tab starts the loading, and the wait ends once the player's own score has
        // arrived.
        Add<MainMenuController>().LeaderBordClick();
        Until(() => ValueUtility.Instance.MyScore != null);
        return board;
    }

    [Fact]
    public void LeaderboardTabFillsTheTopRowsAndTheRowsAroundThePlayer()
    {
        // Two players with far more trophies are made before StartGame, so they hold ranks 1 and
        // 2.
        int[] best = new[] { 900000, 800000 }.Select(t => { var o = Server.NewPlayer(); o["Trophy"] = t; return (int)o["PlayerId"]; }).ToArray();
        PlayerModel me = StartGame();
        PlayerItemController[] top, mine;
        Leaderboard(out top, out mine);

        Assert.Equal(best, top.Take(2).Select(r => r.Model.PlayerId));
        Assert.Equal(new[] { 1, 2, 3 }, top.Select(r => r.Model.Rank));
        // The new player has 0 trophies and ranks last. With N players, the rows around him are
        // N-2, N-1 and N, with him third.
        Assert.Equal(me.PlayerId, mine[2].Model.PlayerId);
        int last = Server.Players.Count;
        Assert.Equal(new[] { last - 2, last - 1, last }, mine.Take(3).Select(r => r.Model.Rank));
        // Nobody ranks below him, so the rows after his are hidden.
        Assert.False(mine[3].gameObject.activeSelf);
        // Leaving for the shop tab must raise no exception either.
        Add<MainMenuController>().Shopclick();
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ProfileShowsAPlayerFromALeaderboardRowOrTheProfileButton()
    {
        PlayerModel me = StartGame();
        var other = Server.NewPlayer();
        // The other player's trophies put him in the first top row.
        other["Trophy"] = 1000000;
        other["Wins"] = 12;
        var profile = Add<PlayerContoller>();
        profile.ClanImage = Add<ClanImageController>();
        PlayerItemController[] top, mine;
        Leaderboard(out top, out mine);

        top[0].OnItemClick();
        Until(() => profile.CardsFound.text.Length > 0);
        // Another player's profile counts cards out of 38, unlike the card tab's 25.
        Assert.Equal(new[] { other["PlayerId"].ToString(), "12", "11/38" }, new[] { profile.Id.text, profile.Wins.text, profile.CardsFound.text });
        // The profile button shows the player again in the same profile panel.
        Add<MainMenuController>().ProfileClick();
        Assert.Equal(me.PlayerId.ToString(), profile.Id.text);

        var detail = new GetPlayerDetail { DetailName = new FsmEnum { Value = PlayerDetail.Coin } };
        Enter(detail);
        Assert.Equal(me.Coins, detail.Result.Value);
        // GetCountOfWins reads the model at the time it runs, so the change to 5 shows in its Wins
        // variable.
        me.Wins = 5;
        PlayMakerFSM wins = Enter(new GetCountOfWins());
        Assert.Equal(5, wins.FsmVariables.GetFsmInt("Wins").Value);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CardsFetchedForAPlayerLeftAtOnceStayHis()
    {
        PlayerModel me = StartGame();
        Server.NewPlayer()["Trophy"] = 1000000;
        var profile = Add<PlayerContoller>();
        profile.ClanImage = Add<ClanImageController>();
        PlayerItemController[] top, mine;
        Leaderboard(out top, out mine);
        var myCards = me.CardsFound;

        // The row is clicked and the profile button pressed at once, so the row's card request may
        // still be in flight.
        top[0].OnItemClick();
        Add<MainMenuController>().ProfileClick();
        // The wait ends when the row's cards arrive or when the player's own list changes.
        Until(() => top[0].Model.CardsFound != null || me.CardsFound != myCards);
        // The late reply must not replace the player's own card list.
        Assert.Same(myCards, me.CardsFound);
        Assert.Equal(me.PlayerId.ToString(), profile.Id.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SeasonTrophiesTradeForGemsOnlyFrom15000()
    {
        PlayerModel me = StartGame();
        JObject server = ServerPlayer(me.PlayerId);
        // The server holds 15000 while the client holds 14999, so refusing on the client's value
        // leaves the server untouched.
        server["SeasonTrophy"] = 15000;
        PlayerItemController[] top, mine;
        Leaderboard(out top, out mine);
        var reset = Add<ResetTrophyPopupController>();
        EngineLoop.RunFrames(2);

        me.SeasonTrophy = 14999;
        reset.RestClick();
        // These frames give any request time to reach the server before the check.
        EngineLoop.RunFrames(30);
        Assert.Equal(15000, (int)server["SeasonTrophy"]);

        me.SeasonTrophy = 15000;
        reset.RestClick();
        // 100 starting gems plus the award of 50 gives 150, and both trophy counts drop to 0.
        Until(() => me.Gems == 150);
        Assert.Equal(new[] { 0, 0, 150 }, new[] { me.SeasonTrophy, (int)server["SeasonTrophy"], (int)server["Gems"] });
        // After the reset the player is no longer among the cached top players.
        Assert.DoesNotContain(ValueUtility.Instance.TopPlayers, t => t.PlayerId == me.PlayerId);
        Assert.Equal("50", reset.AwardText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
