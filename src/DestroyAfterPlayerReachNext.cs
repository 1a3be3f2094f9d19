using UnityEngine;

public class DestroyAfterPlayerReachNext : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Removes this object once the player has entered more than four checkpoints.
		if(GameLoop.Instance.Player.GetComponentInChildren<Sperm>().TotalCheckpoints > 4)
		{
			Destroy(gameObject);
		}
	}
}
