using UnityEngine;

public class UIRotate : MonoBehaviour
{
    // Use this for initialization
    void Awake ()
    {
        iTween.RotateBy(gameObject
            , iTween.Hash("amount", new Vector3(0f, 0f, 1f)
            , "time", 30
            , "easetype", iTween.EaseType.linear
            , "looptype", iTween.LoopType.loop));
	}

	// Update is called once per frame
	void Update ()
    {
		
	}
}
