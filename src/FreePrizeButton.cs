/*
 * Handles the free-prize button: it grants 100 coins, or 200 while the first-run flag is still 0.
 * The coins go through RewardUI when one exists, or else straight to GameDataManager. It then
 * restarts the prize countdown and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.FreePrize.Components;

public class FreePrizeButton : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Click()
    {
        int score = 100;

        if(PrefsEditor.SecurePlayerPrefs.GetInt("isFirstTimerunng", 0) == 0)
        {
            score = 200;
        }

        // RewardUI takes priority so the reward can be shown.
        if(FindObjectOfType<RewardUI>() != null)
        {
            FindObjectOfType<RewardUI>().Reward(score);
        }
        else
        {
            GameDataManager.Instance.AddCoin(score);
        }
        FreePrizeManager.Instance.StartNewCountdown();
        gameObject.SetActive(false);
    }
}
