/*
 * Tracks trophies and how many times the player has earned each one. Awake builds the static
 * catalog and count dictionaries from the inspector lists, keyed 0 to N - 1, and then overlays
 * counts saved as JSON in SecurePlayerPrefs. LevelTrophyReward chooses one trophy from the block
 * that belongs to the selected level, using GameLoop's reward flags. RewardTrophy grants a given
 * ID and sends a TrophyWon analytics event. Both save the whole collection after each grant.
 */
using System.Collections.Generic;
using System.Linq;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using Newtonsoft.Json;
using UnityEngine;
using PrefsEditor;
using UnityEngine.Analytics;

public class TrophyManager : MonoBehaviour
{
    public static TrophyManager Instance;

    // lazy declaration of trophy name
    public List<string> TrophyNameToSetup;
    /// <summary>
    /// The level number whose trophy block starts at ID 0; each later level shifts the block by
    /// NumberOfPrizePerLevel.
    /// </summary>
    public int StartingLevel = 6;
    public int NumberOfPrizePerLevel = 4;

    // programmatically setup trophy list
    public List<GameObject> TrophyGameObjectToSetup;

    // My own collection of trophy
    // key = ID of trophy
    // value = how many times it is owned
    public static Dictionary<int, int> MyTrophyCollection;
    /// <summary>
    /// Static, so the data outlives the component, but each Awake replaces both dictionaries with
    /// new, empty ones.
    /// </summary>
    public static Dictionary<int, Trophy> AllTrophies;

    public class Trophy
    {
        public int TrophyID;
        public string TrophyName;
        public string TrophyDescription;
        public GameObject TrophyGameObject;

        public Trophy(int ID, string Name, GameObject gameObject)
        {
            this.TrophyID = ID;
            this.TrophyName = Name;
            this.TrophyGameObject = gameObject;
        }
    }


    // Start is called before the first frame update
    void Awake()
    {
        Instance = this;

        AllTrophies = new Dictionary<int, Trophy>();
        MyTrophyCollection = new Dictionary<int, int>();

        SetupTrophies();
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private void SetupTrophies()
    {
        for (int i = 0; i < TrophyNameToSetup.Count; i++)
        {
            // TrophyGameObjectToSetup is read by the same index and must be at least as long as
            // TrophyNameToSetup.
            AllTrophies.Add(i, new Trophy(i, TrophyNameToSetup[i], TrophyGameObjectToSetup[i]));
            MyTrophyCollection.Add(i, 0);
        }
        TryLoadCurrentTrophyCollection();
    }

    /// <summary>
    /// Give arcade trophy
    /// </summary>
    /// <returns></returns>
    public Trophy ArcadeTrophyReward()
    {
        return null;
    }

    /// <summary>
    /// Give level trophy
    /// Will always give new trophies
    /// </summary>
    /// <returns></returns>
    public Trophy LevelTrophyReward()
    {
        bool isNewAvailable = false;

        // Example: level 8 with StartingLevel 6 and 4 prizes per level gives startID 8, so this
        // level's trophies are IDs 8 to 11.
        int startID = (GameManager.Instance.Levels.Selected.Number - StartingLevel) * NumberOfPrizePerLevel;
        int trophyID = startID;
        // the trophies flag
        bool[] isTrophyOwned = new bool[4]{
            false,
            false,
            false,
            false
        };
        // The owned flags always cover four slots, whatever NumberOfPrizePerLevel is; an ID absent
        // from the collection counts as unowned.
        for (int k = 0; k < isTrophyOwned.Length; k++)
        {
            isTrophyOwned[k] = false;
            int number;
            if (MyTrophyCollection.TryGetValue(startID + k, out number))
            {
                int ID = startID + k;
                if (number > 0)
                {
                    // re print the number
                    Debug.Log("" + ID + ". number" + number);

                    // it is owned before
                    isTrophyOwned[k] = true;
                }
            }
        }

        // 4 flags, if it is true => it is owned
        // case default give 1 trophy (4 size)
        isNewAvailable = true;
       
        // The highest qualifying slot wins: slot 3, 2 or 1 is chosen only when its reward flag is
        // set and it is unowned, while slot 0 needs no flag. When no slot qualifies, nothing is
        // granted and null is returned.
        if (GameLoop.Instance.RewardConditionFlags[3] == true && isTrophyOwned[3] == false)
        {
            trophyID = startID + 3;
        }
        else if (GameLoop.Instance.RewardConditionFlags[2] == true && isTrophyOwned[2] == false)
        {
            trophyID = startID + 2;
        }
        else if (GameLoop.Instance.RewardConditionFlags[1] == true && isTrophyOwned[1] == false)
        {
            trophyID = startID + 1;
        }
        else if(isTrophyOwned[0] == false)
        {
            trophyID = startID;
        }
        else
        {
            isNewAvailable = false;
        }

        Debug.Log("Try to give Trophy" + trophyID);
        Debug.Log("Is there a new trophy? : " + isNewAvailable);
        if (isNewAvailable)
        {
            // The count goes up and the whole collection is saved before the trophy is returned.
            MyTrophyCollection[trophyID]++;
            Trophy Reward = AllTrophies[trophyID];
            Debug.Log("Given Player " + Reward.TrophyName + ".");
            SaveCurrentTrophyCollection();
            return Reward;
        }



        return null;
    }

    public bool RewardTrophy(int id)
    {
        // Read before the increment, so the return value is true only the first time this ID is
        // earned; the ID must already be a key, or the indexer throws.
        bool isRepeatedly = MyTrophyCollection[id] > 0;

        MyTrophyCollection[id]++;
        Trophy Reward = AllTrophies[id];

        // Saved before the event is built, so totalTrophy already includes this grant.
        SaveCurrentTrophyCollection();
        var data = new Dictionary<string, object>()
        {
            { "trophy", id },
            { "score", LevelManager.Instance.Level.Score },
            { "CurrentRewardLevel", GameLoop.Instance.CurrentRewardLevel() },
            { "isRepeated", isRepeatedly },
            { "totalPlayTimes", SecurePlayerPrefs.GetInt("TotalPlayTimes", 0) },
            { "totalTrophy", NumberOfTrophyOwned() }
        };
        AnalyticsEvent.Custom("TrophyWon", data);


        return !isRepeatedly;
    }

    public void SaveCurrentTrophyCollection()
    {
        string MyTrophyCollectionJson = JsonConvert.SerializeObject(MyTrophyCollection);
        SecurePlayerPrefs.SetString("CollectionJson", MyTrophyCollectionJson);
    }

    public void TryLoadCurrentTrophyCollection()
    {
        try
        {
            var CollectionJson = SecurePlayerPrefs.GetString("CollectionJson");
            Debug.Log("try to load");
            Debug.Log(CollectionJson);
            // Saved counts overwrite the zero defaults; a parse error is logged and leaves the
            // defaults in place.
            if (CollectionJson != string.Empty)
            {
                Dictionary<int, int> localTrophyCollection = JsonConvert.DeserializeObject<Dictionary<int, int>>(CollectionJson);
                foreach (KeyValuePair<int, int> saved in localTrophyCollection)
                {
                    MyTrophyCollection[saved.Key] = saved.Value;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

    }

    public int NumberOfTrophyOwned()
    {
        // Counts the IDs earned at least once, not the total of all counts.
        var MyTrophy = MyTrophyCollection
            .Where(p => p.Value > 0)
            .ToDictionary(p => p.Key, p => p.Value);
        return MyTrophy != null ? MyTrophy.Count : 0;
    }

    // For testing
    public void DummyGiveTrophy()
    {
        LevelTrophyReward();
    }
}
