/*
 * Builds the trophy collection grid. Awake creates TotalPrize slots, puts one instance of each
 * trophy in a slot masked with UnknownBaby, and then reveals the trophies the player owns.
 * ShowTrophy maps a trophy id to its list position through TrophyIDList and restores that trophy's
 * saved sprite and colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrophyCollectionUI : MonoBehaviour {

    public GameObject TrophyPanel;
    public GameObject TrophiesScrollPanelContent;
    public GameObject TrophiesUILevelTextGrid;
    public GameObject TrophyLevelTextPrefab;
    public int TotalLevel;

    public int TotalPrize = 40;
    public GameObject TrophySlotPrefab;
    public List<GameObject> SlotList;

    public List<GameObject> TrophyList;

    protected Dictionary<int, int> TrophyIDList;
    public Material GreyedOutMaterial;
    protected Material OriginalMaterial;
    protected List<Color> originalColor;

    public GameObject BlinkEffect;
    protected List<Sprite> OriginalSprites;
    public Sprite UnknownBaby;

	// Use this for initialization
	void Awake ()
    {
        SetupSlots();
        SetupGreyedOutTrophy();
        ShowAvaliableTrophies();

	}

    void Update()
    {
    }
    private void SetupSlots()
    {
        SlotList = new List<GameObject>();
        // Trophies are placed by position in SlotList, so the trophy count must not exceed
        // TotalPrize.
        for(int i =0 ; i < TotalPrize ; i++)
        {
            GameObject slot = Instantiate(TrophySlotPrefab);
            SlotList.Add(slot);
            slot.transform.SetParent(TrophiesScrollPanelContent.transform, false);
        }
    }

    private void SetupGreyedOutTrophy()
    {
        originalColor = new List<Color>();
        OriginalSprites = new List<Sprite>();
        TrophyList = new List<GameObject>();

        TrophyIDList = new Dictionary<int, int>();
        // AllTrophies is indexed by position here, so its keys must run from 0 to Count-1.
        for (int i = 0; i < TrophyManager.AllTrophies.Count; i++)
        {
            GameObject trophy = Instantiate(TrophyManager.AllTrophies[i].TrophyGameObject);

            TrophyList.Add(trophy);

            // Maps TrophyID to list position. A duplicate TrophyID makes Dictionary.Add throw.
            TrophyIDList.Add(TrophyManager.AllTrophies[i].TrophyID, i);
            

            trophy.transform.SetParent(SlotList[i].transform);
            trophy.transform.localPosition = new Vector3(0, 0);
            trophy.transform.localScale = new Vector3(0.8f, 0.8f);
            // The original colour and sprite are saved before masking so ShowTrophy can restore
            // them by position.
            originalColor.Add(trophy.GetComponent<Image>().color);
            // Only the first trophy's material is kept.
            if(OriginalMaterial == null)
            {
                OriginalMaterial = trophy.GetComponent<Image>().material;
            }
            OriginalSprites.Add(trophy.GetComponent<Image>().sprite);
            trophy.GetComponent<Image>().sprite = UnknownBaby;
            trophy.GetComponent<Image>().color = new Color(255, 255, 255);
        }
    }

    private void SetupLevelText()
    {
        for (int i = 0; i < TotalLevel; i++)
        {
            GameObject levelText = Instantiate(TrophyLevelTextPrefab, TrophiesUILevelTextGrid.transform);
            // Labels run from 0 to TotalLevel-1.
            levelText.GetComponent<Text>().text = string.Empty + i;
        }
    }

    public void ShowAvaliableTrophies()
    {
        for (int i = 0; i < TrophyList.Count; i++)
        {
            if (TrophyIDList.TryGetValue(i, out int value))
            {
                if(TrophyManager.MyTrophyCollection.TryGetValue(value,out int number))
                {
                    // Trophies with a count of zero, or with no entry in MyTrophyCollection, stay
                    // masked as UnknownBaby.
                    if(number > 0)
                    {
                        ShowTrophy(value);
                    }
                }
               
            }
        }
    }

    /// <summary>
    /// trophyID is the key in TrophyManger.AllTrophies
    /// </summary>
    /// <param name="trophyID"></param>
    public void ShowTrophy(int trophyID , bool isBlink = false)
    {
       
        // An unknown id only logs an error and leaves the grid unchanged.
        if (TrophyIDList.TryGetValue(trophyID,out int value))
        {
            TrophyList[value].GetComponent<Image>().sprite = OriginalSprites[value];
            TrophyList[value].GetComponent<Image>().color = originalColor[value] ;
        }
        else { Debug.LogError("Try to show trophy but trophy not found"); }

        if(isBlink)
        {

        }
    }

	public void ShowTrophyUI()
	{
		TrophyPanel.SetActive (true);
	}

}
