/*
 * A component with empty Start and Update methods, which adds no behaviour.
 */
using GameFramework.GameStructure.Levels;
using UnityEngine;

public class MyLevelManager : MonoBehaviour
{
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
