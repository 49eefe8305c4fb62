using System;
using System.IO;
using HutongGames.PlayMaker;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the job tests: one stand-in server for the run, a fresh engine and save folder for
/// each test, and the first scene's persistent objects on request.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string HttpBase;
    protected static readonly int RtPort;
    readonly string saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    static GameTest()
    {
        GameServer.ServerHost.Start(out HttpBase, out RtPort);
    }

    protected GameTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = saveFolder;
        StaticValue.HostName = HttpBase;
        StaticValue.RtServerAddress = "127.0.0.1";
        StaticValue.RtServerPort = RtPort;
        StaticValue.InternetCheckerUrl = HttpBase;
        StaticValue.DataServerAddress = HttpBase + "data/";
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
    }

    protected static GameServer.Store Server { get { return GameServer.ServerHost.Current.State; } }

    /// <summary>The server's own record of a player (live: requests change it).</summary>
    protected static JObject ServerPlayer(int playerId) { return Server.Players[playerId]; }

    /// <summary>Another player, made on the server; his id.</summary>
    protected static int NewPlayer() { lock (Server.Gate) return (int)Server.NewPlayer()["PlayerId"]; }

    protected static T Add<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    protected static void Until(Func<bool> condition, double seconds = 20)
    {
        Assert.True(EngineLoop.RunUntil(condition, seconds), "timed out");
    }

    /// <summary>Enters the action on a blank FSM and runs frames until it sends an event.</summary>
    protected static PlayMakerFSM Enter(FsmStateAction action, double seconds = 20)
    {
        PlayMakerFSM fsm = FsmRunner.Enter(action);
        Until(() => fsm.SentEvents.Count > 0, seconds);
        return fsm;
    }

    /// <summary>The first scene's persistent objects, then the player loaded from the server.</summary>
    protected static PlayerModel StartGame()
    {
        Add<ValueUtility>();
        Add<PomeloScript>();
        Add<InitMarketBehavior>();
        Add<AiChatManager>();
        EngineLoop.RunFrames(2);
        ValueUtility.Instance.StartValueUtility();
        Until(() => ValueUtility.Instance.Loaded && PomeloScript.Instance.WinPercentage.Count > 0); // the data-server tables too
        return ValueUtility.Instance.GetPlayer;
    }
}
