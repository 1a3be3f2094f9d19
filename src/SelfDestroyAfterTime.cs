/*
 * Destroys its object LifeTime seconds after Awake. The delay is read only at that moment.
 */
using UnityEngine;

public class SelfDestroyAfterTime : MonoBehaviour
{
	public float LifeTime = 3.0f;

	void Awake()
	{
		Invoke("SelfDestruct", LifeTime);
	}

	void Update()
	{
	}

	void SelfDestruct()
	{
		Destroy(gameObject);
	}
}
