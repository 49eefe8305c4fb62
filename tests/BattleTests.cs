using System.Linq;
using System.Reflection;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle (J37-J42): the arena scene's objects as the scene holds them, then the match.</summary>
public class BattleTests : GameTest
{
    static CharactersObjects objects;

    static T AddTo<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    /// <summary>The arena scene: the holder, board, panels and bars; the level controller's object inactive.</summary>
    static GameObject BuildArena()
    {
        CharactersList.characters.Clear();
        PomeloScript.Instance.IsArenaScene = true;
        Add<Pause>();
        Add<TilesObjects>();
        objects = Add<CharactersObjects>();
        objects.MatchMaking = Add<FakeLoading>("MatchMaking").gameObject;
        AddTo<PlayMakerFSM>(objects.MatchMaking);
        objects.BattleMenu.transform.Find("PlayerTowerHitpoint");
        objects.BattleMenu.transform.Find("EnemyTowerHitpoint");
        var shake = Add<PlayMakerFSM>();
        shake.FsmName = "ShakeElixir";
        shake.transform.SetParent(objects.BattleHUD.transform);
        AddTo<DarkElixir>(objects.SpellPanel);
        AddTo<ProEnergyBar>(objects.PlayerEnergyBar);
        AddTo<ProEnergyBar>(objects.EnemyEnergyBar);
        objects.gameChat = Add<GameChat>();
        Add<Animator>("ChatPanel");
        Add<Slider>("ElixirPanel");
        Add<Text>("ElixirCounter");
        Add<PlayMakerFSM>("CardAnalytics");
        foreach (var slot in new[] { "Card1", "Card2", "Card3", "Card4", "NextCard" }) Add<Transform>(slot);
        var level = new GameObject("LevelController");
        new GameObject("BulletsParent").transform.SetParent(level.transform);
        level.SetActive(false);
        level.AddComponent<LevelController>();
        objects.levelControllerGO = level;
        return level;
    }

    /// <summary>An AI match started and the opening hand shown, as the matchmaking panel's graph does.</summary>
    static LevelController StartAIBattle()
    {
        StartGame();
        BuildArena();
        PomeloScript.Instance.StartAIBattle();
        Until(() => objects.levelControllerGO.activeSelf);
        var level = objects.levelController;
        Add<DragAndDropCard>();
        level.StartCoroutine(level.ShowCards());
        EngineLoop.RunFrames(60);
        return level;
    }

    static LevelCardController Hand(CardName name)
    {
        return Object.FindObjectsOfType<LevelCardController>().First(c => c.getModel().Card.Model.CardName == name);
    }

    /// <summary>Pointer down on a hand card, drag to a board point, release.</summary>
    static void Drag(LevelCardController card, float x, float y)
    {
        Object.FindObjectOfType<DragAndDropCard>().GetPointedCard(card.gameObject);
        Input.mousePosition = new Vector3(x, y, 0);
        EngineLoop.RunFrames(2);
        Input.MouseUp[0] = true;
        EngineLoop.RunFrames(2);
    }

    static CharacterModel[] Units(CharacterType side)
    {
        return CharactersList.GetList().Where(c => c.CharacterType == side).ToArray();
    }

    [Fact]
    public void AIMatchIsFoundAndTheLevelStarts()
    {
        StartGame();
        BuildArena();
        PomeloScript.Instance.StartAIBattle();
        Until(() => objects.levelControllerGO.activeSelf);
        Assert.True(PomeloScript.Instance.IsBattleStarted && PomeloScript.Instance.IsAIActive);
        Assert.Equal(8, PomeloScript.Instance.EnemyDeck.Count);
        Assert.Equal(objects.MatchMaking.GetComponent<FakeLoading>().Slider.maxValue, objects.MatchMaking.GetComponent<FakeLoading>().Slider.value);
        Assert.Contains("StartGame", objects.MatchMaking.GetComponent<PlayMakerFSM>().SentEvents);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
public class BattleProbe : GameTest
{
    [Fact]
    public void Probe()
    {
        var t = typeof(BattleTests);
        var level = (LevelController)t.GetMethod("StartAIBattle", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        var card = Object.FindObjectsOfType<LevelCardController>().First(c => c.getModel().Card.Model.Type == CardType.Troop);
        t.GetMethod("Drag", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { card, -0.5f, 0f });
        objects().enemyController.OpponentAction(CardName.knight, 5, 2, 0);
        EngineLoop.RunFrames(60);
        Assert.Empty(EngineLoop.Exceptions);
    }
    static CharactersObjects objects() { return CharactersObjects.Instance; }
}
