/*
 * Checks achievement progress, the achievement panel's rows and claiming a finished achievement,
 * both from the panel and from the FSM action that completes one by id. Progress enters an
 * Achievement action at a given level and requires exactly one sent event. Each scenario starts a
 * game, adds the panel and its row prefab, then uses Until to wait for the rows and the claimed
 * reward. It then compares the player model, the row texts and the server's stored player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests : GameTest
{
    /// <summary>
    /// Single throws if the action sends no event or more than one, so this also proves the action
    /// sends only one.
    /// </summary>
    static void Progress(int level, string expected)
    {
        Assert.Equal(expected, Enter(new Achievement { Level = level }).SentEvents.Single());
    }

    [Fact]
    public void TheListShowsOneRowPerTitleAndAFinishedLevelIsClaimed()
    {
        PlayerModel player = StartGame();
        int gems = player.Gems;
        // At level 1 the result is Successd. The first row then reads 1 / 1 with its award button
        // shown, and the second row reads 0 / 3.
        Progress(1, "Successd");
        var panel = Add<AchievementPanelController>();
        panel.AchievementPref = Add<AchievmentItemController>("pref");
        panel.AchievementClick();
        // Rows are filled in over frames, so the check waits until Parent holds two children (one
        // per title) before reading them.
        Until(() => panel.Parent.childCount == 2);
        var row = panel.Parent.GetChild(0).GetComponent<AchievmentItemController>();
        Assert.Equal("1 / 1", row.Progresstext.text);
        Assert.True(row.AwardButton.gameObject.activeSelf);
        Assert.Equal("0 / 3", panel.Parent.GetChild(1).GetComponent<AchievmentItemController>().Progresstext.text);

        // Claiming pays 10 gems and 5 experience and moves the row to its next target, 1 / 5. The
        // server's stored Gems must then match the client's.
        row.CompleteCick();
        Until(() => player.Gems == gems + 10);
        Assert.Equal(5, player.CurrentExperience);
        Assert.Equal("1 / 5", row.Progresstext.text);
        Assert.Equal(gems + 10, (int)ServerPlayer(player.PlayerId)["Gems"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AFinishedHigherLevelIsClaimableRightAfterTheLowerOne()
    {
        PlayerModel player = StartGame();
        int gems = player.Gems;
        Progress(5, "Successd");
        var panel = Add<AchievementPanelController>();
        panel.AchievementPref = Add<AchievmentItemController>("pref");
        panel.AchievementClick();
        Until(() => panel.Parent.childCount == 2);
        var row = panel.Parent.GetChild(0).GetComponent<AchievmentItemController>();

        // Progress reached level 5, so after the level-1 claim the row shows 5 / 5. Its award
        // button is still shown and enabled for the next claim.
        row.CompleteCick();
        Until(() => player.Gems == gems + 10);
        Assert.Equal("5 / 5", row.Progresstext.text);
        Assert.True(row.AwardButton.gameObject.activeSelf && row.AwardButton.enabled);
    }

    [Fact]
    public void CompletingFromTheFsmLevelsUpOnceAndRefusesUnfinishedOrClaimedOnes()
    {
        PlayerModel player = StartGame();
        // Level -1 gives Failed and level 5 gives Successd; experience is then set to 18 before
        // completing id 2.
        Progress(-1, "Failed");
        Progress(5, "Successd");
        player.CurrentExperience = 18;
        var done = new AchievementCompelet { AchievementId = 2 };
        Assert.Equal("Successd", Enter(done).SentEvents.Single());
        // Worked figures: from 18 experience, completing id 2 leaves the player on level 2 with 8
        // experience, a next-level need of 50 and 120 gems.
        Assert.Equal(new[] { 2, 8, 50, 120 }, new[] { player.Level, player.CurrentExperience, done.ExpNeedForNextLevel.Value, player.Gems });
        // A second claim of id 2 (already claimed) and a claim of id 3 (unfinished) both send
        // Failed.
        foreach (int id in new[] { 2, 3 })
            Assert.Equal("Failed", Enter(new AchievementCompelet { AchievementId = id }).SentEvents.Single());

        player.Level = 6; // the top level: no experience row
        // At level 6, completing id 1 still succeeds. The level stays 6 while experience rises to
        // 13 and gems to 130.
        Assert.Equal("Successd", Enter(new AchievementCompelet { AchievementId = 1 }).SentEvents.Single());
        Assert.Equal(new[] { 6, 13, 130 }, new[] { player.Level, player.CurrentExperience, player.Gems });
        Assert.Empty(EngineLoop.Exceptions);
    }
}
