/*
 * Tests of the game's edge rules: which chunks are generated as the score rises, the streak
 * multiplier, when ads are shown, failed purchases, clamping in the tadpole chooser, coin pickups
 * after a respawn, unreadable saves, bad debug input, egg reward draws and the repeat free prize.
 * Each test starts from a reset engine and fails on any logged exception, unless it clears the log
 * after an expected error. Most tests go through Play(), which loads the title and arcade scenes
 * and starts a run. The others stay on the title scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using PrefsEditor;
using SIS;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    /// <summary>
    /// Reads the chunk names from log lines that begin with "Generated". Substring(9) drops exactly
    /// those nine letters, so the name must follow the word directly, for example "Rings(Clone)",
    /// for the exact comparisons below to match.
    /// </summary>
    static string[] Generated() => Log.Where(l => l.text.StartsWith("Generated")).Select(l => l.text.Substring(9)).ToArray();

    /// <summary>
    /// The first two generated chunks are skipped. After them only the three plain kinds may
    /// appear, and no egg chunk. The test then allows one chunk at a time, gives the egg chunk at
    /// index 1 certain probability and sets the score to 10. After a short step it raises the score
    /// threshold. The next two names must be exactly Egg then ShiftedViruses, within 30 seconds.
    /// </summary>
    [Fact]
    public void ChunkWindowMovesWithTheScoreAndEggChunksComeWithTheRewardLevel()
    {
        var loop = Play();
        Assert.DoesNotContain(Generated(), n => n.Contains("Egg"));
        Assert.All(Generated().Skip(2), n => Assert.Contains(n, new[] { "Rings(Clone)", "Coins(Clone)", "Shifted(Clone)" }));
        int before = Generated().Length;
        loop.NoOfChunksToChooseAtATime = 1;
        loop.ProbabiliytoShowNextEggChunk[1] = 1;
        LevelManager.Instance.Level.Score = 10;
        Host.Run(0.05f);
        loop.ScoreToEnhanceEggChunkProbit = 1000;
        Assert.True(Host.RunUntil(() => Generated().Length > before + 1, 30));
        Assert.Equal(new[] { "Egg(Clone)", "ShiftedViruses(Clone)" }, Generated().Skip(before).Take(2));
    }

    /// <summary>
    /// Two streak increments leave the particle effect off. Four more, six in all, give a
    /// multiplier of 5, which is where it stops. The effect is then on and the multiplier outline
    /// is pure red. ResetStreak turns the effect off and sets the multiplier back to 1.
    /// </summary>
    [Fact]
    public void MultiplierStopsAtItsMaximumAndTheStreakEffectStartsAtTheCriticalOne()
    {
        var loop = Play();
        var streak = loop.Player.GetComponentInChildren<Sperm>().StreakParticles;
        for (int i = 0; i < 2; i++) loop.IncreaseStreak(1);
        Assert.False(streak.activeSelf);
        for (int i = 0; i < 4; i++) loop.IncreaseStreak(1);
        Assert.Equal(5, loop.GetMultiplier());
        Assert.True(streak.activeSelf);
        Assert.Equal(new Color(1, 0, 0), GUIManager.Instance.MultiplierText.GetComponent<CustomOutline>().effectColor);
        loop.ResetStreak();
        Assert.False(streak.activeSelf);
        Assert.Equal(1, loop.GetMultiplier());
    }

    /// <summary>
    /// Starting from PlayTimes 3, the first game over shows no interstitial and the second one
    /// does. Afterwards PlayTimes is 0, InterAdsPlayedTimes is 1 and TotalPlayTimes is 2. With
    /// PlayTimes 4 and InterAdsPlayedTimes 2, the next game over shows a video ad instead and sets
    /// the interstitial count back to 0.
    /// </summary>
    [Fact]
    public void AdsFollowThePlayCountsAndNoAds()
    {
        var loop = Play();
        SecurePlayerPrefs.SetInt("PlayTimes", 3);
        loop.PreGameOver(false);
        Assert.False(Logged("Heyzap: interstitial"));
        loop.PreGameOver(false);
        Assert.True(Logged("Heyzap: interstitial"));
        Assert.Equal((0, 1, 2), (SecurePlayerPrefs.GetInt("PlayTimes"), SecurePlayerPrefs.GetInt("InterAdsPlayedTimes"), SecurePlayerPrefs.GetInt("TotalPlayTimes")));
        SecurePlayerPrefs.SetInt("PlayTimes", 4);
        SecurePlayerPrefs.SetInt("InterAdsPlayedTimes", 2);
        loop.PreGameOver(false);
        Assert.True(Logged("Heyzap: video ad shown"));
        Assert.Equal(0, SecurePlayerPrefs.GetInt("InterAdsPlayedTimes"));

        // The purchase flag is written straight into prefs. Clearing the log keeps the earlier ad
        // lines from counting. With no_ads owned, no ad message appears and PlayTimes stays at 4,
        // so the counter does not move either.
        PlayerPrefs.SetInt("SIS.purchased.no_ads", 1);
        SecurePlayerPrefs.SetInt("PlayTimes", 4);
        Log.Clear();
        loop.PreGameOver(false);
        Assert.False(Logged("Heyzap"));
        Assert.Equal(4, SecurePlayerPrefs.GetInt("PlayTimes"));
    }

    /// <summary>
    /// The first run starts with 400 coins, so removing 350 leaves 50, below the 100 a draw costs.
    /// The draw, coin purchase and no-ads purchase all fail, coins stay at 50 and one pacifier
    /// stays owned. After adding 1000 coins (1050 in all), a draw costs 100, leaving 950, and a
    /// second pacifier is owned. Once all four pacifiers and no_ads are owned, CheckAvaliablity
    /// disables both buttons.
    /// </summary>
    [Fact]
    public void PurchasesFailWithTooFewCoinsOrUnpaidBillingAndTheButtonsFollowWhatIsOwned()
    {
        Scenes.Title();
        var shop = Find<ShopUI>();
        var tadpoles = TadpolesManager.Instance;
        GameDataManager.Instance.AddCoin(-350);
        shop.BuyLuckyDraw();
        Assert.Equal((50, 1), (Coins, tadpoles.NumberOfPacifierOwned()));
        shop.BuyCoins();
        shop.NoAds();
        Assert.Equal(50, Coins);
        Assert.False(DBManager.isPurchased("no_ads"));
        Assert.True(Logged("not enough funds for draw_pacifier") && Logged("billing: no_ads was not paid"));
        GameDataManager.Instance.AddCoin(1000);
        shop.BuyLuckyDraw();
        Assert.Equal((950, 2), (Coins, tadpoles.NumberOfPacifierOwned()));
        Assert.False(Logged("Bought"));
        Assert.True(shop.DrawPacifierButton.GetComponent<Button>().interactable && shop.NoAdsButton.GetComponent<Button>().interactable);
        for (int i = 0; i < 4; i++) tadpoles.UnlockPacifier(i);
        PlayerPrefs.SetInt("SIS.purchased.no_ads", 1);
        shop.CheckAvaliablity();
        Assert.False(shop.DrawPacifierButton.GetComponent<Button>().interactable || shop.NoAdsButton.GetComponent<Button>().interactable);
    }

    /// <summary>
    /// A step of 10 clamps to the last tadpole, Goldie, and to pacifier 3. Unlocking Goldie with
    /// 400 coins fails: coins stay at 400, tadpole 3 stays locked and confirming keeps tadpole 0.
    /// Buying the pacifier still works, 400 − 50 = 350. A step of −10 clamps to Wriggles and
    /// pacifier 0, whose OK button is shown.
    /// </summary>
    [Fact]
    public void ChooserClampsAndAFailedPurchaseUnlocksNothingThenOrLater()
    {
        Scenes.Title();
        var ui = Find<TadpolesChoiceUI>();
        var tadpoles = TadpolesManager.Instance;
        ui.NextChar(10);
        ui.NextPacifier(10);
        Host.Step();
        Assert.Equal("Goldie", TextOf(ui.TadpoleName));
        Assert.Same(tadpoles.Pacifiers[3], ui.PacifierGO.GetComponent<SpriteRenderer>().sprite);
        ui.Unlock();
        ui.ConfirmSelection();
        Assert.Equal(400, Coins);
        Assert.False(tadpoles.MyTadpoleCollection[3]);
        Assert.Equal(0, tadpoles.CurrentTadpoleType.GetTadpoleID());
        ui.BuyPacifier();
        Assert.Equal(350, Coins);
        Assert.True(tadpoles.MyPacifiersCollection[3]);
        Assert.False(tadpoles.MyTadpoleCollection[3]);
        ui.NextChar(-10);
        ui.NextPacifier(-10);
        Host.Step();
        Assert.Equal("Wriggles", TextOf(ui.TadpoleName));
        Assert.Same(tadpoles.Pacifiers[0], ui.PacifierGO.GetComponent<SpriteRenderer>().sprite);
        Assert.True(ui.OKButton.activeSelf);
    }

    /// <summary>
    /// Finds the nearest coin above the player and waits until the player is 2 units past it. It
    /// checks that the last checkpoint is more than 2 units below the coin. After a death, a
    /// 4.6-second wait and a resume, the player passes the coin again, and both the player's coins
    /// and the level's remaining coin count must be unchanged.
    /// </summary>
    [Fact]
    public void APickedUpCoinPaysNothingMoreAfterARespawnBelowIt()
    {
        var loop = Play();
        var sperm = Body(loop.Player).GetComponent<Sperm>();
        var coin = Ahead<LevelCoin>(loop).transform.position;
        Assert.True(Host.RunUntil(() => loop.Player.transform.position.y > coin.y + 2, 10));
        int coins = GameManager.Instance.Player.Coins, left = loop.GetLevelTotalCoins();
        Assert.True(sperm.MyLastCheckPoint.transform.position.y < coin.y - 2);
        sperm.KillMe();
        Host.Run(4.6f);
        loop.ResumePlayerAfterRespawn();
        Assert.True(Host.RunUntil(() => loop.Player.transform.position.y > coin.y + 2, 10));
        Assert.Equal((coins, left), (GameManager.Instance.Player.Coins, loop.GetLevelTotalCoins()));
    }

    /// <summary>
    /// The two unreadable saves each raise one exception, two in all. The log is cleared so that
    /// Dispose passes. The defaults remain: tadpole 0 is owned, tadpole 1 is not, and there are 8
    /// trophy entries.
    /// </summary>
    [Fact]
    public void UnreadableSavedCollectionsLeaveTheDefaults()
    {
        PlayerPrefs.SetString("TadpolesJson", "{broken");
        PlayerPrefs.SetString("CollectionJson", "[1]");
        Scenes.Title();
        Assert.Equal(2, Log.Count(l => l.type == LogType.Exception));
        Log.Clear();
        Assert.True(TadpolesManager.Instance.MyTadpoleCollection[0]);
        Assert.False(TadpolesManager.Instance.MyTadpoleCollection[1]);
        Assert.Equal(8, TrophyManager.MyTrophyCollection.Count);
    }

    /// <summary>
    /// Text that does not parse makes SetMaxEngine throw FormatException. Both the car's engine
    /// force and the MaxEngine pref stay at 150.
    /// </summary>
    [Fact]
    public void DebugFieldThatIsNoNumberChangesNothing()
    {
        var loop = Play();
        var debug = Find<DebugButtons>();
        debug.text.text = "fast";
        Assert.Throws<FormatException>(debug.SetMaxEngine);
        Assert.Equal(150, loop.Player.GetComponent<CarController>().MaximumEngineForce);
        Assert.Equal(150f, PlayerPrefs.GetFloat("MaxEngine"));
    }

    /// <summary>
    /// The local Egg helper spawns egg chunk 1 at height 500 with the given reward weights.
    /// Trophies 4 to 7 count the four rewards. Weights 1,1,0,0 allow only the first two. Ten eggs
    /// touched once each, plus a second touch on the first egg, give exactly 10 rewards, so the
    /// repeat touch pays nothing. An egg the AI tadpole reaches first gives the player nothing,
    /// which keeps the fourth count at 0.
    /// </summary>
    [Fact]
    public void EggDrawIsWeightedOnceAndAnAITadpoleCanTakeItFirst()
    {
        var loop = Play();
        Egg Egg(params float[] weights)
        {
            var egg = Spawn(loop.EggChunks[1]).GetComponentInChildren<Egg>();
            egg.RewardsProbability = weights.ToList();
            return egg;
        }
        var first = Egg(1, 1, 0, 0);
        Touch(Body(loop.Player), first.gameObject);
        for (int i = 0; i < 9; i++) Touch(Body(loop.Player), Egg(1, 1, 0, 0).gameObject);
        Touch(Body(loop.Player), first.gameObject);
        var taken = Egg(0, 0, 0, 1);
        Touch(Body(AITadpoleManager.Instance.AITadpoles[0]), taken.gameObject);
        Touch(Body(loop.Player), taken.gameObject);
        var counts = Enumerable.Range(4, 4).Select(i => TrophyManager.MyTrophyCollection[i]).ToArray();
        Assert.Equal(10, counts[0] + counts[1]);
        Assert.True(counts[0] > 0 && counts[1] > 0 && counts[2] + counts[3] == 0);
        Host.Run(7);
        Find<GameOverButton>().GameWon();
        Assert.True(Find<PreGameOver>().WonText.activeInHierarchy);
    }

    /// <summary>
    /// Once the first run is marked done and the reward dialog is destroyed, the click pays 100
    /// coins straight away: 400 + 100 = 500. On the first run the prize is 200.
    /// </summary>
    [Fact]
    public void FreePrizeIsSmallerAfterTheFirstRunAndPaidDirectlyWithoutTheDialog()
    {
        Scenes.Title();
        SecurePlayerPrefs.SetInt("isFirstTimerunng", 1);
        UnityEngine.Object.Destroy(Find<RewardUI>().gameObject);
        Host.Step();
        Find<FreePrizeButton>().Click();
        Assert.Equal(500, Coins);
    }
}
