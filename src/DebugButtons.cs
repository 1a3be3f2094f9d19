/*
 * Debug panel actions that read a number typed into a UI text and apply it to the player's car
 * tuning, saving it under the same preference keys that ClearData resets. Other buttons zero the
 * high score, open the ad test suite or grant coins.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugButtons : MonoBehaviour {

	public GameObject sperm;
	public Text text;
	// Use this for initialization
	void Awake () {
		// The player object is taken from GameLoop in Awake, so GameLoop.Instance must already
		// hold it.
		sperm = GameLoop.Instance.Player;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetMaxSteering()
	{
		// float.Parse throws on text that is not a number, so nothing is applied or saved for bad
		// input.
		sperm.GetComponent<CarController>().MaximumSteeringTorque = float.Parse(text.text);
		PlayerPrefs.SetFloat("MaxSteering", float.Parse(text.text));
	}

	public void SetMobileSteering()
	{
		sperm.GetComponent<CarInputKeyboard>().mobileSteering = float.Parse(text.text);
		PlayerPrefs.SetFloat("MobileSteering", float.Parse(text.text));
	}

	public void SetMaxEngine()
	{
		sperm.GetComponent<CarController>().MaximumEngineForce = float.Parse(text.text);
		PlayerPrefs.SetFloat("MaxEngine", float.Parse(text.text));
	}

	public void ResetHighScore()
	{
		PlayerPrefs.SetInt("P0.HS", 0);
	}

	public void TestAdv()
	{
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}

	public void AddCoins()
	{
		GameDataManager.Instance.AddCoin(100);
	}
}
