/*
 * Closes the trophy dialog through its won-game action.
 */
using UnityEngine;

public class GameOverButton : MonoBehaviour {

	public ShowWonTrophyDialog dialog;
	public GameObject showTrophyUI;
	void Start () {
		
	}

	void Update () {
		
	}

	public void GameWon()
	{
		dialog.PressedWon();
		showTrophyUI.SetActive(false);
	}
}
