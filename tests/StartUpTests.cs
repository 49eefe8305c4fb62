using UnityEngine;
using Xunit;

public class StartUpTests : GameTest
{
    [Fact]
    public void NewPlayerIsCreatedThenTheSavedIdIsSentOnTheNextStart()
    {
        PlayerModel player = StartGame();
        Assert.True(player.PlayerId > 0);
        Assert.Equal(8, ValueUtility.Instance.BattleCards().Count);

        EngineLoop.Reset();
        PlayerModel again = StartGame();
        Assert.Equal(player.PlayerId, again.PlayerId);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
