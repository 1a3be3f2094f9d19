/*
 * Tints this object's sprite with TweakManager's upper-ring colour on Awake, unless isSetToDefault
 * is turned off.
 */
using UnityEngine;

public class RingUpperSprite : MonoBehaviour 
{
	public bool isSetToDefault = true;

	void Awake()
	{
		if (isSetToDefault == true)
		{
			GetComponent<SpriteRenderer>().color = TweakManager.Instance.RingUpperColor;
		}
	}

	void Update()
	{
	}
}
