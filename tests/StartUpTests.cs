using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using BestHTTP;
using EazyTools.SoundManager;
using FyberPlugin;
using HutongGames.PlayMaker;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartUpTests : GameTest
{
    static GameObject Canvas() { return new GameObject("Canvas") { tag = "Canvas" }; }

    // The player as the next state finds it: the state is left when the action sends its event.
    class WatchedLogin : Login { public PlayerModel Seen; public override void OnExit() { Seen = ValueUtility.Instance.GetPlayer; } }
    class WatchedLoginPlayer : LoginPlayer { public string PhoneSeen; public override void OnExit() { PhoneSeen = ValueUtility.Instance.GetPlayer.Phone; } }

    [Fact]
    public void IntroIsShownTwiceThenSkippedToLoading()
    {
        // Three starts with a Reset between them; only the third loads scn_loading, so the count
        // of intros shown outlives a Reset.
        for (int start = 1; start <= 3; start++)
        {
            EngineLoop.Reset();
            Add<IntroSceneManager>();
            EngineLoop.RunFrames(2);
            Assert.Equal(start == 3, SceneManager.LoadedScenes.Contains("scn_loading"));
        }
    }

    [Fact]
    public void NewPlayerIsCreatedThenTheSavedIdIsSentOnTheNextStart()
    {
        PlayerModel player = StartGame();
        Assert.True(player.PlayerId > 0);
        // A new player gets eight battle cards.
        Assert.Equal(8, ValueUtility.Instance.BattleCards().Count);
        // Waits for the opponent and attack lists to fill before the clock is timed.
        Until(() => PomeloScript.Instance.OppDictionary.Count > 0 && PomeloScript.Instance.AttackCharacters.Count > 0);
        DateTime clock = ValueUtility.Instance.TimeNow;
        // A hundred frames must move the game clock forward.
        EngineLoop.RunFrames(100);
        Assert.True(ValueUtility.Instance.TimeNow > clock);

        EngineLoop.Reset();
        // After a Reset the saved id is sent, so the same player comes back.
        PlayerModel again = StartGame();
        Assert.Equal(player.PlayerId, again.PlayerId);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void NewPlayerIsCreatedWhenTheAdminSettingCannotBeRead()
    {
        string assets = Application.streamingAssetsPath;
        // Admin ids are emptied and streaming assets pointed at a missing folder, so the admin
        // setting cannot be read; a new player must still be made.
        StaticValue.AdminID = new Dictionary<string, string>();
        Application.streamingAssetsPath = Path.Combine(Application.persistentDataPath, "none");
        try
        {
            Assert.True(StartGame().PlayerId > 0);
        }
        finally
        {
            // Restored in finally so that later tests see the real path.
            Application.streamingAssetsPath = assets;
        }
    }

    [Fact]
    public void VeteranStartCancelsTheTrainingNotification()
    {
        PlayerModel player = StartGame();
        // Arena level 1 on the server makes the second start a veteran one; the write is made
        // under Server.Gate.
        lock (Server.Gate) ServerPlayer(player.PlayerId)["ArenaLevel"] = 1;
        EngineLoop.Reset();
        int logged = NotificationManager.Log.Count;
        StartGame();
        // Only entries logged by the second start are compared, and they must be exactly the one
        // cancel entry.
        Assert.Equal(new[] { "cancel -1" }, NotificationManager.Log.GetRange(logged, NotificationManager.Log.Count - logged));
    }

    [Fact]
    public void LogInWithPhoneAndPasswordSavesTheAccount()
    {
        PlayerModel player = StartGame();
        lock (Server.Gate)
        {
            // The server record gets the credentials and 31 coins, a value the fresh local player
            // does not have, so the coins seen show whose data was loaded.
            ServerPlayer(player.PlayerId)["Phone"] = "09120000031";
            ServerPlayer(player.PlayerId)["Password"] = "pw31";
            ServerPlayer(player.PlayerId)["Coins"] = 31;
        }
        var login = new WatchedLogin { Phone = "09120000031", Password = "pw31" };
        Assert.Equal("Success", Enter(login).SentEvents[0]);
        Assert.Equal(31, login.Seen.Coins); // the next state finds the logged-in player
        // Both the password and the player id are saved locally.
        Assert.Equal("pw31", ES2.Load<string>(StaticValue.PassSaveAddress));
        Assert.Equal(player.PlayerId, ES2.Load<int>(StaticValue.PlayerSaveAddress));
    }

    [Fact]
    public void LogInFailsOnAnEmptyFieldOrAWrongPassword()
    {
        StartGame();
        // A phone of only a space counts as empty.
        Assert.Equal("Failed", Enter(new Login { Phone = " ", Password = "pw" }).SentEvents[0]);
        Assert.Equal("Failed", Enter(new Login { Phone = "09120000032", Password = "wrong" }).SentEvents[0]);
    }

    [Fact]
    public void LinkPhoneAndPasswordThenLogOut()
    {
        PlayerModel player = StartGame();
        // Linking writes the phone to the server record and the password to the local player.
        Assert.Equal("Success", Enter(new LoginPlayer { PlayerPhone = "09120000041", PlayerPassword = "pw41" }).SentEvents[0]);
        Assert.Equal("09120000041", (string)ServerPlayer(player.PlayerId)["Phone"]);
        Assert.Equal("pw41", ValueUtility.Instance.GetPlayer.Password);

        player.Setting.LinkToMobile = true;
        // Logging out clears the mobile link flag set just before.
        Assert.Equal("Success", Enter(new LogOut()).SentEvents[0]);
        Assert.False(player.Setting.LinkToMobile);
    }

    [Fact]
    public void ChangingThePhoneAloneKeepsThePassword()
    {
        PlayerModel player = StartGame();
        Enter(new LoginPlayer { PlayerPhone = "09120000051", PlayerPassword = "pw51" });
        // A password of one space leaves the old one on the server while the phone changes.
        var change = new WatchedLoginPlayer { PlayerPhone = "09120000052", PlayerPassword = " " };
        Assert.Equal("Success", Enter(change).SentEvents[0]);
        Assert.Equal("09120000052", change.PhoneSeen);
        Assert.Equal("pw51", (string)ServerPlayer(player.PlayerId)["Password"]);
    }

    [Fact]
    public void SettingsAreToggledAndSavedOnTheServer()
    {
        PlayerModel player = StartGame();
        var settings = Add<SettingController>();
        EngineLoop.RunFrames(1);
        // Music and notifications are toggled off from their defaults; SFX stays on.
        settings.MusicClick();
        settings.NotifClick();
        settings.SaveChange();
        JToken saved = ServerPlayer(player.PlayerId)["Setting"];
        // saved is the Setting token read once; the wait ends when its Music flag reads false.
        Until(() => !(bool)saved["Music"]);
        Assert.False((bool)saved["Notifications"]);
        Assert.True((bool)saved["SFX"]);

        // ChangeSettings sets all four flags at once, and the record is read again for each check.
        Enter(new ChangeSettings { Music = true, SFX = false, Notifications = true, LinkToAcccount = false });
        Until(() => (bool)ServerPlayer(player.PlayerId)["Setting"]["Music"]);
        Assert.False((bool)ServerPlayer(player.PlayerId)["Setting"]["SFX"]);
        Assert.True((bool)ServerPlayer(player.PlayerId)["Setting"]["Notifications"]);
    }

    [Fact]
    public void SettingsChangeThatFailsIsReportedOnce()
    {
        StartGame();
        StaticValue.HostName = "http://127.0.0.1:1/";
        // With the host unreachable, ten frames pass, and the action must have sent exactly one
        // failure event.
        PlayMakerFSM fsm = Enter(new ChangeSettings { Music = true, SFX = true, Notifications = true, LinkToAcccount = false });
        EngineLoop.RunFrames(10);
        Assert.Equal(new[] { "Faield" }, fsm.SentEvents);
    }

    [Fact]
    public void SoundsObeyTheSettings()
    {
        PlayerModel player = StartGame();
        // With music and SFX off, none of the four plays below may reach the sound manager.
        player.Setting.Music = false;
        player.Setting.SFX = false;
        AudioClip clip = Resources.Load<AudioClip>("click");
        int played = SoundManager.Played.Count;
        var music = Add<BackgroundMusic>();
        music.StartPlay();
        FsmRunner.Enter(new PlayMusic { clip = new FsmObject { Value = clip } });
        FsmRunner.Enter(new PlaySFX { clip = new FsmObject { Value = clip } });
        FsmRunner.Enter(new PlaySFXinUI { clip = new FsmObject { Value = clip } });
        Assert.Equal(played, SoundManager.Played.Count);

        // Music is turned back on and the intro scene loaded; with SFX still off, two more plays
        // are counted.
        player.Setting.Music = true;
        music.StartPlay();
        SceneManager.LoadScene("scn_intro");
        EngineLoop.RunFrames(1);
        FsmRunner.Enter(new PlaySFXinUI { clip = new FsmObject { Value = clip } });
        Assert.Equal(played + 2, SoundManager.Played.Count);
    }

    [Fact]
    public void LostConnectionPausesTheGameAndItsReturnReloadsTheMenu()
    {
        StartGame();
        Canvas();
        var pause = Add<PauseComponent>();
        // The checker starts with an unreachable URL, so its first check fails, shows its popup
        // and pauses the game.
        StaticValue.InternetCheckerUrl = "http://127.0.0.1:1/";
        var checker = Add<InternetChecker>();
        Until(() => checker.isPopupShown);
        Assert.True(pause.IsPaused);

        // The network comes back: the checker reuses the request it made at Start.
        StaticValue.InternetCheckerUrl = HttpBase;
        ((HTTPRequest)typeof(InternetChecker).GetField("httpRequest", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(checker)).Uri = new Uri(HttpBase);
        // Changing the static URL alone does not reach the request already made, so its private
        // Uri is rewritten first; the restart then loads the menu scene and hides the popup.
        checker.RestartChecking();
        Until(() => SceneManager.LoadedScenes.Contains("scn_loading_menu"));
        Assert.False(checker.isPopupShown);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ServerErrorShowsOnePopupAndResetGameReloads()
    {
        StartGame();
        Canvas();
        var pause = Add<PauseComponent>();
        var handler = Add<DTErrorHandler>();
        Add<InternetChecker>();
        var settings = Add<SettingController>();
        EngineLoop.RunFrames(1);
        // The host is broken after the first frame, so the SaveChange request fails and the error
        // handler shows its popup and pauses the game.
        StaticValue.HostName = "http://127.0.0.1:1/";
        settings.SaveChange();
        Until(() => handler.isPopupShown);
        Assert.True(pause.IsPaused);

        // ResetGame unpauses at once, before the menu scene finishes loading.
        handler.ResetGame();
        Assert.False(pause.IsPaused);
        Until(() => SceneManager.LoadedScenes.Contains("scn_loading_menu"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MarketIsInitializedAndSwitched()
    {
        StartGame();
        Assert.Equal("onMarketInitialized", Enter(new InitializeMarketAction()).SentEvents[0]);
        var toggle = Add<Toggle>();
        var change = toggle.gameObject.AddComponent<ChangeMarket>();
        EngineLoop.RunFrames(1);
        // Switching the toggle on selects Myket, which shows no progress; SamanKish below shows
        // it.
        toggle.isOn = true;
        change.ChangeMarketType();
        Assert.Equal(StoresName.Myket, InitMarketBehavior.Instance.PublishingMarket);
        var progress = new ShowMarketProgress();
        FsmRunner.Enter(progress);
        Assert.False(progress.showProgress.Value);

        InitMarketBehavior.Instance.PublishingMarket = StoresName.SamanKish;
        Assert.Equal("onMarketInitialized", Enter(new InitializeMarketAction()).SentEvents[0]);
        FsmRunner.Enter(progress);
        Assert.True(progress.showProgress.Value);
    }

    [Fact]
    public void MarketStateEnteredAgainSendsItsEvent()
    {
        StartGame();
        var market = new InitializeMarketAction { onMarketInitialized = new FsmEvent("MarketReady") };
        // The same action is entered twice, and the second entry must still send its event.
        Enter(market);
        Assert.Equal("MarketReady", Enter(market).SentEvents[0]);
    }

    [Fact]
    public void AnalyticsPushDeepLinksAndAdsStart()
    {
        PlayerModel player = StartGame();
        var analytics = Add<InitializeAnalyticsBehavior>();
        analytics.useGoogleAnalytics = true;
        // The behaviour gets a child named GA before its first frame runs.
        new GameObject("GA").transform.SetParent(analytics.transform);
        Add<PushNotificationInitializer>();
        Add<BranchBehaviorScript>();
        Add<FyberHandler>();
        EngineLoop.RunFrames(1);
        Assert.Equal(player.PlayerId.ToString(), Fyber.StartedUserId);
        var owner = new GameObject("Analytics");
        var ga = new GameObject("GA");
        ga.transform.SetParent(owner.transform);
        // InitializeAnalytics with Google Analytics off, on an owner whose child is GA, must
        // deactivate that child.
        FsmRunner.Enter(new InitializeAnalytics { useGoogleAnalytics = false }, owner);
        FsmRunner.Enter(new AdsInitializer { AppId = "app" });
        FsmRunner.Enter(new FAnalyticsLogEventAction { customEventName = "opened" });
        EngineLoop.RunFrames(2);

        // Both the analytics user id and the ad SDK's started user id take the player id, and the
        // logged event shows up among the hits.
        Assert.Equal(player.PlayerId.ToString(), Analytics.gua.userID);
        Assert.False(ga.activeSelf);
        Assert.Contains(Analytics.gua.Hits, h => h.Contains("opened"));
        Assert.True(OneSignal.Initialized);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
