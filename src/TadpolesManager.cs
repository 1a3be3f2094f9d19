/*
 * Keeps the player's tadpole characters and pacifier sprites: which exist, which are owned and
 * which is selected. Awake builds both catalogs and marks item 0 of each as owned. It then
 * overlays ownership saved as JSON in SecurePlayerPrefs and restores the saved selections, so the
 * setup methods must run before the selection setters. The unlock methods set a flag and save the
 * whole collection at once. LuckyDraw picks a random unowned pacifier, unlocks it and shows it in
 * a ShowWonTrophyDialog, while the counting methods filter the ownership dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using PrefsEditor;
using Newtonsoft.Json.Serialization;

public class TadpolesManager : MonoBehaviour
{
    /// <summary>
    /// Overwritten by each instance's Awake, so it holds the most recently awakened component.
    /// </summary>
    public static TadpolesManager Instance;

    // TadpoleManager
    public TadpoleType CurrentTadpoleType;
    /// <summary>
    /// TadpolesIDs, IAPStringList and TadpolesGameObject are parallel lists read by the same index
    /// in SetupTadpoles, so the last two must be at least as long as the first.
    /// </summary>
    public List<int> TadpolesIDs;
    public List<string> IAPStringList;
    public List<GameObject> TadpolesGameObject ;
    /// <summary>
    /// Keyed by tadpole ID; an ID of 0 must be present because both setup and the selection
    /// fallback read AllTadpoleTypes[0].
    /// </summary>
    public Dictionary<int, TadpoleType> AllTadpoleTypes;

    // flag of how the tadpole in the collection is
    public Dictionary<int, bool> MyTadpoleCollection;
    // flag of how the tadopole in the pacifier collection is
    public Dictionary<int, bool> MyPacifiersCollection;

    // Lucky Draw stuffs
    public GameObject LuckyDrawUI;

    // -- pacifier stuff
    public Sprite CurrentPacifier;
    /// <summary>
    /// A sprite's index in this list is its pacifier ID, both in MyPacifiersCollection and in the
    /// saved selection.
    /// </summary>
    public List<Sprite> Pacifiers;

    // Start is called before the first frame update
    void Awake()
    {
        Instance = this;

        SetupTadpoles();
        SetupPacifiers();

        // set to the 1st pacifier
        if (CurrentPacifier == null)
        {
            // Applies only when nothing was assigned in the inspector; Pacifiers must hold at
            // least one sprite.
            CurrentPacifier = Pacifiers[0];
        }


        // set to the current tadpole
        SetCurrentTadpoleType(SecurePlayerPrefs.GetInt("CurrentTadpoleType", 0));
        // The saved selection defaults to 0, which setup has already marked as owned.
        SetCurrentPacifierType(SecurePlayerPrefs.GetInt("CurrentPacifierType", 0));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Tadpoles stuffs
    /// </summary>
    private void SetupTadpoles()
    {
        // When either list is unassigned, the catalog and collection are not built here, but the
        // saved JSON is still loaded below.
        if (TadpolesIDs != null && TadpolesGameObject != null)
        {
            AllTadpoleTypes = new Dictionary<int, TadpoleType>();
            MyTadpoleCollection = new Dictionary<int, bool>();
            for (int i = 0; i < TadpolesIDs.Count; i++)
            {
                TadpoleType newTadpole = new TadpoleType(TadpolesIDs[i], IAPStringList[i], TadpolesGameObject[i]);
                // The price comes from the first virtual currency entry of the matching SIS IAP
                // object; a tadpole with no IAP object costs 10000.
                if (SIS.IAPManager.GetIAPObject(newTadpole.IAPString) != null)
                {
                    List<SIS.IAPCurrency> ic = SIS.IAPManager.GetIAPObject(newTadpole.IAPString).virtualPrice;
                    newTadpole.Price = ic[0].amount;
                }
                else
                {
                    newTadpole.Price = 10000;
                }
                // Dictionary.Add throws ArgumentException if TadpolesIDs contains the same ID
                // twice.
                AllTadpoleTypes.Add(TadpolesIDs[i], newTadpole);
                // set every tadpole to not owned
                MyTadpoleCollection.Add(TadpolesIDs[i], false);
            }
            // set the default tadpole to owned
            SetTadpoleEnable(0);
            Debug.Log("Setup tadpole 0");
            // set current tadpole to default
            CurrentTadpoleType = AllTadpoleTypes[0];
        }
        // Loading after the defaults means saved flags override them. Keys absent from the save
        // keep their default, and saved keys not in the catalog are added by the indexer.
        TryLoadCurrentTadpolesCollection();
    }

    /// <summary>
    /// Pacifiers stuffs
    /// </summary>
    private void SetupPacifiers()
    {
        // Pacifier IDs run from 0 to Pacifiers.Count - 1, and all are unowned until pacifier 0 is
        // enabled and the save is applied.
        MyPacifiersCollection = new Dictionary<int, bool>();
        for (int i = 0; i < Pacifiers.Count; i++)
        {
            MyPacifiersCollection.Add(i, false);
        }

        SetPacifierEnable(0);

        TryLoadCurrentPacifiersCollection();
    }


    // -------- Tadpole side stuff ------------
    public void SaveCurrentTadpolesCollection()
    {
        Debug.Log("Saving tadpoles");
        // json
        string MyTadpoleCollectionJson = JsonConvert.SerializeObject(MyTadpoleCollection);

        SecurePlayerPrefs.SetString("TadpolesJson", MyTadpoleCollectionJson);
        Debug.Log(MyTadpoleCollectionJson);
    }

    private void TryLoadCurrentTadpolesCollection()
    {
        try
        {
            // Json
            var TadpolesJson = SecurePlayerPrefs.GetString("TadpolesJson");
            Debug.Log("try to load saved tadpoles");
            Debug.Log(TadpolesJson);
            // When the stored string is empty, nothing is overlaid; a JSON parse failure is logged
            // by the catch and leaves the defaults in place.
            if (TadpolesJson != string.Empty)
            {
                Dictionary<int, bool> LocalTadpoleCollection = JsonConvert.DeserializeObject<Dictionary<int, bool>>(TadpolesJson);
                foreach (KeyValuePair<int, bool> saved in LocalTadpoleCollection)
                {
                    MyTadpoleCollection[saved.Key] = saved.Value;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }
    // -------- Tadpole side stuff ------------


    // -------- Pacifier side stuff -----------

    public void SaveCurrentPacifiersCollection()
    {
        Debug.Log("Saving Pacifiers");
        // json
        string MyPacifierCollectionJson = JsonConvert.SerializeObject(MyPacifiersCollection);

        SecurePlayerPrefs.SetString("PacifiersJson", MyPacifierCollectionJson);
        Debug.Log(MyPacifierCollectionJson);
    }

    private void TryLoadCurrentPacifiersCollection()
    {
        try
        {
            // Json
            var PacifiersJson = SecurePlayerPrefs.GetString("PacifiersJson");
            Debug.Log("try to load saved pacifiers");
            Debug.Log(PacifiersJson);
            // Same overlay rule as the tadpole load: saved flags win, and keys missing from the
            // save keep their defaults.
            if (PacifiersJson != string.Empty)
            {
                Dictionary<int, bool> LocalPacifierCollection = JsonConvert.DeserializeObject<Dictionary<int, bool>>(PacifiersJson);
                foreach (KeyValuePair<int, bool> saved in LocalPacifierCollection)
                {
                    MyPacifiersCollection[saved.Key] = saved.Value;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    // -------- Pacifier side stuff end ------------ 





    // give given tadpole ID to true flag
    public void SetTadpoleEnable(int TadpoleID, bool isEnable = true)
    {
        // The indexer adds an unknown ID instead of throwing, so this can grow the collection;
        // nothing is saved here.
        MyTadpoleCollection[TadpoleID] = isEnable;
    }

    // give given Pacifier a true flag
    public void SetPacifierEnable(int ID, bool isEnable = true)
    {
        MyPacifiersCollection[ID] = isEnable;
    }

    // from tadpoleID find out which TadpoleType it is.
    // and set current tadpole type to the FOUNF TadpoleType
    public void SetCurrentTadpoleType(int ID)
    {
        TadpoleType newType;
        // An unknown ID falls back to type 0, yet the requested ID is still the value stored
        // below.
        if(AllTadpoleTypes.TryGetValue(ID, out newType))
        {
            CurrentTadpoleType = newType;

            Debug.Log("Set tadpole to " + ID);
            Debug.Log("Tadpole type" + newType.GetTadpoleID());
        }
        else
        {
            CurrentTadpoleType = AllTadpoleTypes[0];
            Debug.LogWarning("No tadpole found " + ID);
        }
        SecurePlayerPrefs.SetInt("CurrentTadpoleType", ID);
    }

    public void SetCurrentPacifierType(int ID)
    {
        // IDs at or past the end of Pacifiers are ignored, leaving both the sprite and the saved
        // value unchanged.
        if (ID < Pacifiers.Count)
        {
            CurrentPacifier = Pacifiers[ID];
            SecurePlayerPrefs.SetInt("CurrentPacifierType", ID);
        }
    }

    // unlock the given tadpole to owned
    public bool UnlockTadpole(int ID)
    {
        // Returns true for any known tadpole ID, including one already owned; an unknown ID
        // changes nothing and returns false.
        bool wonTadpole = false;
        TadpoleType newType;
        if (AllTadpoleTypes.TryGetValue(ID, out newType))
        {
            SetTadpoleEnable(ID, true);
            Debug.Log("Unlocking Tadpole " + ID);
            wonTadpole = true;

            // save after unlocked
            SaveCurrentTadpolesCollection();
        }
        return wonTadpole;
    }

    // unlock the given pacifier
    public bool UnlockPacifier(int ID)
    {
        bool wonPacifier = false;
        // This range check matches the valid pacifier IDs, so the -1 from DrawNewPacifier unlocks
        // nothing and returns false.
        if (ID >= 0 && ID < Pacifiers.Count)
        {
            MyPacifiersCollection[ID] = true;
            Debug.Log("Unlocking Pacifier " + ID);
            wonPacifier = true;

            // save after unlocked
            SaveCurrentPacifiersCollection();
        }
        return wonPacifier;
    }

    public int LuckyDraw()
    {
        int wonPacifier = DrawNewPacifier();
        UnlockPacifier(wonPacifier);

        // The dialog is looked up once and cached in LuckyDrawUI; FindObjectOfType returns null
        // when no active ShowWonTrophyDialog exists.
        if (LuckyDrawUI == null)
        {
            LuckyDrawUI = FindObjectOfType<ShowWonTrophyDialog>().gameObject;
        }
        // The drawn ID is shown and returned even when it is -1 because every pacifier was already
        // owned.
        LuckyDrawUI.GetComponent<ShowWonTrophyDialog>().ShowPacifier(wonPacifier, true);
        return wonPacifier;
    }

    public int DrawNewPacifier()
    {
        // Collects the keys whose ownership flag is false.
        Dictionary<int, bool> UnownedPacifier = MyPacifiersCollection
            .Where(p => p.Value != true)
            .ToDictionary(p => p.Key, p => p.Value);

        Debug.Log(UnownedPacifier);

        List<int> NumList = UnownedPacifier.Keys.ToList();
        Debug.Log(NumList);

        foreach(int item in NumList)
        {
            Debug.Log(item);
        }

        if (NumList.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so each unowned ID is equally
            // likely; for unowned keys {2, 5, 7}, Range(0, 3) picks index 0, 1 or 2.
            return NumList[UnityEngine.Random.Range(0, NumList.Count)];
        }

        // if everything is owned
        return -1;
    }

    /// <summary>
    /// An empty collection counts as fully drawn, so this returns true.
    /// </summary>
    public bool IsAllPacifierDrawn()
    {
        Dictionary<int, bool> UnownedPacifier = MyPacifiersCollection
            .Where(p => p.Value != true)
            .ToDictionary(p => p.Key, p => p.Value);
        if (UnownedPacifier.Count > 0)
        {
            return false;
        }
        return true;
    }

    public int NumberOfTadpoleOwned()
    {
        var OwnedTadpole = MyTadpoleCollection
            .Where(p => p.Value == true)
            .ToDictionary(p => p.Key, p => p.Value);

        return OwnedTadpole.Count;
    }

    public int NumberOfPacifierOwned()
    {
        var OwnedPacifier = MyPacifiersCollection
            .Where(p => p.Value == true)
            .ToDictionary(p => p.Key, p => p.Value);

        return OwnedPacifier.Count;
    }

    /// <summary>
    /// Pairs a tadpole ID with its IAP identifier, player prefab and price; the ID can only be read
    /// through GetTadpoleID.
    /// </summary>
    public class TadpoleType
    {
        private int TadpoleID;
        public string IAPString;
        public GameObject TadpolePlayerPrefab;
        public GameObject TadpoleCharacterUIPrefab;

        // new shop's data
        public int Price;

        public TadpoleType(int ID, string iapString, GameObject PlayerPrefab)
        {
            TadpoleID = ID;
            IAPString = iapString;
            TadpolePlayerPrefab = PlayerPrefab;
        }
        public int GetTadpoleID()
        {
            return TadpoleID;
        }
    }

    public int NumberOfAvaliableTadpole()
    {
        int number = 0;

        // for every unowned tadpole
        // and if current coins >= the price of such tadpole
        // add 1 to avaliable number
        for (int i = 0; i < MyTadpoleCollection.Count; i++)
        {
           // The loop index is used as a key in both dictionaries, so this relies on tadpole IDs
           // being exactly 0 to Count - 1; a gap throws KeyNotFoundException. Example: with 150
           // coins, an unowned tadpole priced 100 counts and one priced 200 does not.
           if(MyTadpoleCollection[i] == false && GameDataManager.Instance.GetCoins() >= AllTadpoleTypes[i].Price)
           {
                number += 1;
           }
        }

        return number;
    }
}
