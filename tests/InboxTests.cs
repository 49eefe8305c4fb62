/*
 * Tests the inbox badge and message panel against the test server. Messages are written straight
 * into the server's player record, and then StartValueUtility reloads the player so the client
 * sees them. Badge builds a fresh InboxButton and reports whether its Start turned the icon on.
 * Panel builds a panel with child rows and runs two frames so the panel can fill them. Together
 * the tests show that the first inbox seen, even an empty one, lights nothing, and that a message
 * newer than that one lights the badge.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class InboxTests : GameTest
{
    static void Post(PlayerModel player, string title)
    {
        // Requests change this record on the server too, so the edit is made under the server's
        // Gate lock.
        lock (Server.Gate)
            ((JArray)ServerPlayer(player.PlayerId)["InboxMessages"]).Add(new JObject { ["MessageId"] = Server.NewId(), ["Title"] = title });
    }

    static void Restart()
    {
        // This reloads the player from the server. After it, the loaded model may be a new object,
        // which is why later posts use GetPlayer and not the earlier reference.
        ValueUtility.Instance.StartValueUtility();
        Until(() => ValueUtility.Instance.Loaded);
    }

    /// <summary>The menu's inbox button, its icon hidden as in the scene; true when Start shows it.</summary>
    static bool Badge()
    {
        var button = Add<InboxButton>();
        // The icon starts hidden, so after one frame activeSelf reflects only what Start decided.
        button.NotifIcon.SetActive(false);
        EngineLoop.RunFrames(1);
        return button.NotifIcon.activeSelf;
    }

    static InboxItemController[] Panel(out InboxMessagePanelController panel, int rows)
    {
        panel = Add<InboxMessagePanelController>();
        // The empty note starts hidden, so its state afterwards is whatever the panel chose.
        panel.EmptyMessage.gameObject.SetActive(false);
        var items = Enumerable.Range(0, rows).Select(i => Add<InboxItemController>()).ToArray();
        // The rows sit under the panel as in the scene before the panel's first frames run.
        foreach (var item in items) item.transform.SetParent(panel.transform);
        EngineLoop.RunFrames(2);
        return items;
    }

    [Fact]
    public void ANewerMessageLightsTheBadgeAndTheRowsShowTheInbox()
    {
        PlayerModel player = StartGame();
        Post(player, "Hello");
        Restart();
        // On this first look the inbox holds only "Hello", so there is nothing newer yet and the
        // badge stays off.
        Assert.False(Badge());
        Post(ValueUtility.Instance.GetPlayer, "Again");
        Restart();
        Assert.True(Badge());

        InboxMessagePanelController panel;
        var rows = Panel(out panel, 3);
        // There are three rows and two messages, so the rows show the titles in order and the
        // spare third row is hidden.
        Assert.Equal(new[] { "Hello", "Again" }, rows.Take(2).Select(r => r.Title.text));
        Assert.False(rows[2].gameObject.activeSelf);
        Assert.False(panel.EmptyMessage.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnEmptyMessageListIsRememberedSoTheFirstMessageLightsTheBadge()
    {
        PlayerModel player = StartGame();
        // An empty list is set before the first look, so the later "Hello" counts as newer than
        // what was seen.
        player.InboxMessages = new List<InboxMessagModel>();
        Assert.False(Badge());
        Post(player, "Hello");
        Restart();
        Assert.True(Badge());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnEmptyInboxShowsTheEmptyNoteAndNoBadge()
    {
        StartGame();
        Assert.False(Badge());
        InboxMessagePanelController panel;
        var rows = Panel(out panel, 1);
        Assert.True(panel.EmptyMessage.gameObject.activeSelf);
        Assert.False(rows[0].gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
