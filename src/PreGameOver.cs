/*
 * Drives the end-of-level dialog. Activate chooses which win, lose, coin and double-coin elements
 * to show from the result and the arcade flag, fills in the coin total from GameLoop and shows the
 * dialog. Unless the no-ads item is owned, it then runs the ad pacing, which keeps two counters in
 * secure prefs: every TimesToShowAds-th game ends in an ad, and every TimesToShowVideoAds-th ad is
 * a video. Exit closes the dialog and only then passes the stored result back to GameLoop.
 */
using GameFramework.UI.Dialogs.Components;

using UnityEngine;
using UnityEngine.UI;

using GameFramework.GameObjects.Components;
using BeautifulTransitions.Scripts.Transitions;
using System.Collections.Generic;
using SIS;

 public class PreGameOver : MonoBehaviour
{
	protected DialogInstance DialogInstance;

    public GameObject WonText;
    public GameObject LoseText;

    public GameObject Coin;
    public GameObject CoinText;
    public GameObject CoinNumberText;

    public GameObject DoubleCoinButton;

    public bool isArcadeMode = false;

    /// <summary>
    /// Working copies of the persisted counters. They are reloaded from prefs on each
    /// TryPlayInterAds call and are also sent with the analytics events.
    /// </summary>
    protected int numberOfPlayTimes = 0;
    protected int numberOfInterAdsPlayed = 0;
    public int TimesToShowAds = 5;
    public int TimesToShowVideoAds = 3;

    /// <summary>
    /// Activate stores the result here so that Exit can report it later.
    /// </summary>
    protected bool isLevelWon;

    /// <summary>
    /// Once DoubleCoinActivated clears this, later Activate calls no longer re-enable the
    /// double-coin button.
    /// </summary>
    public bool isDoubleCoinsEnabled = true;

    void Awake()
    {
        DialogInstance = gameObject.GetComponent<DialogInstance>();
    }

    void Update()
    {
    }

    public void UpdateCoinWon()
    {
        CoinNumberText.GetComponent<Text>().text = string.Empty + GameLoop.Instance.GetTotalCoinWon();
    }

    public void DoubleCoinActivated()
    {
        UpdateCoinWon();
        isDoubleCoinsEnabled = false;

        GrowShrink growShrink = DoubleCoinButton.GetComponent<GrowShrink>();

        if (growShrink != null)
        {
            // Stops any iTween animation on the button's object before the button is disabled.
            iTween.Stop(growShrink.gameObject);
        }

        DoubleCoinButton.GetComponent<Button>().interactable = false;
    }

    public void Activate(bool isWon)
    {
        isLevelWon = isWon;

        // Arcade mode inverts coin visibility. It shows the coins and the double button on a loss,
        // while normal mode shows them only on a win.
        if (isArcadeMode == true)
        {
            WonText.SetActive(isWon);
            Coin.SetActive(!isWon);
            LoseText.SetActive(!isWon);
            DoubleCoinButton.SetActive(!isWon);
        }
        else
        {
            WonText.SetActive(isWon);
            Coin.SetActive(isWon);
            LoseText.SetActive(!isWon);
            DoubleCoinButton.SetActive(isWon);
        }

        if (isDoubleCoinsEnabled == true)
        {
            DoubleCoinButton.GetComponent<Button>().interactable = true;
        }

        // Covers every case where Coin is shown. In arcade mode the total is also written on a
        // win, when Coin is hidden.
        if (isWon == true || isArcadeMode == true)
        {
            UpdateCoinWon();
        }

        DialogInstance.Show(
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            true,
            DialogInstance.DialogButtonsType.Custom,
            null
        );

        // Ad pacing runs after the dialog is shown and is skipped entirely when the no-ads item is
        // owned.
        if (DBManager.isPurchased(ShopUI.NoAdsIAPString) == false)
        {
            TryPlayInterAds();
        }
    }

    public void Exit()
    {
        DialogInstance.DoneCancel();
        GameLoop.Instance.GameOver(isLevelWon);
    }

    public void TryPlayInterAds()
    {
        // Example with TimesToShowAds 5 and TimesToShowVideoAds 3: a stored PlayTimes of 4 becomes
        // 5, so an ad plays. A stored InterAdsPlayedTimes of 2 becomes 3, so a video plays and
        // both counters are saved as 0. A stored PlayTimes of 2 just becomes 3 and is saved, and
        // no ad plays.
        numberOfPlayTimes = PrefsEditor.SecurePlayerPrefs.GetInt("PlayTimes") + 1;
        PrefsEditor.SecurePlayerPrefs.SetInt("TotalPlayTimes", PrefsEditor.SecurePlayerPrefs.GetInt("TotalPlayTimes") + 1);

        if (numberOfPlayTimes >= TimesToShowAds)
        {
            numberOfInterAdsPlayed = PrefsEditor.SecurePlayerPrefs.GetInt("InterAdsPlayedTimes") + 1;
            if (numberOfInterAdsPlayed >= TimesToShowVideoAds)
            {
                ShowVideoAds();
                // This reset happens after ShowVideoAds returns, so its analytics still report the
                // incremented count.
                numberOfInterAdsPlayed = 0;
            }
            else
            {
                ShowInterAds();
            }
            
            PrefsEditor.SecurePlayerPrefs.SetInt("InterAdsPlayedTimes", numberOfInterAdsPlayed);
            numberOfPlayTimes = 0;
        }

        PrefsEditor.SecurePlayerPrefs.SetInt("PlayTimes", numberOfPlayTimes);
    }

    public void ShowInterAds()
    {
        Heyzap.HZInterstitialAd.Show();

        Dictionary<string, object> combinedParams = new Dictionary<string, object>();
        combinedParams.Add("PlayTimes", numberOfPlayTimes);
        combinedParams.Add("InterAdsPlayedTimes", numberOfInterAdsPlayed);
        UnityEngine.Analytics.AnalyticsEvent.AdOffer(false, null, null, combinedParams);
    }

    public void ShowVideoAds()
    {
        Dictionary<string, object> combinedParams = new Dictionary<string, object>();
        combinedParams.Add("PlayTimes", numberOfPlayTimes);
        combinedParams.Add("InterAdsPlayedTimes", numberOfInterAdsPlayed);
        // Shows a video, if one is available.
        if (Heyzap.HZVideoAd.IsAvailable() == true)
        {
            Heyzap.HZVideoAd.Show();

            UnityEngine.Analytics.AnalyticsEvent.AdOffer(false, null, null, combinedParams);
        }
        else
        {
            // Starts loading a video.
            Heyzap.HZVideoAd.Fetch();

            // If the video already happened to be loaded (from an earlier fetch call), show it to the user.
            if (Heyzap.HZVideoAd.IsAvailable() == true)
            {
                Heyzap.HZVideoAd.Show();
                UnityEngine.Analytics.AnalyticsEvent.AdOffer(false, null, null, combinedParams);
            }
            else
            {
                // With no video available even after a fetch, an interstitial is shown in its
                // place.
                Heyzap.HZInterstitialAd.Show();
                UnityEngine.Analytics.AnalyticsEvent.AdOffer(false, null, null, combinedParams);
            }
        }
    }
}
