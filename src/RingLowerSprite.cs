/*
 * Tints this object's sprite with TweakManager's lower-ring colour on Awake, unless isSetToDefault
 * is turned off.
 */
using UnityEngine;

public class RingLowerSprite : MonoBehaviour 
{	
	public bool isSetToDefault = true;

	void Awake()
	{
		if (isSetToDefault == true)
		{
			GetComponent<SpriteRenderer>().color = TweakManager.Instance.RingLowerColor;
		}
	}

	void Update()
	{
	}
}
