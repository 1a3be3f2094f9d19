using UnityEngine;

/// <summary>
/// Sits on the player's root beside CarController. While control is enabled it hands the horizontal
/// input axis, scaled by mobileSteering, to CarController as its steering; without control there is
/// no steering.
/// </summary>
public class CarInputKeyboard : MonoBehaviour {

	public float mobileSteering = 1.7f;
	protected bool isControlEnabled = true;

	void Update () {
		GetComponent<CarController>().Steering = isControlEnabled ? Input.GetAxis("Horizontal") * mobileSteering : 0;
	}

	public void SetEnableControl(bool isEnabled)
	{
		isControlEnabled = isEnabled;
	}
}
