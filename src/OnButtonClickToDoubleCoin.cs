/*
 * Doubles the player's coins in exchange for watching a rewarded Heyzap ad. Click shows the
 * incentivized ad. A display listener registered just before showing calls
 * GameLoop.Instance.DoubleCoins and records a completion analytics event only when the ad reports
 * a complete result. A Unity Ads path is also present, with a handler that maps its show results
 * to the same coin doubling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using Heyzap;

public class OnButtonClickToDoubleCoin : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Click()
    {
        ShowRewardedAd();
    }

    public void ShowDefaultAd()
    {
        if (!Advertisement.IsReady())
        {
            Debug.Log("Ads not ready for default placement");
            return;
        }

        Advertisement.Show();
    }

    public void ShowRewardedAd()
    {
        // The listener receives every display state, but only the two result states below act on
        // it; both send the same analytics payload naming the reward DoubleCoins.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
        {
            var data = new Dictionary<string, object>()
                {
                    {"name", "DoubleCoins"}
                };
            if (adState.Equals("incentivized_result_complete"))
            {
                Debug.Log("The ad was successfully shown.");
                GameLoop.Instance.DoubleCoins();
                AnalyticsEvent.AdComplete(true, null, null, data);
            }

            if (adState.Equals("incentivized_result_incomplete"))
            {
                AnalyticsEvent.AdSkip(false, null, null, data);
            }
        };
        // Registered before Show so that the result of this display reaches the listener.
        HZIncentivizedAd.SetDisplayListener(listener);

        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
        else
        {
            // When no ad is cached, a fetch is requested and the ad shows only if it is available
            // right afterwards; otherwise the click does nothing.
            HZIncentivizedAd.Fetch();
            if (HZIncentivizedAd.IsAvailable())
            {
                HZIncentivizedAd.Show();
            }
        }
    }

    /// <summary>
    /// Maps a Unity Ads show result to an outcome: only Finished doubles the coins, and the other
    /// results just log.
    /// </summary>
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
