using System.Collections.Generic;
using System.Linq;
using GameFramework.Audio.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.UI.Dialogs.Components;
using PrefsEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Object here is UnityEngine.Object, so a comparison such as first == null is also true for an
/// object that has been destroyed but is still referenced.
/// </summary>
public class GameTests : SceneTest
{
    [Fact]
    public void GameStartSpawnsThePlayerWhoSwimsUpToTheReadyPoint()
    {
        Scenes.Title();
        Scenes.Arcade();
        var loop = GameLoop.Instance;
        var player = loop.Player;
        Assert.Equal((2, 0), (GameManager.Instance.Player.Lives, Score));
        Assert.StartsWith("Tadpole0", player.name);
        Assert.Equal(-20, player.transform.position.y);
        Assert.Equal(12, Camera.main.orthographicSize);
        // Loading the arcade scene leaves the first-run flag at 1 and the default maximum engine
        // force of 150 in the secure prefs.
        Assert.Equal((1, 150f), (SecurePlayerPrefs.GetInt("isFirstTimerunng"), SecurePlayerPrefs.GetFloat("MaxEngine")));
        // Chunks are sorted bottom to top. The first is the scene's own FirstChunk, the next two
        // are clones of the Rings and Coins prefabs, and five are live in all.
        var chunks = Object.FindObjectsOfType<Chunk>().OrderBy(c => c.transform.position.y).ToArray();
        Assert.Equal(new[] { "FirstChunk", "Rings(Clone)", "Coins(Clone)" }, chunks.Take(3).Select(c => c.name));
        Assert.Equal(5, chunks.Length);
        // Each chunk overlaps the one below by half a unit: the top of chunk 0's collider minus
        // 0.5 must equal the bottom of chunk 1's collider, to three decimal places.
        Assert.Equal(chunks[0].GetComponent<Collider2D>().bounds.max.y - 0.5f, chunks[1].GetComponent<Collider2D>().bounds.min.y, 3);
        Assert.True(Host.RunUntil(() => loop.ReadyUI.activeSelf, 10));
        // At the ready point the player waits above y = 0 and does not move: its y is unchanged
        // after half a second.
        float y = player.transform.position.y;
        Host.Run(0.5f);
        Assert.Equal(8, Camera.main.orthographicSize);
        Assert.True(y > 0 && y == player.transform.position.y);
        // StartGame hides the ready UI and sets the player swimming. After one second it is more
        // than 5 units higher, and the camera is within 0.6 units of it vertically.
        loop.StartGame();
        Host.Run(1);
        Assert.False(loop.ReadyUI.activeSelf);
        Assert.True(player.transform.position.y > y + 5);
        Assert.InRange(Camera.main.transform.position.y - player.transform.position.y, -0.6f, 0.6f);
    }

    [Fact]
    public void PassedChunksAreReplacedOnTopAndEverythingShiftsBackToZero()
    {
        var loop = Play();
        var first = loop.FirstChunk;
        float shift = 0;
        for (int i = 0; i < 900 && shift == 0; i++)
        {
            float y = loop.Player.transform.position.y;
            // Each AI tadpole's y is recorded before the step so that its drop can be compared
            // with the player's.
            var ai = AITadpoleManager.Instance.AITadpoles.ToDictionary(a => a, a => a.transform.position.y);
            Host.Step();
            // Five chunks must be live after every single frame, so a passed chunk has to be
            // replaced within that same frame.
            Assert.Equal(5, Object.FindObjectsOfType<Chunk>().Length);
            if (loop.Player.transform.position.y >= y - 10) continue;
            shift = y - loop.Player.transform.position.y;
            // After the shift the player is between 0 and 0.5, and each AI has dropped by the same
            // amount, give or take half a unit. Example: a player going from 60.2 to 0.2 gives a
            // shift of 60, so an AI that was at 65 must land between 4.5 and 5.5.
            Assert.InRange(loop.Player.transform.position.y, 0, 0.5f);
            Assert.All(ai, a => Assert.InRange(a.Value - shift - a.Key.transform.position.y, -0.5f, 0.5f));
        }
        // A shift above 50 shows the reset happened far up, and by then the first chunk has been
        // destroyed.
        Assert.True(shift > 50);
        Assert.True(first == null);
    }

