/*
 * Checks the arena info popup's texts for a chosen arena, the arena carousel that keeps only the
 * current arena and its neighbours active, the trophy labels beside it, the suggestion popup's
 * show count and the arena-three gate. Popups and checks are driven by entering their FSM actions
 * with Enter and reading the single event each sends. The carousel is driven by calling
 * ChangeArenaActivate with a scroll position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : GameTest
{
    [Fact]
    public void TheInfoPopupShowsTheChosenArena()
    {
        StartGame();
        var popup = Add<ArenaInfoPopupController>();
        // ArenaName is the Text component on the object that holds the PersianTextScript.
        popup.ArenaName = Add<PersianTextScript>().GetComponent<Text>();
        // One frame lets the added objects run before the action is entered.
        EngineLoop.RunFrames(1);
        Assert.Equal("Success", Enter(new ArenaInfoPopup { ArenaLevel = 2 }).SentEvents.Single());
        Assert.Equal(new[] { "15", "20", "15", "100", "Arena2" },
            new[] { popup.VictoryGold, popup.CommonRequestCount, popup.GoldCardCount, popup.SuperMajicalCardCount, popup.ArenaName }.Select(t => t.text));
        // Arena level 9 gives Failed and leaves the earlier texts as they were, so VictoryGold
        // still reads 15.
        Assert.Equal("Failed", Enter(new ArenaInfoPopup { ArenaLevel = 9 }).SentEvents.Single());
        Assert.Equal("15", popup.VictoryGold.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheCarouselKeepsTheArenaInViewWithItsNeighboursAndLabelsShowTrophies()
    {
        StartGame();
        // Six arenas. At start arenas 0, 1 and 5 are active: the first arena, its right neighbour
        // and, wrapping round, the last arena.
        var arenas = Enumerable.Range(0, 6).Select(i => new GameObject("arena" + i)).ToList();
        Add<ScrollRect>().gameObject.AddComponent<ArenaInfoScrollController>().Arenas = arenas;
        var labels = Add<ArenaTrophy>();
        labels.ArenaTrophyTexts = new[] { Add<RtlText>(), Add<RtlText>(), Add<RtlText>() };
        EngineLoop.RunFrames(1);
        Assert.Equal(new[] { true, true, false, false, false, true }, arenas.Select(a => a.activeSelf));
        // At x 0.7 arenas 2, 3 and 4 are active, and the third trophy label reads 400 +.
        Object.FindObjectOfType<ArenaInfoScrollController>().ChangeArenaActivate(new Vector2(0.7f, 0));
        Assert.Equal(new[] { false, false, true, true, true, false }, arenas.Select(a => a.activeSelf));
        Assert.Equal("400 +", labels.ArenaTrophyTexts[2].text);
        // Elastic overscroll past either end keeps the end arena in view.
        Object.FindObjectOfType<ArenaInfoScrollController>().ChangeArenaActivate(new Vector2(1.25f, 0));
        // At 1.25 arenas 4 and 5 stay active along with arena 0 as the wrapped neighbour; at -0.25
        // the start state returns.
        Assert.Equal(new[] { true, false, false, false, true, true }, arenas.Select(a => a.activeSelf));
        Object.FindObjectOfType<ArenaInfoScrollController>().ChangeArenaActivate(new Vector2(-0.25f, 0));
        Assert.Equal(new[] { true, true, false, false, false, true }, arenas.Select(a => a.activeSelf));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSuggestionPopupShowsThreeTimesAndTheArenaThreeGateFollowsThePlayer()
    {
        StartGame();
        // sent is a deferred query, so the four fresh, Reset actions are entered only when
        // Assert.Equal enumerates it. The first three send onShowSuggestPopup and the fourth
        // onShowExitPopup, so the show count outlives each action instance.
        var sent = Enumerable.Range(0, 4).Select(i =>
        {
            var action = new CanShowSuggestionPopUp();
            action.Reset();
            return Enter(action).SentEvents.Single();
        });
        Assert.Equal(new[] { "onShowSuggestPopup", "onShowSuggestPopup", "onShowSuggestPopup", "onShowExitPopup" }, sent);
        // Arena three fails until the held player's ArenaThree is set to Present.
        Assert.Equal("Failed", Enter(new ArenaThreeCheck()).SentEvents.Single());
        ValueUtility.Instance.GetPlayer.ArenaThree = ArenaThreeCondition.Present;
        Assert.Equal("Success", Enter(new ArenaThreeCheck()).SentEvents.Single());
    }
}
