/*
 * Drives the chest screens against the game's server and its engine loop. Each test starts a game,
 * builds the controllers it needs with Add and lets frames run. It then calls the controllers'
 * click methods and checks PlayMaker FSM variables, sent FSM events and the player model against
 * the server's copy of the player. Opening prepares the shared chest-opening object before a
 * controller's ChestOpening is pointed at it, and Array reads an FSM array variable for
 * comparison. Most tests end by asserting that the engine loop recorded no exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;
using Xunit;

public class ChestTests : GameTest
{
    /// <summary>The scene's chest-opening object (a PlayMakerFSM beside it) and the reveal prefabs' own components.</summary>
    static ChestOpeningController Opening()
    {
        var co = Add<ChestOpeningController>();
        co.gameObject.AddComponent<PlayMakerFSM>();
        Resources.Load<GameObject>(StaticValue.PrefAddressCardChest).AddComponent<ChestCardController>();
        Resources.Load<GameObject>(StaticValue.PrefAddressCardStats).AddComponent<CardsStatsController>();
        Resources.Load<GameObject>(StaticValue.PrefAddressGemGoldChest).AddComponent<GemAndGoldController>();
        Resources.Load<GameObject>(StaticValue.PrefAddressGemStats).AddComponent<GemAndGoldStatsController>();
        Resources.Load<GameObject>(StaticValue.PrefAddressGoldStats).AddComponent<GemAndGoldStatsController>();
        return co;
    }

    /// <summary>
    /// Returns the raw Values of the named FsmArray on the object's PlayMakerFSM, so an assertion
    /// compares boxed ints such as 1 and -1 directly.
    /// </summary>
    static object[] Array(GameObject fsm, string name)
    {
        return fsm.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmArray(name).Values;
    }

    [Fact]
    public void WinChestIsStartedThenAnotherOpenedWithGemsOnceForTwoTaps()
    {
        PlayerModel p = StartGame();
        var co = Opening();
        var w = Add<WinChestController>();
        w.ChestOpening = co.gameObject;
        // Two frames let the controllers' start-up run and fill the WinChestCondition array before
        // it is read.
        EngineLoop.RunFrames(2);
        int first = p.CurrentWinChests[0].WinChestModelId, second = p.CurrentWinChests[1].WinChestModelId;
        // One entry per slot: the chests in slots 0 and 1 hold 1, and the last two slots hold -1.
        Assert.Equal(new object[] { 1, 1, -1, -1 }, Array(w.WinChestFsm, "WinChestCondition"));

        w.StartOpening(first);
        // StartOpening's reply is asynchronous, so Until waits for the model to mark the first
        // chest Started; its array entry then moves from 1 to 2.
        Until(() => p.CurrentWinChests[0].Started);
        Assert.Equal(new object[] { 2, 1, -1, -1 }, Array(w.WinChestFsm, "WinChestCondition"));

        // Two taps on the unstarted second chest may queue only one id on ChestIdsStack, and the
        // stack is empty again once the opening finishes.
        w.OpenUp(second);
        w.OpenUp(second);
        Assert.Single(WinChestController.ChestIdsStack);
        Until(() => p.OpenedWinChestCount == 1);
        // 52 gems (100 - 6 * 8) is the single charge the test name allows; coins must match the
        // server's stored player.
        Assert.Equal(100 - 6 * 8, p.Gems);
        Assert.Equal((int)ServerPlayer(p.PlayerId)["Coins"], p.Coins);
        Assert.Empty(WinChestController.ChestIdsStack);
        // The opened chest's slot turns to -1 while the running chest keeps 2.
        Assert.Equal(new object[] { 2, -1, -1, -1 }, Array(w.WinChestFsm, "WinChestCondition"));
        Assert.Contains("open chest", co.GetComponent<PlayMakerFSM>().SentEvents);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WinChestDetailShowsTheChestConfigAndSkipsAnUnknownId()
    {
        PlayerModel p = StartGame();
        var d = Add<SetWinChestDataController>();
        // With countDown false the Duration text is a fixed hours string, e.g. 8 hours gives '08 :
        // 00 : 00'.
        d.countDown = false;
        d.SetDetail(p.CurrentWinChests[1].WinChestModelId);
        Assert.Equal("08 : 00 : 00", d.Duration.text);
        Assert.Equal("60-80", d.GoldCount.text);
        Assert.Equal("9-9", d.CommonCount.text);
        Assert.Equal("1-1", d.RareCount.text);

        // An id matching no current chest leaves Duration at the previous '08 : 00 : 00' and
        // raises no exception.
        d.SetDetail(-5);
        Assert.Equal("08 : 00 : 00", d.Duration.text);

        // Setting the model's Duration to 24 is picked up by the next SetDetail, giving '24 : 00 :
        // 00'.
        p.CurrentWinChests[1].Duration = 24;
        d.SetDetail(p.CurrentWinChests[1].WinChestModelId);
        Assert.Equal("24 : 00 : 00", d.Duration.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void StartingASecondWinChestWhileOneRunsIsRefused()
    {
        PlayerModel p = StartGame();
        var w = Add<WinChestController>();
        w.StartOpening(p.CurrentWinChests[0].WinChestModelId);
        Until(() => p.CurrentWinChests[0].Started);
        w.StartOpening(p.CurrentWinChests[1].WinChestModelId);
        // The never-true condition makes RunUntil run out its bound of 1, giving the refused start
        // time to come back before Started is checked.
        EngineLoop.RunUntil(() => false, 1);
        Assert.False(p.CurrentWinChests[1].Started);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void FreeChestOpensAndTheTimersAndPlayerAreRefreshed()
    {
        PlayerModel p = StartGame();
        var co = Opening();
        var f = Add<FreeChestController>();
        f.ChestOpening = co.gameObject;
        EngineLoop.RunFrames(2);
        int first = p.FreeChests[0].FreeChestModelId, second = p.FreeChests[1].FreeChestModelId;
        // The FSM's ChestIdArray lists the free chests' model ids in slot order.
        Assert.Equal(new object[] { first, second }, Array(f.FreeChestFsm, "ChestIdArray"));

        f.OpenUp(first);
        // After opening, the reloaded player's first free chest is the old second one, which
        // signals that the refresh finished.
        Until(() => ValueUtility.Instance.GetPlayer.FreeChests[0].FreeChestModelId == second);
        var server = ServerPlayer(p.PlayerId);
        Assert.Equal((int)server["Coins"], ValueUtility.Instance.GetPlayer.Coins);
        Assert.Equal(new object[] { second, (int)server["FreeChests"][1]["FreeChestModelId"] }, Array(f.FreeChestFsm, "ChestIdArray"));
        // Each FreeChestTimeStart value is integer-divided by 3600 and compared with that chest's
        // TimeRemaining ticks rounded to whole hours; for example 28800 and eight hours both give
        // 8.
        Assert.Equal(Array(f.FreeChestFsm, "FreeChestTimeStart").Select(t => (int)t / 3600), // the hours shown are the server's
            ValueUtility.Instance.GetPlayer.FreeChests.Select(c => (int)System.Math.Round(System.TimeSpan.FromTicks(c.TimeRemaining).TotalHours)));
        Assert.Contains("open chest", co.GetComponent<PlayMakerFSM>().SentEvents);

        // Try: the opened chest again; the server refuses and nothing changes.
        int coins = ValueUtility.Instance.GetPlayer.Coins;
        f.OpenUp(first);
        EngineLoop.RunUntil(() => false, 1);
        Assert.Equal(coins, ValueUtility.Instance.GetPlayer.Coins);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CrownChestOpensOnlyWithTenCrowns()
    {
        PlayerModel p = StartGame();
        var co = Opening();
        var c = Add<CrownChestController>();
        c.ChestOpening = co.gameObject;
        EngineLoop.RunFrames(2);
        // The count text, trailing space included, reads current crowns over the 10 needed.
        Assert.Equal("0 / 10 ", c.CountText.text);

        // At 0 crowns OpenUp leads to no 'open chest' event.
        c.OpenUp();
        EngineLoop.RunUntil(() => false, 1);
        Assert.DoesNotContain("open chest", co.GetComponent<PlayMakerFSM>().SentEvents);

        // Only the server's count is raised to 10. The local model still says 0 when OpenUp runs,
        // yet the open succeeds, gems follow the server's value and the crown count reads 0 again.
        ServerPlayer(p.PlayerId)["CrownChest"]["CurrentCrown"] = 10;
        int gems = p.Gems;
        c.OpenUp();
        Until(() => co.GetComponent<PlayMakerFSM>().SentEvents.Contains("open chest"));
        Assert.Equal((int)ServerPlayer(p.PlayerId)["Gems"], p.Gems);
        Assert.True(p.Gems > gems);
        Assert.Equal(0, p.CrownChest.CurrentCrown);
        Assert.Equal("0 / 10 ", c.CountText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WonCrownsAreCappedAtTen()
    {
        PlayerModel p = StartGame();
        var c = Add<CrownChestController>();
        EngineLoop.RunFrames(2);
        // 8 then 3 crowns would sum to 11; the model and the CountCrownAdd FSM int both stop at
        // 10.
        Message.Send(StaticValue.GameFinished, new WinMessage { Crowns = 8 });
        Message.Send(StaticValue.GameFinished, new WinMessage { Crowns = 3 });
        Assert.Equal(10, p.CrownChest.CurrentCrown);
        Assert.Equal(10, c.CrownChestFsm.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt(StaticValue.CountCrownAdd).Value);

        p.CrownChest = null; // the open reply left none
        // With no CrownChest, a GameFinished message leaves it null rather than creating one.
        Message.Send(StaticValue.GameFinished, new WinMessage { Crowns = 2 });
        Assert.Null(p.CrownChest);
    }

    static List<CardModel> Cards()
    {
        // Clones of the player's first two found cards get UpgradeCurrentProgress 11 and 12, so
        // each revealed card's count text identifies which card it is.
        return ValueUtility.Instance.GetPlayer.CardsFound.Take(2).Select((c, i) => { var k = c.Clone(); k.UpgradeCurrentProgress = 11 + i; return k; }).ToList();
    }

    [Fact]
    public void ChestRevealGoesCardByCardThenGemsThenCoins()
    {
        StartGame();
        var co = Opening();
        var fsm = co.GetComponent<PlayMakerFSM>();
        // ChestCardListSize counts every reveal step: 2 cards + gems + coins = 4.
        co.SetData(new ChestModel { Cards = Cards(), Gem = 3, Coins = 50, Chest = new BaseChestModel { ChestType = ChestType.Gold } }, null);
        Assert.Equal(4, fsm.FsmVariables.GetFsmInt(StaticValue.ChestCardListSize).Value);

        var shown = new List<GameObject>();
        // Five GetNext calls for four steps: the fifth keeps the coins object as the current card,
        // and ReadyEvent is sent 4 times, not 5.
        for (int i = 0; i < 5; i++)
        {
            co.GetNext();
            shown.Add(fsm.FsmVariables.GetFsmGameObject(co.CurrentCard).Value);
        }
        Assert.Equal("11", shown[0].GetComponent<ChestCardController>().Count.text);
        Assert.Equal("12", shown[1].GetComponent<ChestCardController>().Count.text);
        Assert.Equal("3", shown[2].GetComponent<GemAndGoldController>().Count.text);
        Assert.Equal("50", shown[3].GetComponent<GemAndGoldController>().Count.text);
        Assert.Same(shown[3], shown[4]);
        Assert.Equal(4, fsm.SentEvents.Count(e => e == co.ReadyEvent));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RevealWithoutGemsShowsCoinsOnceAndAPackageCountsItsExtras()
    {
        StartGame();
        var co = Opening();
        var fsm = co.GetComponent<PlayMakerFSM>();
        co.SetData(new ChestModel { Cards = Cards(), Coins = 20, Chest = new BaseChestModel { ChestType = ChestType.Free } }, null);
        // Gem is left at 0, so the steps are 2 cards + coins = 3: the fourth GetNext stays on the
        // coins object showing '20', and ReadyEvent fires 3 times.
        for (int i = 0; i < 4; i++) co.GetNext();
        Assert.Equal("20", fsm.FsmVariables.GetFsmGameObject(co.CurrentCard).Value.GetComponent<GemAndGoldController>().Count.text);
        Assert.Equal(3, fsm.SentEvents.Count(e => e == co.ReadyEvent));

        // A package reveal counts 2 cards + its gems + its coins = 4 and sets ChestNumber to
        // ChestType.Package.
        co.SetData(null, new ClientPackageModel { Cards = Cards(), Package = new PackageModel { Gems = 5, Coins = 7 } });
        Assert.Equal(4, fsm.FsmVariables.GetFsmInt(StaticValue.ChestCardListSize).Value);
        Assert.Equal(ChestType.Package, fsm.FsmVariables.GetFsmEnum("ChestNumber").Value);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
