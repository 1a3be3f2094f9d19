/*
 * Runs one play session of an upward-scrolling level. Awake spawns the player, holds back the
 * camera and controls, and in Arcade mode fills a ring buffer of chunks stacked upward. Update
 * pauses the player the first time it climbs above y = 0, and StartGame then releases it.
 * FixedUpdate moves the player's chunk index as it passes each chunk top, replaces the oldest
 * chunk with a new one on top, and periodically shifts the whole world down so the player returns
 * to y = 0. Score drives difficulty, egg-chunk odds and the multiplier, and lives drive respawn
 * and game over.
 */
using BeautifulTransitions.Scripts.Transitions.Components;
using CnControls;
using DG.Tweening;
using GameFramework.GameObjects.Managers;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameLoop : MonoBehaviour {

    public enum GameModes {
        Level, Arcade, Multiplayer
    };

    /// <summary>
    /// Only Arcade builds the chunk buffer in Awake and runs the chunk tracking, difficulty, score
    /// and timer work in FixedUpdate; other modes skip all of it.
    /// </summary>
    public GameModes LevelGameMode = GameModes.Arcade;

    /// <summary>
    /// Set in Awake with no duplicate check, so the last GameLoop to wake is the one other code
    /// reaches.
    /// </summary>
    public static GameLoop Instance;
    [Header("UI and Dialog Settings")]
    public GameObject ReadyUI;

    /// <summary>
    /// Replaced in Awake by the first PreGameOver found in the scene, so any value set in the
    /// Inspector is overwritten.
    /// </summary>
    public GameObject PreGameOverUI;
    /// <summary>
    /// Replaced in Awake by the instance SpawnPlayer creates.
    /// </summary>
    public GameObject Player;
    public AudioClip ScoreClip;
    public AudioClip PerfectClip;
    public AudioClip MissClip;
    public AudioClip DeathClip;
    public GameObject RespawnUI;

    /// <summary>
    /// DetermineRewardFlag compares the remaining lives with this value, so a run with no deaths
    /// ends with Lives equal to it.
    /// </summary>
    public int DefaultLivesAtStart = 2;
    public float PlayerRespawnYOffset = 10;
    public float WaitTimeBeforeMovePlayerToRespawnPoint = 1;
    public float WaitTimeBeforeRespawn = 2;
    public float WaitTimeBeforeShake = 1f;
    public float WaitTimeBeforeActivateRespawnedPlayer = 2.5f;
    /// <summary>
    /// When true, GameOver banks totalCoinWon only on a win; when false, coins are banked on a loss
    /// as well.
    /// </summary>
    public bool IsRewardCoinOnlyIfWon = true;

    //1st is to flag Score, 2nd to flag for not dying at all, 3rd flag to check if all coins collected and 4th to flag if killed by an enemy
    public bool[] RewardConditionFlags;

    /// <summary>
    /// NoOfChunks, the next field, is the length of the chunk ring buffer allocated in Awake.
    /// </summary>
    [Header("Arcade Settings")]
    public int NoOfChunks = 5;

    /// <summary>
    /// Width of the window of prefab indexes that ChooseNextChunk picks from at random once the
    /// predesigned sequence runs out.
    /// </summary>
    public int NoOfChunksToChooseAtATime = 5;
    /// <summary>
    /// New chunks are not generated until the player's buffer index exceeds this value; after that,
    /// generation stays on for the rest of the run.
    /// </summary>
    public int ChunkNoBeforeChunkGeneration = 2;

    /// <summary>
    /// Added to the gap between stacked chunks; a negative value makes each new chunk overlap the
    /// one below it.
    /// </summary>
    public float chunkOffsetY = -0.5f;
    public float startZoomDelay = 0.5f;

    public List<GameObject> ChunkPrefabs;
    public List<GameObject> ChunkPredesignedSequence;
    public GameObject FirstChunk;
    public GameObject CheckPointPrefab;

    public int maxMultiplier = 5;
    public int CriticalMultiplier = 4;
    public float SlowMotionDuration = 0.2f;
    public float SlowMotionSpeed = 0.5f;
    /// <summary>
    /// Divisor in ProcessDifficulty: every this many points widens the prefab pool by one. A value
    /// of zero would throw.
    /// </summary>
    public int PointsIntervalToIncreaseDifficulty = 5;
    /// <summary>
    /// Starting exclusive upper bound of the prefab indexes ChooseNextChunk may pick.
    /// </summary>
    public int startingChunkTypesIndexes = 3;
    public float PlayerSpawnYOffset = -20;
    public float SleepTime = 0.5f;
    /// <summary>
    /// Extra height above the current chunk's collider top that the player must pass before it
    /// counts as being in the next chunk.
    /// </summary>
    public float PlayerChunkDeterminationYOffset;

    [Header("Reward Settings")]
    public List<GameObject> EggChunks;

    /// <summary>
    /// Divisor in ProcessScore: reward level = score / this value, using integer division.
    /// </summary>
    public int ScoreToEnhanceEggChunkProbit;

    /// <summary>
    /// Indexed by reward level. Awake reads element 0, so the list must not be empty.
    /// </summary>
    public List<float> ProbabiliytoShowNextEggChunk;

    /// <summary>
    /// Chance per generated chunk of swapping in an egg chunk. It drops to 0 when an egg chunk is
    /// chosen and is raised only by AdvanceRewardLevel.
    /// </summary>
    protected float currentProbitToShowEggChunk;
    protected int numberOfEggChunkShown;
    protected int currentRewardLevel;
    protected bool isRewardProbitEnhanced;

    /// <summary>
    /// Ring buffer of live chunk objects. currentPlayerChunkIndex, currentLastGeneratedChunkIndex
    /// and laggingChunkIndex all wrap around it through NextChunkIndex.
    /// </summary>
    protected GameObject[] chunks;
    protected GameObject currentChunk;
    protected int currentPlayerChunkIndex;
    protected int currentLastGeneratedChunkIndex;
    protected int laggingChunkIndex;
    protected GameObject currentLastChunkGenerated;
    protected int currentTargetChunkPrefabIndex;
    protected int currentChunkTypesIndexes;
    protected bool isGenerationStarted;
    protected int totalChunksPassed;
    protected int totalChunksGenerated;
    /// <summary>
    /// Makes the recentring in FixedUpdate run once per entry into the last buffer slot. It is
    /// cleared on each chunk transition.
    /// </summary>
    protected bool hasSetZeroYet;
    protected int multiplier = 1;

    protected float gameTimeCounter;
    /// <summary>
    /// Summed from Time.deltaTime inside FixedUpdate while the player is unpaused, and reported as
    /// level_time in GameOver.
    /// </summary>
    protected float LevelTimeCounter;

    public float timePerPoint = 1;

    protected bool IsPlayerPaused;
    protected bool isGameStarted;
    /// <summary>
    /// Camera lag state saved before recentring. It is restored on the next chunk transition when
    /// isCameraLagChanged is set.
    /// </summary>
    private bool previousIsCameraLag;
    private bool isCameraLagChanged;

    /// <summary>
    /// Latched true the first time Update sees the player above y = 0, so the ready pause happens
    /// once.
    /// </summary>
    protected bool hasPlayerReachedFirstPoint = false;

    public GameObject SpeedUpIndicator;
    public GameObject SpeedUpIndicatorExtra;

    #region Properties to track in Level

    /// <summary>
    /// Coins held at level start. PreGameOver subtracts this from the current coins to get
    /// totalCoinWon.
    /// </summary>
    protected int startingCoin;
    /// <summary>
    /// Running sum of the signed deltas passed to ChangeLevelCoin. A value of zero or less counts
    /// as all coins collected in DetermineRewardFlag.
    /// </summary>
    protected int levelTotalCoin;
    protected int totalCoinWon;
    protected int streak;
    protected int streakBeforeUpgrade;

    #endregion Properties to track in Level

    private void Awake() {
        Instance = this;
        GameManager.Instance.Player.Lives = DefaultLivesAtStart;
        GameManager.Instance.Player.Score = 0;

        LevelManager.Instance.Level.Score = 0;
        LevelTimeCounter = 0;
        GameManager.Instance.Player.Coins = GameDataManager.Instance.GetCoins();
        startingCoin = GameManager.Instance.Player.Coins;
        // Must run before the camera and CarInputKeyboard calls below and before
        // LoadPlayerVariables, because they all use the spawned Player.
        SpawnPlayer();

        Camera.main.GetComponent<CameraFollow>().SetCameraFollowing(false);
        Camera.main.GetComponent<CameraFollow>().CameraBeginningZoom(startZoomDelay);
        Player.GetComponent<CarInputKeyboard>().SetEnableControl(false);

        // Every run starts with only the first flag set. DetermineRewardFlag may later set the
        // second and third.
        RewardConditionFlags = new bool[] { true, false, false, false };
        levelTotalCoin = 0;

        // Requires a PreGameOver component in the scene; without one, the .gameObject access
        // fails.
        PreGameOverUI = GameObject.FindObjectOfType<PreGameOver>().gameObject;

        if (LevelGameMode == GameModes.Arcade) {
            currentLastChunkGenerated = FirstChunk;
            currentChunkTypesIndexes = startingChunkTypesIndexes;
            currentChunk = FirstChunk;
            // Sized before FirstGenerateAllChunks fills it, because NextChunkIndex wraps on
            // chunks.Length.
            chunks = new GameObject[NoOfChunks];
            FirstGenerateAllChunks();
        }

        LoadPlayerVariables();

        // Egg chunks can appear from the start with the level-0 probability.
        currentProbitToShowEggChunk = ProbabiliytoShowNextEggChunk[0];
    }

    /// <summary>
    /// Lifts the pause Update applied when the player first crossed y = 0, and turns on camera
    /// follow, input and movement.
    /// </summary>
    public void StartGame() {
        isGameStarted = true;
        Camera.main.GetComponent<CameraFollow>().SetCameraFollowing(true);
        Player.GetComponent<CarInputKeyboard>().SetEnableControl(true);
        Player.GetComponent<CarController>().EnableMovement();

        if (ReadyUI != null) {
            ReadyUI.SetActive(false);
        }
    }

    private void Update() {
        if (LevelManager.Instance.IsLevelRunning) {
            if (!hasPlayerReachedFirstPoint) {
                // The player spawns at PlayerSpawnYOffset (−20 by default) and drives upward, so
                // crossing 0 marks the first point.
                if (Player.transform.position.y > 0) {
                    PausePlayer();
                    if (ReadyUI != null) {
                        ReadyUI.SetActive(true);
                    }
                    Debug.Log(LevelManager.Instance.Level.Name);
                    hasPlayerReachedFirstPoint = true;
                }
            }
        }
    }

    private void FixedUpdate() {
        if (LevelManager.Instance.IsLevelRunning) {
            if (isGameStarted ) {

                // Clearing isGameStarted first makes PreGameOver(false) fire once, because this
                // whole block is skipped from the next step on.
                if (GameManager.Instance.Player.Lives <= 0) {
                    isGameStarted = false;
                    PreGameOver(false);
                }
                if (LevelGameMode == GameModes.Arcade) {
                    if (!IsPlayerPaused) {
                        // Example: current chunk collider top at 30 and offset 2; at y 32.1 the
                        // player moves to the next buffer index.
                        if (Player.transform.position.y > currentChunk.GetComponent<Collider2D>().bounds.max.y + PlayerChunkDeterminationYOffset) {
                            currentPlayerChunkIndex = NextChunkIndex(currentPlayerChunkIndex);
                            currentChunk = chunks[currentPlayerChunkIndex];
                            if (currentPlayerChunkIndex > ChunkNoBeforeChunkGeneration) {
                                isGenerationStarted = true;
                            }
                            // DestroyLaggingChunk must run before GenerateNextChunk. After the
                            // first fill, the lagging slot is the same slot GenerateNextChunk
                            // overwrites. With 5 slots, lagging is 0 and last-generated is 4, so
                            // the next chunk goes into slot 0.
                            if (isGenerationStarted) {
                                DestroyLaggingChunk();
                                totalChunksPassed++;
                                GenerateNextChunk();
                            }
                            hasSetZeroYet = false;

                            // Restores the camera lag that the recentring below turned off during
                            // the previous chunk.
                            if (isCameraLagChanged) {
                                Camera.main.GetComponent<CameraFollow>().SetCameraLag(previousIsCameraLag);
                                isCameraLagChanged = false;
                            }
                        }

                        //set the camera lag false, and reset the value to zero here
                        if (currentPlayerChunkIndex + 1 == chunks.Length && !hasSetZeroYet) {
                            // When the player enters the last buffer slot, every chunk is moved
                            // down by the player's y so the player can sit at 0 and coordinates
                            // stay small. Example: player at 412 and a chunk at 430 give a chunk
                            // at 18 and the player at 0.
                            for (int i = 0; i < chunks.Length; i++) {
                                if (chunks[i] != null) {
                                    chunks[i].transform.position = new Vector3(chunks[i].transform.position.x,
                                        chunks[i].transform.position.y - Player.transform.position.y);
                                }
                            }

                            // AI tadpoles get the same shift so their positions relative to the
                            // player and chunks are kept.
                            foreach (GameObject go in AITadpoleManager.Instance.AITadpoles) {
                                go.transform.position = new Vector3(go.transform.position.x,
                                go.transform.position.y - Player.transform.position.y);
                            }

                            // Lag is turned off so the camera jumps with the shift instead of
                            // easing across it.
                            previousIsCameraLag = Camera.main.GetComponent<CameraFollow>().IsCameraLag();
                            Camera.main.GetComponent<CameraFollow>().SetCameraLag(false);
                            // The player's y is reset last because the loops above subtract its
                            // current y.
                            Player.transform.position = new Vector3(Player.transform.position.x, 0);
                            hasSetZeroYet = true;

                            isCameraLagChanged = true;
                        }

                        // Both run on every physics step while the player is unpaused, recomputing
                        // values from the current level score.
                        ProcessDifficulty();
                        ProcessScore();

                        //The game timer 
                        LevelTimeCounter += Time.deltaTime;
                    }
                }
            }
        }
    }

    public void PausePlayer() {
        Player.GetComponent<CarInputKeyboard>().SetEnableControl(false);
        Player.GetComponent<CarController>().DisableMovement();
    }

    /// <summary>
    /// Slot 0 holds the scene's FirstChunk, and slots 1 to N−1 are filled by GenerateNextChunk,
    /// each stacked on the one before.
    /// </summary>
    private void FirstGenerateAllChunks() {
        chunks[0] = FirstChunk;
        currentLastChunkGenerated = chunks[0];
        for (int i = 1; i < chunks.Length; i++) {
            chunks[i] = GenerateNextChunk();
        }
        // Each GenerateNextChunk call moved laggingChunkIndex forward, so it is reset to point at
        // slot 0, the oldest chunk.
        laggingChunkIndex = 0;
    }

    /// <summary>
    /// Stacks a new chunk above the last one. With the collider centred on the pivot, centre y =
    /// previous top + half the new height + chunkOffsetY. Example: top 20, height 10, offset −0.5
    /// give centre 24.5 and bottom 19.5.
    /// </summary>
    private GameObject GenerateNextChunk() {
        float lastTopYPos = currentLastChunkGenerated.GetComponent<Collider2D>().bounds.max.y;

        currentLastChunkGenerated = Instantiate(ChooseNextChunk(),
                                                new Vector3(100, 100),
                                                transform.rotation
                                               );

        Debug.Log("Generated" + currentLastChunkGenerated.name);
        currentLastChunkGenerated.transform.position = new Vector3(0,
                                                                   lastTopYPos + currentLastChunkGenerated.GetComponent<Collider2D>().bounds.size.y / 2.0f + chunkOffsetY
                                                                  );
        //an index to know which chunk is still on the dome to be generate Or which one has passed to be destoried
        currentLastGeneratedChunkIndex = NextChunkIndex(currentLastGeneratedChunkIndex);

        // Overwrites the slot's reference, so the object that was there must already have been
        // destroyed by the caller.
        chunks[currentLastGeneratedChunkIndex] = currentLastChunkGenerated;

        //if you just Generated the current Chunk after destory the left one, then the left one become the current Chunk
        laggingChunkIndex = NextChunkIndex(laggingChunkIndex);

        // Drives ChooseNextChunk, which walks the predesigned sequence by this count.
        totalChunksGenerated++;
        return currentLastChunkGenerated;
    }

    /// <summary>
    /// Returns the next prefab: predesigned entries in order first, then a random prefab from the
    /// difficulty window. An egg-chunk roll may replace either kind.
    /// </summary>
    private GameObject ChooseNextChunk() {
        GameObject nextChunk;

        if (totalChunksGenerated < ChunkPredesignedSequence.Count) {
            nextChunk = ChunkPredesignedSequence[totalChunksGenerated];
        } else {
            int difficultyLow = 0;

            // Example: with 8 prefab types allowed and a window of 5, 8−5+1 > 0 gives low 3, so
            // Random.Range(3, 8) picks from 3 to 7. With 3 types allowed, low stays 0 and the
            // range is 0 to 2.
            if (currentChunkTypesIndexes - NoOfChunksToChooseAtATime + 1 > 0) {
                difficultyLow = currentChunkTypesIndexes - NoOfChunksToChooseAtATime;
            }

            currentTargetChunkPrefabIndex = UnityEngine.Random.Range(difficultyLow, currentChunkTypesIndexes);
            nextChunk = ChunkPrefabs[currentTargetChunkPrefabIndex];
        }

        float probit = UnityEngine.Random.value;

        //if the dome go to the end, keep the same Probability
        if (currentRewardLevel > EggChunks.Count - 1) {
            // Clamps to the last egg chunk. ProcessScore recomputes the field on the next step, so
            // the clamp only holds for this choice.
            currentRewardLevel = EggChunks.Count - 1;
        }

        if (probit < currentProbitToShowEggChunk) {
            nextChunk = EggChunks[currentRewardLevel];
            // Zeroing the chance allows at most one egg chunk per reward-level advance, until
            // AdvanceRewardLevel raises it again.
            currentProbitToShowEggChunk = 0;
        }

        return nextChunk;
    }

    /// <summary>
    /// Wraps to 0 after the last slot; with 5 slots, 4 becomes 0.
    /// </summary>
    private int NextChunkIndex(int thisChunkIndex) {
        if (thisChunkIndex + 1 < chunks.Length) {
            return thisChunkIndex + 1;
        } 
        return 0;
    }


    /// <summary>
    /// The slot keeps its reference until GenerateNextChunk overwrites it.
    /// </summary>
    private void DestroyLaggingChunk() {
        Destroy(chunks[laggingChunkIndex]);
    }

    /// <summary>
    /// Reward level is score / ScoreToEnhanceEggChunkProbit. Example: with 10 per level, a score of
    /// 23 gives level 2. If the stored level was 1, AdvanceRewardLevel runs once; a larger jump
    /// still advances only once.
    /// </summary>
    private void ProcessScore()
    {
        if (LevelManager.Instance.Level.Score / ScoreToEnhanceEggChunkProbit > currentRewardLevel)
        { 
            Debug.LogWarning("Level score" + LevelManager.Instance.Level.Score);
            Debug.LogWarning("Score to enhance" + ScoreToEnhanceEggChunkProbit);
            Debug.LogWarning("CurrentRewardLevel" + currentRewardLevel);
            currentRewardLevel = (LevelManager.Instance.Level.Score / ScoreToEnhanceEggChunkProbit);

            AdvanceRewardLevel();
        }
        // Reassigned on every call, so the level always follows the current score, including after
        // the clamp in ChooseNextChunk.
        currentRewardLevel = (LevelManager.Instance.Level.Score / ScoreToEnhanceEggChunkProbit);
    }

    public int CurrentRewardLevel()
    {
        return currentRewardLevel;
    }

    /// <summary>
    /// Raises the egg-chunk chance to the value for the new level, clamped to the last egg chunk.
    /// ProbabiliytoShowNextEggChunk needs at least as many entries as EggChunks. The chance is
    /// never lowered here.
    /// </summary>
    private void AdvanceRewardLevel() {

        int rewardLevel = currentRewardLevel;

        if (rewardLevel >= EggChunks.Count) {
            rewardLevel = EggChunks.Count - 1;
        }

        if (currentProbitToShowEggChunk < ProbabiliytoShowNextEggChunk[rewardLevel])
        {
            currentProbitToShowEggChunk = ProbabiliytoShowNextEggChunk[rewardLevel];
        }
        Debug.Log("Advance to reward level " + currentRewardLevel);
        Debug.Log("CurrentProbitToShowEgg " + currentProbitToShowEggChunk);

        isRewardProbitEnhanced = true;
    }

    /// <summary>
    /// Widens the prefab pool with score. Example: start 3 and interval 5 with a score of 12 give
    /// 12/5+3 = 5. The value only grows and is capped at ChunkPrefabs.Count, after which the outer
    /// check skips all work.
    /// </summary>
    private void ProcessDifficulty()
    {
        if (currentChunkTypesIndexes < ChunkPrefabs.Count)
        {
            int new_currentChunkTypesIndexes = (LevelManager.Instance.Level.Score / PointsIntervalToIncreaseDifficulty) + startingChunkTypesIndexes;
            if (new_currentChunkTypesIndexes >= ChunkPrefabs.Count)
            {
                currentChunkTypesIndexes = ChunkPrefabs.Count;
            }
            else if (new_currentChunkTypesIndexes > currentChunkTypesIndexes)
            {
                currentChunkTypesIndexes = new_currentChunkTypesIndexes;
            }
        }
    }

    /// <summary>
    /// Two independent coin flips: one mirrors the object vertically by negating its y scale, the
    /// other rotates it 180° about z.
    /// </summary>
    protected void RandomizeRotationOrFlip(GameObject go)
    {
        if (UnityEngine.Random.value > 0.5f)
        {
            go.transform.localScale = new Vector3(go.transform.localScale.x, go.transform.localScale.y * -1);
        }

        if (UnityEngine.Random.value > 0.5f)
        {
            go.transform.Rotate(new Vector3(0, 0, 180));
        }
    }

    /// <summary>
    /// On the first run (flag 0), default tuning values are stored but the player keeps its prefab
    /// values. On later runs, the stored values are copied into the input and car components.
    /// MyGameManager.Init reads the same flag.
    /// </summary>
    protected void LoadPlayerVariables()
    {
        if (PrefsEditor.SecurePlayerPrefs.GetInt("isFirstTimerunng") == 0)
        {
            PrefsEditor.SecurePlayerPrefs.SetFloat("MobileSteering", 1.7f);
            PrefsEditor.SecurePlayerPrefs.SetFloat("MaxSteering", 2);
            PrefsEditor.SecurePlayerPrefs.SetFloat("MaxEngine", 150);
            PrefsEditor.SecurePlayerPrefs.SetInt("isFirstTimerunng", 1);
        }
        else
        {
            Player.GetComponent<CarInputKeyboard>().mobileSteering = PrefsEditor.SecurePlayerPrefs.GetFloat("MobileSteering");
            Player.GetComponent<CarController>().MaximumSteeringTorque = PrefsEditor.SecurePlayerPrefs.GetFloat("MaxSteering");
            Player.GetComponent<CarController>().MaximumEngineForce = PrefsEditor.SecurePlayerPrefs.GetFloat("MaxEngine");
        }
    }
    /// <summary>
    /// Instantiates the prefab for the current tadpole type at (0, PlayerSpawnYOffset) with this
    /// object's rotation, and stores it in Player.
    /// </summary>
    protected void SpawnPlayer()
    {
        Debug.Log("Tadpole to spawn" + TadpolesManager.Instance.CurrentTadpoleType.GetTadpoleID());
        Player = Instantiate(TadpolesManager.Instance.CurrentTadpoleType.TadpolePlayerPrefab,
            new Vector3(0, PlayerSpawnYOffset),
            transform.rotation);
        Player.SetActive(true);
    }

    /// <summary>
    /// Takes a life, resets streak and multiplier, and sends a Death analytics event; any exception
    /// while building or sending it is reported as an Error event instead. A respawn follows only
    /// while lives remain; at zero, FixedUpdate calls PreGameOver(false).
    /// </summary>
    public void OnPlayerKilled() {
        // ResumePlayerAfterRespawn turns this lag off again.
        Camera.main.GetComponent<CameraFollow>().SetCameraLag(true);
        GameManager.Instance.Player.Lives--;
        ResetStreak();
        try {
            Dictionary<string, object> analysisParams = new Dictionary<string, object>();
            analysisParams.Add("lives", GameManager.Instance.Player.Lives);
            analysisParams.Add("chunk", currentChunk.name);
            analysisParams.Add("player_x", Player.gameObject.transform.position.x);
            analysisParams.Add("player_y", Player.gameObject.transform.position.y);
            analysisParams.Add("score", LevelManager.Instance.Level.Score);
            UnityEngine.Analytics.Analytics.CustomEvent(
                "Death",
                analysisParams
            );
        }
        catch (Exception e) {
            Dictionary<string, object> analysisParams = new Dictionary<string, object>();
            analysisParams.Add("Exception", e.ToString());
            UnityEngine.Analytics.Analytics.CustomEvent(
                "Error",
                analysisParams
            );
        }
        GameManager.Instance.PlayEffect(DeathClip);

        if (GameManager.Instance.Player.Lives > 0) {
            RespawnPlayer();
        }
    }

    /// <summary>
    /// Timeline with the defaults: movement stops and IsPlayerPaused is set at once, which halts
    /// chunk tracking. After 1 s the player is moved to the checkpoint, after 2 s the respawn
    /// effect plays, and 2.5 s later the player and RespawnUI are shown. Invoke uses scaled time
    /// and needs the method names as written.
    /// </summary>
    public void RespawnPlayer()
    {
        Invoke("ReadyPlayerForRespawn", WaitTimeBeforeMovePlayerToRespawnPoint);
        Invoke("InvokeRespawnPlayer", WaitTimeBeforeRespawn);
        PausePlayerAfterRespawn();
    }

    /// <summary>
    /// Copies both position and rotation from the Sperm child's last checkpoint.
    /// </summary>
    private void ReadyPlayerForRespawn()
    {
        if (Player.GetComponentInChildren<Sperm>().MyLastCheckPoint.gameObject != null)
        {
            Player.transform.position = Player.GetComponentInChildren<Sperm>().MyLastCheckPoint.gameObject.transform.position;
            Player.transform.rotation = Player.GetComponentInChildren<Sperm>().MyLastCheckPoint.gameObject.transform.rotation;
        }
    }

    private void InvokeRespawnPlayer()
    {
        Player.GetComponentInChildren<Sperm>().RespawnEffect();
        Invoke("ShakeSetPlayerActive", WaitTimeBeforeActivateRespawnedPlayer);
    }

    private void CameraShake() {
        if (Camera.main.GetComponent<BeautifulTransitions.Scripts.Shake.Components.ShakeCamera>() != null)
        {
            Camera.main.GetComponent<BeautifulTransitions.Scripts.Shake.Components.ShakeCamera>().Shake(0.5f, new Vector3(0.5f, 0.5f, 0.5f));
        }
    }

    private void ShakeSetPlayerActive()
    {
        CameraShake();
        Player.SetActive(true);
        RespawnUI.SetActive(true);
    }

    private void PausePlayerAfterRespawn()
    {
        Player.GetComponent<CarController>().DisableMovement();
        IsPlayerPaused = true;
    }

    /// <summary>
    /// Clears IsPlayerPaused so FixedUpdate resumes chunk tracking, scoring and the timer. It is
    /// the counterpart of the pause set in RespawnPlayer.
    /// </summary>
    public void ResumePlayerAfterRespawn()
    {
        Player.GetComponent<CarController>().EnableMovement();
        Camera.main.GetComponent<CameraFollow>().SetCameraLag(false);
        IsPlayerPaused = false;
        RespawnUI.SetActive(false);
    }

    /// <summary>
    /// Pauses the player, then passes whether TrophyManager reports the trophy as newly awarded on
    /// to the dialog.
    /// </summary>
    public void OvumTouched(int trophyID)
    {
        PausePlayer();

        bool isNew = TrophyManager.Instance.RewardTrophy(trophyID);
        ShowReward(trophyID, isNew);
    }

    /// <summary>
    /// Requires a ShowWonTrophyDialog in the scene.
    /// </summary>
    public void ShowReward(int id, bool isNew)
    {
        ShowWonTrophyDialog showWonTrophyDialog = UnityEngine.GameObject.FindObjectOfType<ShowWonTrophyDialog>();
        showWonTrophyDialog.ShowReward(id,isNew);
    }

    /// <summary>
    /// Only sets flags to true and never clears any. Flag 1 needs no lost lives, and flag 2 needs
    /// levelTotalCoin at or below zero.
    /// </summary>
    public void DetermineRewardFlag()
    {
        RewardConditionFlags[0] = true;

        if (GameManager.Instance.Player.Lives == DefaultLivesAtStart)
        {
            RewardConditionFlags[1] = true;
            Debug.Log("No death");
        }

        if (levelTotalCoin <= 0)
        {
            RewardConditionFlags[2] = true;
            Debug.Log("All Coins Collected");
        }
    }

    public void ChangeLevelCoin(int coinNumber)
    {
        levelTotalCoin += coinNumber;
    }

    public int GetLevelTotalCoins()
    {
        return levelTotalCoin;
    }

    /// <summary>
    /// Example: a level started with 100 coins and now holding 130 gives totalCoinWon = 30.
    /// </summary>
    public void PreGameOver(bool isWon)
    {
        totalCoinWon =  GameManager.Instance.Player.Coins - startingCoin;

        PausePlayer();
        PreGameOverUI.GetComponent<PreGameOver>().Activate(isWon);
    }

    public int GetTotalCoinWon()
    {
        return totalCoinWon;
    }

    /// <summary>
    /// Doubles the level's winnings and shows the stored coins plus the doubled amount. The stored
    /// data itself changes only when GameOver adds totalCoinWon.
    /// </summary>
    public void DoubleCoins()
    {
        totalCoinWon *= 2;
        PreGameOverUI.GetComponent<PreGameOver>().DoubleCoinActivated();
        GameManager.Instance.Player.Coins = GameDataManager.Instance.GetCoins() + totalCoinWon;
    }

    /// <summary>
    /// Ends the level through LevelManager, banks totalCoinWon and resyncs Player.Coins when the
    /// run qualifies, then sends a LevelComplete analytics event.
    /// </summary>
    public void GameOver(bool isWon)
    {
        LevelManager.Instance.GameOver(isWon);

        if (isWon || !IsRewardCoinOnlyIfWon) {
            GameDataManager.Instance.AddCoin(totalCoinWon);
            GameManager.Instance.Player.Coins = GameDataManager.Instance.GetCoins();
        }

        //Analytics On Level Complete
        Dictionary<string, object> analysisParams = new Dictionary<string, object>();
        analysisParams.Add("score", LevelManager.Instance.Level.Score);
        analysisParams.Add("coins", totalCoinWon);
        analysisParams.Add("level_time", LevelTimeCounter);
        PreGameOver preGameOver = PreGameOverUI.GetComponent<PreGameOver>();
        if (preGameOver != null) {
            analysisParams.Add("isDoubleCoin", preGameOver.isDoubleCoinsEnabled);
        }
        else {
            // Sends a text marker in place of the flag when no PreGameOver component is found.
            analysisParams.Add("isDoubleCoin", "PreGameOver not found");
        }
        

        UnityEngine.Analytics.AnalyticsEvent.LevelComplete(LevelManager.Instance.Level.name, analysisParams);
    }

    public void PlayScoreClip() {
       GameManager.Instance.PlayEffect(ScoreClip);
    }

    /// <summary>
    /// Adds to the multiplier, capped at maxMultiplier (with max 5, 4 + 3 gives 5). StreakEffect
    /// fires only when the result equals CriticalMultiplier exactly, so a jump past it skips the
    /// effect. Each call also shakes the camera and slows time.
    /// </summary>
    public void IncreaseMultiplier(int i)
    {
        if (multiplier + i > maxMultiplier)
        {
            multiplier = maxMultiplier;
        }
        else
        {
            multiplier += i;
        }

        if (!GUIManager.Instance.MultiplierText.activeSelf)
        {
            GUIManager.Instance.MultiplierText.SetActive(true);
        }
        GUIManager.Instance.MultiplierText.GetComponent<Text>().text = "x " + multiplier;
        GUIManager.Instance.UpdateGUIforMultiplier(multiplier);

        if (multiplier == CriticalMultiplier)
        {
            Player.GetComponentInChildren<Sperm>().StreakEffect();
        }

        CameraShake();
        Player.GetComponentInChildren<Sperm>().MultiplierToggle(true);

        SlowTime(SlowMotionDuration, SlowMotionSpeed);
    }

    /// <summary>
    /// Sets the multiplier back to 1 and hides its UI, the streak effect and the extra speed-up
    /// indicator.
    /// </summary>
    public void ResetMultiplier()
    {
        multiplier = 1;
        GUIManager.Instance.UpdateGUIforMultiplier(multiplier);
        GUIManager.Instance.MultiplierText.SetActive(false);
        Player.GetComponentInChildren<Sperm>().MultiplierToggle(false);
        Player.GetComponentInChildren<Sperm>().EndStreakEffect();

        SpeedUpgradeOrDowngrade(false);
    }

    /// <summary>
    /// Points are scaled by the current multiplier: 3 points at x4 add 12.
    /// </summary>
    public void AddScore(int i) {
        LevelManager.Instance.Level.AddPoints(i * multiplier);
    }

    public void AddCoin(int i)
    {
        GameManager.Instance.Player.AddCoins(i);
    }

    public int GetMultiplier()
    {
        return multiplier;
    }

    /// <summary>
    /// The multiplier rises by 1 on every call, whatever i is.
    /// </summary>
    public void IncreaseStreak(int i) {
        streak += i;
        streakBeforeUpgrade += i;
        IncreaseMultiplier(1);

        SpeedUpgradeOrDowngrade(true);
    }

    public void ResetStreak() {
        streak = 0;
        streakBeforeUpgrade = 0;
        ResetMultiplier();
    }

    /// <summary>
    /// WaitForSecondsRealtime ignores timeScale, so normal speed returns after duration real
    /// seconds. With overlapping calls, the first coroutine to finish sets the scale back to 1.
    /// </summary>
    private void SlowTime(float duration, float speed) {
        Time.timeScale = speed;
        StartCoroutine(resumeNormalSpeed(duration));
    }

    IEnumerator resumeNormalSpeed(float duration) {
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1;
    }

    /// <summary>
    /// The extra indicator appears only when speed-up turns on during a streak; turning it off
    /// hides both.
    /// </summary>
    public void SpeedUpToogle(bool toggle) {
        Player.GetComponentInChildren<Sperm>().SpeedUpToggle(toggle);
        if (toggle)
        {
            SpeedUpIndicator.SetActive(true);

            if (streak > 0)
            {
                SpeedUpIndicatorExtra.SetActive(true);
            }
        }
        else
        {
            SpeedUpIndicator.SetActive(false);
            SpeedUpIndicatorExtra.SetActive(false);
        }
    }

    /// <summary>
    /// On an upgrade, the extra indicator is shown only if the Sperm child is already sped up; a
    /// downgrade always hides it.
    /// </summary>
    public void SpeedUpgradeOrDowngrade(bool toggle) {
        if (toggle)
        {
            if (Player.GetComponentInChildren<Sperm>().isSpeedUp)
            {
                SpeedUpIndicatorExtra.SetActive(true);
            }
        }
        else
        {
            SpeedUpIndicatorExtra.SetActive(false);
        }
    }
}
