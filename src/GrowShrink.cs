/*
 * Pulses this object's scale between its starting size and a larger size, using an iTween
 * ping-pong loop that starts on the first Update.
 */
using UnityEngine;

public class GrowShrink : MonoBehaviour {

    public float MaximumSizeMultiplier = 1.1f;
    public float TimeToScale = 0.5f; //in seconds
    public iTween.EaseType easeType;
    bool isGrowShrinkOn = true;
    private bool isGrowShrinkStarted;
    private Vector3 maxSizeVector3;
    private Vector3 originalSizeVector3 = new Vector3(1f, 1f, 1f);
    private bool isMaximumSize;

    // Use this for initialization

    void Awake()
	{
        originalSizeVector3 = gameObject.transform.localScale;
		// Only x and y grow. A starting scale of (2,2,1) with the 1.1 multiplier gives
		// (2.2,2.2,1).
		maxSizeVector3 = new Vector3(originalSizeVector3.x * MaximumSizeMultiplier,
				originalSizeVector3.y * MaximumSizeMultiplier, originalSizeVector3.z);
	}
	
	// Update is called once per frame
	void Update () {
		// The started flag makes Update launch the loop once.
		if(isGrowShrinkOn && !isGrowShrinkStarted)
		{
			Grow();
			isGrowShrinkStarted = true;
		}
	}

	void Grow()
	{
		// The pingPong loop tweens back and forth on its own.
		iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", maxSizeVector3, "time", TimeToScale,
            "easetype", easeType, "looptype", "pingPong"));
	}

	void Shrink()
	{
		iTween.ScaleTo(gameObject, iTween.Hash(
            "scale", originalSizeVector3, "time", TimeToScale,
			"oncomplete", "OnShrinkComplete", "oncompletetarget", this.gameObject));
	}

	public void OnGrowComplete()
	{
		if(isGrowShrinkOn)
		{
			Shrink();
		}
	}

	public void OnShrinkComplete()
	{
		if(isGrowShrinkOn)
		{
			Grow();
		}
	}

	/// <summary>
	/// Setting this false before the first Update prevents the start. It is read only by Update and
	/// the completion callbacks, so it does not stop a tween already running.
	/// </summary>
	public void SetGrowOn(bool setter)
	{
		isGrowShrinkOn = setter;
	}
}
