using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When the level starts, spawns one AI tadpole from each prefab beside the player's start, on
/// alternate sides, and keeps the list of those still in play.
/// </summary>
public class AITadpoleManager : MonoBehaviour {

	public static AITadpoleManager Instance;
	public List<GameObject> AITadpolePrefabs;
	public float SpawnSpacing = 2;
	public List<GameObject> AITadpoles = new List<GameObject>();

	void Awake () {
		Instance = this;
	}

	void Start () {
		Transform start = GameLoop.Instance.Player.transform;
		for(int i = 0; i < AITadpolePrefabs.Count; i++)
		{
			float x = (i % 2 == 0 ? 1 : -1) * SpawnSpacing * (i / 2 + 1);
			AITadpoles.Add(Instantiate(AITadpolePrefabs[i], new Vector3(start.position.x + x, start.position.y), start.rotation));
		}
	}

	public void Remove(GameObject go)
	{
		AITadpoles.Remove(go);
	}
}
