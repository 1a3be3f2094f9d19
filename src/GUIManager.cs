/*
 * Styles the score and multiplier texts by multiplier level and pulses UI elements. A pulse scales
 * up with iTween, and a completion callback scales back down by the inverse factor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it is null for any caller that runs before then.
	/// </summary>
	public static GUIManager Instance;
	public GameObject MultiplierText;
	public GameObject ScoreText;
	public GameObject CoinUI;
	public List<Color> MultiplierOutlineColors;
	public List<int> MultiplierOutlineSizes;
	public List<Color> MultiplierFontColors;
	public float ScoreScaleUpMultiplier = 1.1f;
	public float ScoreScaleUpMaxMultiplier = 1.3f;
	public float ScoreScaleUpTime = 0.5f;
	public iTween.EaseType ScoreScaleUpEaseType = iTween.EaseType.linear;

	/// <summary>
	/// Captured in Start so the score can be reset to its exact size when the multiplier drops.
	/// </summary>
	protected Vector3 originalScoreSize;

	// Use this for initialization
	void Start () {
		Instance = this;
		originalScoreSize = ScoreText.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpdateGUIforMultiplier(int multiplier)
	{
		// Multiplier 1 maps to the first entry. With three colors, multiplier 5 gives index 4,
		// which is clamped to 2; the size and font lists must be at least as long.
		int index = multiplier - 1;
		if(index >= MultiplierOutlineColors.Count - 1)
		{
			index = MultiplierOutlineColors.Count - 1;
		}
		MultiplierText.GetComponent<CustomOutline>().effectColor = MultiplierOutlineColors[index];
		ScoreText.GetComponent<CustomOutline>().effectColor = MultiplierOutlineColors[index];
		MultiplierText.GetComponent<CustomOutline>().m_size = MultiplierOutlineSizes[index];
		ScoreText.GetComponent<CustomOutline>().m_size = MultiplierOutlineSizes[index];
		MultiplierText.GetComponent<Text>().color = MultiplierFontColors[index];
		ScoreText.GetComponent<Text>().color = MultiplierFontColors[index];
		// Colors follow the parameter, but the pulse decision reads the current multiplier from
		// GameLoop.
		if(GameLoop.Instance.GetMultiplier() > 1)
		{
			float scoreScaleUpMultiplier = ScoreScaleUpMultiplier;
			// Reaching the maximum multiplier uses the larger pulse factor.
			if(GameLoop.Instance.GetMultiplier() == GameLoop.Instance.maxMultiplier)
			{
				scoreScaleUpMultiplier = ScoreScaleUpMaxMultiplier;
			}
			GrowAndShrink(ScoreText, scoreScaleUpMultiplier, ScoreScaleUpTime);
		}
		else if(GameLoop.Instance.GetMultiplier() <= 1)
		{
			ScoreText.transform.localScale = originalScoreSize;
		}
	}

	/// <summary>
	/// ScaleBy multiplies the current scale, and the hashtable carries go, scale and time to
	/// OnGrowComplete so the same object can be scaled back.
	/// </summary>
	public void GrowAndShrink(GameObject go, float scale, float time)
	{
		Hashtable cmpParams = new Hashtable();
		cmpParams.Add("go", go);
		cmpParams.Add("scale", scale);
		cmpParams.Add("time", time);
		iTween.ScaleBy(go, iTween.Hash(
			"amount", new Vector3(scale,scale,1f), "time", time, "easetype",
			ScoreScaleUpEaseType, "oncomplete", "OnGrowComplete",
            "oncompletetarget", this.gameObject, "oncompleteparams", cmpParams));
	}

	public void OnGrowComplete(object cmpParams)
	{
		Hashtable paramTable = (Hashtable)cmpParams;
		GameObject go = (GameObject)paramTable["go"];
		float scale = (float)paramTable["scale"];
		float time = (float)paramTable["time"];
				Debug.Log("OnGrowComplete");
		// Scaling by 1/scale undoes the grow; for 1.1 the factor is about 0.909, so the object
		// returns to its starting scale.
		iTween.ScaleBy(go, iTween.Hash(
			"amount", new Vector3(1/scale,1/scale,1f), "time", time, "easetype",
			ScoreScaleUpEaseType));
	}

	public void UpdateCoinUI()
	{
		GrowAndShrink(CoinUI, ScoreScaleUpMultiplier, ScoreScaleUpTime);
	}
}
