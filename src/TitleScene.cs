using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using UnityEngine;

public class TitleScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Awake()
    {
        GameManager.Instance.Worlds.SetSelected(1);
        Debug.Log(GameManager.Instance.Worlds.Selected);
        GameManager.Instance.Levels = GameManager.Instance.Worlds.GetItem(1).Levels;

        Time.timeScale = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
