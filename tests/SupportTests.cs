/*
 * Sends a support message through the form and checks that the server received exactly one from
 * this player, carrying both the contact and the text.
 */
using System.Linq;
using Assets.Scripts.Controllers;
using UnityEngine;
using Xunit;

public class SupportTests : GameTest
{
    [Fact]
    public void AMessageWithAContactReachesSupport()
    {
        PlayerModel player = StartGame();
        var form = Add<SupportController>();
        form.PhoneOrMail.text = "me@example.com";
        // This first send has no message text, and Single below allows only one message to arrive.
        form.SendSupporMessage();
        form.MessageText.text = "The chest timer froze";
        form.SendSupporMessage();
        Until(() => Server.SupportMessages.Any(m => (int)m["PlayerId"] == player.PlayerId));
        var sent = Server.SupportMessages.Single(m => (int)m["PlayerId"] == player.PlayerId);
        Assert.Equal("me@example.com The chest timer froze", sent["PhoneOrMail"] + " " + sent["Message"]);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
