/*
 * Runs the shop panel for three products: a pacifier lucky draw paid in coins, a coin pack and a
 * no-ads purchase. Each buy method subscribes a success handler and the shared failure handler to
 * IAPManager's static events before starting the purchase. A success handler removes only itself,
 * while the failure handler removes itself and all three success handlers. Awake also grants 200
 * coins once, tracked by a secure prefs flag.
 */
using UnityEngine;
using UnityEngine.UI;
using SIS;

public class ShopUI : MonoBehaviour
{
	public static string DrawPacifiersIAPString = "draw_pacifier";
    public static string CoinsIAPString = "coins";
    public static string NoAdsIAPString = "no_ads";

    public GameObject UIPanel;
	public GameObject DrawPacifierButton;
	public GameObject DrawPacifierCostText;

	public GameObject BuyCoinButton;
	public GameObject BuyCoinCostText;

	public GameObject NoAdsButton;
	public GameObject NoAdsText;

	void Awake()
	{
		UpdateCost();
		CheckAvaliablity();

		// The flag is set to 1 right after the grant, so the bonus is given only while the flag
		// still reads 0.
		if(PrefsEditor.SecurePlayerPrefs.GetInt("isFirstTimeReward") == 0)
		{
			GameDataManager.Instance.AddCoin(200);
			PrefsEditor.SecurePlayerPrefs.SetInt("isFirstTimeReward", 1);
		}
	}

	public void UpdateCost()
	{
		// The pacifier draw shows the amount of its first virtual price, while the other two
		// products show their real-money price.
		DrawPacifierCostText.GetComponent<Text>().text = string.Empty + IAPManager.GetIAPObject(DrawPacifiersIAPString).virtualPrice[0].amount;
		BuyCoinCostText.GetComponent<Text>().text = string.Empty + IAPManager.GetIAPObject(CoinsIAPString).realPrice;
		NoAdsText.GetComponent<Text>().text = string.Empty + IAPManager.GetIAPObject(NoAdsIAPString).realPrice;
	}

	void Update()
	{
	}

	public void OpenUI()
	{
		UIPanel.SetActive(true);
		UpdateCost();
        CheckAvaliablity();
    }

	public void CloseUI()
	{
		UIPanel.SetActive(false);
	}

	public void CheckAvaliablity()
	{
		// Buttons are only disabled here and are never re-enabled.
		if (TadpolesManager.Instance.IsAllPacifierDrawn() == true)
		{
			DrawPacifierButton.GetComponent<Button>().interactable = false;
		}

        if(DBManager.isPurchased(NoAdsIAPString) == true)
        {
            NoAdsButton.GetComponent<Button>().interactable = false;
        }
	}

	public void BuyLuckyDraw()
	{
		IAPManager.purchaseSucceededEvent += OnPurchaseLuckyDrawSucceedded;
        IAPManager.purchaseFailedEvent += OnPurchaseFailed;

        IAPManager.PurchaseProduct(DrawPacifiersIAPString);

		CheckAvaliablity();
	}

	void OnPurchaseLuckyDrawSucceedded(string s)
	{
        // LuckyDraw returns the drawn type. That type forms the analytics item name and becomes
        // the current pacifier type.
        int type = TadpolesManager.Instance.LuckyDraw();
        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired(UnityEngine.Analytics.AcquisitionType.Soft, "CoinsBuy", 1, DrawPacifiersIAPString, null, null, null, null);
        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired(UnityEngine.Analytics.AcquisitionType.Soft, "Draw", 1, "draw_pacifier_" + type, null, null, null, null);

		IAPManager.purchaseSucceededEvent -= OnPurchaseLuckyDrawSucceedded;

        TadpolesManager.Instance.SetCurrentPacifierType(type);

		// The icon is refreshed only when its instance exists.
		if (SpermIcon.Instance != null)
		{
			SpermIcon.Instance.UpdateCharacter();
		}
	}

	public void BuyCoins()
	{
		IAPManager.purchaseSucceededEvent += OnPurchaseCoinsSucceedded;
        IAPManager.purchaseFailedEvent += OnPurchaseFailed;

        IAPManager.PurchaseProduct(CoinsIAPString);
	}

	void OnPurchaseCoinsSucceedded(string s)
	{
        // This handler credits no coins; it only logs and records analytics.
        Debug.Log ("Bought Coins");

        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired (UnityEngine.Analytics.AcquisitionType.Premium, "IAPBuy", 1, CoinsIAPString, null, null, null, null);

        IAPManager.purchaseSucceededEvent -= OnPurchaseCoinsSucceedded;
	}

	public void NoAds()
	{
		IAPManager.purchaseSucceededEvent += OnPurchaseNoAdsSucceedded;
        IAPManager.purchaseFailedEvent += OnPurchaseFailed;

        IAPManager.PurchaseProduct(NoAdsIAPString);

		CheckAvaliablity();
	}

	void OnPurchaseNoAdsSucceedded(string s)
	{
		Debug.Log ("Bought No Ads");

        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired (UnityEngine.Analytics.AcquisitionType.Premium, "IAPBuy", 1, NoAdsIAPString, null, null, null, null);

        IAPManager.purchaseSucceededEvent -= OnPurchaseNoAdsSucceedded;
	}

    void OnPurchaseFailed(string s)
    {
        // In C#, removing a handler that was never added does nothing, so all three success
        // handlers are cleared whichever purchase failed.
        IAPManager.purchaseFailedEvent -= OnPurchaseFailed;
        IAPManager.purchaseSucceededEvent -= OnPurchaseLuckyDrawSucceedded;
        IAPManager.purchaseSucceededEvent -= OnPurchaseCoinsSucceedded;
        IAPManager.purchaseSucceededEvent -= OnPurchaseNoAdsSucceedded;
    }
}
