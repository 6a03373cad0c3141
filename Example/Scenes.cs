/*
 * Builds the game's four scenes and their prefabs in code, so a run can load them by name. Boot
 * registers one builder per scene with Host and loads "Boot", whose Booter brings up the "Default"
 * context from the Services prefab. The DeeplinkBooter's default URL and the LoadLevelHandler's
 * rules take the run to the Title scene. The title menu's m_StartURL and the flow's m_GameOverURL
 * name "/game" and "/score", which the same rules map to the Game and Score scenes. Each builder
 * adds components through Add, which sets their serialized fields by name, and stores the objects
 * a run drives in the public static fields. Scene objects find each other by RegisterGameObject
 * ids, by tags such as "Goal", "Miss" and "Ball", and through the "Default" context that the game
 * scene joins.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LorriTra;
using LorriTra._Audio.Internal;
using LorriTra._Clock.Unity;
using LorriTra._DocumentDB.Internal;
using LorriTra._GameState;
using LorriTra._OS.Internal;
using LorriTra.AI;
using LorriTra.AI.Internal;
using LorriTra.CameraControl.Internal;
using LorriTra.Context;
using LorriTra.FootDuel;
using LorriTra.Gameplay;
using LorriTra.MessageBus;
using LorriTra.Physics.Unity;
using LorriTra.Routing;
using LorriTra.Routing.Unity;
using LorriTra.SceneLoading.Unity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// What the game's scenes and prefabs hold, built in code: the project's components with their
/// serialized values set through the stand-in's host side.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The routes the LoadLevelHandler's rules match. Each rule anchors its route at both ends, so
    /// "/game/restart" does not match the Game rule and is left to the flow booter's own pattern.
    /// </summary>
    public const string TitleURL = "/title", GameURL = "/game", ScoreURL = "/score";

    // The objects a run reads from (set when their scene is built).
    public static Button StartButton, SkipButton, VideoButton;
    /// <summary>
    /// Registered under the id "Ball" with the Rigidbody itself as its component, so a lookup of
    /// that id yields this body and not its Transform.
    /// </summary>
    public static Rigidbody Ball;
    /// <summary>
    /// Program centres its swipes on this gesture's startRect; it is set once the Game scene is
    /// built.
    /// </summary>
    public static Gesture2Shoot Gesture;
    /// <summary>
    /// Program reads the goal, miss, continue and game-complete events from this view's Logic.
    /// </summary>
    public static LogicScoringFlowView Flow;
    /// <summary>
    /// Assigned only in BuildScore, and nothing here sets it or the other fields back to null. A
    /// non-null value therefore means the Score scene has been built at least once.
    /// </summary>
    public static GameObject ScoreScreen;

    /// <summary>Registers the scenes and loads the boot scene.</summary>
    public static void Boot()
    {
        // All four builders are registered before the first LoadScene, so loading "Boot" already
        // finds its builder.
        Host.RegisterScene("Boot", BuildBoot);
        Host.RegisterScene("Title", BuildTitle);
        Host.RegisterScene("Game", BuildGame);
        Host.RegisterScene("Score", BuildScore);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
    }

    // ---- boot: the Booter and the "Default" context with its services ----

    static void BuildBoot()
    {
        // defs is handed to the Default context below as definitionPrefab. Each of its children
        // carries one service definition.
        GameObject defs = Host.CreatePrefab("Services");
        Add<UnitySchedulerServiceView>(Child(defs, "Scheduler"));
        Add<MessageBusServiceDefinition>(Child(defs, "MessageBus"));
        Add<RouterDefinition>(Child(defs, "Router"), ("m_HistorySize", 20));
        Add<UnityAsyncLevelLoaderDefinition>(Child(defs, "LevelLoader"), ("m_MinimumLoadingTime", 0.5f));
        Add<SceneLoadingServiceDefinition>(Child(defs, "SceneLoading"));
        GameObject audio = Child(defs, "Audio");
        // Four AudioSources sit on the same object: two go to m_Sources and two to
        // m_MusicAudioSource.
        Add<UnityAudioServiceDefinition>(audio, ("m_Sources", new[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() }),
            ("m_MusicAudioSource", new[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() }));
        Add<UnityClockDefinition>(Child(defs, "Clock"));
        Add<UnityPlayerPrefsDocumentDBView>(Child(defs, "DocumentDB"));
        Add<UnityDisplayDefinition>(Child(defs, "Display"));
        Add<SimpleFXServiceView>(Child(defs, "FX"));
        Add<UnityApplicationDefinition>(Child(defs, "Application"));
        Add<GameState>(Child(defs, "GameState"));
        // Routing starts at "/title", which the first rule below maps to the Title scene.
        Add<DeeplinkBooterView>(Child(defs, "DeeplinkBooter"), ("m_DefaultURL", TitleURL));
        // Each rule has an empty fromRegex and a toRegex that anchors the whole target URL, for
        // example "^/score$" for the Score scene.
        Add<LoadLevelHandlerView>(Child(defs, "LoadLevelHandler"), ("m_LoadingRules", new[]
        {
            Rule(TitleURL, "Title"), Rule(GameURL, "Game"), Rule(ScoreURL, "Score"),
        }));

        // The Context prefab holds only the ContextServiceView, whose single definition names the
        // context "Default" and builds it from defs.
        GameObject context = Host.CreatePrefab("Context");
        Add<ContextServiceView>(context, ("m_Definitions", new[] { Host.Make(Nested<ContextServiceView>("_ContextBuildDefinition"),
            ("contextName", "Default"), ("definitionPrefab", defs), ("uniqueID", "Services")) }));
        // The Booter is the only object Boot puts in the scene. Its single Bootable, with id
        // "Context", is the prefab built above.
        Add<Booter>(new GameObject("Booter"), ("m_Bootables", new[] { Host.Make(Nested<Booter>("Bootable"),
            ("prefab", context), ("uniqueId", "Context"), ("name", "Context")) }));
    }

    /// <summary>
    /// Builds one _LoadingRules entry. For Rule("/game", "Game") the toRegex is "^/game$" and
    /// levelNames is { "Game" }.
    /// </summary>
    static object Rule(string url, string level)
    {
        return Host.Make(Nested<LoadLevelHandlerView>("_LoadingRules"), ("fromRegex", ""), ("toRegex", "^" + url + "$"),
            ("levelNames", new[] { level }));
    }

    // ---- title: LogicTitleMenuView and its mapping ----

    static void BuildTitle()
    {
        GameObject menu = new GameObject("TitleMenu");
        // Assigned before the logic view is added. Program waits for this field to be non-null and
        // then invokes its onClick.
        StartButton = Child(menu, "StartButton").AddComponent<Button>();
        var highScore = TextDisplay(menu, "HighScore", "Best {0}");
        var mapping = Add<MappingTitleMenu>(menu, ("m_ButtonStart", StartButton), ("m_Animator", menu.AddComponent<Animator>()),
            ("m_HighScoreDisplays", new[] { highScore }));
        // m_StartURL "/game" is where the menu leads. The music and click ids are plain keys.
        Add<LogicTitleMenuView>(menu, ("m_AutoInject", true), ("m_StartURL", GameURL), ("m_Mapping", mapping),
            ("m_TitleMusicID", "Title"), ("m_LoadingMusicID", "Loading"), ("m_ButtonSFXID", "Click"));
    }

    // ---- score screen: LogicScoringDisplayView, its mapping and the top scores ----

    static void BuildScore()
    {
        // Assigned before anything else in this builder. The score displays, the mapping, the
        // logic view and the top-score list all hang off this object.
        ScoreScreen = new GameObject("ScoreScreen");
        SkipButton = Child(ScoreScreen, "Skip").AddComponent<Button>();
        var zoneType = Nested<MappingScoringDisplay>("_HitZoneStatistics");
        // One _HitZoneStatistics entry per zone, with names that match the goal's trigger boxes.
        // Each zone's float display uses {0:P0}, a whole-number percentage.
        var zones = Array.ConvertAll(new[] { "LeftZone", "MidZone", "RightZone" }, z => Host.Make(zoneType, ("zoneName", z),
            ("zoneValue", new List<LogicViewBaseObject> { FloatDisplay(ScoreScreen, z, z + " {0:P0}") })));
        // The score and high-score displays are int views, and the zones bring one float view
        // each. The Skip button and the Animator go into the same mapping.
        var mapping = Add<MappingScoringDisplay>(ScoreScreen, ("m_ScoreDisplays", new[] { TextDisplay(ScoreScreen, "Score", "Score {0}") }),
            ("m_HighScoreDisplays", new[] { TextDisplay(ScoreScreen, "HighScore", "Best {0}") }), ("m_ZoneValues", zones),
            ("m_SkipButton", SkipButton), ("m_Animator", ScoreScreen.AddComponent<Animator>()));
        Add<LogicScoringDisplayView>(ScoreScreen, ("m_AutoInject", true), ("m_Mapping", mapping));

        GameObject item = Child(ScoreScreen, "TopScoreItem");
        // The list item is a template: a child of the screen with its own Score and Rank texts,
        // passed to TopScoresList as m_Template.
        var template = Add<TopScoreListItem>(item, ("m_ScoreText", Child(item, "Score").AddComponent<Text>()),
            ("m_RankText", Child(item, "Rank").AddComponent<Text>()));
        // Shows five items under TopScoresContent, with m_ShowLastScore set.
        Add<TopScoresList>(Child(ScoreScreen, "TopScores"), ("m_Template", template), ("m_Content", Child(ScoreScreen, "TopScoresContent").transform),
            ("m_NumberOfItems", 5), ("m_ShowLastScore", true));
    }

    // ---- game ----

    static void BuildGame()
    {
        // Pitch, goal, ball and camera.
        GameObject pitch = new GameObject("Pitch");
        // The box spans y -1..0 and z -60..20, so its top is the ground at y 0. The ball, with
        // radius 0.11 and centre at y 0.11, rests on it.
        Add<BoxCollider>(pitch, ("size", new Vector3(60, 1, 80)), ("center", new Vector3(0, -0.5f, -20)));
        // The goal line lies at z 0, and the goal centre is 1.22 up, half the 2.44 goal height.
        Transform goalCenter = Tagged(new GameObject("GoalCenter"), "Goal Center", new Vector3(0, 1.22f, 0)).transform;
        Register(goalCenter.gameObject, "GoalCenter");
        // Finds the keeper by the id "GoalKeeper", which BuildKeeper registers on the keeper
        // prefab.
        Add<GoalZonesSensorView>(goalCenter.gameObject, ("m_GoalKeeperTransformId", "GoalKeeper"));
        // GoalLeft and GoalRight mark x -3.66 and 3.66, the posts' inner faces. The teammate's
        // evaluator looks them up by these ids.
        Register(Tagged(new GameObject("GoalLeft"), null, new Vector3(-3.66f, 0, 0)), "GoalLeft");
        Register(Tagged(new GameObject("GoalRight"), null, new Vector3(3.66f, 0, 0)), "GoalRight");
        // Posts 0.12 wide, centred at x ±3.72, have inner faces at ±3.66. The bar, centred at y
        // 2.5, has its underside at 2.44.
        Solid("LeftPost", new Vector3(-3.72f, 1.22f, 0), new Vector3(0.12f, 2.44f, 0.12f));
        Solid("RightPost", new Vector3(3.72f, 1.22f, 0), new Vector3(0.12f, 2.44f, 0.12f));
        Solid("CrossBar", new Vector3(0, 2.5f, 0), new Vector3(7.56f, 0.12f, 0.12f));
        string[] zones = { "LeftZone", "MidZone", "RightZone" };
        for (int i = 0; i < 3; ++i)
        {
            // Three goal triggers, each 2.44 wide, centred at x -2.44, 0 and 2.44: i = 0 gives
            // LeftZone at x -2.44. Together they cover x -3.66..3.66 and y 0..2.44, at z 0.2..1.8
            // just behind the line.
            Trigger(zones[i], "Goal", new Vector3((i - 1) * 2.44f, 1.22f, 1.0f), new Vector3(2.44f, 2.44f, 1.6f));
        }
        // Miss triggers: Out spans z 4..8 behind the goal, and OutLeft and OutRight span x -18..-6
        // and 6..18. OverBar spans y 3..15 at the same depth as the goal triggers.
        Trigger("Out", "Miss", new Vector3(0, 5, 6), new Vector3(80, 12, 4));
        Trigger("OutLeft", "Miss", new Vector3(-12, 5, 0), new Vector3(12, 12, 10));
        Trigger("OutRight", "Miss", new Vector3(12, 5, 0), new Vector3(12, 12, 10));
        Trigger("OverBar", "Miss", new Vector3(0, 9, 1), new Vector3(12, 12, 1.6f));

        // SetupController's BallPosition operation gets this object by its "Ball" tag and sets its
        // position.
        GameObject ball = Tagged(new GameObject("Ball"), "Ball", new Vector3(0, 0.11f, -20));
        ball.layer = 8;
        // Starts kinematic, so gravity and collisions do not move it.
        Ball = Add<Rigidbody>(ball, ("mass", 0.43f), ("drag", 0.1f), ("isKinematic", true));
        Register(ball, "Ball", Ball);
        Add<SphereCollider>(ball, ("radius", 0.11f));
        // The mesh holds only bounds, 0.22 across, which is the ball's diameter.
        Add<MeshFilter>(ball).sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 0.22f) };
        ball.AddComponent<MeshRenderer>();
        // Program listens to these two detectors to print what the ball enters and hits.
        ball.AddComponent<TriggerDetector>();
        ball.AddComponent<CollisionDetector>();
        // Both velocity-factor curves hold a single point at (0, 1).
        Add<MagnusEffectRigidbody>(ball, ("m_AngularVelocityMagnitudeFactor", Curve(0, 1)), ("m_LinearVelocityMagnitudeFactor", Curve(0, 1)),
            ("m_Factor", 0.02f), ("m_MaxAngularVelocity", 50f));

        // Sits 6 m behind the ball's start and 2 m up. It is registered as "Camera", the id the
        // keeper's look-at uses.
        GameObject camera = Tagged(new GameObject("Camera"), "MainCamera", new Vector3(0, 2, -26));
        Add<Camera>(camera, ("fieldOfView", 60f));
        Register(camera, "Camera");
        Add<ShootCamera>(camera, ("m_TrackingTarget", goalCenter), ("m_OrbitCenter", ball.transform), ("m_FromDistance", ball.transform),
            ("m_ToDistance", goalCenter), ("m_Distance2Inclination", Curve(0, 10)), ("m_Distance2Distance", Curve(0, 5)),
            ("m_NearCameraTargetDistance2FOV", Curve(0, 60)), ("m_FarCameraTargetDistance2FOV", Curve(0, 60)));
        // Each curve holds one point: local offsets (0, 1.5, -5) from the reference and a field of
        // view of 60.
        var before = Add<UnityBeforeShootCameraBehaviourView>(Child(camera, "BeforeShoot"), ("m_BehaviourEnabled", true), ("m_Weight", 1f),
            ("m_DistanceTransformFrom", ball.transform), ("m_DistanceTransformTo", goalCenter), ("m_ReferenceTransform", ball.transform),
            ("m_Distance2LocalXOffset", Curve(0, 0)), ("m_Distance2LocalYOffset", Curve(0, 1.5f)), ("m_Distance2LocalZOffset", Curve(0, -5)),
            ("m_Distance2FOV", Curve(0, 60)));
        var after = Add<UnityAfterShootCameraBehaviourView>(Child(camera, "AfterShoot"), ("m_DistanceTransformFrom", ball.transform),
            ("m_DistanceTransformTo", goalCenter), ("m_ReferenceTransform", ball.transform));
        var shake = Add<UnityShakeCameraBehaviourView>(Child(camera, "Shake"), ("m_DistanceTransformFrom", ball.transform),
            ("m_DistanceTransformTo", goalCenter));
        // Each _Behaviour pairs a name with a behaviour view. The three names match the names of
        // the camera's children.
        var behaviourType = Nested<UnityCameraControllerView>("_Behaviour");
        Add<UnityCameraControllerView>(camera, ("m_CameraBehaviours", new[] { Host.Make(behaviourType, ("name", "BeforeShoot"), ("behaviour", before)),
            Host.Make(behaviourType, ("name", "AfterShoot"), ("behaviour", after)), Host.Make(behaviourType, ("name", "Shake"), ("behaviour", shake)) }));

        // Swipe input.
        GameObject input = new GameObject("Input");
        // The drag detector, the RectTransform and the gesture share the Input object.
        var drag = input.AddComponent<DragDetector>();
        input.AddComponent<RectTransform>();
        // Curves are given as point pairs. The swipe angle maps through (-45, -20) and (45, 20),
        // and the distance to velocity through (10, 20) and (30, 28). The three shoot events are
        // set to fresh, empty events.
        Gesture = Add<Gesture2Shoot>(input, ("m_DragDetector", drag), ("m_Angle2Azimuth", Curve(-45, -20, 45, 20)),
            ("m_Distance2Inclination", Curve(0, 12)), ("m_Distance2Velocity", Curve(10, 20, 30, 28)), ("m_Distance2AngularVelocity", Curve(0, 0)),
            ("m_NearY2Z", Curve(0, 0)), ("m_FarY2Z", Curve(0, 0)), ("m_NearX2X", Curve(-1, -60, 1, 60)), ("m_FarX2X", Curve(-1, -60, 1, 60)),
            ("m_NearY2Y", Curve(0, 0)), ("m_FarY2Y", Curve(0, 0)), ("m_MinimumMagnitudeToShoot", 1000f), ("m_Duration", 0.2f),
            ("onShoot", new UnityEngine.Events.UnityEvent()), ("onContinuousPointProcessed", new DragDetector.DragDataEvent()),
            ("onImpulsePointProcessed", new DragDetector.DragDataEvent()));

        // Gameplay controllers and services of the game scene.
        GameObject gameplay = new GameObject("Gameplay");
        // Receives the ball, the goal centre, the gesture and the shoot camera built above.
        var shootController = Add<ShootBallController>(Child(gameplay, "ShootBallController"), ("m_GoalCenter", goalCenter), ("m_Ball", Ball),
            ("m_Gesture2Shoot", Gesture), ("m_ShootCamera", camera.GetComponent<ShootCamera>()));
        BuildLevels(Child(gameplay, "LevelGenerator"));
        BuildSetup(Child(gameplay, "SetupController"));
        Add<AIServiceView>(Child(gameplay, "AI"), ("m_Properties", new AIService._Properties { TickDelay = 100 }));
        Add<RigidbodySimulatorView>(Child(gameplay, "RigidbodySimulator"));
        Add<LorriTra.Physics.UnityRigidbodySimulatorConfigurationFactoryDefinition>(Child(gameplay, "RigidbodySimulatorConfigurationFactory"));

        // The scoring flow, its displays and ads.
        GameObject hud = new GameObject("HUD");
        // Five HUD displays: four int views, and one float view that shows the distance with one
        // decimal.
        var flowMapping = Add<MappingScoringFlow>(hud, ("m_ScoreDisplays", new[] { TextDisplay(hud, "Score", "Score {0}") }),
            ("m_LiveDisplays", new[] { TextDisplay(hud, "Lives", "Lives {0}") }), ("m_HighScoreDisplays", new[] { TextDisplay(hud, "HighScore", "Best {0}") }),
            ("m_DifficultyDisplays", new[] { TextDisplay(hud, "Difficulty", "Difficulty {0}") }),
            ("m_DistanceDisplays", new[] { FloatDisplay(hud, "Distance", "Distance {0:F1} m") }), ("m_Animator", hud.AddComponent<Animator>()));
        GameObject ads = new GameObject("Ads");
        // The continue screen holds a Text, the countdown, two Animators and the video button.
        GameObject continueScreen = Child(hud, "Continue");
        continueScreen.AddComponent<Text>();
        var countdown = continueScreen.AddComponent<ContinueCountdown>();
        // The AdTrial gets a new default Settings. It serves both as the flow's incentivized video
        // and as the target of the video button's click.
        var adTrial = Add<Adtrial.AdTrial>(Child(ads, "AdTrial"), ("settings", ScriptableObject.CreateInstance<Adtrial.Settings>()));
        // The continue screen's video button, its click wired to the rewarded video as the scene wires it.
        VideoButton = Child(continueScreen, "Video").AddComponent<Button>();
        VideoButton.onClick.AddListener(adTrial.Show);
        // Each _ScoreRules entry pairs a trigger name with a rule. Only LeftZone and RightZone get
        // one, each worth 2 points and 1 difficulty up; MidZone has no entry.
        var scoreRuleType = Nested<LogicScoringFlowView>("_ScoreRules");
        // m_AutoInject is false here, unlike on the displays. A goal is worth 1 point and raises
        // difficulty by 1, and a miss lowers it by 1. Lives start at 3, also the maximum. The
        // timeouts are 10000 to shoot, 4000 after the shot and 1000 after an end condition.
        // Triggers tagged "Goal" score and triggers tagged "Miss" miss, and video rules allow one
        // game before the first video and one game between videos.
        Flow = Add<LogicScoringFlowView>(Child(gameplay, "ScoringFlow"), ("m_AutoInject", false), ("m_StartDifficulty", 0), ("m_DifficultyUpOnScore", 1),
            ("m_DifficultyDownOnMiss", 1), ("m_ScorePerGoal", 1), ("m_MaxLives", 3), ("m_StartLives", 3), ("m_ShootTimeout", 10000), ("m_UseShootTimeout", true),
            ("m_UpdateRectDelay", 100), ("m_AfterShootTimeout", 4000), ("m_DelayAfterEndConditions", 1000), ("m_MissTriggerTags", new[] { "Miss" }),
            ("m_ScoreTriggerTags", new[] { "Goal" }), ("m_GameOverURL", ScoreURL), ("m_Mapping", flowMapping), ("m_CameraBehaviourCrossFadeDuration", 300),
            ("m_ScoreRules", new[] { Host.Make(scoreRuleType, ("triggerName", "LeftZone"), ("rule", new LogicScoringFlow._ScoreTriggerRules { ScorePoint = 2, DifficultyUp = 1 })),
                Host.Make(scoreRuleType, ("triggerName", "RightZone"), ("rule", new LogicScoringFlow._ScoreTriggerRules { ScorePoint = 2, DifficultyUp = 1 })) }),
            ("m_AdMobBanner", Child(ads, "Banner").AddComponent<AdMobBanner>()), ("m_Interstitial", Child(ads, "Interstitial").AddComponent<AdMobInterstitial>()),
            ("m_InterstitialDisplayRules", ScriptableObject.CreateInstance<InterstitialTotalPlayedGamesRules>()),
            ("m_IncentivizedVideo", adTrial), ("m_IncentivizedVideoBackup", Child(ads, "HeyZap").AddComponent<HeyZapIncentivizedVideo>()),
            ("m_IncentivizedVideoRulesAndParameters", Host.Configure(ScriptableObject.CreateInstance<IncentivizedVideoRulesAndParameters>(),
                ("m_NumberOfGamesBeforeFirstVideo", 1), ("m_NumberOfGamesBetweenVideos", 1))),
            ("m_ContinueScreenAnimator", continueScreen.AddComponent<Animator>()), ("m_ContinueCountdownAnimator", Child(continueScreen, "Countdown").AddComponent<Animator>()),
            ("m_ContinueCountdownAnimatorPropertyName", "Start"), ("m_ContinueCountdownTimer", countdown));
        // Of the routes here, only "/game/restart" matches this anchored pattern.
        Add<LogicScoringFlowBooterView>(Child(gameplay, "ScoringFlowBooter"), ("m_HandledRestartURL", "^/game/restart$"));

        GameObject keeperPath = Child(gameplay, "KeeperPath");
        // Two waypoints 1 m either side of the centre, at z -0.6, the keeper's spawn depth. Tagged
        // sets world positions after parenting, so the parent's place does not shift them. The
        // keeper finds this path by m_ObjectName "KeeperPath".
        Add<UnityWaypointPath>(keeperPath, ("m_ObjectName", "KeeperPath"), ("m_Waypoints", new[] { Tagged(Child(keeperPath, "Left"), null, new Vector3(-1, 0, -0.6f)).transform,
            Tagged(Child(keeperPath, "Right"), null, new Vector3(1, 0, -0.6f)).transform }));

        // The scene's context: its definitions and injections join the "Default" context.
        Add<ContextServiceView>(new GameObject("SceneContext"), ("m_Definitions", new[] { Host.Make(Nested<ContextServiceView>("_ContextBuildDefinition"),
            ("contextName", "Default"), ("instances", new[] { gameplay, camera, hud, goalCenter.gameObject })) }));
        _ = shootController;
    }

    // ---- the goalkeeper prefab: agent, motion, sensors ----

    static GameObject BuildKeeper()
    {
        // Built once as a prefab. SetupController's GoalKeeper operation spawns it with its
        // "Spawn" method, places it and cleans it up with "Destroy".
        GameObject keeper = Tagged(Host.CreatePrefab("GoalKeeper"), "Player", Vector3.zero);
        // Facing the shooter (-z), as it turns to; its sensors are placed in its own frame: "left" is the field's -x.
        keeper.transform.rotation = Quaternion.Euler(0, 180, 0);
        // Registered as "GoalKeeper", the id GoalZonesSensorView looks up.
        Register(keeper, "GoalKeeper");
        Add<CapsuleCollider>(keeper, ("radius", 0.45f), ("height", 1.9f), ("center", new Vector3(0, 0.95f, 0)));
        Add<NavMeshAgent>(keeper, ("speed", 2f));
        // Motion drives the keeper's Animator, Transform and NavMeshAgent, with m_DiveCooldown set
        // to 1500.
        var motion = Add<GoalKeeperMotionControllerView>(keeper, ("m_Animator", keeper.AddComponent<Animator>()), ("m_Transform", keeper.transform),
            ("m_NavMeshAgent", keeper.GetComponent<NavMeshAgent>()), ("m_DiveCooldown", 1500));
        string[] zones = { "left", "mid", "right" };
        // With the keeper turned 180 degrees, the action box at local z 5.4 lies at world z -5.4.
        // Its depth of 11 makes it reach from about z -10.9 to 0.1, the area in front of the goal.
        var sensors = Sensors(keeper, ("action", new Vector3(0, 1.5f, 5.4f), new Vector3(14, 4, 11)), (zones[0], new Vector3(1.6f, 1.1f, 0), new Vector3(1.6f, 2.2f, 1.2f)),
            (zones[1], new Vector3(0, 1.1f, 0), new Vector3(1.6f, 2.2f, 1.2f)), (zones[2], new Vector3(-1.6f, 1.1f, 0), new Vector3(1.6f, 2.2f, 1.2f)));
        // _DiveAnimations is looked up among non-public nested types only.
        var dive = typeof(GoalKeeperAgentView).GetNestedType("_DiveAnimations", BindingFlags.NonPublic);
        // The zone names match the sensors' regions. The ball's flight is simulated for 30 steps
        // of 0.05, 1.5 in total. Dive entries exist only for "left" and "right", with sides -1 and
        // 1; "mid" has none.
        Add<GoalKeeperAgentView>(keeper, ("m_ActionZoneNames", zones), ("m_TagSensors", sensors), ("m_BallTag", "Ball"), ("m_GoalKeeperMotionController", motion),
            ("m_BallSimulationStepCount", 30), ("m_BallSimulationStepDuration", 0.05f), ("m_LookUpLookAtTransformId", "Camera"),
            ("m_PatrolPathLookupId", "KeeperPath"), ("m_DistanceToReachWaypoint", 0.1f), ("m_CurrentPatrolLoopMode", PatrolLoopMode.Endless), ("m_IdleDefaultDuration", 0),
            ("m_DiveAnimations", new[] { Host.Make(dive, ("key", "left"), ("value", new StopBallActionClass._DiveAnimation { diveSide = -1 })),
                Host.Make(dive, ("key", "right"), ("value", new StopBallActionClass._DiveAnimation { diveSide = 1 })) }));
        return keeper;
    }

    // Named trigger boxes around the owner (centre relative to it), gathered by a multi-sensor on it.
    static ColliderTagMultiSensorView Sensors(GameObject owner, params (string name, Vector3 center, Vector3 size)[] boxes)
    {
        // Each box becomes a child "Sensor-" plus the box's name, carrying a trigger BoxCollider
        // and a ColliderTagSensorView. One _Region pairs that name with the sensor.
        var regions = new List<object>();
        foreach (var box in boxes)
        {
            GameObject go = Child(owner, "Sensor-" + box.name);
            // The centre is local, so the owner's rotation and position apply to it.
            go.transform.localPosition = box.center;
            Add<BoxCollider>(go, ("size", box.size), ("isTrigger", true));
            regions.Add(Host.Make(Nested<ColliderTagMultiSensorView>("_Region"), ("name", box.name), ("value", Add<ColliderTagSensorView>(go))));
        }
        return Add<ColliderTagMultiSensorView>(owner, ("m_Regions", regions));
    }

    // ---- level generation and setup ----

    static void BuildLevels(GameObject go)
    {
        // The curve's points are (0, 1) and (4, 3). Three templates follow.
        Add<LevelGenerator>(go, ("m_DifficultyToSituationIndex", Curve(0, 1, 4, 3)));
        string[] names = { "Easy", "Wall", "WallAndTeammate" };
        for (int t = 0; t < names.Length; ++t)
        {
            GameObject template = Child(go, names[t]);
            template.AddComponent<SituationTemplate>();
            GameObject situation = Child(template, names[t] + "Situation");
            // For t = 0, 1 and 2 the area's centre z is -18, -20 and -22. The area spans x -5..5
            // and z ±2 around that centre, at y 0.11.
            BoundsGenerator(situation, "BallPosition", new Bounds(new Vector3(0, 0.11f, -18 - 2 * t), new Vector3(10, 0, 4)));
            // A zero-size area, holding only the point (0, 0, -0.6).
            BoundsGenerator(situation, "GoalKeeper", new Bounds(new Vector3(0, 0, -0.6f), Vector3.zero));
            if (t >= 1)
            {
                // Wall and WallAndTeammate add three defender entries, in x -1.5..1.5 at z -9.
                BoundsGenerator(situation, "Defender", new Bounds(new Vector3(0, 0, -9), new Vector3(3, 0, 0)), 3);
            }
            if (t == 2)
            {
                // Only WallAndTeammate adds the teammate, in x -4..4 and z -7..-5.
                BoundsGenerator(situation, "Teammate", new Bounds(new Vector3(0, 0, -6), new Vector3(8, 0, 2)));
            }
        }
    }

    // A generator of count positions in the area for the tag, at least 0.7 m apart.
    static void BoundsGenerator(GameObject situation, string tag, Bounds area, int count = 1)
    {
        // Both nested types are found with NonPublic only. A single pair gives the tag a weight of
        // 1.
        var weights = Host.Make(typeof(TagValueGeneratorBase).GetNestedType("TagGenerationWeights", BindingFlags.NonPublic),
            ("m_TagWeights", new List<object> { Host.Make(typeof(TagValueGeneratorBase).GetNestedType("TagWeightPair", BindingFlags.NonPublic),
                ("m_Tag", tag), ("m_Weight", 1f)) }));
        // ConvertAll over a list of count nulls yields count entries, all referring to the same
        // weights object; a count of 3 gives three.
        Add<BoundVector3Generator>(Child(situation, tag), ("m_Area", area), ("m_MinSpacingBetweenPoints", 0.7f),
            ("m_TagGenerationWeightsList", new List<object>(new object[count]).ConvertAll(_ => weights)));
    }

    static void BuildSetup(GameObject go)
    {
        // A wall defender: the defender rig idling in its "Wall" stance (it has no patrol path) and the wall behaviour
        // (hit by the ball, looking at it inside its sphere sensor).
        GameObject defender = Host.CreatePrefab("Defender");
        // The capsule is 1.8 tall, with its centre at half height, so its base stands at the
        // object's origin.
        Add<CapsuleCollider>(defender, ("radius", 0.3f), ("height", 1.8f), ("center", new Vector3(0, 0.9f, 0)));
        defender.tag = "Player";
        var animator = defender.AddComponent<Animator>();
        // The "Wall" stance sets the animator's Int property "Stance" to 1.
        var stance = new[] { new AnimatorPropertyDefinition { propertyName = "Stance", propertyType = AnimatorPropertyType.Int, intValue = 1 } };
        var motion = Add<DefenderMotionControllerView>(defender, ("m_Transform", defender.transform), ("m_NavMeshAgent", Add<NavMeshAgent>(defender)),
            ("m_Animator", animator), ("m_IdleStanceMapping", new[] { Host.Make(Nested<DefenderMotionControllerView>("_StringPair"), ("key", "Wall"), ("value", stance)) }));
        // m_IdleDefaultStance "Wall" is the key of the single stance-mapping entry.
        Add<DefenderAgentView>(defender, ("m_ContextLookupId", "Default"), ("m_DefenderMotionControllerView", motion), ("m_IdleDefaultStance", "Wall"));
        // The look-at sensor is a trigger sphere of radius 5 on the defender itself.
        Add<UnitySimpleDefenderWallAgent>(defender, ("m_Animator", animator), ("m_BallLookAtSensor", Add<SphereCollider>(defender, ("radius", 5f), ("isTrigger", true))),
            ("m_Referential", defender.transform), ("m_Distance2BallFloatPropertyName", "Distance2Ball"));

        // The teammate: kicks a ball reaching its sensors at the goal zone its evaluator picks (scene objects found by id).
        GameObject mate = Host.CreatePrefab("Teammate");
        // The ids "Ball", "GoalLeft" and "GoalRight" are the ones registered in BuildGame.
        var evaluator = Add<GoalKickTargetEvaluatorView>(mate, ("m_GoalZonesSensor_Name", "Default"), ("m_BallRigidbody_Name", "Ball"),
            ("m_GoalLeftTransform_Name", "GoalLeft"), ("m_GoalRightTransform_Name", "GoalRight"), ("m_ShooterTransform", mate.transform));
        // Height bands of the 4 by 4 sensors: low covers y 0..0.5, mid 0.5..1 and top 1..2, while
        // action covers 0..2.
        Add<TeammateAgentView>(mate, ("m_TagSensors", Sensors(mate, ("action", new Vector3(0, 1, 0), new Vector3(4, 2, 4)), ("low", new Vector3(0, 0.25f, 0), new Vector3(4, 0.5f, 4)),
            ("mid", new Vector3(0, 0.75f, 0), new Vector3(4, 0.5f, 4)), ("top", new Vector3(0, 1.5f, 0), new Vector3(4, 1, 4)))), ("m_BallTag", "Ball"),
            ("m_TeammateMotionController", Add<TeammateMotionControllerView>(mate, ("m_Animator", mate.AddComponent<Animator>()), ("m_Transform", mate.transform))),
            ("m_IPositionTargetEvaluatorViewBase", evaluator));

        // One set-up description, SetPosition with a Vector3Dynamic getter, shared by all four
        // entries.
        var setPosition = Host.Make(typeof(TagOperationDescription.SetUpObjectOperationDescription), ("m_OperationMethod", "SetPosition"),
            ("m_PositionGetter", Host.Make(typeof(TagOperationDescription.PositionGetterDescription), ("m_GetterMethod", "Vector3Dynamic"))));
        // The ball is got by its tag, with clean-up "None". The keeper, defender and teammate are
        // spawned from their prefabs, with clean-up "Destroy".
        var mapping = new List<object>
        {
            Operation("BallPosition", "Injection", null, "Ball", setPosition, "None"),
            // A fresh keeper each round: its dive count (CanStopXBall, 1) is never reset.
            Operation("GoalKeeper", "Spawn", BuildKeeper(), null, setPosition, "Destroy"),
            Operation("Defender", "Spawn", defender, null, setPosition, "Destroy"),
            Operation("Teammate", "Spawn", mate, null, setPosition, "Destroy"),
        };
        Add<SetupController>(go, ("m_TagOperationMapping", mapping));
    }

    /// <summary>
    /// Builds one TagOperationDescription: how to get the object (method, prefab or tag), a set-up
    /// list whose only entry is setUp, and the clean-up method.
    /// </summary>
    static object Operation(string tag, string method, GameObject prefab, string objectTag, object setUp, string cleanUp)
    {
        return Host.Make(typeof(TagOperationDescription), ("m_Tag", tag),
            ("m_GetObjectOperation", Host.Make(typeof(TagOperationDescription.GetObjectOperationDescription), ("m_OperationMethod", method),
                ("m_ObjectPrefab", prefab), ("m_ObjectTag", objectTag))),
            ("m_SetUpObjectOperations", new[] { setUp }),
            ("m_CleanUpObjectOperation", Host.Make(typeof(TagOperationDescription.CleanUpObjectOperationDescription), ("m_OperationMethod", cleanUp))));
    }

    // ---- helpers: what the editor does when a scene or prefab is saved ----

    static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component
    {
        // AddComponent comes first; Host.Configure then sets each named field, and the component
        // is returned, so calls can nest as field values.
        return Host.Configure(go.AddComponent<T>(), fields);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the new object's zero local pose, so it starts at the
        // parent's position and rotation.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Tagged(GameObject go, string tag, Vector3 position)
    {
        // A null tag leaves the object's tag unchanged.
        if (tag != null)
        {
            go.tag = tag;
        }
        // Sets the world position, after any parenting, so a child's place here does not depend on
        // where its parent is.
        go.transform.position = position;
        return go;
    }

    static void Register(GameObject go, string id, Component component = null)
    {
        // With no component given, the Transform is registered; the ball passes its Rigidbody
        // instead.
        Add<RegisterGameObject>(go, ("m_Identifier", id), ("m_Component", component ?? go.transform));
    }

    static void Solid(string name, Vector3 position, Vector3 size)
    {
        // A solid, untagged box, not a trigger, so Program prints it among the things the ball
        // hits.
        Add<BoxCollider>(Tagged(new GameObject(name), null, position), ("size", size));
    }

    static void Trigger(string name, string tag, Vector3 position, Vector3 size)
    {
        // A tagged trigger box. Program and the flow read the "Goal" and "Miss" tags from such
        // boxes.
        Add<BoxCollider>(Tagged(new GameObject(name), tag, position), ("size", size), ("isTrigger", true));
    }

    static LogicViewBaseObject TextDisplay(GameObject parent, string name, string format)
    {
        // A Text, a MappingText over it, and an int display view holding the format. The view is
        // returned as the base type that the mappings' arrays hold.
        GameObject go = Child(parent, name);
        var mapping = Add<MappingText>(go, ("m_Text", go.AddComponent<Text>()));
        return Add<LogicIntTextDisplayView>(go, ("m_AutoInject", true), ("m_Mapping", mapping),
            ("m_Properties", new LogicIntTextDisplayView_Properties { format = format }));
    }

    static LogicViewBaseObject FloatDisplay(GameObject parent, string name, string format)
    {
        // The same as TextDisplay, with a float display view.
        GameObject go = Child(parent, name);
        var mapping = Add<MappingText>(go, ("m_Text", go.AddComponent<Text>()));
        return Add<LogicFloatTextDisplayView>(go, ("m_AutoInject", true), ("m_Mapping", mapping),
            ("m_Properties", new LogicFloatTextDisplayView_Properties { format = format }));
    }

    static CurveData Curve(params float[] xy)
    {
        // Reads values in (x, y) pairs, and an odd count drops the last value. For example,
        // Curve(-1, -60, 1, 60) gives (-1, -60) and (1, 60).
        var points = new Vector2[xy.Length / 2];
        for (int i = 0; i < points.Length; ++i)
        {
            points[i] = new Vector2(xy[2 * i], xy[2 * i + 1]);
        }
        return new CurveData { points = points };
    }

    static Type Nested<T>(string name)
    {
        // Searches both public and non-public nested types. GetNestedType returns null when no
        // type has that name.
        return typeof(T).GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
    }
}
