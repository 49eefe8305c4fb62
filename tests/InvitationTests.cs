/*
 * Tests the invitation-code form. Form adds a SubmitInvitationCode, runs one frame so its Start
 * runs, then types a code and clicks submit. Another player's id marks the player invited and
 * raises his coins from 1500 to 2000 on the client and the server, with a MoveCoin event. An empty
 * code gets the NoCode reply at once, and the player's own id is refused with no coins.
 */
using UnityEngine;
using Xunit;

public class InvitationTests : GameTest
{
    const string NoCode = "کدی وارد نشده است!";

    static SubmitInvitationCode Form(string code)
    {
        var form = Add<SubmitInvitationCode>();
        EngineLoop.RunFrames(1);
        form.InputText.text = code;
        form.SubmitButton.onClick.Invoke();
        return form;
    }

    [Fact]
    public void AFriendsCodeGives500Coins()
    {
        int inviter = NewPlayer();
        PlayerModel player = StartGame();
        var form = Form(inviter.ToString());
        Until(() => player.IsInvited);
        Assert.Equal(2000, player.Coins);
        Assert.Equal(2000, (int)ServerPlayer(player.PlayerId)["Coins"]);
        Assert.Contains("MoveCoin", form.CoinFsm.SentEvents);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnEmptyOrRefusedCodeGivesNothing()
    {
        PlayerModel player = StartGame();
        var form = Form("");
        Assert.Equal(NoCode, form.ResponseText.text);
        // The player's own id is a non-empty code that the server refuses.
        form.InputText.text = player.PlayerId.ToString();
        form.SubmitButton.onClick.Invoke();
        Until(() => form.ResponseText.text != NoCode);
        Assert.False(player.IsInvited);
        Assert.Equal(1500, player.Coins);
        Assert.Empty(form.CoinFsm.SentEvents);
    }
}
