using UnityEngine;

public class GameDataManager : MonoBehaviour {

	public static GameDataManager Instance;
	// Use this for initialization
	void Awake () {
		// No duplicate check here, so the last instance to wake wins.
		Instance = this;

		// Grants 200 coins on every Awake while "isFirstTimerunng" is 0. This class only reads
		// that key.
		if(PrefsEditor.SecurePlayerPrefs.GetInt("isFirstTimerunng", 0) == 0) {
			AddCoin(200);
		}
	}

	// Update is called once per frame
	void Update () {

	}

	public void AddCoin(int add)
	{
		SIS.DBManager.IncreaseFunds("coins", add);
	}

    public int GetCoins() {
        return SIS.DBManager.GetFunds("coins");
    }
}
