/*
 * A persistent singleton survives scene loads. Duplicates created later are deactivated and
 * destroyed before Init, so ad setup, the lives reset and the prize check run once per process.
 * Init starts Heyzap and fetches incentivized and video ads, sets starting lives, and makes the
 * free prize available while the first-run flag that GameLoop.LoadPlayerVariables later sets is
 * still 0.
 */
using GameFramework.GameStructure;
using UnityEngine;
using GameFramework.GameObjects.Managers;
using GameFramework.Localisation;
using GameFramework.GameStructure.InAppPurchasing;
using GameFramework.GameStructure.EventLog;
using CnControls;
using Heyzap;
using GameFramework.FreePrize.Components;

public class MyGameManager : MonoBehaviour {

    public bool IsVibrationOn;
    public static MyGameManager Instance;

    public int DefaultLives = 2;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        
        Init();
    }

    private void Init()
    {
        InitHeyzap();
        GameManager.Instance.Player.Lives = DefaultLives;

        //prize
        if (PrefsEditor.SecurePlayerPrefs.GetInt("isFirstTimerunng") == 0)
        {
            FreePrizeManager.Instance.MakePrizeAvailable();
        }
    }

    private void InitHeyzap()
    {
        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
        HZIncentivizedAd.Fetch();
        HZVideoAd.Fetch();
    }

    private void Update()
    {
        
    }
}
