/*
 * Acts as the title screen's refresh signal. The static OnGUIUpdate delegate fires once on Awake
 * and again whenever the polled coin total changes. Polling happens every timeToCheckCoins seconds
 * rather than every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using GameFramework.GameStructure;
using SIS;

public class TitleSceneManager : MonoBehaviour
{
	public static TitleSceneManager Instance;
	public delegate void OnGUIUpdateDelegate();
    public static OnGUIUpdateDelegate OnGUIUpdate;

	void Awake ()
    {
        Instance = this;

        UpdateGUI();
	}
		
	public int previousCoin;
	protected float timer;
	public float timeToCheckCoins = 1;
	void Update ()
	{
        timer += Time.deltaTime;
		if (timer > timeToCheckCoins) 
			{
				timer = 0;
				// previousCoin starts at 0, so a non-zero balance triggers a refresh on the first
				// poll.
				if (GameDataManager.Instance.GetCoins () != previousCoin)
            {
                UpdateGUI();
            }
                // The stored total is updated after the comparison, so each change fires exactly
                // one refresh.
                previousCoin = GameDataManager.Instance.GetCoins ();
            }
    }

    public void UpdateGUI()
    {
        // With no subscribers the delegate is null, and invoking it would throw.
        if(OnGUIUpdate != null)
        {
            OnGUIUpdate();
        }
    }

}
