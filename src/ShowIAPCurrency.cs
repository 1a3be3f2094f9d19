/*
 * Writes the funds of the named currency into this object's Text every frame, and does nothing if
 * no Text is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using SIS;

public class ShowIAPCurrency : MonoBehaviour
{
	public string IAPCurrencyToShow = "coins";

	private Text text;

	void Start()
	{
		text = GetComponent<Text> ();
	}

	void Update()
	{
		if (text != null)
		{
			text.text = string.Empty + DBManager.GetFunds(IAPCurrencyToShow);
		}
	}
}
