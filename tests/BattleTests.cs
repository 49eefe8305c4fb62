/*
 * Plays battles end to end against the AI or a second realtime client. BuildArena puts the arena
 * scene's objects in place. FindAIMatch or FindLiveMatch then waits for the level controller's
 * object to turn active. Each scenario deals the hand, drags cards onto the board, runs frames and
 * checks units, elixir, towers, spells, results and the server's records. The static objects field
 * is set by BuildArena and read by the helpers, so BuildArena must follow StartGame and come
 * before any match search. Live-match scenarios turn StaticValue.UseRealTime on and switch it off
 * again in a finally block.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle: the arena scene's objects as the scene holds them, then the match.</summary>
public class BattleTests : GameTest
{
    /// <summary>
    /// Set anew by each BuildArena call; the helpers and scenarios read the current arena's panels,
    /// bars and controllers through it.
    /// </summary>
    static CharactersObjects objects;

    /// <summary>The arena scene: the holder, board, panels and bars; the level controller's object inactive.</summary>
    static void BuildArena()
    {
        // The character list is static, so it is cleared first to keep units left by an earlier
        // battle out of the Units counts.
        CharactersList.characters.Clear();
        PomeloScript.Instance.IsArenaScene = true;
        Add<Pause>();
        Add<TilesObjects>();
        objects = Add<CharactersObjects>();
        // MatchMaking carries a FakeLoading and an FSM. The AI-match scenario later reads that
        // slider and the StartGame event from them.
        objects.MatchMaking = Add<FakeLoading>("MatchMaking").gameObject;
        objects.MatchMaking.AddComponent<PlayMakerFSM>();
        // The return value is dropped. On a placeholder object, Find makes a child with the given
        // name, so these two hitpoint children exist afterwards.
        objects.BattleMenu.transform.Find("PlayerTowerHitpoint");
        objects.BattleMenu.transform.Find("EnemyTowerHitpoint");
        // Named FSMs are placed under BattleHUD and under the chat object rather than as roots.
        var shake = Add<PlayMakerFSM>();
        shake.FsmName = "ShakeElixir";
        shake.transform.SetParent(objects.BattleHUD.transform);
        objects.SpellPanel.AddComponent<DarkElixir>();
        objects.PlayerEnergyBar.AddComponent<ProEnergyBar>();
        objects.EnemyEnergyBar.AddComponent<ProEnergyBar>();
        objects.gameChat = Add<GameChat>();
        var emoji = Add<PlayMakerFSM>();
        emoji.FsmName = "FSM Enemy";
        emoji.transform.SetParent(objects.gameChat.transform);
        Add<Animator>("ChatPanel");
        Add<Slider>("ElixirPanel");
        Add<Text>("ElixirCounter");
        Add<PlayMakerFSM>("CardAnalytics");
        foreach (var slot in new[] { "Card1", "Card2", "Card3", "Card4", "NextCard" }) Add<Transform>(slot);
        // The object is deactivated before LevelController is added. The match helpers then wait
        // for activeSelf to turn true as the sign that a match began.
        var level = new GameObject("LevelController");
        new GameObject("BulletsParent").transform.SetParent(level.transform);
        level.SetActive(false);
        level.AddComponent<LevelController>();
        objects.levelControllerGO = level;
    }

    /// <summary>
    /// A live match: this player searches, another realtime client (set up by its caller first)
    /// asks for a match with the same deck, until the level controller's object is active.
    /// </summary>
    static Pomelo.DotNetClient.PomeloClient FindLiveMatch(int userId, System.Action<Pomelo.DotNetClient.PomeloClient> setUp)
    {
        // Twenty frames let this player's search get under way before the second client asks for
        // its match.
        PomeloScript.Instance.StartSearch();
        EngineLoop.RunFrames(20);
        var other = new Pomelo.DotNetClient.PomeloClient();
        // setUp runs inside the connect callback, ahead of findMatch, so listeners such as
        // onCharacterDeploy are registered before any relayed action can arrive.
        other.initClient("127.0.0.1", RtPort, () => other.connect(new SimpleJson.JsonObject(), _ =>
        {
            setUp(other);
            // userId becomes the other side's id; the scenarios send it as hpid in relayed
            // actions. The deck is this player's own battle deck, serialized as JSON.
            var me = new RTViewModel { userId = userId, userName = "Other", userLevel = 1, deck = Newtonsoft.Json.JsonConvert.SerializeObject(ValueUtility.Instance.BattleCards()) };
            other.notify("realtime.matchMaker.findMatch", me.ToJSONObject());
        }));
        Until(() => objects.levelControllerGO.activeSelf);
        return other;
    }

    /// <summary>The AI match asked for, until the level controller's object is active.</summary>
    static void FindAIMatch()
    {
        PomeloScript.Instance.StartAIBattle();
        Until(() => objects.levelControllerGO.activeSelf);
    }

    /// <summary>An AI match started and the opening hand shown, as the matchmaking panel's graph does.</summary>
    static LevelController StartAIBattle()
    {
        StartGame();
        BuildArena();
        FindAIMatch();
        var level = objects.levelController;
        Add<DragAndDropCard>();
        // ShowCards is started by hand on the level controller, and 60 frames let the opening hand
        // and preview be dealt.
        level.StartCoroutine(level.ShowCards());
        EngineLoop.RunFrames(60);
        return level;
    }

    /// <summary>Pointer down on a hand card, drag to a board point, release.</summary>
    static void Drag(LevelCardController card, float x, float y)
    {
        Object.FindObjectOfType<DragAndDropCard>().GetPointedCard(card.gameObject);
        Input.mousePosition = new Vector3(x, y, 0);
        EngineLoop.RunFrames(2);
        Input.MouseUp[0] = true;
        EngineLoop.RunFrames(2);
    }

    /// <summary>
    /// Reads the character list at call time, so each call reflects units added or removed since
    /// the last one.
    /// </summary>
    static CharacterModel[] Units(CharacterType side)
    {
        return CharactersList.GetList().Where(c => c.CharacterType == side).ToArray();
    }

    [Fact]
    public void AIMatchIsFoundAndTheLevelStarts()
    {
        StartGame();
        BuildArena();
        FindAIMatch();
        Assert.True(PomeloScript.Instance.IsBattleStarted && PomeloScript.Instance.IsAIActive);
        // The AI's deck holds eight cards. The loading slider must have reached its maxValue, and
        // the matchmaking FSM must have received StartGame.
        Assert.Equal(8, PomeloScript.Instance.EnemyDeck.Count);
        Assert.Equal(objects.MatchMaking.GetComponent<FakeLoading>().Slider.maxValue, objects.MatchMaking.GetComponent<FakeLoading>().Slider.value);
        Assert.Contains("StartGame", objects.MatchMaking.GetComponent<PlayMakerFSM>().SentEvents);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheQueueOfTenHoldsTheExtremeMatchesTheWinRateLeavesAndItsFlagPicksTheOpponent()
    {
        StartGame();
        BuildArena();
        // With a win rate of 51 at key 0 and 3 last wins, one entry of the queue of ten is used,
        // leaving nine. The three extreme matches are split between those nine and the one just
        // used.
        PomeloScript.Instance.WinPercentage = new System.Collections.Generic.Dictionary<int, int> { { 0, 51 } };
        ValueUtility.Instance.GetPlayer.LastWins = 3;
        FindAIMatch();
        var rest = ES2.LoadQueue<bool>(StaticValue.ExtermeQueue).ToList();
        Assert.Equal(9, rest.Count);
        Assert.Equal(3, rest.Count(t => t) + (PomeloScript.Instance.isExtremeActive ? 1 : 0));

        // After a reset, a saved queue holding a single true forces the next AI match to be
        // extreme.
        EngineLoop.Reset();
        ES2.Save(new System.Collections.Generic.Queue<bool>(new[] { true }), StaticValue.ExtermeQueue);
        StartGame();
        BuildArena();
        FindAIMatch();
        Assert.True(PomeloScript.Instance.isExtremeActive);
        Assert.Equal(8, PomeloScript.Instance.EnemyDeck.Count);
        // With StartingResume and 10 elixir the AI plays, and every unit it places stands beyond
        // tile 5, on its own half.
        objects.enemyController.StartingResume();
        objects.enemyController.elixirValue = 10;
        Until(() => Units(CharacterType.ENEMY).Length > 0, 30);
        Assert.True(Units(CharacterType.ENEMY).All(u => u.CurrentTile > 5));
    }

    [Fact]
    public void LevelDealsAHandOfFourAndAPreviewAndTicksElixir()
    {
        var level = StartAIBattle();
        // The four hand cards have distinct names, and the preview card is none of them.
        var hand = Object.FindObjectsOfType<LevelCardController>().Select(c => c.getModel().Card.Model.CardName).ToList();
        Assert.Equal(4, hand.Distinct().Count());
        Assert.DoesNotContain(Object.FindObjectOfType<PreviewLevelCardController>().getModel().Card.Model.CardName, hand);
        float elixir = level.elixirValue, dark = objects.SpellPanel.GetComponent<DarkElixir>().Amount;
        // A hundred frames add between 0.4 and 0.6 elixir and some dark elixir.
        EngineLoop.RunFrames(100);
        Assert.InRange(level.elixirValue - elixir, 0.4f, 0.6f);
        Assert.True(objects.SpellPanel.GetComponent<DarkElixir>().Amount > dark);
        Assert.Equal(2, Object.FindObjectsOfType<TowerController>().Length);
        Assert.NotNull(objects.enemyController);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void DraggingACardOntoATileDeploysItsUnitsPaysAndDealsTheNextCard()
    {
        var level = StartAIBattle();
        var card = Object.FindObjectsOfType<LevelCardController>().First(c => c.getModel().Card.Model.Type == CardType.Troop);
        var cost = card.getModel().Card.Model.ElixirCost;
        var count = card.getModel().Card.Model.Count;
        var next = Object.FindObjectOfType<PreviewLevelCardController>().getModel().Card.Model.CardName;
        float elixir = level.elixirValue;
        // Dropping at x -2.5 places Count units on row 2, tile 3. It takes the cost, with up to
        // 0.1 regained while frames ran. The hand stays at four level cards, now including the
        // former preview.
        Drag(card, -2.5f, 0);
        Assert.Equal(count, Units(CharacterType.FRIEND).Length);
        Assert.True(Units(CharacterType.FRIEND).All(u => u.CurrentTileRow == 2 && u.CurrentTile == 3));
        Assert.InRange(level.elixirValue, elixir - cost, elixir - cost + 0.1f);
        var levelModel = Model.First<LevelModel>();
        Assert.Equal(4, levelModel.LevelCards.Count);
        Assert.Contains(levelModel.LevelCards, c => c.Card.Model.CardName == next);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ACardThatCannotBePaidStaysAndTheEnemyHalfGivesTileFive()
    {
        var level = StartAIBattle();
        // With 0 elixir the drop deploys nothing. After elixir is set to 10, the same card dropped
        // at x 2.5 on the enemy half lands on tile 5.
        level.elixirValue = 0;
        EngineLoop.RunFrames(3);
        var card = Object.FindObjectsOfType<LevelCardController>().First(c => c.getModel().Card.Model.Type == CardType.Troop);
        Drag(card, -2.5f, 0);
        Assert.Empty(CharactersList.GetList());
        level.elixirValue = 10;
        EngineLoop.RunFrames(3);
        Drag(card, 2.5f, 0);
        Assert.True(Units(CharacterType.FRIEND).Length > 0 && Units(CharacterType.FRIEND).All(u => u.CurrentTile == 5));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UnitsHitAndDieTowersShootAndGiveStarsSpellsAndDarkElixirHitAndPauseStops()
    {
        var level = StartAIBattle();
        var enemy = objects.enemyController;
        // OpponentAction counts tiles from the enemy side, so its tile n appears here as 11 minus
        // n: 3 gives 8.
        enemy.OpponentAction(CardName.knight, 3, 2, 0); // tile 8: beyond the knight's reach, it does not target the musketeer back
        var card = Object.FindObjectsOfType<LevelCardController>().First();
        // The first hand card's model is swapped for the musketeer, so the drop deploys a
        // musketeer whatever card was dealt.
        card.getModel().Card.Model = ValueUtility.Instance.BattleCards().First(c => c.CardName == CardName.musketeer);
        level.elixirValue = 10;
        EngineLoop.RunFrames(3);
        Drag(card, -0.5f, 0);
        EngineLoop.RunFrames(60);
        var knight = Units(CharacterType.ENEMY).Single();
        var attacker = Units(CharacterType.FRIEND).First();
        Assert.Same(knight, attacker.Target);
        // Hit is called directly. The knight's Damaged must equal the musketeer's Damage to one
        // decimal place.
        attacker.CharacterObject.GetComponent<CharactersController>().Hit();
        Assert.Equal(attacker.Card.Model.Damage, knight.Damaged, 1);
        // Setting Damaged to the knight's full hitpoints kills it. Three frames remove it, after
        // which neither the musketeer nor the player's tower may still target it.
        knight.Damaged = knight.Card.Model.Hitpoint;
        EngineLoop.RunFrames(3);
        Assert.Empty(Units(CharacterType.ENEMY));
        EngineLoop.RunFrames(1); // a blank skeleton has no attack clip: the swing ends without an "attack" event
        Assert.NotSame(knight, attacker.Target);
        Assert.NotSame(knight, level.PlayerTowerModel.Model.Target);

        var dark = objects.SpellPanel.GetComponent<DarkElixir>();
        attacker.Position = new Vector3(0.5f, 0, 0); // over the middle: tile 6, the opponent's tile 5
        EngineLoop.RunFrames(1);
        // Enemy dark elixir set to exactly the Attack effect's cost lets the opponent cast it. Ten
        // frames later the musketeer, moved onto tile 6, has taken damage.
        dark.AmountEnemy = dark.EnemyAttack.Cost;
        enemy.OpponentDarkElixirActive(EffectType.Attack);
        EngineLoop.RunFrames(10);
        Assert.True(attacker.Damaged > 0);

        var tower = level.EnemyTowerModel.Model;
        // Zero enemy tower hitpoints plus NotifyChange end the battle. The player gets three
        // stars, every PauseComponent is paused, and elixir stays fixed over 50 frames.
        tower.Hitpoint = 0;
        tower.NotifyChange();
        Assert.Equal(3, objects.PlayerStarsCount);
        Assert.True(Object.FindObjectsOfType<PauseComponent>().All(p => p.IsPaused));
        float elixir = level.elixirValue;
        EngineLoop.RunFrames(50);
        Assert.Equal(elixir, level.elixirValue);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheEndOfBattleStateReportsTheCrownsAndTheReloadedPlayerShowsTheOutcome()
    {
        NewPlayer(); // the AI plays a held player's deck
        var level = StartAIBattle();
        // The opponent's server trophies are read before the battle so the loss below can be shown
        // not to change them.
        int opponent = PomeloScript.Instance.GuestPlayerID, opponentTrophy = (int)ServerPlayer(opponent)["Trophy"];
        var flag = Add<ClanImageController>();
        var hud = Add<HUDController>();
        hud.clanImage = flag;
        var crown = Add<CrownChestController>();
        int coins = ValueUtility.Instance.GetPlayer.Coins;
        level.EnemyTowerModel.Model.Hitpoint = 0;
        level.EnemyTowerModel.Model.NotifyChange();
        // Winning with the enemy tower down gives 30 trophies and season trophies, arena level 1,
        // one win, one last win, coins plus 10, three win chests and three crowns.
        Assert.Equal("Success", Enter(new FinishBattle()).SentEvents.Single());
        Assert.False(PomeloScript.Instance.IsBattleStarted);
        Until(() => ValueUtility.Instance.GetPlayer.Trophy == 30);
        var p = ValueUtility.Instance.GetPlayer;
        Assert.Equal(new[] { 30, 1, 1, 1, coins + 10, 3, 3 }, new[] { p.SeasonTrophy, p.ArenaLevel, p.Wins, p.LastWins, p.Coins, p.CurrentWinChests.Count, p.CrownChest.CurrentCrown });
        var chests = Add<WinChestController>(); // the menu's chest slots after the battle
        EngineLoop.RunFrames(60);
        // The menu's chest FSM gets new chest index 2, the HUD shows 30 trophies, and the crown
        // FSM is told to add 3 crowns.
        Assert.Equal(2, chests.WinChestFsm.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt(chests.NewWinchestIndexName).Value);
        Assert.Equal("30", hud.Trophy.text);
        Assert.Equal(3, crown.CrownChestFsm.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt(StaticValue.CountCrownAdd).Value);

        // A 0 to 3 loss then drops the player's trophies from 30 to 10.
        objects.PlayerStarsCount = 0;
        objects.EnemyStarsCount = 3;
        Enter(new FinishBattle());
        Until(() => ValueUtility.Instance.GetPlayer.Trophy == 10);
        Assert.Equal(opponentTrophy, (int)ServerPlayer(opponent)["Trophy"]); // the AI's win is not the held player's
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheAIDeploysItsCardsOnItsHalf()
    {
        StartAIBattle();
        objects.enemyController.StartingResume();
        Until(() => Units(CharacterType.ENEMY).Length > 0, 30);
        Assert.True(Units(CharacterType.ENEMY).All(u => u.CurrentTile > 5));
        // The AI's units stand beyond tile 5, and its elixir is under 9 afterwards.
        Assert.True(objects.enemyController.elixirValue < 9);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ALiveOpponentsDeployChatAndDarkElixirArriveThroughTheRealtimeServer()
    {
        StartGame();
        BuildArena();
        // The realtime flag is switched on for this scenario only; the finally block switches it
        // off even when an assert throws.
        StaticValue.UseRealTime = true;
        try
        {
            var received = new System.Collections.Concurrent.ConcurrentQueue<SimpleJson.JsonObject>();
            // 987654 is the other client's user id and the hpid of its messages. Its handler
            // queues every onCharacterDeploy relayed to it.
            var other = FindLiveMatch(987654, client => client.on("onCharacterDeploy", received.Enqueue));
            Assert.False(PomeloScript.Instance.IsAIActive);
            var self = ValueUtility.Instance.GetPlayer.PlayerId;
            var emoji = objects.gameChat.GetComponentInChildren<PlayMakerFSM>();
            // Each message shares the row 2, tile 3 body and adds one field: the name before the
            // colon, the value after it. The message prefix picks the handler route.
            foreach (var msg in new[] { "characterName:knight", "chat:Sad", "effect:Heal" })
            {
                var body = new SimpleJson.JsonObject { { "hpid", 987654 }, { "gpid", self }, { "tileNum", 3 }, { "tileRowNum", 2 }, { "localTime", 0 } };
                body[msg.Split(':')[0]] = msg.Split(':')[1];
                other.request(msg.StartsWith("char") ? "realtime.actionHandler.onCharacterDeploy" : msg.StartsWith("chat") ? "realtime.actionHandler.onChat" : "realtime.actionHandler.onDarkElixirActive", body, _ => { });
            }
            Until(() => objects.SpellPanel.GetComponent<DarkElixir>().EnemyHeal.IsActive);
            // Tiles mirror as 11 minus the number, so a caster's TileTag t is seen as 11 - t on
            // this side. The knight sent at tile 3 likewise stands on tile 8, and the Sad emoji
            // reaches the chat FSM.
            var casterHeal = ValueUtility.Instance.GetDarkElixirByLevel(PomeloScript.Instance.EnemyLevel).First(d => d.EffectType == EffectType.Heal);
            Assert.Equal(11 - casterHeal.TileTag, objects.SpellPanel.GetComponent<DarkElixir>().EnemyHeal.TileTag); // the caster's tile, seen from this side
            Assert.Equal(8, Units(CharacterType.ENEMY).Single().CurrentTile);
            Assert.Contains("Sad", emoji.SentEvents);

            var level = objects.levelController;
            Add<DragAndDropCard>();
            level.StartCoroutine(level.ShowCards());
            EngineLoop.RunFrames(60);
            // A troop dropped at x -2.5 (tile 3) must reach the other client with tileNum 3.
            Drag(Object.FindObjectsOfType<LevelCardController>().First(c => c.getModel().Card.Model.Type == CardType.Troop), -2.5f, 0);
            Until(() => received.Count > 0);
            SimpleJson.JsonObject deploy;
            received.TryDequeue(out deploy);
            Assert.Equal("3", deploy["tileNum"].ToString());
            other.disconnect();
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally { StaticValue.UseRealTime = false; }
    }

    [Fact]
    public void AnAreaSpellHitsOpposingUnitsInItsRadiusAndTheTower()
    {
        var level = StartAIBattle();
        objects.enemyController.OpponentAction(CardName.knight, 3, 2, 0);
        // A SpellPath child is placed under tile (2, 0) before the spell is cast.
        new GameObject("SpellPath").transform.SetParent(TilesObjects.Instance.GetTile(2, 0).transform);
        EngineLoop.RunFrames(60);
        var knight = Units(CharacterType.ENEMY).Single();
        var card = Object.FindObjectsOfType<LevelCardController>().First();
        card.getModel().Card.Model = ValueUtility.Instance.BattleCards().First(c => c.CardName == CardName.fire_ball);
        Assert.True(card.getModel().Card.Model.AreaDamage > 0);
        level.elixirValue = 10;
        EngineLoop.RunFrames(3);
        float towerHp = level.EnemyTowerModel.Model.Hitpoint;
        // The fireball is dropped at x 2.5 and Hit is called directly. The knight must have taken
        // exactly AreaDamage, and the enemy tower must have lost exactly CrownTowerDamage.
        Drag(card, 2.5f, 0);
        EngineLoop.RunFrames(3);
        Object.FindObjectOfType<SpellController>().Hit();
        var fireBall = ValueUtility.Instance.BattleCards().First(c => c.CardName == CardName.fire_ball);
        Assert.Equal(fireBall.AreaDamage, knight.Damaged);
        Assert.Equal(towerHp - fireBall.CrownTowerDamage, level.EnemyTowerModel.Model.Hitpoint);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheAIPlaysADeckOfFewerThanEightCards()
    {
        int held = NewPlayer();
        int self = StartGame().PlayerId;
        lock (Server.Gate)
        {
            ServerPlayer(held)["Trophy"] = ServerPlayer(self)["Trophy"] = 4321; // the nearest in trophies is the held player
            // Only the held player's first four battle cards stay marked, so the AI draws a deck
            // of four. Server records are changed under Server.Gate.
            foreach (var c in ServerPlayer(held)["CardsFound"].Where(c => (bool)c["IsBattelCard"]).Skip(4)) c["IsBattelCard"] = false;
        }
        BuildArena();
        FindAIMatch();
        // Once the opponent is chosen, both trophy counts go back to 0.
        lock (Server.Gate) ServerPlayer(held)["Trophy"] = ServerPlayer(self)["Trophy"] = 0;
        Assert.Equal(4, PomeloScript.Instance.EnemyDeck.Count);
        objects.enemyController.StartingResume();
        // Six thousand frames of AI play with the four-card deck must raise no exception.
        EngineLoop.RunFrames(6000);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheTowerShootsTheNearerOfTwoUnits()
    {
        var level = StartAIBattle();
        objects.enemyController.elixirValue = 10;
        objects.enemyController.OpponentAction(CardName.musketeer, 3, 2, 0); // tile 8, fewer hitpoints: weighed first
        objects.enemyController.OpponentAction(CardName.knight, 4, 2, 0); // tile 7
        Until(() => level.PlayerTowerModel.Model.Target != null);
        // The knight at tile 7 stands nearer than the musketeer at tile 8, so the tower targets
        // the knight.
        Assert.Equal(CardName.knight, ((CharacterModel)level.PlayerTowerModel.Model.Target).Card.Model.CardName);
    }

    [Fact]
    public void PoisonHurtsEachUnitInReachOnceASecond()
    {
        var level = StartAIBattle();
        objects.enemyController.OpponentAction(CardName.knight, 3, 2, 0);
        objects.enemyController.OpponentAction(CardName.knight, 3, 2, 0);
        EngineLoop.RunFrames(60);
        var card = Object.FindObjectsOfType<LevelCardController>().First();
        var poison = card.getModel().Card.Model = ValueUtility.Instance.GetCard(CardName.poison);
        level.elixirValue = 10;
        EngineLoop.RunFrames(3);
        Drag(card, 2.5f, 0);
        // Both knights stand on the same tile. Once either is hurt, each must have taken exactly
        // one AreaDamage.
        Until(() => Units(CharacterType.ENEMY).Any(u => u.Damaged > 0));
        Assert.All(Units(CharacterType.ENEMY), u => Assert.Equal(poison.AreaDamage, u.Damaged));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ABuildingDroppedOnTheEnemyHalfDoesNotStackOnTileFive()
    {
        var level = StartAIBattle();
        var cards = Object.FindObjectsOfType<LevelCardController>().Take(2).ToArray();
        // Both cards become cannons dropped at x 2.5. The second must not be placed on the first
        // at tile 5, so only one friendly unit exists.
        foreach (var card in cards)
        {
            card.getModel().Card.Model = ValueUtility.Instance.GetCard(CardName.cannon);
            level.elixirValue = 10;
            EngineLoop.RunFrames(3);
            Drag(card, 2.5f, 0);
            EngineLoop.RunFrames(3);
        }
        Assert.Single(Units(CharacterType.FRIEND));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ALiveBattleResumesAfterTheConnectionDrops()
    {
        StartGame();
        BuildArena();
        StaticValue.UseRealTime = true;
        try
        {
            var other = FindLiveMatch(987655, _ => { });
            var client = PomeloScript.Instance.pclient;
            // A ConcurrentQueue, so the client's state callbacks can fill it while Until reads it;
            // the wait needs a DISCONNECTED seen before CONNECTED returns.
            var states = new System.Collections.Concurrent.ConcurrentQueue<Pomelo.DotNetClient.NetWorkState>();
            client.NetWorkStateChangedEvent += states.Enqueue;
            ((System.Net.Sockets.TcpClient)typeof(Pomelo.DotNetClient.PomeloClient).GetField("socket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client)).Close(); // the network drops
            Until(() => states.Contains(Pomelo.DotNetClient.NetWorkState.DISCONNECTED) && PomeloScript.Instance.netState == Pomelo.DotNetClient.NetWorkState.CONNECTED);
            var body = new SimpleJson.JsonObject { { "hpid", 987655 }, { "gpid", ValueUtility.Instance.GetPlayer.PlayerId }, { "characterName", "knight" }, { "tileNum", 3 }, { "tileRowNum", 2 }, { "localTime", 0 } };
            int sent = 0, answered = 0, relayed = 0;
            // Every 50th frame the other client resends the knight deploy, counting sends, answers
            // and code-200 answers. Interlocked keeps the counts exact if answers come in on
            // another thread.
            Until(() =>
            {
                if (EngineLoop.FrameCount % 50 == 0)
                {
                    sent++;
                    other.request("realtime.actionHandler.onCharacterDeploy", body, r =>
                    {
                        if (System.Convert.ToInt32(r["code"]) == 200) Interlocked.Increment(ref relayed);
                        Interlocked.Increment(ref answered);
                    });
                }
                return Units(CharacterType.ENEMY).Length > 0; // the resumed session relays again
            });
            // The wait lasts until every request is answered and each relayed deploy has a unit.
            // Ten more frames would show a duplicate before the count is compared with relayed.
            Until(() => answered == sent && Units(CharacterType.ENEMY).Length >= relayed);
            EngineLoop.RunFrames(10);
            Assert.Equal(relayed, Units(CharacterType.ENEMY).Length); // each deploy replayed once
            Assert.True(PomeloScript.Instance.IsBattleStarted);
            other.disconnect();
            Assert.Empty(EngineLoop.Exceptions);
        }
        finally { StaticValue.UseRealTime = false; }
    }
}
