/*
 * Tests of the title scene: the state set up at start-up, the coin and notification displays, the
 * lucky draw, the tadpole chooser, the character icon, the free prize, the trophy collection,
 * saved progress and clearing data. Calling Host.LoadScene and then Scenes.Title acts as a restart
 * that keeps the prefs. This is how the tests check what is loaded on the next start and which
 * managers survive it.
 */
using System;
using System.Linq;
using GameFramework.FreePrize.Components;
using GameFramework.GameStructure;
using Heyzap;
using PrefsEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : SceneTest
{
    /// <summary>
    /// Start-up resets the time scale to 1 and selects world 1. On the first run it grants 400
    /// coins and 2 lives, makes the free prize available and makes both ad kinds available. A
    /// second IAPSingleton is gone after one step. After a restart marked as not the first run, the
    /// same MyGameManager remains, there is one GameManager, and coins stay at 400, so the grant is
    /// not repeated.
    /// </summary>
    [Fact]
    public void StartUpGrantsFirstRunCoinsAndKeepsOneOfEachManager()
    {
        Time.timeScale = 0.5f;
        Scenes.Title();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, GameManager.Instance.Worlds.Selected.Number);
        Assert.Equal(400, Coins);
        Assert.Equal(2, GameManager.Instance.Player.Lives);
        Assert.True(FreePrizeManager.Instance.NextFreePrizeAvailable <= DateTime.UtcNow);
        Assert.True(HZVideoAd.IsAvailable() && HZIncentivizedAd.IsAvailable());
        var manager = MyGameManager.Instance;
        new GameObject("IAP").AddComponent<IAPSingleton>();
        Host.Step();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<IAPSingleton>());

        SecurePlayerPrefs.SetInt("isFirstTimerunng", 1);
        Host.LoadScene();
        Scenes.Title();
        Host.Step();
        Assert.Same(manager, MyGameManager.Instance);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MyGameManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameManager>());
        Assert.Equal(400, Coins);
    }

    /// <summary>
    /// Each check follows 1.1 seconds of play. At 400 coins the shop badge reads 4 and the tadpole
    /// badge reads 1. At 1000 coins they read 10 and 3. In both cases the shop figure is coins
    /// divided by 100.
    /// </summary>
    [Fact]
    public void CoinDisplayAndNotificationsFollowTheFunds()
    {
        Scenes.Title();
        Host.Run(1.1f);
        var shop = Find<ShopButton>().Notification;
        var tadpoles = Find<TadpolesButton>().Notification;
        Assert.Equal("400", Find<ShowIAPCurrency>().GetComponent<Text>().text);
        Assert.Equal("4", TextOf(shop.transform.GetChild(0).gameObject));
        Assert.Equal("1", TextOf(tadpoles.transform.GetChild(0).gameObject));
        GameDataManager.Instance.AddCoin(600);
        Host.Run(1.1f);
        Assert.Equal("1000", Find<ShowIAPCurrency>().GetComponent<Text>().text);
        Assert.Equal("10", TextOf(shop.transform.GetChild(0).gameObject));
        Assert.Equal("3", TextOf(tadpoles.transform.GetChild(0).gameObject));
        Assert.True(shop.activeSelf && tadpoles.activeSelf);
    }

    /// <summary>
    /// The shop shows the prices 100, $0.99 and $1.99. A draw takes 400 down to 300 and wins a
    /// pacifier other than index 0, the one owned from the start, so two are owned. The win is
    /// saved in PacifiersJson as "n":true and shown on the title icon. After 7 seconds the reveal
    /// dialog shows the won sprite and its button.
    /// </summary>
    [Fact]
    public void LuckyDrawUnlocksAndShowsAnUnownedPacifier()
    {
        Scenes.Title();
        var shop = Find<ShopUI>();
        shop.OpenUI();
        Assert.True(shop.UIPanel.activeSelf);
        Assert.Equal(new[] { "100", "$0.99", "$1.99" }, new[] { shop.DrawPacifierCostText, shop.BuyCoinCostText, shop.NoAdsText }.Select(TextOf));
        shop.BuyLuckyDraw();
        var tadpoles = TadpolesManager.Instance;
        int won = tadpoles.Pacifiers.IndexOf(tadpoles.CurrentPacifier);
        Assert.Equal(300, Coins);
        Assert.True(won > 0 && tadpoles.MyPacifiersCollection[won]);
        Assert.Equal(2, tadpoles.NumberOfPacifierOwned());
        Assert.Contains("\"" + won + "\":true", PlayerPrefs.GetString("PacifiersJson"));
        Assert.Same(tadpoles.CurrentPacifier, SpermIcon.Instance.Character.GetComponentInChildren<Sperm>().Pacifier.GetComponent<SpriteRenderer>().sprite);
        var reveal = Find<ShowWonTrophyDialog>();
        Host.Run(7);
        Assert.Same(tadpoles.Pacifiers[won], reveal.CurrentRewardGameObject.GetComponent<Image>().sprite);
        Assert.True(reveal.WonButton.activeInHierarchy);
        shop.CloseUI();
        Assert.False(shop.UIPanel.activeSelf);
    }

    /// <summary>
    /// Starting from 1000 coins, Speedy costs 300 and shows as locked. CloseUI hides the locked
    /// labels, yet Unlock still works afterwards: 1000 − 300 = 700, saved in TadpolesJson. An
    /// unowned pacifier hides the OK button. Buying it costs 50, leaving 650. Confirming stores
    /// tadpole 1 and pacifier 2 in the secure prefs.
    /// </summary>
    [Fact]
    public void ChooserUnlocksBuysAndConfirmsWithCoins()
    {
        Scenes.Title();
        GameDataManager.Instance.AddCoin(600);
        var ui = Find<TadpolesChoiceUI>();
        ui.NextChar(1);
        Host.Step();
        Assert.Equal("Speedy", TextOf(ui.TadpoleName));
        Assert.Equal("300", TextOf(ui.CostText));
        Assert.True(ui.UnlockButton.activeSelf && ui.TadpoleLockedText.activeSelf);
        ui.CloseUI();
        Assert.False(ui.TadpoleLockedText.activeSelf || ui.PacifierLockedText2.activeSelf);
        ui.Unlock();
        Assert.Equal(700, Coins);
        Assert.True(TadpolesManager.Instance.MyTadpoleCollection[1]);
        Assert.Contains("\"1\":true", PlayerPrefs.GetString("TadpolesJson"));
        Assert.False(ui.UnlockButton.activeSelf);
        ui.NextPacifier(2);
        Host.Step();
        Assert.False(ui.OKButton.activeSelf);
        ui.BuyPacifier();
        ui.UpdatePacifierCost();
        Assert.Equal(650, Coins);
        Assert.True(TadpolesManager.Instance.MyPacifiersCollection[2] && ui.OKButton.activeSelf);
        Assert.Equal("50", TextOf(ui.PacifierCostText));
        ui.ConfirmSelection();
        Assert.Equal(1, TadpolesManager.Instance.CurrentTadpoleType.GetTadpoleID());
        Assert.Same(TadpolesManager.Instance.Pacifiers[2], TadpolesManager.Instance.CurrentPacifier);
        Assert.Equal((1, 2), (SecurePlayerPrefs.GetInt("CurrentTadpoleType"), SecurePlayerPrefs.GetInt("CurrentPacifierType")));
    }

    /// <summary>
    /// The icon is rebuilt as a Tadpole2 clone under the anchor, wearing pacifier 1, with every
    /// child on the MainTitle layer. One second of full horizontal input leaves its position and z
    /// rotation unchanged.
    /// </summary>
    [Fact]
    public void CharacterIconShowsTheCurrentTadpoleStill()
    {
        Scenes.Title();
        TadpolesManager.Instance.SetCurrentTadpoleType(2);
        TadpolesManager.Instance.SetCurrentPacifierType(1);
        SpermIcon.Instance.UpdateCharacter();
        var character = SpermIcon.Instance.Character;
        Assert.StartsWith("Tadpole2", character.name);
        Assert.Same(SpermIcon.Instance.CharacterAnchor.transform, character.transform.parent);
        Assert.Same(TadpolesManager.Instance.Pacifiers[1], character.GetComponentInChildren<Sperm>().Pacifier.GetComponent<SpriteRenderer>().sprite);
        Assert.All(character.GetComponentsInChildren<Transform>(), t => Assert.Equal(LayerMask.NameToLayer("MainTitle"), t.gameObject.layer));
        Input.SetAxis("Horizontal", 1);
        var at = character.transform.position;
        Host.Run(1);
        Assert.Equal(at, character.transform.position);
        Assert.Equal(0, character.transform.eulerAngles.z);
    }

    /// <summary>
    /// The first-run prize pays 200, taking 400 to 600. It opens the reward panel, hides the prize
    /// button and moves the next prize time into the future. Doubling adds another 200, reaching
    /// 800. The shown amount becomes 400 and the double button is disabled.
    /// </summary>
    [Fact]
    public void FreePrizePaysThroughTheRewardDialogAndDoublesAfterAnAd()
    {
        Scenes.Title();
        var button = Find<FreePrizeButton>();
        var reward = Find<RewardUI>();
        button.Click();
        Assert.Equal(600, Coins);
        Assert.Equal("200", TextOf(reward.CoinText));
        Assert.True(reward.RewardPanel.activeSelf);
        Assert.False(button.gameObject.activeSelf);
        Assert.True(FreePrizeManager.Instance.NextFreePrizeAvailable > DateTime.UtcNow);
        reward.ClickDoubleCoin();
        Assert.Equal(800, Coins);
        Assert.Equal("400", TextOf(reward.CoinText));
        Assert.False(reward.DoubleCoinButton.GetComponent<Button>().interactable);
    }

    /// <summary>
    /// The saved collection has keys 0 to 7, with a count of 2 at key 1 and 0 elsewhere. Slots
    /// without a count show UnknownBaby and owned ones show their sprite. ShowTrophy(2) reveals
    /// Clownfish even though its count is 0. The full list gives one line per trophy, eight in all,
    /// each in the form "ID: 1.Name: Seahorse.Count: 2.".
    /// </summary>
    [Fact]
    public void TrophyCollectionRevealsOwnedTrophies()
    {
        PlayerPrefs.SetString("CollectionJson", "{" + string.Join(",", Enumerable.Range(0, 8).Select(i => "\"" + i + "\":" + (i == 1 ? 2 : 0))) + "}");
        Scenes.Title();
        Host.Step();
        var ui = Find<TrophyCollectionUI>();
        Assert.Equal(8, ui.SlotList.Count);
        Assert.Equal("UnknownBaby", ui.TrophyList[0].GetComponent<Image>().sprite.name);
        Assert.Equal("Seahorse", ui.TrophyList[1].GetComponent<Image>().sprite.name);
        ui.ShowTrophy(2);
        Assert.Equal("Clownfish", ui.TrophyList[2].GetComponent<Image>().sprite.name);
        ui.ShowTrophyUI();
        Assert.True(ui.TrophyPanel.activeSelf);
        var lines = Find<DisplayAllTrophyText>().GetComponent<Text>().text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(8, lines.Length);
        Assert.Equal("ID: 1.Name: Seahorse.Count: 2.", lines[1]);
    }

    /// <summary>
    /// Unlocks, the current choices and trophy counts survive a restart. Saves with fewer entries
    /// than the game has are filled out to 4 tadpoles, 4 pacifiers and 8 trophies, keeping the
    /// stored values. With only pacifier 0 stored, not all pacifiers count as drawn.
    /// </summary>
    [Fact]
    public void CollectionsAndChoicesAreLoadedAtTheNextStart()
    {
        Scenes.Title();
        var tadpoles = TadpolesManager.Instance;
        tadpoles.UnlockTadpole(2);
        tadpoles.UnlockPacifier(3);
        tadpoles.SetCurrentTadpoleType(2);
        tadpoles.SetCurrentPacifierType(3);
        TrophyManager.MyTrophyCollection[5] = 1;
        TrophyManager.Instance.SaveCurrentTrophyCollection();
        Host.LoadScene();
        Scenes.Title();
        tadpoles = TadpolesManager.Instance;
        Assert.True(tadpoles.MyTadpoleCollection[2] && tadpoles.MyPacifiersCollection[3]);
        Assert.Equal(2, tadpoles.CurrentTadpoleType.GetTadpoleID());
        Assert.Same(tadpoles.Pacifiers[3], tadpoles.CurrentPacifier);
        Assert.Equal(1, TrophyManager.MyTrophyCollection[5]);

        PlayerPrefs.SetString("TadpolesJson", "{\"0\":true,\"1\":true}");
        PlayerPrefs.SetString("PacifiersJson", "{\"0\":true}");
        PlayerPrefs.SetString("CollectionJson", "{\"0\":1}");
        Host.LoadScene();
        Scenes.Title();
        tadpoles = TadpolesManager.Instance;
        Assert.Equal((4, 4, 8), (tadpoles.MyTadpoleCollection.Count, tadpoles.MyPacifiersCollection.Count, TrophyManager.MyTrophyCollection.Count));
        Assert.True(tadpoles.MyTadpoleCollection[1] && !tadpoles.IsAllPacifierDrawn() && TrophyManager.MyTrophyCollection[0] == 1);
    }

    /// <summary>
    /// Clearing sets coins and the isFirstTimeReward flag to 0. It writes steering defaults of 1.8
    /// and an engine default of 130.
    /// </summary>
    [Fact]
    public void ClearDataWipesPrefsAndWritesTheDefaults()
    {
        Scenes.Title();
        Find<ClearData>().ClearAllData();
        Assert.Equal(0, Coins);
        Assert.Equal(0, SecurePlayerPrefs.GetInt("isFirstTimeReward"));
        Assert.Equal((1.8f, 1.8f, 130f), (SecurePlayerPrefs.GetFloat("MobileSteering"), SecurePlayerPrefs.GetFloat("MaxSteering"), SecurePlayerPrefs.GetFloat("MaxEngine")));
    }

    /// <summary>
    /// Opening the shop store logs an analytics event with the store name and the type Soft.
    /// </summary>
    [Fact]
    public void OpeningTheStoreSendsAnalytics()
    {
        Scenes.Title();
        Find<OpenStoreAnalytics>().OpenStore("Shop");
        Assert.True(Logged("Analytics: store_opened store_name=Shop, type=Soft"));
    }
}
