using UnityEngine;

public class IAPSingleton : MonoBehaviour {

	public static IAPSingleton Instance;
	// Use this for initialization
	void Awake () {
		// The first instance survives. Any later copy destroys its whole GameObject.
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
