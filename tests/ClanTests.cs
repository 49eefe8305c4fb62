/*
 * Exercises the clan screens against the game's HTTP server. Other players are made with NewPlayer
 * and act only through Api calls on its routes; the local player acts through controller click
 * methods, and results are read back from the server's JSON state. Reads of that state go through
 * Saved, which deep-copies a player under Server.Gate, and direct writes to Server collections
 * take the same lock. OpenClanTab builds the clan tab's controllers and clicks the Clan tab; each
 * test calls it after StartGame and after any server setup the tab should see on first load.
 * Because the client learns of server changes asynchronously, checks mostly wait with Until rather
 * than asserting at once.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using CodeControl;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClanTests : GameTest
{
    // Other players act through the stand-in server's routes, as their own clients would.
    static string Api(string method, string path, string body = null)
    {
        using (var client = new HttpClient())
        {
            var request = new HttpRequestMessage(new HttpMethod(method), HttpBase + path);
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }
    }

    static int CreateClan(int leader, string title, int type)
    {
        // Posts the clan form for the given leader and parses the reply as the new clan's id. In
        // the tests that pass type 1, later Join calls arrive as join requests rather than
        // memberships.
        return int.Parse(Api("POST", "api/clanapi/CreatClan/?se=hi&playerId=" + leader, "{\"Title\":\"" + title + "\",\"Description\":\"d\",\"ReTtrophy\":0,\"TypeOfClane\":" + type + "}"));
    }

    /// <summary>
    /// Takes Server.Gate and deep-copies the player's JObject, so a test can read it while the
    /// server may keep changing the original.
    /// </summary>
    static JObject Saved(int playerId) { lock (Server.Gate) return (JObject)ServerPlayer(playerId).DeepClone(); }

    static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

    /// <summary>The clan tab: chat list, home panel, create form and profile, then a Clan tab click.</summary>
    static ClanInfoController OpenClanTab()
    {
        // One frame runs after the panels are added, so their start-up has happened before
        // Clanclick.
        Add<ClanController>().gameObject.AddComponent<ScrollRect>();
        Add<MainSceneContainer>();
        Add<CreateClanController>();
        Add<ClanProfileController>();
        ClanInfoController info = Add<ClanInfoController>();
        EngineLoop.RunFrames(1);
        Add<MainMenuController>().Clanclick();
        // Waits until NoClanText and ReqCard differ, which is how the tab shows it has loaded
        // either its no-clan or its in-clan view.
        Until(() => info.NoClanText.gameObject.activeSelf != info.ReqCard.gameObject.activeSelf);
        return info;
    }

    [Fact]
    public void ClanHomeShowsNoClanThenMyClan()
    {
        PlayerModel me = StartGame();
        ClanInfoController info = OpenClanTab();
        Assert.Equal("عضو قبیله ای نیستی", info.clanName.text);
        Assert.False(info.ReqCard.gameObject.activeSelf);

        // The clan is made on the server without the client knowing. The ChatClan click makes the
        // tab fetch again, after which ReqCard shows, the title is 'Lions' and the count reads 1
        // of 50.
        CreateClan(me.PlayerId, "Lions", 0);
        Message.Send(new ClickMessage { ButtonClickedName = ButtonName.ChatClan });
        Until(() => info.ReqCard.gameObject.activeSelf);
        Assert.Equal("Lions", info.clanName.text);
        Assert.Equal("1 / 50", info.onlineCount.text);
        Assert.True(ClanController.view);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void SearchOpensAClanProfileToJoinAndLeave()
    {
        PlayerModel me = StartGame();
        CreateClan(NewPlayer(), "Knights", 0);
        ClanInfoController info = OpenClanTab();
        SearchCalnController search = Add<SearchCalnController>();
        Until(() => !search.Loading.activeSelf); // the opening search on a random letter has answered
        search.SearchInputText.GetComponent<InputField>().text = "Knights";
        search.SearchClicked();
        // Waits for the search reply and a single result row before clicking it; ClanClicked fills
        // the profile, whose one member row is the clan's creator.
        Until(() => !search.Loading.activeSelf && All<SearchClanItemController>().Length == 1);
        ClanProfileController profile = All<ClanProfileController>()[0];
        All<SearchClanItemController>()[0].ClanClicked();
        Until(() => All<ClanMemberController>().Length == 1);
        Assert.True(profile.Join.gameObject.activeSelf);

        profile.JoinOnClick();
        // Joining is complete when the server has a ClanId for the player and the tab has switched
        // to its in-clan view.
        Until(() => (int?)Saved(me.PlayerId)["ClanId"] != null && info.ReqCard.gameObject.activeSelf);
        Assert.Equal(PostInClan.Member, me.Post);

        // The profile's object is switched back on before it is reopened from the tab.
        profile.gameObject.SetActive(true);
        info.ProfileClanOnclick();
        Until(() => profile.LeaveButton.gameObject.activeSelf);
        PostInClan? postOnLeave = null;
        // The listener records Post at the moment the 'Leave' message is sent, showing the model
        // is already NoClan when listeners run, not only afterwards.
        Message.AddListener("Leave", () => postOnLeave = me.Post);
        profile.LeaveClick();
        Until(() => Saved(me.PlayerId)["ClanId"].Type == JTokenType.Null && !info.ReqCard.gameObject.activeSelf);
        Assert.Equal(PostInClan.NoClan, postOnLeave);
        Assert.Equal(PostInClan.NoClan, me.Post);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void CreateClanRefusesAShortNameAndTooFewCoinsThenCreatesItWithThePickedFlagAndSavesSettings()
    {
        PlayerModel me = StartGame();
        ClanInfoController info = OpenClanTab();
        ClanImageController preview = Add<ClanImageController>();
        // FlagController is added while its object is inactive, so its preview fields are assigned
        // before Unity runs its Awake and OnEnable on activation.
        EngineLoop.RunFrames(1);
        var flagPanel = new GameObject("flags");
        flagPanel.SetActive(false);
        FlagController flags = flagPanel.AddComponent<FlagController>();
        flags.ClanImage = flags.SettingClanImage = flags.CreateClanImage = preview;
        flagPanel.SetActive(true);
        Image swatch = Add<Image>();
        swatch.sprite = new Sprite { name = "spr_pattern5" };
        // The clicked swatch's sprite name is what the preview takes on.
        flags.OnFlagClicked(swatch.gameObject);
        Assert.Equal("spr_pattern5", preview.FlagImage.GetComponent<Image>().sprite.name);

        CreateClanController create = All<CreateClanController>()[0];
        create.ClanImage = preview;
        InputField name = Add<InputField>(), description = Add<InputField>();
        description.text = "Friendly";
        // The description is set first; each end-edit handler receives the InputField itself.
        create.OnEndEditDescriotionInput(description);
        name.text = "ab";
        create.OnEndEditNameInput(name);
        // A two-letter name is refused with a warning containing the asserted fixed text.
        create.OnCreateButtomClicked();
        Assert.Contains("سه", create.WarningText.GetComponent<RtlText>().BaseText);
        // Surrounding spaces are stripped, so the clan is later stored with Title 'Lions'. With
        // 999 coins the warning names the 1000-coin cost, and 20 frames later the server still
        // shows no ClanId.
        name.text = "  Lions ";
        create.OnEndEditNameInput(name);
        me.Coins = 999;
        create.OnCreateButtomClicked();
        Assert.Contains("1000", create.WarningText.GetComponent<RtlText>().BaseText);
        EngineLoop.RunFrames(20);
        Assert.Equal(JTokenType.Null, Saved(me.PlayerId)["ClanId"].Type);

        me.Coins = 1000;
        create.OnCreateButtomClicked();
        // Exactly 1000 coins is enough; creation ends when the model's Post is Leader and the tab
        // shows the in-clan view.
        Until(() => me.Post == PostInClan.Leader && info.ReqCard.gameObject.activeSelf);
        // Server.Clans is keyed by clan id; the stored ClanImage carries the picked flag and an
        // ImageId kept for the settings check.
        JObject clan = Server.Clans[me.ClanId.Value];
        Assert.Equal("Lions", (string)clan["Title"]);
        Assert.Equal("spr_pattern5", (string)clan["ClanImage"]["Image"]);
        int imageId = (int)clan["ClanImage"]["ImageId"];

        // Settings from the profile: only the border changes; name and description stay.
        ClanSettingController settings = Add<ClanSettingController>();
        settings.ClanImage = preview;
        ClanProfileController profile = All<ClanProfileController>()[0];
        info.ProfileClanOnclick();
        Until(() => All<ClanMemberController>().Length == 1);
        profile.SettingClick();
        swatch.sprite = new Sprite { name = "spr_color7" };
        flags.OnBorderClicked(swatch.gameObject);
        settings.OnSaveChangeButtomClicked();
        // Saving waits for the new Border on the server, then checks that Description, Title and
        // ImageId did not change.
        Until(() => (string)Server.Clans[me.ClanId.Value]["ClanImage"]["Border"] == "spr_color7");
        Assert.Equal("Friendly", (string)Server.Clans[me.ClanId.Value]["Description"]);
        Assert.Equal("Lions", (string)Server.Clans[me.ClanId.Value]["Title"]);
        Assert.Equal(imageId, (int)Server.Clans[me.ClanId.Value]["ClanImage"]["ImageId"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Asks the server to add the player to the clan; in the type 1 clans below, this leaves a join
    /// request instead of a membership until someone accepts.
    /// </summary>
    static void Join(int playerId, int clan) { Api("PUT", "api/ClanApi/AddMember/?clanId=" + clan + "&playerId=" + playerId); }

    /// <summary>
    /// Posts a chat message as the player; card is raw JSON appended after Sender, e.g.
    /// ',"CardRequested":{...}', so it must start with a comma.
    /// </summary>
    static void Say(int playerId, int type, string title, string card = "")
    {
        Api("POST", "api/ClanApi/SendMessage/", "{\"MessageType\":" + type + ",\"Title\":\"" + title + "\",\"Sender\":{\"PlayerId\":" + playerId + "}" + card + "}");
    }

    [Fact]
    public void ClanChatShowsMembersLinesAndSendsMineButNotAnEmptyOne()
    {
        PlayerModel me = StartGame();
        int other = NewPlayer();
        Join(me.PlayerId, CreateClan(other, "Chatters", 0));
        Say(other, 0, "Hi all");
        OpenClanTab();
        ClanController chat = All<ClanController>()[0];
        // The member's line already on the server must appear in the chat once the tab loads.
        Until(() => All<ChatMessageController>().Any(c => c.text.text.Contains("Hi all")));

        // A whitespace-only line is not sent and stays in the input; 'Hello' is sent and comes
        // back as a chat line.
        chat.InputText.text = "   ";
        chat.ButtomSendMessagOnClick();
        Assert.Equal("   ", chat.InputText.text);
        chat.InputText.text = "Hello";
        chat.ButtomSendMessagOnClick();
        Until(() => All<ChatMessageController>().Any(c => c.text.text.Contains("Hello")));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADonationGivesOneCardAndMyRequestAsksForTheChosenCardOncePerWait()
    {
        PlayerModel me = StartGame();
        int other = NewPlayer();
        int clan = CreateClan(other, "Givers", 0);
        Join(me.PlayerId, clan);
        // The knight's CardId is read from the other player's saved cards, so the request names a
        // card the game data knows.
        int knight = (int)Saved(other)["CardsFound"].First(c => (string)c["CardName"] == "knight")["CardId"];
        Say(other, 1, "", ",\"CardRequested\":{\"CardId\":" + knight + "}");
        ClanInfoController info = OpenClanTab();
        Until(() => All<DonateMessageController>().Length == 1);
        DonateMessageController request = All<DonateMessageController>()[0];
        Assert.True(request.Donate.activeSelf);
        CardModel myKnight = me.CardsFound.First(c => c.CardName == CardName.knight);
        int copies = myKnight.UpgradeCurrentProgress, coins = me.Coins;

        // One donation moves one copy: the local and saved UpgradeCurrentProgress both drop by 1,
        // the donor gains 5 coins and the request's NumberOfCard value reaches 1.
        request.OnDnatButtomClick();
        Until(() => request.NumberOfCard.value == 1);
        Assert.Equal(copies - 1, myKnight.UpgradeCurrentProgress);
        Assert.Equal(copies - 1, (int)Saved(me.PlayerId)["CardsFound"].First(c => (string)c["CardName"] == "knight")["UpgradeCurrentProgress"]);
        Assert.Equal(coins + 5, me.Coins);

        // My own request: a row of the request list, the popup, then the chat sends it.
        CardReqPopupController popup = Add<CardReqPopupController>();
        EngineLoop.RunFrames(1);
        CardRequestItemController row = Add<CardRequestItemController>();
        row.CardModel = me.CardsFound.First(c => c.CardName == CardName.archers);
        // The row's SelectCard picks archers and the popup's SelectReqCard sends the request;
        // ReqCard is then disabled and NextRequestTime counts down from just under 8 hours, e.g.
        // '07:59...'.
        row.SelectCard();
        popup.SelectReqCard();
        Until(() => !info.ReqCard.enabled && info.NextRequestTime.text.StartsWith("07:59"));
        // A second SelectReqCard during that wait must add nothing: 50 frames later the server
        // holds exactly one Donation message from this player, for archers.
        popup.SelectReqCard();
        EngineLoop.RunFrames(50);
        lock (Server.Gate)
            Assert.Equal(new[] { "archers" }, Server.Messages.Where(m => (int)m["Sender"]["PlayerId"] == me.PlayerId && (string)m["MessageType"] == "Donation")
                .Select(m => (string)m["CardRequested"]["CardName"]));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARequestWhoseCardIsGoneShowsWithoutADonateButton()
    {
        PlayerModel me = StartGame();
        int other = NewPlayer();
        int clan = CreateClan(other, "Askers", 0);
        Join(me.PlayerId, clan);
        lock (Server.Gate) // a request whose card the game data no longer holds
            Server.Messages.Add(new JObject { ["MessageId"] = Server.NewId(), ["Title"] = "", ["MessageType"] = "Donation", ["Sender"] = Server.Summary(ServerPlayer(other)),
                ["Clan"] = clan, ["SendMessageTime"] = System.DateTime.Now, ["Show"] = true, ["CountOfDonat"] = 0 });
        OpenClanTab();
        Until(() => All<DonateMessageController>().Length == 1);
        DonateMessageController request = All<DonateMessageController>()[0];
        // The sender still shows by name ('Player' plus id), but the request has no Donate button.
        Assert.Equal("Player" + other, request.SenderName.text);
        Assert.False(request.Donate.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheRequestListIsFilledOnFirstOpenAndGetsARowForACardWonLater()
    {
        PlayerModel me = StartGame();
        // The list sits under a PlayMakerFSM object named 'requests', which receives its
        // loading-complete event and row count.
        PlayMakerFSM panel = Add<PlayMakerFSM>("requests");
        CardRequestListController list = Add<CardRequestListController>();
        list.transform.SetParent(panel.transform);
        list.ReqStats.gameObject.AddComponent<PersianTextScript>();
        Add<CardRequestItemController>().transform.SetParent(list.transform);
        EngineLoop.RunFrames(1);
        // One row per found Common or Rare card.
        int rows = me.CardsFound.Count(c => c.Rarity == CardRarity.Common || c.Rarity == CardRarity.Rare);
        Assert.Contains(StaticValue.CardReqLoadingCompleteEvent, panel.SentEvents);
        Assert.Equal(rows, panel.FsmVariables.GetFsmInt(StaticValue.CardReqCount).Value);

        // A newly won card is added on the server and the player is reloaded. Toggling the list's
        // object off and on re-runs its enable handling, which must add one row for inferno_tower.
        lock (Server.Gate) Server.AddCard(ServerPlayer(me.PlayerId), "inferno_tower", 1);
        ValueUtility.Instance.Reload(error => { });
        Until(() => ValueUtility.Instance.Loaded);
        list.gameObject.SetActive(false);
        list.gameObject.SetActive(true);
        Assert.Equal(rows + 1, panel.FsmVariables.GetFsmInt(StaticValue.CardReqCount).Value);
        Assert.Contains(All<CardRequestItemController>(), r => r.CardModel.CardName == CardName.inferno_tower);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LeaderAcceptsAndDeniesRequestsPromotesKicksAndMessagesMembers()
    {
        PlayerModel me = StartGame();
        int clan = CreateClan(me.PlayerId, "Closed", 1);
        // The client is restarted after creating the clan so that it loads the player as that
        // clan's leader.
        EngineLoop.Reset();
        me = StartGame();
        int asker = NewPlayer(), refused = NewPlayer();
        Join(asker, clan);
        Join(refused, clan);
        ClanInfoController info = OpenClanTab();
        Until(() => All<JoinRequestMessageController>().Length == 2);
        JoinRequestMessageController[] requests = All<JoinRequestMessageController>();
        // The first request, from asker, is accepted and the second is denied, so only asker gets
        // a ClanId.
        requests[0].AcceptButtonClick();
        requests[1].DenyButtonClick();
        Until(() => (int?)Saved(asker)["ClanId"] == clan && All<JoinRequestMessageController>().Length == 0);
        Assert.Equal(JTokenType.Null, Saved(refused)["ClanId"].Type);

        PlayerContoller playerPanel = Add<PlayerContoller>();
        playerPanel.ClanImage = Add<ClanImageController>();
        MessagePanelController messages = Add<MessagePanelController>();
        messages.TitleInput = Add<InputField>();
        messages.MessageInput = Add<InputField>();
        EngineLoop.RunFrames(1);
        info.ProfileClanOnclick();
        Until(() => All<ClanMemberController>().Length == 2);
        // Clicking asker's member row opens the player panel with Promote and Kick available to
        // the leader.
        All<ClanMemberController>().First(m => m.Name.GetComponent<RtlText>().BaseText == "Player" + asker).MemberOnClick();
        Assert.True(playerPanel.Promote.gameObject.activeSelf && playerPanel.Kick.gameObject.activeSelf);
        playerPanel.PromoteClick();
        // After promotion the saved Post is Elder and the panel offers Demote.
        Until(() => (string)Saved(asker)["Post"] == "Elder" && playerPanel.Demote.gameObject.activeSelf);

        All<ClanProfileController>()[0].MessageClick();
        messages.TitleInput.text = "War";
        messages.MessageInput.text = "Tonight";
        messages.SendMessageClick();
        // MessageClick opens the message panel; the title and text land in the member's
        // InboxMessages.
        Until(() => Saved(asker)["InboxMessages"].Any(m => (string)m["Title"] == "War"));

        playerPanel.KickClick();
        Until(() => Saved(asker)["ClanId"].Type == JTokenType.Null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void APlainMemberCannotActOnJoinRequestsOrOtherMembers()
    {
        PlayerModel me = StartGame();
        int leader = NewPlayer(), member = NewPlayer(), asker = NewPlayer();
        int clan = CreateClan(leader, "Strict", 1);
        Join(me.PlayerId, clan);
        // The leader accepts both this player and member so each is a plain member; asker stays a
        // pending request.
        Api("POST", "api/ClanApi/AcceptJoin/?clanId=" + clan + "&MemberId=" + me.PlayerId + "&AdminId=" + leader);
        Join(member, clan);
        Api("POST", "api/ClanApi/AcceptJoin/?clanId=" + clan + "&MemberId=" + member + "&AdminId=" + leader);
        Join(asker, clan);
        // Restart so that the client loads this player's Post as Member.
        EngineLoop.Reset();
        me = StartGame();
        Assert.Equal(PostInClan.Member, me.Post);
        OpenClanTab();
        Until(() => All<JoinRequestMessageController>().Length == 1);
        // The Accept button is disabled, yet AcceptButtonClick is still called directly; 50 frames
        // later asker has no ClanId.
        Assert.False(All<JoinRequestMessageController>()[0].AcceptButton.enabled);
        All<JoinRequestMessageController>()[0].AcceptButtonClick();

        PlayerContoller playerPanel = Add<PlayerContoller>();
        playerPanel.ClanImage = Add<ClanImageController>();
        EngineLoop.RunFrames(1);
        // Opening another member's panel as a plain member shows none of Kick, Promote or Demote.
        Message.Send(StaticValue.OnePlayerClicked, new PlayerChangeMessage { Player = Saved(member).ToObject<PlayerModel>() });
        Assert.False(playerPanel.Kick.gameObject.activeSelf || playerPanel.Promote.gameObject.activeSelf || playerPanel.Demote.gameObject.activeSelf);
        EngineLoop.RunFrames(50);
        Assert.Equal(JTokenType.Null, Saved(asker)["ClanId"].Type);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AChatLineLongerThanOneRowIsShownWhole()
    {
        PlayerModel me = StartGame();
        int other = NewPlayer();
        Join(me.PlayerId, CreateClan(other, "Traders", 0));
        // A line long enough to need more than one row; both its start and its end must appear in
        // a shown chat text.
        Say(other, 0, "Who wants to trade a knight card for two archers tonight?");
        OpenClanTab();
        Until(() => All<ChatMessageController>().Any(c => c.text.text.Contains("Who wants")));
        Assert.Contains(All<ChatMessageController>(), c => c.text.text.Contains("archers tonight?"));
    }
}
