using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.GameStructure.Levels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset engine (no objects, empty prefs) on the example's scenes, and fails
/// if any Unity message threw, unless the test cleared the log after an expected error.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static readonly List<(string text, LogType type)> Log = new List<(string, LogType)>();

    static SceneTest()
    {
        Application.logMessageReceived += (text, stack, type) => Log.Add((text, type));
    }

    protected SceneTest()
    {
        Host.Reset();
        Log.Clear();
    }

    public void Dispose() => Assert.DoesNotContain(Log, l => l.type == LogType.Exception);

    protected static bool Logged(string text) => Log.Any(l => l.text.Contains(text));
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static int Coins => GameDataManager.Instance.GetCoins();
    protected static int Score => LevelManager.Instance.Level.Score;
    protected static string TextOf(GameObject go) => go.GetComponent<Text>().text;
    protected static GameObject Body(GameObject tadpole) => tadpole.GetComponentInChildren<Sperm>().gameObject;

    /// <summary>The title scene, then the arcade scene (or the given one); the player swims up to the ready point and starts.</summary>
    protected static GameLoop Play(Action scene = null)
    {
        Scenes.Title();
        (scene ?? Scenes.Arcade)();
        Assert.True(Host.RunUntil(() => GameLoop.Instance.ReadyUI.activeSelf, 10));
        GameLoop.Instance.StartGame();
        Host.Run(0.5f);
        return GameLoop.Instance;
    }

    /// <summary>What the physics sends when two colliders start to overlap, one of them a trigger.</summary>
    protected static void Touch(GameObject a, GameObject b)
    {
        a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
        b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
    }

    protected static GameObject Spawn(GameObject prefab) => UnityEngine.Object.Instantiate(prefab, new Vector3(0, 500), Quaternion.identity);

    /// <summary>The first object of type T above the player.</summary>
    protected static T Ahead<T>(GameLoop loop) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().Where(c => c.transform.position.y > loop.Player.transform.position.y + 1).OrderBy(c => c.transform.position.y).First();
}
