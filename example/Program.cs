// The example: starts the title scene, claims the free prize and buys a lucky draw, then plays one
// whole arcade run as a player would (start when ready, steer for the rings with the input axis,
// resume after each respawn, continue after a trophy, exit the game-over dialog) and prints it.
// Given a level number (`dotnet run --project example -- 6`), it plays that level game scene instead,
// which ends at its egg: once the trophy has been revealed the run is ended as won.
using System;
using System.Linq;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.UI.Dialogs.Components;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Title();
        Host.Step();
        Say("title scene: " + GameDataManager.Instance.GetCoins() + " coins");
        UnityEngine.Object.FindObjectOfType<FreePrizeButton>().Click();
        Say("free prize claimed: " + GameDataManager.Instance.GetCoins() + " coins");
        var shop = UnityEngine.Object.FindObjectOfType<ShopUI>();
        shop.OpenUI();
        shop.BuyLuckyDraw();
        Host.Run(7);
        Say("lucky draw: pacifier " + TadpolesManager.Instance.Pacifiers.IndexOf(TadpolesManager.Instance.CurrentPacifier) + " won, " + GameDataManager.Instance.GetCoins() + " coins");
        if (args.Length > 0) Scenes.Level(int.Parse(args[0]));
        else Scenes.Arcade();
        Say((args.Length > 0 ? "level " + args[0] : "arcade") + " scene: " + AITadpoleManager.Instance.AITadpolePrefabs.Count + " AI tadpoles, " + GameManager.Instance.Player.Lives + " lives");
        Play(600);
    }

    /// <summary>
    /// Plays until the game-over dialog is exited, for at most the given seconds. Each life ends in
    /// the right wall after eight scores.
    /// </summary>
    public static void Play(float seconds)
    {
        var loop = GameLoop.Instance;
        var over = UnityEngine.Object.FindObjectOfType<PreGameOver>().GetComponent<DialogInstance>();
        var won = UnityEngine.Object.FindObjectOfType<ShowWonTrophyDialog>();
        var player = GameManager.Instance.Player;
        int score = 0, coins = player.Coins, lives = player.Lives, scores = 0;
        float continueAt = -1;
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            Host.Step();
            var level = LevelManager.Instance.Level;
            if (level.Score != score) Say("score " + level.Score + ", multiplier x" + loop.GetMultiplier() + ", " + ++scores + " this life");
            if (player.Coins != coins) Say("coin picked up: " + player.Coins + " coins");
            if (player.Lives < lives) Say("died: " + player.Lives + " lives left");
            score = level.Score;
            coins = player.Coins;
            lives = player.Lives;
            if (loop.ReadyUI.activeSelf)
            {
                Say("ready: start");
                loop.StartGame();
            }
            if (loop.RespawnUI.activeSelf)
            {
                Say("respawned: resume");
                loop.ResumePlayerAfterRespawn();
                scores = 0;
            }
            if (continueAt < 0 && won.WonButton.activeInHierarchy) continueAt = Time.time + 7;
            if (continueAt >= 0 && Time.time >= continueAt)
            {
                bool end = loop.LevelGameMode == GameLoop.GameModes.Level;
                Say("trophy revealed, " + TrophyManager.Instance.NumberOfTrophyOwned() + " owned: " + (end ? "game over" : "continue"));
                if (end) UnityEngine.Object.FindObjectOfType<GameOverButton>().GameWon();
                else UnityEngine.Object.FindObjectOfType<ContinueButton>().Continue();
                continueAt = -1;
            }
            if (over.Target.activeSelf)
            {
                Say("game over: " + loop.GetTotalCoinWon() + " coins won, exit");
                over.GetComponent<PreGameOver>().Exit();
                Say("coins paid: " + GameDataManager.Instance.GetCoins() + " coins");
                return;
            }
            Steer(loop.Player, scores >= 8);
        }
    }

    /// <summary>Sets the input axis to head for the next ring's centre, or for the right wall.</summary>
    static void Steer(GameObject player, bool crash)
    {
        var p = player.transform.position;
        var ring = UnityEngine.Object.FindObjectsOfType<ScoreRing>().Where(r => r.transform.position.y > p.y + 0.5f).OrderBy(r => r.transform.position.y).FirstOrDefault();
        float x = crash ? 20 : ring != null ? ring.transform.position.x : 0;
        float dy = ring != null ? Math.Max(ring.transform.position.y - p.y, 3) : 10;
        float wanted = Mathf.Atan2(p.x - x, dy) * Mathf.Rad2Deg;
        Input.SetAxis("Horizontal", Mathf.Clamp((Mathf.DeltaAngle(0, player.transform.eulerAngles.z) - wanted) / 20, -1, 1));
    }

    static void Say(string text) => Console.WriteLine(Time.time.ToString("0.00").PadLeft(7) + "s  " + text);
}
