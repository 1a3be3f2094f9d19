/*
 * Shows a free-prize dialog and lets the player double the prize by watching a rewarded ad. Reward
 * credits the coins at once and enables the double button. ClickDoubleCoin starts a rewarded ad.
 * When the ad is watched to the end, its listener credits the same amount again and disables the
 * button. Analytics record completed and skipped views.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

using GameFramework.UI.Dialogs.Components;
using GameFramework.GameObjects.Components;
using BeautifulTransitions.Scripts.Transitions;
using System.Collections.Generic;

public class RewardUI : MonoBehaviour
{
    /// <summary>
    /// The prize from the latest Reward call, which DoubleCoins credits a second time.
    /// </summary>
    protected int FreePrizeCoins;

	public GameObject CoinText;
    public GameObject DoubleCoinButton;
	public GameObject RewardPanel;

	public DialogInstance DialogInstance;

	void Awake()
	{
		DialogInstance = gameObject.GetComponent<DialogInstance>();
	}

	void Update()
	{
	}

	public void Reward(int coins)
	{
        FreePrizeCoins = coins;

		CoinText.GetComponent<Text>().text = string.Empty + coins;
		GameDataManager.Instance.AddCoin(FreePrizeCoins);

		DoubleCoinButton.GetComponent<Button>().interactable = true;

		RewardPanel.SetActive(true);

		DialogInstance.Show
		(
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
	}

	void DoubleCoins()
	{
		CoinText.GetComponent<Text>().text = string.Empty + FreePrizeCoins * 2;
		// Reward has already credited the prize once, so adding it again doubles the total: a
		// 50-coin prize shows 100 after 50 more coins are added.
		GameDataManager.Instance.AddCoin(FreePrizeCoins);
	}

    public void ClickDoubleCoin()
    {
        ShowRewardedAd();
    }	

    public void ShowDefaultAd()
    {
        // Returns early with a log when the Unity Ads default placement is not ready.
        if (Advertisement.IsReady() == false)
        {
            Debug.Log("Ads not ready for default placement");
            return;
        }

        Advertisement.Show();
    }

    public void ShowRewardedAd()
    {
        // The listener is registered before Show so that it is in place for the display's
        // callbacks. Any state other than the two checked is ignored.
        Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("name", "FreeDoubleCoins");

                if ( adState.Equals("incentivized_result_complete") )
                {
                    // The user has watched the entire video and should be given a reward.
                    Debug.Log("The ad was successfully shown.");
                    DoubleCoins();
                    DoubleCoinButton.GetComponent<Button>().interactable = false;

                    UnityEngine.Analytics.AnalyticsEvent.AdComplete(true, null, null, parameters);
                } 

                if ( adState.Equals("incentivized_result_incomplete") )
                {
                    // The user did not watch the entire video and should not be given a reward.
                    UnityEngine.Analytics.AnalyticsEvent.AdSkip(false, null, null, parameters);
                }    
            };

        Heyzap.HZIncentivizedAd.SetDisplayListener(listener);

        if (Heyzap.HZIncentivizedAd.IsAvailable() == true)
        {
            Heyzap.HZIncentivizedAd.Show();
        }
        else
        {
            // Starts loading a video.
            Heyzap.HZIncentivizedAd.Fetch();

            // If the video already happened to be loaded (from an earlier fetch call), show it to the user.
            if (Heyzap.HZIncentivizedAd.IsAvailable() == true)
            {
                Heyzap.HZIncentivizedAd.Show();
            }
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                GameLoop.Instance.DoubleCoins();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
