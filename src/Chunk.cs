using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SpermAI visits AITargets in list order, so order them along the track.
/// </summary>
public class Chunk : MonoBehaviour {

	public List<GameObject> AITargets;
	// Use this for initialization
	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
