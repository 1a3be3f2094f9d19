using UnityEngine;

public class LevelCoin : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Each coin adds itself to the GameLoop count on Awake, so GameLoop.Instance must exist
		// first.
		GameLoop.Instance.ChangeLevelCoin(1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag == "PlayerCollider")
		{
			GameLoop.Instance.ChangeLevelCoin(-1);
			GameLoop.Instance.AddCoin(1);
			GUIManager.Instance.UpdateCoinUI();
			Destroy(gameObject);
		}
	}
}
