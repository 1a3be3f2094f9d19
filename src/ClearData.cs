using UnityEngine;

public class ClearData : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Wipes every pref, then writes back the steering and engine defaults so those keys still
	/// exist afterwards.
	/// </summary>
	public void ClearAllData()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetFloat("MobileSteering", 1.8f);
		PlayerPrefs.SetFloat("MaxSteering", 1.8f);
		PlayerPrefs.SetFloat("MaxEngine", 130f);
	}
}
