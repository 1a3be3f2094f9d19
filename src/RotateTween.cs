/*
 * On Awake, swings the object endlessly and linearly between its start rotation and -20 degrees
 * about Z, taking one second per leg.
 */
using UnityEngine;
using DG.Tweening;

public class RotateTween : MonoBehaviour 
{		
	void Awake()
	{
		DG.Tweening.Tween tween = transform.DORotate (new Vector3 (0.0f, 0.0f, -20.0f), 1.0f);
		tween.SetLoops (-1, DG.Tweening.LoopType.Yoyo);
		tween.SetEase (DG.Tweening.Ease.Linear);
		tween.Play ();
	}

	void Update()
	{
	}
}
