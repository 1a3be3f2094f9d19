// Stand-in for the GameFramework plug-in: the singleton base, the game manager with its worlds,
// levels and player, the level manager, the free prize timer, the background music switch, the
// localised texts (read from the project's Localisation data) and the dialog. Written from the
// project's calls; only what the project uses.
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Levels;
using UnityEngine;

namespace GameFramework.GameObjects.Components
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        public static T Instance { get; private set; }

        /// <summary>The first instance is kept; a later one destroys its game object.</summary>
        protected virtual void Awake()
        {
            if (Instance != null && Instance != this) Destroy(gameObject);
            else Instance = this as T;
        }
    }
}

namespace GameFramework.GameObjects.Managers { }

namespace GameFramework.GameStructure
{
    public class GameItem : UnityEngine.Object
    {
        public int Number;
        public string Name;
    }

    public class World : GameItem
    {
        public GameItemManager<Level> Levels;
    }

    public class GameItemManager<T> where T : GameItem
    {
        public List<T> Items = new List<T>();
        public T Selected { get; private set; }
        public T GetItem(int number) => Items.Find(i => i.Number == number);
        public void SetSelected(int number) => Selected = GetItem(number);
    }

    public class Player
    {
        public int Lives, Score, Coins;
        public void AddCoins(int coins) => Coins += coins;
    }

    /// <summary>Kept across scenes. Makes WorldCount worlds of LevelCount levels each, numbered from 1.</summary>
    public class GameManager : Singleton<GameManager>
    {
        public int WorldCount = 1, LevelCount = 10;
        public Player Player { get; private set; }
        public GameItemManager<World> Worlds { get; private set; }
        public GameItemManager<Level> Levels { get; set; }
        AudioSource effects;

        protected override void Awake()
        {
            base.Awake();
            if (Instance != this) return;
            DontDestroyOnLoad(gameObject);
            Player = new Player();
            Worlds = new GameItemManager<World>();
            for (int w = 1; w <= WorldCount; w++)
            {
                var levels = new GameItemManager<Level>();
                for (int l = 1; l <= LevelCount; l++) levels.Items.Add(new Level { Number = l, Name = "Level " + l, name = "World" + w + "Level" + l });
                Worlds.Items.Add(new World { Number = w, Name = "World " + w, name = "World" + w, Levels = levels });
            }
            effects = gameObject.AddComponent<AudioSource>();
        }

        public void PlayEffect(AudioClip clip) => effects.PlayOneShot(clip);
    }
}

namespace GameFramework.GameStructure.Levels
{
    public class Level : GameStructure.GameItem
    {
        public int Score;
        public void AddPoint() => Score++;
        public void AddPoints(int points) => Score += points;
    }

    /// <summary>Runs the selected level of GameManager from Start until GameOver.</summary>
    public class LevelManager : Singleton<LevelManager>
    {
        public Level Level { get; private set; }
        public bool IsLevelRunning { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Level = GameStructure.GameManager.Instance.Levels.Selected;
        }

        void Start() => IsLevelRunning = true;

        public void GameOver(bool isWon)
        {
            IsLevelRunning = false;
            Debug.Log("Level " + Level.Name + (isWon ? " won" : " lost") + " with score " + Level.Score);
        }
    }
}

namespace GameFramework.GameStructure.InAppPurchasing { }
namespace GameFramework.GameStructure.EventLog { }

namespace GameFramework.FreePrize.Components
{
    /// <summary>Keeps when the next free prize is due.</summary>
    public class FreePrizeManager : Singleton<FreePrizeManager>
    {
        public float CountdownSeconds = 600;
        public DateTime NextFreePrizeAvailable { get; private set; } = DateTime.MaxValue;

        public void MakePrizeAvailable() => NextFreePrizeAvailable = DateTime.UtcNow;
        public void StartNewCountdown() => NextFreePrizeAvailable = DateTime.UtcNow.AddSeconds(CountdownSeconds);
    }
}

namespace GameFramework.Audio.Components
{
    /// <summary>Plays the AudioSource beside it while enabled.</summary>
    public class StartStopBackgroundMusic : MonoBehaviour
    {
        void OnEnable() => GetComponent<AudioSource>().Play();
        void OnDisable() => GetComponent<AudioSource>().Stop();
    }
}

namespace GameFramework.Localisation
{
    /// <summary>Texts from the project's Localisation data: a header line, then one "key,text" line each.</summary>
    public static class GlobalLocalisation
    {
        static Dictionary<string, string> texts;

        public static string GetText(string key, string language = null, bool missingReturnsNull = false)
        {
            texts ??= Resources.Load<TextAsset>("Localisation").text.Split('\n').Skip(1)
                .Select(l => l.Trim().Split(',', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
            return texts.TryGetValue(key, out var text) ? text : missingReturnsNull ? null : key;
        }
    }
}

namespace GameFramework.UI.Dialogs.Components
{
    /// <summary>A dialog whose Target holds its content: Show opens it, DoneCancel closes it.</summary>
    public class DialogInstance : MonoBehaviour
    {
        public enum DialogButtonsType { Custom }

        public GameObject Target;

        public void Show(string title, string titleKey, string text, string textKey, string text2, string text2Key,
            Sprite sprite, Action<DialogInstance> doneCallback, bool modal, DialogButtonsType dialogButtons, string[] buttonKeys)
        {
            Target.SetActive(true);
        }

        public void DoneCancel()
        {
            Target.SetActive(false);
        }
    }
}
