/*
 * Shows the player's current steering and engine values on this object's Text, rebuilt every frame
 * so edits from DebugButtons appear at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugControlText : MonoBehaviour {

	private Text text;

	// Use this for initialization
	void Awake () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		// Reads the live components each frame rather than cached values.
		string newString = "MaxSteering: " + GameLoop.Instance.Player.GetComponent<CarController>().MaximumSteeringTorque + "\n"
		+ "MobileSteering: " + GameLoop.Instance.Player.GetComponent<CarInputKeyboard>().mobileSteering + "\n"
		+ "Engine: " + GameLoop.Instance.Player.GetComponent<CarController>().MaximumEngineForce;

		text.text = newString;
	}
}
