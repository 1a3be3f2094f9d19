/*
 * Lists every trophy's id, name and owned count on this object's Text, rebuilt from scratch each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayAllTrophyText : MonoBehaviour {

	private Text text;

	void Awake () {
		text = GetComponent<Text>();
	}

	void Update () {
		text.text = string.Empty;
		for(int i = 0; i < TrophyManager.AllTrophies.Count; i++)
		{
			int id = TrophyManager.AllTrophies[i].TrophyID;
			string name = TrophyManager.AllTrophies[i].TrophyName;
			// Relies on MyTrophyCollection having a count at each index that AllTrophies has.
			int count = TrophyManager.MyTrophyCollection[i];

			text.text = text.text + "ID: " + id + "." + "Name: " + name + "." + "Count: " + count + "." + "\n";
		}
	}
}
