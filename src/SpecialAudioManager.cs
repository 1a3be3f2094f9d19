using UnityEngine;

public class SpecialAudioManager : MonoBehaviour
{   
    //to access special back ground sound when winning a trophy, prevent normal background sound from confliting
    public GameObject SpecialBackgroundChannel;

	// Use this for initialization
	void Start ()
    {
		
	}

    // Update is called once per frame
    void Update()
    {

    }
}
