/*
 * A goal trigger that reacts to whichever sperm reaches it first. The player gets a reward drawn
 * by weighted chance, and the egg and player are hidden two seconds later. An AI arrival only
 * fades and hides the egg.
 */
using System.Collections.Generic;
using UnityEngine;
using BeautifulTransitions.Scripts.Transitions;

public class Egg : MonoBehaviour {

	/// <summary>
	/// Reward values, paired by index with the weights in RewardsProbability.
	/// </summary>
	public List<int> RewardsLuckyDrawPool;
	public List<float> RewardsProbability;
	/// <summary>
	/// Set by either arrival, so an AI reaching the egg first blocks the player's reward.
	/// </summary>
	public bool isTouched;

	// Use this for initialization
	void Awake () {
		isTouched = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.gameObject.layer == LayerMask.NameToLayer("Player") && !isTouched)
		{
			Debug.Log("Egg Detected player");
			// The drawn index picks the reward value passed to GameLoop.
			GameLoop.Instance.OvumTouched(RewardsLuckyDrawPool[DrawFromPool(RewardsProbability)]);
			TransitionHelper.TransitionOut(gameObject);
			Invoke("DisableEgg", 2f);
			Invoke("DisablePlayer", 2f);
			isTouched = true;
		}
		else if(collider.gameObject.layer == LayerMask.NameToLayer("AISperm"))
		{
			Debug.Log("SpermReached By Enemy");
			isTouched = true;
			Invoke("DisableEgg", 2f);
			TransitionHelper.TransitionOut(gameObject);
		}
	}

	private void DisableEgg()
	{
		gameObject.SetActive(false);
	}

	private void DisablePlayer()
	{
		GameLoop.Instance.Player.SetActive(false);
	}

	/// <summary>
	/// Weighted pick: for weights [1,3] the total is 4; a random point of 2.0 is not below 1,
	/// becomes 1.0, is below 3, and index 1 is returned.
	/// </summary>
	private int DrawFromPool(List<float> probs) 
	{
        float total = 0;
 
        foreach (float elem in probs) 
		{
            total += elem;
        }

        float randomPoint = Random.value * total;
 
        for (int i= 0; i < probs.Count; i++) 
		{
            if (randomPoint < probs[i]) 
			{
                return i;
            }
			else 
			{
                randomPoint -= probs[i];
            }
        }
        // Reached when the random point equals the total; an empty list returns -1.
        return probs.Count - 1;
    }
}
