/*
 * Runs the reveal of a won trophy or pacifier. ShowReward or ShowPacifier builds a reward image
 * and an egg image under RewardAnchor and calls InitiateFlicking. That method turns off the
 * regular background music and, one second later, starts the evolution clip and sets isFlicking.
 * Update then swaps egg and reward every FlickInterval seconds until flickTime runs out.
 * FinishFlicking restores the real sprite and material, resizes the reward, plays the closing clip
 * and shows the won button. For trophies it also opens the collection panel and reveals the trophy
 * there after short delays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework.GameStructure;
using GameFramework.Audio.Components;

public class ShowWonTrophyDialog : MonoBehaviour
{
    public GameObject TrophyPanel;
    public GameObject CurrentRewardGameObject;
    /// <summary>
    /// Created anew by each Show call and destroyed by the next one, so at most one egg exists
    /// under RewardAnchor at a time.
    /// </summary>
    protected GameObject EggGameObject;
    public GameObject EggGameObjectPrefab;
    public GameObject RewardAnchor;
    /// <summary>
    /// Seconds between egg/reward swaps, while flickTime is the total flicking duration; with 0.1
    /// and 5 the reveal makes roughly fifty swaps.
    /// </summary>
    public float FlickInterval = 0.1f;
    protected float flickIntervalTimer;
    protected float flickTimer;
    public float flickTime = 5f;
    /// <summary>
    /// ShowReward sets this to 1 and ShowPacifier to 0.5. The reward's final width is the anchor
    /// width times this value.
    /// </summary>
    public float sizeMultiplier = 1;
    public Material whiteMaterial;
    public GameObject WonButton;
    public GameObject NewText;
    public AudioClip Evolution;
    public AudioClip EvolutionDone;
    public bool isRewardNew;
    public Sprite OvumSprite;

    /// <summary>
    /// Both are captured when a reward is shown, so FinishFlicking can undo the whiteMaterial swap
    /// and the sprite change.
    /// </summary>
    protected Sprite rewardSprite;
    protected Material defaultMaterial;


    protected bool isFlicking = false;
    protected List<Texture> flickTextures;

    private Shader shaderGUItext;
    private Shader shaderSpritesDefault;
    protected GameObject rewardGameobject;
    public bool isShowPacifierSwitch;
    public GameObject Pacifier;
    private StartStopBackgroundMusic gameMusic;
    private AudioSource audio;
    void Awake()
    {

        shaderGUItext = Shader.Find("GUI/Text Shader");
        shaderSpritesDefault = Shader.Find("Sprites/Default");
        // The reveal clips play on the GameManager's SpecialAudioManager channel instead of the
        // regular music source, which InitiateFlicking disables.
        audio = GameFramework.GameObjects.Components.Singleton<GameManager>.Instance.GetComponent<SpecialAudioManager>().SpecialBackgroundChannel.GetComponent<AudioSource>();
    }

    void Update()
    {
        if (isFlicking)
        {
            // flickTimer counts the whole reveal, and flickIntervalTimer counts time since the
            // last swap.
            flickTimer += Time.deltaTime;
            if (flickTimer < flickTime)
            {
                if (flickIntervalTimer > FlickInterval)
                {
                    flickIntervalTimer = 0;
                    Flick();
                }
                flickIntervalTimer += Time.deltaTime;
            }
            else
            {
                // Resetting the timer here lets the next reveal run for the full flickTime.
                flickTimer = 0;
                isFlicking = false;
                FinishFlicking();
            }
            
        }
    }

    public void PressedWon()
    {
        // Used when the reveal ends a run: passes true to GameLoop.PreGameOver, then destroys the
        // reward instance instead of just hiding it.
        GameLoop.Instance.PreGameOver(true);
        WonButton.SetActive(false);
        NewText.SetActive(false);
        if (CurrentRewardGameObject != null)
        {
            Destroy(CurrentRewardGameObject);
        }
    }

	/// <summary>
	/// Used outside gameplay. It relies on gameMusic having been found by InitiateFlicking, and
	/// hides the reward so it can be reused.
	/// </summary>
	public void PressWonNonInGame()
	{
		ContinueMusic ();
		WonButton.SetActive (false);
        NewText.SetActive(false);
		if (CurrentRewardGameObject != null)
		{
            CurrentRewardGameObject.SetActive(false);
		}
	}

    public void PressedContinue()
    {
        // Returns to play: restarts the loop, hides the reward, turns camera lag back on and
        // respawns the player. rewardGameobject must exist from an earlier Show call.
        GameLoop.Instance.StartGame();
        rewardGameobject.SetActive(false);
        Camera.main.GetComponent<CameraFollow>().SetCameraLag(true);
        GameLoop.Instance.RespawnPlayer();

    }

    /// <summary>
    /// 0 means the next Flick shows the egg, and 1 means it shows the reward. It is not reset
    /// between reveals.
    /// </summary>
    protected int flickState = 0;
    
	public void Flick()
	{
        if (flickState == 0)
        {
            flickState = 1;
            EggGameObject.SetActive(true);
            CurrentRewardGameObject.SetActive(false);
        }
        else
        {
            flickState = 0;
            EggGameObject.SetActive(false);
            CurrentRewardGameObject.SetActive(true);
        }
	}

    public void InitiateFlicking()
    {
        // The music component is found again on every reveal and stays disabled until
        // ContinueMusic re-enables it.
        gameMusic = FindObjectOfType<StartStopBackgroundMusic>();
        gameMusic.enabled = false;
        // Invoke looks the method up by name, so renaming StartFlickingAction breaks the delayed
        // start silently.
        Invoke("StartFlickingAction", 1f);
        

    }

    private void StartFlickingAction()
    {
        audio.clip = Evolution;
        audio.Play();
        // Both images share whiteMaterial while flicking, so the egg and the reward flash as the
        // same plain shape.
        CurrentRewardGameObject.GetComponent<Image>().material = whiteMaterial;
        EggGameObject.GetComponent<Image>().material = whiteMaterial;
        isFlicking = true;
    }

	public void FinishFlicking()
    {
        isFlicking = false;
        CurrentRewardGameObject.GetComponent<Image>().material = defaultMaterial;
        CurrentRewardGameObject.GetComponent<Image>().sprite = rewardSprite;
        EggGameObject.SetActive(false);
        CurrentRewardGameObject.GetComponent<Image>().SetNativeSize();
        CurrentRewardGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(RewardAnchor.GetComponent<RectTransform>().rect.size.x * sizeMultiplier, RewardAnchor.GetComponent<RectTransform>().rect.size.x * sizeMultiplier/ CurrentRewardGameObject.GetComponent<RectTransform>().sizeDelta.x * CurrentRewardGameObject.GetComponent<RectTransform>().sizeDelta.y);
        CurrentRewardGameObject.SetActive(true);
        EggGameObject.SetActive(false);

        audio.clip = EvolutionDone;
        audio.Play();
        if (isRewardNew)
        {
            NewText.SetActive(true);
        }
        WonButton.SetActive(true);

        // The pacifier path skips these. Trophies open the collection panel after 0.5 s and reveal
        // the trophy in it at 2 s.
        if (!isShowPacifierSwitch)
        {
            Invoke("ShowTrophyUI", 0.5f);
            Invoke("UpdateTrophyInCollectionUI", 2.0f);
        }
    }

    private void CheckIfNew()
    {

    }

    private void ContinueMusic()
    {
        gameMusic.enabled = true;
    }

    public void ShowReward(int id, bool isNew)
    {
        sizeMultiplier = 1;
        isRewardNew = isNew;
        // The first child of this dialog is the text shown alongside every trophy reward.
        GameObject TotalTrophyAwardsText = gameObject.transform.GetChild(0).gameObject;
        TrophyManager.Trophy rewardObject;
        // An id missing from TrophyManager.AllTrophies leaves the dialog unchanged and starts no
        // reveal.
        if(TrophyManager.AllTrophies.TryGetValue(id,out rewardObject))
        {
            NewText.SetActive(false);
            currentTrophyID = id;
            if (rewardGameobject != null) { Destroy(rewardGameobject); }
            if (EggGameObject != null) { Destroy(EggGameObject); }
            // The spawn position has no effect: reparenting with worldPositionStays false and
            // zeroing localPosition centres the object on RewardAnchor.
            rewardGameobject = Instantiate(rewardObject.TrophyGameObject,new Vector3(100,100),transform.rotation);
            EggGameObject = Instantiate(EggGameObjectPrefab, new Vector3(100, 100), transform.rotation);
            EggGameObject.transform.SetParent(RewardAnchor.transform,false);
            EggGameObject.transform.localPosition = new Vector3(0, 0);
            EggGameObject.GetComponent<RectTransform>().sizeDelta = RewardAnchor.GetComponent<RectTransform>().rect.size;
            rewardGameobject.transform.SetParent(RewardAnchor.transform, false);
            rewardGameobject.transform.localPosition = new Vector3(0, 0);
            rewardGameobject.transform.localScale = new Vector3(1, 1, 1);
            rewardGameobject.GetComponent<RectTransform>().sizeDelta = RewardAnchor.GetComponent<RectTransform>().rect.size;
            CurrentRewardGameObject = rewardGameobject;
            // These are read before StartFlickingAction swaps in whiteMaterial, so they hold the
            // trophy's own look.
            rewardSprite = CurrentRewardGameObject.GetComponent<Image>().sprite;
            defaultMaterial = CurrentRewardGameObject.GetComponent<Image>().material;
            // The reward starts hidden, so the egg is what appears first.
            CurrentRewardGameObject.SetActive(false);
            TotalTrophyAwardsText.SetActive(true);
            InitiateFlicking();
        }
    }

	public void ShowTrophyUI()
	{
        TrophyCollectionUI collectionUI = FindObjectOfType<TrophyCollectionUI>();
        collectionUI.ShowTrophyUI();
	}

    public void ShowPacifier(int id, bool isNew)
    {
        isRewardNew = isNew;
        sizeMultiplier = 0.5f;
        NewText.SetActive(false);
        GameObject RewardText = gameObject.transform.GetChild(0).gameObject;
        // Only ids below the pacifier count are shown; any other id does nothing.
        if (id < TadpolesManager.Instance.Pacifiers.Count)

        {
            currentTrophyID = id;
            if (rewardGameobject != null) { Destroy(rewardGameobject); }
            if (EggGameObject != null) { Destroy(EggGameObject); }
            rewardGameobject = Instantiate(Pacifier, new Vector3(100, 100), transform.rotation);
            EggGameObject = Instantiate(EggGameObjectPrefab, new Vector3(100, 100), transform.rotation);
            EggGameObject.transform.SetParent(RewardAnchor.transform, false);
            EggGameObject.transform.localPosition = new Vector3(0, 0);
            EggGameObject.GetComponent<RectTransform>().sizeDelta = RewardAnchor.GetComponent<RectTransform>().rect.size;
            EggGameObject.SetActive(true);
            rewardGameobject.transform.SetParent(RewardAnchor.transform, false);
            rewardGameobject.transform.localPosition = new Vector3(0, 0);
            rewardGameobject.transform.localScale = new Vector3(1, 1, 1);
            CurrentRewardGameObject = rewardGameobject;
            // This sprite is not set on the Image here, so SetNativeSize below uses the prefab's
            // own sprite. FinishFlicking assigns rewardSprite and resizes again.
            rewardSprite = TadpolesManager.Instance.Pacifiers[id];
            rewardGameobject.GetComponent<Image>().SetNativeSize();

            rewardGameobject.GetComponent<RectTransform>().sizeDelta = new Vector2(RewardAnchor.GetComponent<RectTransform>().rect.size.x * sizeMultiplier, RewardAnchor.GetComponent<RectTransform>().rect.size.x * sizeMultiplier / rewardGameobject.GetComponent<RectTransform>().sizeDelta.x * rewardGameobject.GetComponent<RectTransform>().sizeDelta.y);

            defaultMaterial = CurrentRewardGameObject.GetComponent<Image>().material;
            CurrentRewardGameObject.SetActive(false);
            RewardText.SetActive(true);
            InitiateFlicking();

        }

    }

    protected int currentTrophyID;
    /// <summary>
    /// Called by name from FinishFlicking, two seconds in. It reveals currentTrophyID in the
    /// collection grid and shows the won button again.
    /// </summary>
    public void UpdateTrophyInCollectionUI()
    {
        TrophyCollectionUI collectionUI = FindObjectOfType<TrophyCollectionUI>();
        collectionUI.ShowTrophy(currentTrophyID);
        WonButton.SetActive(true);
    }

}
