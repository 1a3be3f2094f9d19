// The host's part: Unity would load the title, arcade and level game scenes and their prefabs from its
// scene files. Here they are built in code, with the fields the editor would set, and started.
// Every root is built inactive and activated in order when the scene starts, so each Awake sees its
// fields set, as in a loaded scene. Art and sound are blank placeholders. The example and the tests
// both start here.
using System.Collections.Generic;
using System.Linq;
using BeautifulTransitions.Scripts.Shake.Components;
using GameFramework.Audio.Components;
using GameFramework.FreePrize.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.UI.Dialogs.Components;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public entry point (Title, Arcade, Level) calls Begin, builds its scene with Root and
/// PrefabRoot, and ends with Start. Only objects made with Root are activated by Start. Objects
/// made with PrefabRoot stay inactive and reach the scene only as prefabs passed to
/// Host.MakePrefab.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Managers gives these names to TrophyManager with one image prefab each, and Collection sets
    /// TotalPrize to their count, so adding a name updates both. Egg pools are four consecutive
    /// indices into this list: level 6 gets (6 - 6) * 4 = 0, so indices 0 to 3, and level 7 gets
    /// indices 4 to 7.
    /// </summary>
    public static readonly string[] TrophyNames = { "Starfish", "Seahorse", "Clownfish", "Octopus", "Turtle", "Jellyfish", "Crab", "Whale" };
    /// <summary>
    /// The current scene's roots, in creation order. Begin replaces this list, so Root only works
    /// after Begin has run.
    /// </summary>
    static List<GameObject> roots;
    /// <summary>
    /// A single particle prefab per scene, made by Begin. Tadpole and Chunk hand it out as the
    /// death, respawn, ring and virus particle, so they also need Begin to have run first.
    /// </summary>
    static GameObject burst;

    public static void Title()
    {
        Begin();
        // The audio channel child gets its AudioSource before the managers are added, so
        // SpecialBackgroundChannel refers to a child that is already complete.
        var manager = Root("GameManager");
        var channel = Child(manager, "SpecialBackgroundChannel");
        channel.AddComponent<AudioSource>();
        manager.AddComponent<GameManager>();
        manager.AddComponent<SpecialAudioManager>().SpecialBackgroundChannel = channel;
        Root("FreePrizeManager").AddComponent<FreePrizeManager>();
        Root("MyGameManager").AddComponent<MyGameManager>();
        Root("IAP").AddComponent<IAPSingleton>();
        // Managers comes after the GameManager root, so Start activates GameManager first and its
        // Awake has built the worlds, levels and Player before the other managers wake.
        Managers();
        Root("TitleScene").AddComponent<TitleScene>();
        Root("TitleSceneManager").AddComponent<TitleSceneManager>();
        // Made with a RectTransform so that it matches the Ui children built under it.
        var canvas = Root("Canvas", true);
        Label(canvas, "Coins").AddComponent<ShowIAPCurrency>();
        // Each button gets its own Notification object, which starts inactive and has a Count
        // label inside.
        Ui(canvas, "ShopButton").AddComponent<ShopButton>().Notification = Notification(canvas);
        Ui(canvas, "TadpolesButton").AddComponent<TadpolesButton>().Notification = Notification(canvas);

        var shop = Ui(canvas, "Shop").AddComponent<ShopUI>();
        // The panel starts inactive; the Shop object that holds it is active.
        var panel = shop.UIPanel = Ui(shop.gameObject, "Panel", false);
        shop.DrawPacifierButton = Button(panel, "Draw");
        shop.DrawPacifierCostText = Label(panel, "DrawCost");
        shop.BuyCoinButton = Button(panel, "BuyCoins");
        shop.BuyCoinCostText = Label(panel, "CoinsCost");
        shop.NoAdsButton = Button(panel, "NoAds");
        shop.NoAdsText = Label(panel, "NoAdsCost");

        var chooser = Ui(canvas, "TadpolesChoice");
        var choice = chooser.AddComponent<TadpolesChoiceUI>();
        choice.CharacterAnchor = Ui(chooser, "CharacterAnchor");
        choice.UnlockButton = Button(chooser, "Unlock");
        choice.OKButton = Button(chooser, "OK");
        choice.CoinImage = Ui(chooser, "CoinImage");
        choice.CostText = Label(chooser, "Cost");
        choice.PacifierCostText = Label(chooser, "PacifierCost");
        choice.TadpoleName = Label(chooser, "Name");
        choice.TadpoleLockedText = Label(chooser, "TadpoleLocked");
        choice.PacifierLockedText = Label(chooser, "PacifierLocked");
        choice.PacifierLockedText2 = Label(chooser, "PacifierLocked2");

        var icon = Ui(canvas, "SpermIcon");
        icon.AddComponent<SpermIcon>().CharacterAnchor = Ui(icon, "Anchor");
        Collection(canvas);
        Label(canvas, "AllTrophies").AddComponent<DisplayAllTrophyText>();
        Ui(canvas, "FreePrize").AddComponent<FreePrizeButton>();
        Ui(canvas, "FreePrizeShine").AddComponent<UIRotate>();
        var reward = Ui(canvas, "Reward");
        // Target is the inactive Content object: Show activates it and DoneCancel deactivates it.
        // RewardPanel is the same object.
        var content = reward.AddComponent<DialogInstance>().Target = Ui(reward, "Content", false);
        var rewardUI = reward.AddComponent<RewardUI>();
        rewardUI.CoinText = Label(content, "Coins");
        rewardUI.DoubleCoinButton = Button(content, "DoubleCoins");
        rewardUI.RewardPanel = content;
        // The title scene's version of the won dialog, built with the pacifier reveal switch on.
        WonDialog(canvas, true);
        Root("Settings").AddComponent<ClearData>().gameObject.AddComponent<OpenStoreAnalytics>();
        Music();
        Start();
    }

    /// <summary>Unloads the title scene (the objects kept by DontDestroyOnLoad stay) and starts the arcade game scene.</summary>
    public static void Arcade() => Game(1, GameLoop.GameModes.Arcade);

    /// <summary>
    /// Unloads the title scene and starts the level game scene of the given level (from 6 on, the
    /// levels with trophies): no chunks are generated; the level's track, a ring, two coins and an
    /// egg drawing from the level's four trophies, is laid out above the first chunk.
    /// </summary>
    public static void Level(int number) => Game(number, GameLoop.GameModes.Level);

    /// <summary>
    /// Builds either game scene. The mode decides between a pool of arcade chunk prefabs and a
    /// fixed level track laid out in the scene.
    /// </summary>
    static void Game(int levelNumber, GameLoop.GameModes mode)
    {
        bool arcade = mode == GameLoop.GameModes.Arcade;
        // Unloads the previous scene before Begin starts a new roots list, so Start activates only
        // this scene's roots.
        Host.LoadScene();
        Begin();
        // Added before LevelManager, so Start activates it first.
        var level = Root("SetSceneLevel").AddComponent<SetSceneLevel>();
        level.WorldID = 1;
        level.LevelID = levelNumber;
        Root("LevelManager").AddComponent<LevelManager>();
        Managers();
        var tweak = Root("TweakManager").AddComponent<TweakManager>();
        tweak.RingUpperColor = new Color(1, 0.8f, 0);
        tweak.RingLowerColor = new Color(1, 0.5f, 0);
        tweak.RingMissedParticles = Particle("Missed");
        // Built with PrefabRoot, so the arrows never become a scene root and exist only as the
        // prefab that TweakManager holds.
        var arrows = PrefabRoot("Arrows");
        arrows.AddComponent<SpriteRenderer>();
        arrows.AddComponent<RotateTween>();
        tweak.ScoreRingArrows = Host.MakePrefab(arrows);

        var canvas = Root("Canvas", true);
        var gui = canvas.AddComponent<GUIManager>();
        // The multiplier text starts hidden, while the score text is visible.
        gui.MultiplierText = Label(canvas, "Multiplier", false);
        gui.ScoreText = Label(canvas, "Score");
        gui.MultiplierText.AddComponent<CustomOutline>();
        gui.ScoreText.AddComponent<CustomOutline>();
        gui.CoinUI = Ui(canvas, "CoinIcon");
        // The three multiplier lists are parallel, four entries each: index i of the colours,
        // sizes and font colours belongs together.
        gui.MultiplierOutlineColors = new List<Color> { new Color(0, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 0, 0) };
        gui.MultiplierOutlineSizes = new List<int> { 1, 2, 3, 4 };
        gui.MultiplierFontColors = new List<Color> { Color.white, new Color(0.8f, 0.8f, 1), new Color(0.8f, 1, 0.8f), new Color(1, 0.8f, 0.8f) };

        var over = Ui(canvas, "PreGameOver");
        var target = over.AddComponent<DialogInstance>().Target = Ui(over, "Content", false);
        var pre = over.AddComponent<PreGameOver>();
        // Set from the mode, so it is true only in the arcade scene.
        pre.isArcadeMode = arcade;
        pre.WonText = Label(target, "Won");
        pre.LoseText = Label(target, "Lose");
        pre.Coin = Ui(target, "Coin");
        pre.CoinText = Label(target, "CoinLabel");
        pre.CoinNumberText = Label(target, "CoinNumber");
        pre.DoubleCoinButton = Button(target, "DoubleCoins");
        pre.DoubleCoinButton.AddComponent<GrowShrink>();
        pre.DoubleCoinButton.AddComponent<OnButtonClickToDoubleCoin>();

        var won = WonDialog(canvas, false);
        // Child 0 is the TotalTrophyAwards panel, because WonDialog creates it first under the
        // dialog. Both buttons get it as showTrophyUI.
        var trophyUI = won.transform.GetChild(0).gameObject;
        Collection(canvas);
        // Both buttons are children of WonButton, which starts inactive, so they appear only once
        // it is shown. Program.Play waits for exactly that through activeInHierarchy.
        var continueButton = Ui(won.WonButton, "Continue").AddComponent<ContinueButton>();
        continueButton.dialog = won;
        continueButton.showTrophyUI = trophyUI;
        var gameOverButton = Ui(won.WonButton, "GameOver").AddComponent<GameOverButton>();
        gameOverButton.dialog = won;
        gameOverButton.showTrophyUI = trophyUI;

        var camera = Root("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        camera.AddComponent<ShakeCamera>();
        Music();
        Root("TutorialHint").AddComponent<DestroyAfterPlayerReachNext>();
        // The first chunk is a scene object, not a prefab, and is 40 high. Placed at y = 10, its
        // trigger spans y = -10 to 30.
        var first = Chunk("FirstChunk", 0, height: 40, prefab: false);
        first.transform.position = new Vector3(0, 10);
        // Two non-player prefabs. With AITadpoleManager's default SpawnSpacing of 2, they spawn at
        // the start x + 2 (i = 0) and the start x - 2 (i = 1).
        Root("AITadpoleManager").AddComponent<AITadpoleManager>().AITadpolePrefabs = new List<GameObject> { Tadpole("AITadpoleA", false), Tadpole("AITadpoleB", false) };

        var loop = Root("GameLoop").AddComponent<GameLoop>();
        // All four indicators start inactive. Program.Play watches ReadyUI and RespawnUI becoming
        // active to know when to start the run and when to resume it.
        loop.ReadyUI = Ui(canvas, "Ready", false);
        loop.RespawnUI = Ui(canvas, "Respawn", false);
        loop.SpeedUpIndicator = Ui(canvas, "SpeedUp", false);
        loop.SpeedUpIndicatorExtra = Ui(canvas, "SpeedUpExtra", false);
        loop.ScoreClip = Art<AudioClip>("Score");
        loop.PerfectClip = Art<AudioClip>("Perfect");
        loop.MissClip = Art<AudioClip>("Miss");
        loop.DeathClip = Art<AudioClip>("Death");
        loop.LevelGameMode = mode;
        loop.FirstChunk = first;
        loop.ProbabiliytoShowNextEggChunk = new List<float> { 0, 0.5f, 1 };
        if (arcade)
        {
            // In arcade mode, coins are rewarded even when the run is not won.
            loop.IsRewardCoinOnlyIfWon = false;
            // Rings are centred at x = 0, 2 or -2. The coin and virus variants add pickups or
            // hazards around that x.
            loop.ChunkPrefabs = new List<GameObject>
            {
                Chunk("Rings", 0), Chunk("Coins", 0, coins: true), Chunk("Shifted", 2), Chunk("Viruses", 0, viruses: true), Chunk("ShiftedViruses", -2, viruses: true)
            };
            // The first two chunks, Rings then Coins.
            loop.ChunkPredesignedSequence = loop.ChunkPrefabs.Take(2).ToList();
            // The plain egg draws trophies 0 to 3 and the golden egg draws trophies 4 to 7.
            loop.EggChunks = new List<GameObject> { Chunk("Egg", egg: 0), Chunk("GoldenEgg", egg: 4) };
            loop.ScoreToEnhanceEggChunkProbit = 10;
        }
        else
        {
            // The level track is made of scene roots, not prefabs.
            var track = new[] { Chunk("Rings", prefab: false), Chunk("Coins", coins: true, prefab: false), Chunk("Egg", egg: (levelNumber - 6) * 4, prefab: false) };
            // The chunks sit at y = 39.5, 59 and 78.5 and are 20 high, so each overlaps the
            // previous one by 0.5. The first one spans 29.5 to 49.5, just overlapping the first
            // chunk's top at 30.
            for (int i = 0; i < track.Length; i++) track[i].transform.position = new Vector3(0, 39.5f + 19.5f * i);
        }

        var debug = Root("Debug", true);
        Label(debug, "Controls").AddComponent<DebugControlText>();
        // The Input label's Text component is handed to DebugButtons.
        debug.AddComponent<DebugButtons>().text = Label(debug, "Input").GetComponent<Text>();
        Start();
    }

    /// <summary>
    /// Burst is made with PrefabRoot through Particle, so it is not added to roots.
    /// </summary>
    static void Begin()
    {
        roots = new List<GameObject>();
        burst = Particle("Burst");
    }

    /// <summary>Activates the scene's roots in the order they were made, as a scene loads.</summary>
    static void Start() => roots.ForEach(r => r.SetActive(true));

    /// <summary>
    /// Shared by both the title and the game scenes.
    /// </summary>
    static void Managers()
    {
        Root("GameDataManager").AddComponent<GameDataManager>();
        var tadpoles = Root("TadpolesManager").AddComponent<TadpolesManager>();
        // The IDs, IAP strings, player tadpole prefabs and pacifier sprites are four index-aligned
        // lists: ID 2 pairs with "tadpole_2", the Tadpole2 prefab and Pacifier2.
        tadpoles.TadpolesIDs = new List<int> { 0, 1, 2, 3 };
        tadpoles.IAPStringList = tadpoles.TadpolesIDs.Select(i => "tadpole_" + i).ToList();
        tadpoles.TadpolesGameObject = tadpoles.TadpolesIDs.Select(i => Tadpole("Tadpole" + i, true)).ToList();
        tadpoles.Pacifiers = Enumerable.Range(0, 4).Select(i => Art<Sprite>("Pacifier" + i)).ToList();
        var trophies = Root("TrophyManager").AddComponent<TrophyManager>();
        trophies.TrophyNameToSetup = TrophyNames.ToList();
        trophies.TrophyGameObjectToSetup = TrophyNames.Select(ImagePrefab).ToList();
    }

    /// <summary>
    /// A bare asset carrying only a name; T must have a parameterless constructor.
    /// </summary>
    static T Art<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>
    /// Starts inactive and is registered in roots, so Start activates it after its fields have been
    /// set.
    /// </summary>
    static GameObject Root(string name, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// Like Root but not registered, so nothing in this class ever activates it.
    /// </summary>
    static GameObject PrefabRoot(string name, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the child's local transform at its defaults
    /// relative to the parent. The active flag applies to the child itself, so an active child of
    /// an inactive root stays hidden until the root activates.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true, bool ui = false)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(GameObject parent, string name, bool active = true) => Child(parent, name, active, true);

    static GameObject Label(GameObject parent, string name, bool active = true)
    {
        var go = Ui(parent, name, active);
        go.AddComponent<Text>();
        return go;
    }

    static GameObject Button(GameObject parent, string name, bool active = true)
    {
        var go = Ui(parent, name, active);
        go.AddComponent<Button>();
        return go;
    }

    /// <summary>
    /// Creates an inactive notification object on the canvas that holds a Count label.
    /// </summary>
    static GameObject Notification(GameObject canvas)
    {
        var note = Ui(canvas, "Notification", false);
        Label(note, "Count");
        return note;
    }

    /// <summary>
    /// The sprite shares the prefab's name; the object gets a RectTransform because it is built
    /// with ui true.
    /// </summary>
    static GameObject ImagePrefab(string name)
    {
        var go = PrefabRoot(name, true);
        go.AddComponent<Image>().sprite = Art<Sprite>(name);
        return Host.MakePrefab(go);
    }

    /// <summary>
    /// A prefab that carries SelfDestroyAfterTime with a lifetime of 1.
    /// </summary>
    static GameObject Particle(string name)
    {
        var go = PrefabRoot(name);
        go.AddComponent<SelfDestroyAfterTime>().LifeTime = 1;
        return Host.MakePrefab(go);
    }

    /// <summary>
    /// Becomes a scene root; StartStopBackgroundMusic plays the Theme clip when Start enables it
    /// and stops it when it is disabled.
    /// </summary>
    static void Music()
    {
        var music = Root("Music");
        music.AddComponent<AudioSource>().clip = Art<AudioClip>("Theme");
        music.AddComponent<StartStopBackgroundMusic>();
    }

    static TrophyCollectionUI Collection(GameObject canvas)
    {
        var collection = Ui(canvas, "TrophyCollection").AddComponent<TrophyCollectionUI>();
        // The panel starts inactive and the scroll content sits inside it.
        collection.TrophyPanel = Ui(collection.gameObject, "Panel", false);
        collection.TrophiesScrollPanelContent = Ui(collection.TrophyPanel, "Content");
        collection.TrophySlotPrefab = Host.MakePrefab(PrefabRoot("Slot", true));
        // The slot count follows TrophyNames, eight.
        collection.TotalPrize = TrophyNames.Length;
        collection.UnknownBaby = Art<Sprite>("UnknownBaby");
        return collection;
    }

    static ShowWonTrophyDialog WonDialog(GameObject canvas, bool isPacifierReveal)
    {
        var dialog = Ui(canvas, "WonTrophyDialog");
        // The award panel starts inactive, and its Won button and New label start inactive too.
        var panel = Ui(dialog, "TotalTrophyAwards", false);
        var won = dialog.AddComponent<ShowWonTrophyDialog>();
        won.WonButton = Button(panel, "Won", false);
        won.NewText = Label(panel, "New", false);
        won.RewardAnchor = Ui(panel, "RewardAnchor");
        won.EggGameObjectPrefab = ImagePrefab("EggReveal");
        won.Pacifier = ImagePrefab("PacifierReveal");
        // The material uses the built-in GUI/Text Shader, looked up with Shader.Find.
        won.whiteMaterial = new Material(Shader.Find("GUI/Text Shader"));
        won.Evolution = Art<AudioClip>("Evolution");
        won.EvolutionDone = Art<AudioClip>("EvolutionDone");
        // On in the title scene and off in the game scenes.
        won.isShowPacifierSwitch = isPacifierReveal;
        return won;
    }

    /// <summary>A tadpole: the root steers, its "Sperm" child collides and keeps its pacifier.</summary>
    static GameObject Tadpole(string name, bool isPlayer)
    {
        var root = PrefabRoot(name);
        // Only the player root is tagged Player; the player gets an engine force of 150 and the AI
        // tadpoles 140.
        root.tag = isPlayer ? "Player" : "Untagged";
        var body = root.AddComponent<Rigidbody2D>();
        body.drag = 15;
        body.angularDrag = 2;
        root.AddComponent<CarController>().MaximumEngineForce = isPlayer ? 150 : 140;
        // Only the player reads the keyboard axis; AI steering comes from the SpermAI added to the
        // child.
        if (isPlayer) root.AddComponent<CarInputKeyboard>();
        var child = Child(root, "Sperm");
        // The collider lives on the Sperm child, on its own layer, with a 0.8 by 1.2 box.
        child.layer = LayerMask.NameToLayer(isPlayer ? "Player" : "AISperm");
        if (isPlayer) child.tag = "PlayerCollider";
        child.AddComponent<SpriteRenderer>();
        child.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.2f);
        var sperm = child.AddComponent<Sperm>();
        sperm.player = root;
        sperm.DeathParticle = sperm.RespawnParticle = burst;
        sperm.Pacifier = Child(child, "Pacifier");
        sperm.Pacifier.AddComponent<SpriteRenderer>();
        // The streak starts inactive.
        sperm.StreakParticles = Child(child, "Streak", false);
        if (!isPlayer) child.AddComponent<SpermAI>();
        return Host.MakePrefab(root);
    }

    static GameObject Box(GameObject parent, string name, float x, float y, float width, float height, bool isTrigger, string layer = "Default")
    {
        var go = Child(parent, name);
        // The position is local, relative to the parent, and the layer is looked up by name.
        go.transform.localPosition = new Vector3(x, y);
        go.layer = LayerMask.NameToLayer(layer);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return go;
    }

    static GameObject Marks(GameObject parent, string name)
    {
        var mark = Child(parent, name);
        mark.AddComponent<SpriteRenderer>();
        return mark;
    }

    /// <summary>
    /// A stretch of track between two walls, with a checkpoint near its bottom, then a score ring
    /// (or, for egg chunks, an egg drawing from trophies egg to egg + 3), the AI's targets on the way.
    /// </summary>
    static GameObject Chunk(string name, float ringX = 0, bool coins = false, bool viruses = false, int egg = -1, float height = 20, bool prefab = true)
    {
        var chunk = prefab ? PrefabRoot(name) : Root(name);
        // A chunk-wide trigger, 12 wide and height tall, centred on the chunk.
        var box = chunk.AddComponent<BoxCollider2D>();
        box.size = new Vector2(12, height);
        box.isTrigger = true;
        var track = chunk.AddComponent<Chunk>();
        track.AITargets = new List<GameObject>();
        // Solid walls 1 wide at x = ±5.5 fill x = 5 to 6 on each side. Steering for x = 20 in
        // Program therefore drives the tadpole into the right wall.
        foreach (int side in new[] { -1, 1 }) Box(chunk, "Wall", side * 5.5f, 0, 1, height, false, "Wall");
        // The checkpoint sits 2 above the bottom edge: at y = -8 for height 20 and at y = -18 for
        // the 40-high first chunk.
        var checkpoint = Box(chunk, "Checkpoint", 0, 2 - height / 2, 10, 0.5f, true, "Checkpoint").AddComponent<ScoreCheckpoint>();
        checkpoint.MarkLeft = Marks(checkpoint.gameObject, "MarkLeft");
        checkpoint.MarkRight = Marks(checkpoint.gameObject, "MarkRight");
        checkpoint.OriginalSprite = Art<Sprite>("Flag");
        checkpoint.ActivatedSprite = Art<Sprite>("FlagUp");
        if (egg >= 0)
        {
            var e = Box(chunk, "Egg", 0, 2, 4, 2, true, "Egg").AddComponent<Egg>();
            // Four consecutive trophy indices from egg, paired by position with the weights 4, 3,
            // 2 and 1.
            e.RewardsLuckyDrawPool = Enumerable.Range(egg, 4).ToList();
            e.RewardsProbability = new List<float> { 4, 3, 2, 1 };
        }
        else
        {
            var ring = Child(chunk, "ScoreRing");
            ring.transform.localPosition = new Vector3(ringX, 0);
            Marks(ring, "Upper").AddComponent<RingUpperSprite>();
            Marks(ring, "Lower").AddComponent<RingLowerSprite>();
            var score = ring.AddComponent<ScoreRing>();
            score.Particle = burst;
            // The scoring trigger is 2 wide, covering ±1 around the ring centre.
            score.RingCollider = Box(ring, "Centre", 0, 0, 2, 0.5f, true);
            score.RingCollider.AddComponent<RingTrigger>().Parent = ring;
            score.OutsideCollider = Child(ring, "Outside");
            // The side triggers, 3.9 wide at ±3.05, span 1.1 to 5.0 on each side, leaving a 0.1
            // gap next to the centre trigger. For ringX = 0 their outer edges meet the walls at 5.
            foreach (int side in new[] { -1, 1 }) Box(score.OutsideCollider, "Side", side * 3.05f, 0, 3.9f, 0.5f, true).AddComponent<OutsideTrigger>().Parent = ring;
        }
        // Two coins below the ring at the ring's x, at y = -5 and -3.5.
        if (coins) foreach (float y in new[] { -5f, -3.5f }) Box(chunk, "Coin", ringX, y, 0.6f, 0.6f, true).AddComponent<LevelCoin>();
        if (viruses)
            foreach (int side in new[] { -1, 1 })
            {
                // Viruses sit 3 to either side of the ring's x at y = 5, above the ring.
                var virus = Box(chunk, "Virus", ringX + side * 3, 5, 1, 1, true);
                virus.AddComponent<Rigidbody2D>();
                virus.AddComponent<SpriteRenderer>();
                virus.AddComponent<Virus>().DeathParticle = burst;
            }
        // Three AI targets at the ring's x: 1 above the bottom, at the ring's height and 1 below
        // the top. For height 20 that is y = -9, 0 and 9.
        foreach (float y in new[] { 1 - height / 2, 0, height / 2 - 1 })
            track.AITargets.Add(Box(chunk, "AITarget", ringX, y, 10, 0.5f, true, "AITarget"));
        // A scene chunk is returned as built; a prefab chunk is returned as the result of
        // Host.MakePrefab.
        return prefab ? Host.MakePrefab(chunk) : chunk;
    }
}