    [Fact]
    public void SteeringTurnsThePlayerAndPausingStopsIt()
    {
        var loop = Play();
        var player = loop.Player.transform;
        // Holding Horizontal at 1 turns the player clockwise, past -5 degrees, and moves it right
        // of x = 0.1 within half a second.
        Input.SetAxis("Horizontal", 1);
        Host.Run(0.5f);
        Assert.True(Mathf.DeltaAngle(0, player.eulerAngles.z) < -5);
        Assert.True(player.position.x > 0.1f);
        // PausePlayer freezes the player in place and zeroes the CarController's Steering, even
        // though the axis is still held.
        loop.PausePlayer();
        var at = player.position;
        Host.Run(0.5f);
        Assert.Equal(at, player.position);
        Assert.Equal(0, loop.Player.GetComponent<CarController>().Steering);
    }

    [Fact]
    public void RingCentreRaisesTheMultiplierAndOutsideResetsIt()
    {
        var loop = Play();
        // Vibration is turned on so that the perfect pass also logs the Vibrate call checked
        // below.
        MyGameManager.Instance.IsVibrationOn = true;
        var gui = GUIManager.Instance;
        var ring = Ahead<ScoreRing>(loop);
        // Placing the player one unit below the next ring ahead makes it swim through the centre
        // within 0.15 s.
        loop.Player.transform.position = ring.transform.position - new Vector3(0, 1);
        int score = Score;
        Host.Run(0.15f);
        // A centre pass raises the multiplier to 2 and scores 2. The later miss scores 1 more, so
        // the total ends at score + 3.
        Assert.Equal((2, score + 2), (loop.GetMultiplier(), Score));
        Assert.Equal("x 2", TextOf(gui.MultiplierText));
        // The perfect pass gives the score text a blue outline of size 2 and an iTween, and slows
        // time to half speed. Time is back to 1 after a further 0.4 s.
        Assert.Equal((new Color(0, 0, 1), 2f), (gui.ScoreText.GetComponent<CustomOutline>().effectColor, gui.ScoreText.GetComponent<CustomOutline>().m_size));
        Assert.NotNull(gui.ScoreText.GetComponent<iTween>());
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(Logged("play once Perfect") && Logged("Vibrate"));
        // The hit turns the ring's collider object off, and the ring then grows past scale 1.2.
        Assert.False(ring.RingCollider.activeSelf);
        Host.Run(0.4f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(ring.transform.localScale.x > 1.2f);

        ring = Ahead<ScoreRing>(loop);
        // Being 3 units to the side of the next ring makes it a miss: the multiplier falls back to
        // 1, its text is hidden and the Miss sound plays.
        loop.Player.transform.position = ring.transform.position + new Vector3(3, -1);
        Host.Run(0.2f);
        Assert.Equal((1, score + 3), (loop.GetMultiplier(), Score));
        Assert.False(gui.MultiplierText.activeSelf);
        Assert.True(Logged("play once Miss"));
    }

    [Fact]
    public void CheckpointsScoreOnceAndAreRemembered()
    {
        var loop = Play();
        var sperm = loop.Player.GetComponentInChildren<Sperm>();
        var hint = Find<DestroyAfterPlayerReachNext>();
        // Only checkpoints above y = 1 are used, sorted upward, so index 0 is the nearest one
        // ahead.
        var checkpoints = Object.FindObjectsOfType<ScoreCheckpoint>().Where(c => c.transform.position.y > 1).OrderBy(c => c.transform.position.y).ToArray();
        int score = Score;
        // Touching the same checkpoint twice scores only once, and its left flag sprite switches
        // to FlagUp.
        Touch(sperm.gameObject, checkpoints[0].gameObject);
        Touch(sperm.gameObject, checkpoints[0].gameObject);
        Assert.Equal(score + 1, Score);
        Assert.Equal("FlagUp", checkpoints[0].MarkLeft.GetComponent<SpriteRenderer>().sprite.name);
        // After the second checkpoint and one frame, TotalCheckpoints reads 4 and the
        // DestroyAfterPlayerReachNext hint is still alive.
        Touch(sperm.gameObject, checkpoints[1].gameObject);
        Host.Step();
        Assert.Equal(4, sperm.TotalCheckpoints);
        Assert.True(hint != null);
        Touch(sperm.gameObject, checkpoints[2].gameObject);
        // The last three checkpoints are kept newest first: the third touched is MyLastCheckPoint,
        // then the second, then the first.
        Assert.Equal(new[] { checkpoints[2], checkpoints[1], checkpoints[0] }.Select(c => c.gameObject),
            new[] { sperm.MyLastCheckPoint, sperm.MyPreviousLastCheckPoint, sperm.MyPreviousPreviousLastCheckPoint });
        // The hint compares equal to null only after a frame, because its destroy lands at the end
        // of the frame.
        Host.Step();
        Assert.True(hint == null);
    }

    [Fact]
    public void LevelCoinsCountAndAPickupPaysACoin()
    {
        var loop = Play();
        // Every LevelCoin in the scene is counted by GetLevelTotalCoins. A pickup with the
        // player's body pays one coin, lowers that count by one and starts an iTween on the coin
        // UI.
        var coins = Object.FindObjectsOfType<LevelCoin>();
        Assert.True(coins.Length >= 2);
        Assert.Equal(coins.Length, loop.GetLevelTotalCoins());
        int before = GameManager.Instance.Player.Coins;
        Touch(Body(loop.Player), coins[0].gameObject);
        Assert.Equal(before + 1, GameManager.Instance.Player.Coins);
        Assert.Equal(coins.Length - 1, loop.GetLevelTotalCoins());
        Assert.NotNull(GUIManager.Instance.CoinUI.GetComponent<iTween>());
    }

    [Fact]
    public void DeathCostsALifeAndRespawnsAtTheLastCheckpoint()
    {
        var loop = Play();
        var sperm = loop.Player.GetComponentInChildren<Sperm>();
        var checkpoint = sperm.MyLastCheckPoint;
        var wall = Object.FindObjectsOfType<BoxCollider2D>().First(c => c.gameObject.layer == LayerMask.NameToLayer("Wall"));
        // A streak is built first so that the test can show the death resets the multiplier to 1.
        loop.IncreaseStreak(1);
        // Steering hard right drives the player into a wall within 5 s. The player is deactivated
        // and its lives go from 2 to 1.
        Input.SetAxis("Horizontal", 1);
        Assert.True(Host.RunUntil(() => !loop.Player.activeSelf, 5));
        Input.SetAxis("Horizontal", 0);
        Assert.Equal((1, 1), (GameManager.Instance.Player.Lives, loop.GetMultiplier()));
        // The death is logged to analytics with the remaining lives and plays the Death sound, and
        // a SelfDestroyAfterTime particle appears exactly where the sperm died.
        Assert.True(Logged("Analytics: Death lives=1") && Logged("play once Death"));
        var at = sperm.transform.position;
        Assert.Contains(Object.FindObjectsOfType<SelfDestroyAfterTime>(), p => p.transform.position.Equals(at));
        // After 1.1 s the player is back on the checkpoint that was last before the death.
        Host.Run(1.1f);
        Assert.Equal(checkpoint.transform.position, loop.Player.transform.position);
        Host.Run(1);
        // One second later a respawn particle sits at the sperm's RespawnParticleZOffset depth.
        // The respawn UI stays hidden until 2.5 s more have passed.
        Assert.Contains(Object.FindObjectsOfType<SelfDestroyAfterTime>(), p => p.transform.position.z == sperm.RespawnParticleZOffset);
        Assert.False(loop.RespawnUI.activeSelf);
        Host.Run(2.5f);
        Assert.True(loop.Player.activeSelf && loop.RespawnUI.activeSelf);
        float y = loop.Player.transform.position.y;
        // ResumePlayerAfterRespawn hides the respawn UI and lets the player rise more than 2 units
        // in half a second.
        loop.ResumePlayerAfterRespawn();
        Host.Run(0.5f);
        Assert.False(loop.RespawnUI.activeSelf);
        Assert.True(loop.Player.transform.position.y > y + 2);

        // A second wall hit, sent straight to the sperm as a collision message, uses up the last
        // life and shows the lose text within 0.1 s.
        sperm.SendMessage("OnCollisionEnter2D", new Collision2D { collider = wall });
        Host.Run(0.1f);
        Assert.True(Find<PreGameOver>().LoseText.activeInHierarchy);
    }

    [Fact]
    public void VirusSpinsAndKillsUnlessTheStreakIsCritical()
    {
        var loop = Play();
        // Spawning ChunkPrefabs[3] brings in its Virus children, and the first virus's z angle
        // changes within 0.2 s.
        var viruses = Spawn(loop.ChunkPrefabs[3]).GetComponentsInChildren<Virus>();
        float angle = viruses[0].transform.eulerAngles.z;
        Host.Run(0.2f);
        Assert.NotEqual(angle, viruses[0].transform.eulerAngles.z);
        // Three streak steps make the streak critical. After a frame the virus sprite is at half
        // alpha, and touching it disables the virus instead of killing the player.
        for (int i = 0; i < 3; i++) loop.IncreaseStreak(1);
        Host.Step();
        Assert.Equal(0.5f, viruses[0].GetComponent<SpriteRenderer>().color.a);
        Touch(Body(loop.Player), viruses[0].gameObject);
        Assert.False(viruses[0].gameObject.activeSelf);
        Assert.True(loop.Player.activeSelf);
        // After ResetStreak a virus hit costs the player a life, 2 to 1. An AI that hits a virus
        // is removed from AITadpoles at once and is null after the next frame.
        loop.ResetStreak();
        Touch(Body(loop.Player), viruses[1].gameObject);
        Assert.Equal(1, GameManager.Instance.Player.Lives);
        var ai = AITadpoleManager.Instance.AITadpoles[0];
        Touch(Body(ai), viruses[1].gameObject);
        Assert.DoesNotContain(ai, AITadpoleManager.Instance.AITadpoles);
        Host.Step();
        Assert.True(ai == null);
    }

    [Fact]
    public void AITadpolesFollowTargetsDieWhenFarAndStopAtTheEgg()
    {
        Scenes.Title();
        Scenes.Arcade();
        Host.Step();
        var tadpoles = AITadpoleManager.Instance.AITadpoles;
        // The two AI tadpoles start on either side of the player, at x = 2 and x = -2.
        Assert.Equal(new[] { 2f, -2f }, tadpoles.Select(t => t.transform.position.x));
        var ai = tadpoles[0].GetComponentInChildren<SpermAI>();
        var chunk = Object.FindObjectsOfType<Chunk>().First(c => c.name == "Coins(Clone)");
        // Touching the Coins chunk's first AI target moves the AI on to the second target, and
        // within 0.6 s it faces that target within 5.1 degrees. The -90 converts the atan2 angle,
        // which is measured from +x, into the z angle that turns the tadpole's up axis toward the
        // target.
        Touch(ai.gameObject, chunk.AITargets[0]);
        Assert.Same(chunk.AITargets[1], ai.NextAITarget);
        var to = chunk.AITargets[1].transform.position - ai.transform.position;
        Host.Run(0.6f);
        Assert.InRange(Mathf.DeltaAngle(Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg - 90, tadpoles[0].transform.eulerAngles.z), -5.1f, 5.1f);

        var far = tadpoles[1];
        // An AI moved 200 units up leaves AITadpoles after one frame and is destroyed by the end
        // of the test.
        far.transform.position = new Vector3(0, 200);
        Host.Step();
        Assert.DoesNotContain(far, tadpoles);
        var egg = Spawn(GameLoop.Instance.EggChunks[0]).GetComponentInChildren<Egg>();
        // After touching an egg the AI stops: its position is the same 0.3 s later.
        Touch(ai.gameObject, egg.gameObject);
        var at = tadpoles[0].transform.position;
        Host.Run(0.3f);
        Assert.Equal(at, tadpoles[0].transform.position);
        Assert.True(far == null);
    }

    [Fact]
    public void SpeedUpRaisesTheEngineForceAndMoreDuringAStreak()
    {
        var loop = Play();
        var car = loop.Player.GetComponent<CarController>();
        // Speed-up raises the default engine force of 150 to 165, which is 150 × 1.1. A streak
        // lifts it to 198, which is 165 × 1.2. Switching speed-up off returns exactly 150 and
        // hides both indicators.
        loop.SpeedUpToogle(true);
        Assert.Equal(165, car.MaximumEngineForce, 3);
        Assert.True(loop.SpeedUpIndicator.activeSelf && !loop.SpeedUpIndicatorExtra.activeSelf);
        loop.IncreaseStreak(1);
        Assert.Equal(198, car.MaximumEngineForce, 3);
        Assert.True(loop.SpeedUpIndicatorExtra.activeSelf);
        loop.SpeedUpToogle(false);
        Assert.Equal(150, car.MaximumEngineForce);
        Assert.False(loop.SpeedUpIndicator.activeSelf || loop.SpeedUpIndicatorExtra.activeSelf);
    }

    [Fact]
    public void EggAwardsATrophyRevealedInTheDialog()
    {
        var loop = Play();
        var music = Find<StartStopBackgroundMusic>().GetComponent<AudioSource>();
        var egg = Spawn(loop.EggChunks[0]).GetComponentInChildren<Egg>();
        // A probability of 1 only at index 2 forces trophy 2. It is counted in MyTrophyCollection
        // and saved in the CollectionJson pref.
        egg.RewardsProbability = new List<float> { 0, 0, 1, 0 };
        Touch(Body(loop.Player), egg.gameObject);
        Assert.Equal(1, TrophyManager.MyTrophyCollection[2]);
        Assert.Contains("\"2\":1", PlayerPrefs.GetString("CollectionJson"));
        // The egg stops the background music. After 6.6 s the won dialog shows the Clownfish
        // sprite and the New label, and both the egg and the player are inactive.
        Assert.False(music.isPlaying);
        var dialog = Find<ShowWonTrophyDialog>();
        Host.Run(6.6f);
        Assert.True(dialog.WonButton.activeInHierarchy && dialog.NewText.activeSelf);
        Assert.Equal("Clownfish", dialog.CurrentRewardGameObject.GetComponent<Image>().sprite.name);
        Assert.False(egg.gameObject.activeSelf || loop.Player.activeSelf);
        // Two seconds later the collection panel is open with Clownfish in slot 2. Continue
        // restarts the music, and 4.6 s later the player is back with the respawn UI shown.
        Host.Run(2);
        var collection = Find<TrophyCollectionUI>();
        Assert.True(collection.TrophyPanel.activeSelf);
        Assert.Equal("Clownfish", collection.TrophyList[2].GetComponent<Image>().sprite.name);
        Find<ContinueButton>().Continue();
        Assert.True(music.isPlaying);
        Host.Run(4.6f);
        Assert.True(loop.Player.activeSelf && loop.RespawnUI.activeSelf);
    }

    [Fact]
    public void GameOverShowsTheLossAndExitPaysTheCoinsWon()
    {
        var loop = Play();
        var over = Find<PreGameOver>();
        loop.AddCoin(3);
        // Setting lives to 0 directly opens the pre-game-over dialog within 0.1 s, showing the
        // loss, the 3 coins won and the double-coin button.
        GameManager.Instance.Player.Lives = 0;
        Host.Run(0.1f);
        Assert.True(over.GetComponent<DialogInstance>().Target.activeSelf);
        Assert.True(over.LoseText.activeSelf && over.Coin.activeSelf && over.DoubleCoinButton.activeSelf && !over.WonText.activeSelf);
        Assert.Equal("3", TextOf(over.CoinNumberText));
        // PlayTimes counts this finished game as the first.
        Assert.Equal(1, SecurePlayerPrefs.GetInt("PlayTimes"));
        int funds = Coins;
        // Exit closes the dialog, ends the level, adds the 3 coins to the player's funds and logs
        // a level_complete event with a score.
        over.Exit();
        Assert.False(over.GetComponent<DialogInstance>().Target.activeSelf);
        Assert.False(LevelManager.Instance.IsLevelRunning);
        Assert.Equal(funds + 3, Coins);
        Assert.True(Logged("Analytics: level_complete score="));
    }

    [Fact]
    public void RewardedAdDoublesTheCoinsWon()
    {
        var loop = Play();
        var over = Find<PreGameOver>();
        loop.AddCoin(4);
        // PreGameOver(false) opens the dialog directly, and the double-coin button pulses with an
        // iTween.
        loop.PreGameOver(false);
        Host.Run(0.2f);
        Assert.NotNull(over.DoubleCoinButton.GetComponent<iTween>());
        over.DoubleCoinButton.GetComponent<OnButtonClickToDoubleCoin>().Click();
        Host.Step();
        Assert.Equal(8, loop.GetTotalCoinWon());
        Assert.Equal("8", TextOf(over.CoinNumberText));
        Assert.False(over.DoubleCoinButton.GetComponent<Button>().interactable);
        Assert.Null(over.DoubleCoinButton.GetComponent<iTween>());
        int funds = Coins;
        over.Exit();
        Assert.Equal(funds + 8, Coins);
    }

    [Fact]
    public void DefaultAdIsShownFromTheRewardDialogAndTheDoubleCoinButton()
    {
        Scenes.Title();
        // The default ad is shown once from the title's reward UI and once from the arcade's
        // double-coin button, so the log line appears exactly twice.
        Find<RewardUI>().ShowDefaultAd();
        Scenes.Arcade();
        Find<PreGameOver>().DoubleCoinButton.GetComponent<OnButtonClickToDoubleCoin>().ShowDefaultAd();
        Assert.Equal(2, Log.Count(l => l.text == "Unity Ads: default ad shown"));
    }

    [Fact]
    public void LevelGameOverShowsAndPaysTheCoinsOnlyWhenWon()
    {
        // In level 6 a loss shows the lose text but hides the coin and the double-coin button, and
        // Exit pays nothing even though 5 coins were added.
        var loop = Play(() => Scenes.Level(6));
        var over = Find<PreGameOver>();
        int funds = Coins;
        loop.AddCoin(5);
        GameManager.Instance.Player.Lives = 0;
        Host.Run(0.1f);
        Assert.True(over.LoseText.activeSelf && over.GetComponent<DialogInstance>().Target.activeSelf);
        Assert.False(over.Coin.activeSelf || over.DoubleCoinButton.activeSelf);
        over.Exit();
        Assert.Equal(funds, Coins);

        // Level 6 is reloaded and played until the won trophy dialog appears within 20 s. GameWon
        // then shows the won text and the coin, and Exit pays 2 coins.
        Scenes.Level(6);
        loop = GameLoop.Instance;
        over = Find<PreGameOver>();
        Assert.True(Host.RunUntil(() => loop.ReadyUI.activeSelf, 10));
        loop.StartGame();
        Assert.True(Host.RunUntil(() => Find<ShowWonTrophyDialog>().WonButton.activeInHierarchy, 20));
        Find<GameOverButton>().GameWon();
        Assert.True(over.WonText.activeSelf && over.Coin.activeSelf && over.DoubleCoinButton.activeSelf);
        Assert.Equal("2", TextOf(over.CoinNumberText));
        over.Exit();
        Assert.Equal(funds + 2, Coins);
    }

    [Fact]
    public void LevelTrophiesFollowTheRewardFlags()
    {
        var loop = Play(() => Scenes.Level(6));
        // Level 6 runs until every level coin is taken. DetermineRewardFlag then sets the first
        // three reward flags, and four DummyGiveTrophy calls award trophies 0 to 2 only.
        Assert.True(Host.RunUntil(() => loop.GetLevelTotalCoins() == 0, 10));
        loop.DetermineRewardFlag();
        Assert.Equal(new[] { true, true, true, false }, loop.RewardConditionFlags);
        for (int i = 0; i < 4; i++) TrophyManager.Instance.DummyGiveTrophy();
        Assert.Equal(new[] { 1, 1, 1, 0 }, Enumerable.Range(0, 4).Select(i => TrophyManager.MyTrophyCollection[i]));
        Assert.StartsWith("{\"0\":1,\"1\":1,\"2\":1,\"3\":0,", PlayerPrefs.GetString("CollectionJson"));
    }

    [Fact]
    public void DebugPanelSetsAndSavesTheSteering()
    {
        var loop = Play();
        var debug = Find<DebugButtons>();
        // Each debug setter reads the panel's shared text field, so the field is filled just
        // before each call.
        foreach (var (value, set) in new (string, System.Action)[] { ("123", debug.SetMaxEngine), ("3", debug.SetMaxSteering), ("2", debug.SetMobileSteering) })
        {
            debug.text.text = value;
            set();
        }
        Host.Step();
        // After a frame the debug text lists the steering, mobile steering and engine values, and
        // the engine value is saved to PlayerPrefs as 123.
        Assert.Equal("MaxSteering: 3\nMobileSteering: 2\nEngine: 123", Find<DebugControlText>().GetComponent<Text>().text);
        Assert.Equal(123f, PlayerPrefs.GetFloat("MaxEngine"));
        debug.ResetHighScore();
        // The -1 default distinguishes a reset high score, which is 0, from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("P0.HS", -1));
        int coins = Coins;
        debug.AddCoins();
        Assert.Equal(coins + 100, Coins);
        debug.TestAdv();
        Assert.True(Logged("mediation test suite"));
        // Reloading the arcade shows the values persist: the new player's CarController and
        // CarInputKeyboard read 123, 3 and 2.
        Scenes.Arcade();
        var car = GameLoop.Instance.Player.GetComponent<CarController>();
        Assert.Equal((123f, 3f, 2f), (car.MaximumEngineForce, car.MaximumSteeringTorque, GameLoop.Instance.Player.GetComponent<CarInputKeyboard>().mobileSteering));
    }

    [Fact]
    public void SmallBehavioursPulseSpinRockAndExpire()
    {
        Scenes.Title();
        var shine = Find<UIRotate>().transform;
        Host.Run(1);
        // The title's UIRotate shine turns about 12 degrees in one second.
        Assert.InRange(shine.eulerAngles.z, 11, 13);
        Scenes.Arcade();
        var tweak = TweakManager.Instance;
        var ring = Object.FindObjectsOfType<ScoreRing>().First();
        // The ring's upper and lower sprites take their colours from TweakManager.
        Assert.Equal(tweak.RingUpperColor, ring.GetComponentInChildren<RingUpperSprite>().GetComponent<SpriteRenderer>().color);
        Assert.Equal(tweak.RingLowerColor, ring.GetComponentInChildren<RingLowerSprite>().GetComponent<SpriteRenderer>().color);
        Host.Step();
        var arrows = ring.GetComponentInChildren<RotateTween>().transform;
        // One frame after load the ring arrows' x scale is 2.
        Assert.Equal(2, arrows.localScale.x);
        var particle = Object.Instantiate(tweak.RingMissedParticles);
        Host.Run(0.75f);
        // The arrows rock: about -15 degrees at 0.75 s and about -5 degrees at 1.75 s, each within
        // 1.5 degrees. The missed-ring particle clone is alive at the first check and gone by the
        // second.
        Assert.InRange(Mathf.DeltaAngle(0, arrows.eulerAngles.z), -16.5f, -13.5f);
        Assert.True(particle != null);
        Host.Run(1);
        Assert.InRange(Mathf.DeltaAngle(0, arrows.eulerAngles.z), -6.5f, -3.5f);
        Assert.True(particle == null);
        GameLoop.Instance.PreGameOver(false);
        var button = Find<PreGameOver>().DoubleCoinButton.transform;
        Host.Run(0.375f);
        // The double-coin button pulses: its x scale is between 1.055 and 1.09 at 0.375 s, and
        // between 1.01 and 1.045 half a second later.
        Assert.InRange(button.localScale.x, 1.055f, 1.09f);
        Host.Run(0.5f);
        Assert.InRange(button.localScale.x, 1.01f, 1.045f);
    }
}
