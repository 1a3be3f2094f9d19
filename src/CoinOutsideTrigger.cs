using UnityEngine;

/// <summary>
/// Holds no state or logic, so only its presence on an object can matter.
/// </summary>
public class CoinOutsideTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
