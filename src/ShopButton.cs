/*
 * Shows a badge with how many pacifier draws the player's coins can pay for. The badge is
 * refreshed on each TitleSceneManager.OnGUIUpdate until the button is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using SIS;

public class ShopButton : MonoBehaviour 
{
	public GameObject Notification;

	protected int PacifierPrice;

	void Awake()
	{
		TitleSceneManager.OnGUIUpdate += CheckAvaliablePacifier;

		PacifierPrice = IAPManager.GetIAPObject(ShopUI.DrawPacifiersIAPString).virtualPrice[0].amount;
		CheckAvaliablePacifier();
	}

	void Update()
	{
	}

    public void CheckAvaliablePacifier()
	{ 
		if(GameDataManager.Instance.GetCoins() >= PacifierPrice)
		{
			// The count is rounded down to whole draws, so 250 coins at a price of 100 shows 2.
			Notification.GetComponentInChildren<Text>().text = string.Empty + Mathf.FloorToInt(GameDataManager.Instance.GetCoins() / PacifierPrice);
			Notification.SetActive(true);
		}
		else
		{
			Notification.SetActive(false);
		}
	}

	void OnDestroy()
	{
		// Unsubscribes so that the static event stops calling this destroyed button.
		TitleSceneManager.OnGUIUpdate -= CheckAvaliablePacifier;
	}
}
