/*
 * On Awake, selects world WorldID, replaces GameManager's level list with that world's levels, and
 * then selects LevelID in it. The list must be swapped before the level selection, or LevelID
 * would index the wrong world.
 */
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using UnityEngine;

public class SetSceneLevel : MonoBehaviour {

    public int LevelID;
    public int WorldID = 2;

    private void Awake()
    {
        GameManager.Instance.Worlds.SetSelected(WorldID);
        Debug.Log(GameManager.Instance.Worlds.Selected);
        GameManager.Instance.Levels = GameManager.Instance.Worlds.GetItem(WorldID).Levels;
        GameManager.Instance.Levels.SetSelected(LevelID);
        Debug.Log(GameManager.Instance.Levels.Selected);
    }

    private void Update() {

    }

}
