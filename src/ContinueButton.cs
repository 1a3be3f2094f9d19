using UnityEngine;
using GameFramework.Audio.Components;

public class ContinueButton : MonoBehaviour {

	public ShowWonTrophyDialog dialog;
	public GameObject showTrophyUI;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Tells the dialog first, then hides the trophy UI, then re-enables the first
	/// StartStopBackgroundMusic found in the scene.
	/// </summary>
	public void Continue()
	{
		dialog.PressedContinue();
		showTrophyUI.SetActive(false);
		FindObjectOfType<StartStopBackgroundMusic>().enabled = true;
	}
}
