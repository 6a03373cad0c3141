/*
 * Builds gameplay scenes in code under an inactive root, wakes them, then drives them with Host's
 * simulated mouse, touch and frame steps, and asserts on shots, scores, lives, camera placement,
 * level setup and display text. BuildRig assembles the shared scene: service components, a
 * kinematic ball with a trigger detector, a goal point, drag input feeding Gesture2Shoot, the
 * ShootBallController and three camera behaviours registered on one camera controller. Tests add
 * their own flow or display components to the same root before activating it. Fields are set while
 * the root is inactive, so the components wake with their configuration already in place, and
 * ContextOver follows activation. Swipe and Fly are the standard inputs: a three-frame upward
 * mouse drag through the ball's screen point, and moving the ball straight into a trigger zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorriTra;
using LorriTra._Clock.Unity;
using LorriTra._DocumentDB.Internal;
using LorriTra._GameState;
using LorriTra.CameraControl.Internal;
using LorriTra.Context;
using LorriTra.FootDuel;
using LorriTra.Gameplay;
using LorriTra.MessageBus;
using LorriTra.Physics;
using LorriTra.Physics.Internal;
using LorriTra.Routing;
using LorriTra.Routing.Unity;
using ProtoTurtle.BitmapDrawing;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameplayTests : TestWorld
    {
        /// <summary>
        /// The y of 0.11 equals the ball's collider radius set in BuildRig, so the ball rests on
        /// the y = 0 plane.
        /// </summary>
        private static readonly Vector3 k_BallStart = new Vector3(0f, 0.11f, 0f);

        [Fact]
        public void SwipeAcrossTheBallShoots()
        {
            int shots = 0;
            Rig rig = ReadyToShoot(() => ++shots);

            // A swipe 300 px to the side of the ball's screen point does not shoot; the next one
            // through the ball does.
            Swipe(rig, new Vector2(300f, 0f));
            Assert.Equal(0, shots);
            Swipe(rig, Vector2.zero);

            Assert.Equal(1, shots);
            // After the shot the ball is no longer kinematic and moves forward along +z faster
            // than 10.
            Assert.False(rig.Ball.isKinematic);
            Assert.True(rig.Ball.velocity.z > 10f);
        }

        // A finger that holds still for a frame mid-swipe keeps its drag.
        [Fact]
        public void ATouchSwipeThatHoldsStillForAFrameStillShoots()
        {
            int shots = 0;
            Rig rig = ReadyToShoot(() => ++shots);

            Vector2 ball = rig.Camera.WorldToScreenPoint(rig.Ball.position);
            Vector2 start = ball - new Vector2(0f, 150f);
            // The sequence presses 150 px below the ball, holds still for one frame, moves 300 px
            // up past the ball with its delta, then lifts, one frame per phase.
            foreach (Touch touch in new[]
            {
                new Touch { phase = TouchPhase.Began, position = start },
                new Touch { phase = TouchPhase.Stationary, position = start },
                new Touch { phase = TouchPhase.Moved, position = ball + new Vector2(0f, 150f), deltaPosition = new Vector2(0f, 300f), deltaTime = Host.FrameDeltaTime },
                new Touch { phase = TouchPhase.Ended, position = ball + new Vector2(0f, 150f) }
            })
            {
                Host.SetTouches(touch);
                Host.Step(1);
            }
            // Touches are cleared once the sequence ends.
            Host.SetTouches();

            Assert.Equal(1, shots);
        }

        [Fact]
        public void SpinBendsTheBallAndThePredictionReachesTheGround()
        {
            GameObject ground = new GameObject("Ground");
            ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
            // The ground box is 1 thick and centred at y = -0.5, so its top is at y = 0.
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            GameObject ball = new GameObject("Ball");
            // The ball is kept inactive while the Magnus component is configured and is woken
            // afterwards.
            ball.SetActive(false);
            ball.transform.position = new Vector3(0f, 1f, 0f);
            ball.AddComponent<SphereCollider>().radius = 0.11f;
            Host.Configure(ball.AddComponent<MagnusEffectRigidbody>(),
                ("m_AngularVelocityMagnitudeFactor", Curve(1f)), ("m_LinearVelocityMagnitudeFactor", Curve(1f)), ("m_Factor", 1f));
            ball.SetActive(true);
            // The test adds no Rigidbody; GetComponent finds the one present once
            // MagnusEffectRigidbody is on the object.
            Rigidbody body = ball.GetComponent<Rigidbody>();
            // With gravity off, the sideways drift is not caused by falling.
            body.useGravity = false;
            body.velocity = new Vector3(0f, 0f, 20f);
            body.angularVelocity = new Vector3(0f, 30f, 0f);

            Host.Step(30);
            // Spin (0, 30, 0) crossed with velocity (0, 0, 20) gives (600, 0, 0), a push toward
            // +x, which is the side the test expects the ball to drift to.
            Assert.True(body.position.x > 0.1f);

            // The prediction starts from the body's current state after the 30 steps and runs 40
            // steps.
            RigidbodySimulationConfiguration config = new UnityRigidbodySimulatorConfigurationFactory().Build(body).SetStepCount(40);
            RigidbodySimulationStep[] steps = new RigidbodySimulator().Simulate(config);
            // The test expects a step moving upward while below the start height of 1, after the
            // ball meets the ground. No step may sink more than 0.01 below the ground's top.
            Assert.Contains(steps, s => s.velocity.y > 0f && s.position.y < 1f);
            Assert.All(steps, s => Assert.True(s.position.y > -0.01f));
        }

        // The scoring flow, and the last session written for the score screen.
        [Fact]
        public void ScoringFlowScoresLosesALifeAndEndsTheGame()
        {
            GameObject root = NewRoot();
            Rig rig = BuildRig(root);
            Text scoreText;
            // The HUD mapping shows the score through an IntDisplay, which formats with "{0}".
            MappingScoringFlow mapping = Host.Configure(Child(root, "HUD").AddComponent<MappingScoringFlow>(),
                ("m_ScoreDisplays", new LogicViewBaseObject[] { IntDisplay(root, "Score", out scoreText) }));
            // The rule for the trigger named TopCorner gives 3 points; the assertions expect 3
            // after that goal, not the m_ScorePerGoal of 1.
            object rule = Entry(typeof(LogicScoringFlowView), "_ScoreRules", ("triggerName", "TopCorner"),
                ("rule", new LogicScoringFlow._ScoreTriggerRules { ScorePoint = 3 }));
            // With one starting life, a single miss leaves no lives and leads to the game-over
            // route. The empty FX IDs keep the flow from naming any effect.
            LogicScoringFlowView flowView = Host.Configure(Child(root, "Flow").AddComponent<LogicScoringFlowView>(),
                ("m_StartLives", 1), ("m_MaxLives", 3), ("m_ScorePerGoal", 1), ("m_UpdateRectDelay", 50),
                ("m_AfterShootTimeout", 5000), ("m_DelayAfterEndConditions", 100), ("m_GameOverURL", "gameover"),
                ("m_ShootFXID", ""), ("m_ShootMissedFXID", ""), ("m_ShootScoredFXID", ""),
                ("m_MissTriggerTags", new[] { "MissZone" }), ("m_ScoreTriggerTags", new[] { "ScoreZone" }),
                ("m_Mapping", mapping), ("m_ScoreRules", new[] { rule }));
            Host.Configure(Child(root, "Booter").AddComponent<LogicScoringFlowBooterView>(), ("m_HandledRestartURL", "^restart$"));
            // TopCorner carries the score tag and sits at the goal; Out carries the miss tag and
            // sits 8 to the side.
            GameObject topCorner = Zone("TopCorner", "ScoreZone", new Vector3(0f, 2f, 20f));
            GameObject miss = Zone("Out", "MissZone", new Vector3(8f, 1f, 20f));
            root.SetActive(true);
            ContextOver(root);
            LogicScoringFlow flow = flowView.Logic;

            // Ten frames let the flow set up its first round before the swipe.
            Host.Step(10);
            Swipe(rig, Vector2.zero);
            Fly(rig, topCorner);
            Assert.Equal(3, flow.CurrentScore);
            Assert.Equal("3", scoreText.text);
            // The goal shakes the camera with the entry for the ball's 20 m to the goal, measured at the round's setup.
            Vector3 shaken = Vector3.zero;
            Vector3 forward = Vector3.forward;
            float fov = 60f;
            rig.Shake.ComputeState(ref shaken, ref forward, ref fov);
            // The distance of 20 is past the first entry's 10 and within the second's 30, so the
            // height-2 entry applies, not the height-1 one.
            Assert.Equal(2f, shaken.y);

            // The ball is put back, kinematic, on its start point, and 20 frames pass before the
            // second kick.
            rig.Ball.isKinematic = true;
            rig.Ball.transform.position = k_BallStart;
            Host.Step(20);
            Swipe(rig, Vector2.zero);
            Fly(rig, miss);
            Assert.Equal(0, flow.CurrentLives);

            // The router is found through the default context, and up to 60 frames are allowed for
            // the routing that follows m_DelayAfterEndConditions.
            IRouter router = ContextService.Default.ResolveFirst<IRouter>();
            Assert.True(Host.RunUntil(() => router.History.Count > 0, 60));
            Assert.Equal("gameover", router.History.Last().url);
            // The game's score of 3 is recorded both as the last score and as the high score.
            Assert.Equal(3, GameState.scores.lastScore);
            Assert.Equal(3, GameState.scores.highScore);
            ScoringSessionModel session = default;
            // The assertion reads session straight after this call, so it relies on the load's
            // callback having run by then.
            DocumentDB.LoadAsync<ScoringSessionModel>(LogicScoringFlow.LastSessionDBKey).Then(m => session = m);
            // The first round records the TopCorner hit; the missed round has a null hitZone,
            // shown here as "".
            Assert.Equal(new[] { "TopCorner", "" }, session.rounds.Select(r => r.hitZone ?? "").ToArray());
        }

        // Leaving the game during the delay before the next round sets up no round.
        [Fact]
        public void ScoringFlowDestroyedBeforeTheNextRoundSetsUpNone()
        {
            GameObject root = NewRoot();
            Rig rig = BuildRig(root);
            LogicScoringFlowView flowView = Host.Configure(Child(root, "Flow").AddComponent<LogicScoringFlowView>(),
                ("m_StartLives", 3), ("m_MaxLives", 3), ("m_UpdateRectDelay", 50), ("m_AfterShootTimeout", 5000),
                ("m_DelayAfterEndConditions", 500), ("m_ShootFXID", ""), ("m_ShootMissedFXID", ""), ("m_ShootScoredFXID", ""),
                ("m_MissTriggerTags", new[] { "MissZone" }), ("m_ScoreTriggerTags", new[] { "ScoreZone" }),
                ("m_Mapping", Child(root, "HUD").AddComponent<MappingScoringFlow>()));
            Host.Configure(Child(root, "Booter").AddComponent<LogicScoringFlowBooterView>(), ("m_HandledRestartURL", "^restart$"));
            GameObject miss = Zone("Out", "MissZone", new Vector3(8f, 1f, 20f));
            root.SetActive(true);
            ContextOver(root);
            Host.Step(10);
            Swipe(rig, Vector2.zero);
            Fly(rig, miss);
            // A miss takes one of three lives, so the flow now waits out its 500 delay before the
            // next round.
            Assert.Equal(2, flowView.Logic.CurrentLives);

            // The flow's view is destroyed during that delay.
            UnityEngine.Object.Destroy(flowView);
            // Making the ball non-kinematic shows whether a later round setup still runs: such a
            // setup would put the ball back on its spot, kinematic.
            rig.Ball.isKinematic = false;
            Host.Step(60);

            Assert.False(rig.Ball.isKinematic, "no new round put the ball back on its spot");
        }

        [Fact]
        public void SituationTemplatePlacesItsPrefabs()
        {
            // A fixed seed makes the generated placement repeat from run to run.
            UnityEngine.Random.InitState(7);
            GameObject root = NewRoot();
            LevelGenerator generator = Child(root, "Levels").AddComponent<LevelGenerator>();
            // The hierarchy is Levels → Template → FreeKick, with SituationTemplate on Template;
            // the generator is expected to pick FreeKick as its situation.
            GameObject situation = Child(Child(generator.gameObject, "Template"), "FreeKick");
            situation.transform.parent.gameObject.AddComponent<SituationTemplate>();
            // Defender is the only tag and has weight 1, so every draw yields it.
            object weight = Entry(typeof(TagValueGeneratorBase), "TagWeightPair", ("m_Tag", "Defender"), ("m_Weight", 1f));
            object weights = Entry(typeof(TagValueGeneratorBase), "TagGenerationWeights", ("m_TagWeights", new[] { weight }));
            Host.Configure(situation.AddComponent<BoundVector3Generator>(),
                ("m_Area", new Bounds(new Vector3(0f, 0f, 9f), new Vector3(4f, 0f, 2f))), ("m_TagGenerationWeightsList", new[] { weights }));
            GameObject prefab = Host.CreatePrefab("Defender");
            // The setup maps the Defender tag to an operation that spawns the prefab at the
            // generated value and destroys it on cleanup.
            SetupController setup = Host.Configure(Child(root, "Setup").AddComponent<SetupController>(),
                ("m_TagOperationMapping", new[] { Operation("Defender", prefab) }));
            root.SetActive(true);

            generator.SetDifficulty(0);
            SituationData data = generator.GenerateLevel();
            setup.ProcessSetup(data);

            Assert.Equal("FreeKick", generator.currentSituationName);
            Vector3 spot = (Vector3)Assert.Single(data.GetValues("Defender"));
            Assert.InRange(spot.z, 8f, 10f);
            // Spawns go under a root-level object named SetupControllerSpawns.
            Transform spawned = Assert.Single(GameObject.Find("/SetupControllerSpawns").transform.Cast<Transform>());
            Assert.Equal(spot, spawned.position);
            setup.ProcessCleanup();
            // Unity's Destroy takes effect at the end of the frame, so one step is needed before
            // the destroyed spawn compares equal to null.
            Host.Step(1);
            Assert.True(spawned == null);
        }

        [Fact]
        public void CameraCrossFadesFromBeforeToAfterShot()
        {
            GameObject root = NewRoot();
            Rig rig = BuildRig(root);
            root.SetActive(true);
            ContextOver(root);
            CameraController controller = (CameraController)ContextService.Default.ResolveFirst<LorriTra.CameraControl.ICameraController>();
            UnityAfterShootCameraBehaviour after = controller.GetCameraBehaviour<UnityAfterShootCameraBehaviour>("AfterShoot");
            // The after-shot behaviour measures its base distance and sets its state before the
            // cross-fade uses it.
            after.ComputeBaseDistance();
            after.InitializeState();
            Host.Step(2);
            Vector3 before = rig.Camera.transform.position;
            // Ball (0, 0.11, 0) plus the before-shot offsets (0, 1.5, -4) gives (0, 1.61, -4).
            Assert.Equal(new Vector3(0f, 1.61f, -4f), before);

            after.Play();
            // The fade from the before-shot to the after-shot behaviour is given a length of 500.
            controller.CrossFade("BeforeShoot", "AfterShoot", 500);
            Host.Step(15);
            Vector3 midway = rig.Camera.transform.position;
            Host.Step(30);

            // Midway, the height lies between the before-shot 1.61 and the after-shot 3.11.
            Assert.InRange(midway.y, 1.7f, 3f);
            // Ball (0, 0.11, 0) plus the after-shot offsets (0, 3, -8) gives (0, 3.11, -8).
            Assert.Equal(new Vector3(0f, 3.11f, -8f), rig.Camera.transform.position);
            Assert.False(controller.GetCameraBehaviour<UnityBeforeShootCameraBehaviour>("BeforeShoot").Enabled);
        }

        [Fact]
        public void ScoreScreenShowsLastAndBestScores()
        {
            GameObject root = NewRoot();
            Child(root, "GameState").AddComponent<GameState>();
            Child(root, "Scheduler").AddComponent<UnitySchedulerServiceView>();
            Child(root, "DocumentDB").AddComponent<UnityPlayerPrefsDocumentDBView>();
            Text last;
            Text best;
            MappingScoringDisplay mapping = Host.Configure(Child(root, "Screen").AddComponent<MappingScoringDisplay>(),
                ("m_ScoreDisplays", new LogicViewBaseObject[] { IntDisplay(root, "Last", out last) }),
                ("m_HighScoreDisplays", new LogicViewBaseObject[] { IntDisplay(root, "Best", out best) }));
            Host.Configure(Child(root, "Display").AddComponent<LogicScoringDisplayView>(), ("m_Mapping", mapping));
            root.SetActive(true);
            // The scores 5 then 2 are registered, so the last score is 2 and the best is 5.
            GameState.scores.RegisterNewScore(5);
            GameState.scores.RegisterNewScore(2);
            ContextOver(root);

            // Three frames pass before the display's text is checked.
            Host.Step(3);

            Assert.Equal("2", last.text);
            Assert.Equal("5", best.text);
        }

        [Fact]
        public void BitmapDrawingDrawsALine()
        {
            Texture2D texture = new Texture2D(16, 16);
            // The line runs along y = 4, counted from the top.
            texture.DrawLine(new Vector2(2f, 4f), new Vector2(12f, 4f), Color.red);

            // y is given from the top: row 4 from the top is row 11 of the texture, as in DrawFilledRectangle.
            Assert.Equal(Color.red, texture.GetPixel(5, 11));
            // Row 4 counted from the bottom stays unpainted.
            Assert.NotEqual(Color.red, texture.GetPixel(5, 4));

            // The top row is the texture's last row, and a fill can start there.
            Texture2D filled = new Texture2D(16, 16);
            // The fill starts at x = 3 on the top row.
            filled.FloodFill(3, 0, Color.blue);
            Assert.Equal(Color.blue, filled.GetPixel(3, 15));
            // The fill also reaches x = 12 on the bottom row, so it spreads beyond the starting
            // row and column.
            Assert.Equal(Color.blue, filled.GetPixel(12, 0));
        }

        [Fact]
        public void SimpleShootLoopRunsARoundFromShotToEndCondition()
        {
            GameObject root = NewRoot();
            Rig rig = BuildRig(root);
            SimpleShootLoopFlowLogic.Properties properties = new SimpleShootLoopFlowLogic.Properties();
            // Properties is a plain object, so its private fields are set one by one before it is
            // assigned to the view.
            Host.SetField(properties, "m_ScoreTriggerTags", new[] { "ScoreZone" });
            Host.SetField(properties, "m_UpdateRectDelay", 0.05f);
            Host.SetField(properties, "m_ShootFXID", "");
            SimpleShootLoopFlowLogicView loop = Host.Configure(Child(root, "Loop").AddComponent<SimpleShootLoopFlowLogicView>(),
                ("m_Properties", properties));
            GameObject goal = Zone("Goal", "ScoreZone", new Vector3(0f, 1f, 20f));
            List<string> events = new List<string>();
            loop.onSetup.AddListener(() => events.Add("setup"));
            loop.onShoot.AddListener(() => events.Add("shoot"));
            loop.onEndCondition.AddListener(() => events.Add("end"));
            root.SetActive(true);
            ContextOver(root);

            Host.Step(10);
            Swipe(rig, Vector2.zero);
            Fly(rig, goal);
            // Two more frames let the end condition be raised after the ball reaches the goal.
            Host.Step(2);

            // Distinct keeps the first time each event fired, so this checks their order; only
            // shoot and end are counted as single events.
            Assert.Equal(new[] { "setup", "shoot", "end" }, events.Distinct().ToArray());
            Assert.Equal(1, events.Count(e => e == "shoot"));
            Assert.Equal(1, events.Count(e => e == "end"));
        }

        [Fact]
        public void KickRoundStateMachineRunsFromGestureToScoreAndLeavesTheEndState()
        {
            GameObject root = NewRoot();
            Rig rig = BuildRig(root);
            // The ball gets a CollisionDetector with its events given.
            Host.Configure(rig.Ball.gameObject.AddComponent<CollisionDetector>(),
                ("onCollisionEnter", new TypedUnityEvents.CollisionEvent()), ("onCollisionTagEnter", new TypedUnityEvents.StringEvent()));
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            // State names carry the layer prefix "Gameplay.", the form the IsName check at the end
            // uses.
            RuntimeAnimatorController.State prepare = controller.AddState("Gameplay.Prepare Kick Round");
            RuntimeAnimatorController.State waitGesture = controller.AddState("Gameplay.Wait For Player Gesture");
            RuntimeAnimatorController.State waitEnd = controller.AddState("Gameplay.Wait For End Condition");
            // The states advance on the SetupComplete, Shoot and GameOver conditions, and GameOver
            // loops back to the prepare state.
            controller.AddTransition(prepare, waitGesture).AddCondition(RuntimeAnimatorController.ConditionMode.If, 0f, "SetupComplete");
            controller.AddTransition(waitGesture, waitEnd).AddCondition(RuntimeAnimatorController.ConditionMode.If, 0f, "Shoot");
            controller.AddTransition(waitEnd, prepare).AddCondition(RuntimeAnimatorController.ConditionMode.If, 0f, "GameOver");
            prepare.behaviours.Add(ScriptableObject.CreateInstance<PrepareKickRound>());
            WaitingForPlayerGesture gesture = ScriptableObject.CreateInstance<WaitingForPlayerGesture>();
            WaitingForEndCondition end = ScriptableObject.CreateInstance<WaitingForEndCondition>();
            waitGesture.behaviours.Add(gesture);
            waitEnd.behaviours.Add(end);
            // The gesture state and the end state both use the rig's shooter.
            gesture.shootBallController = rig.Shooter;
            end.shootBallController = rig.Shooter;
            Animator animator = Child(root, "Flow").AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            List<string> events = new List<string>();
            gesture.onShoot.AddListener(() => events.Add("shoot"));
            end.onScore.AddListener(a => events.Add("score"));
            end.onMiss.AddListener(a => events.Add("miss"));
            // This goal is tagged "Score Trigger" instead of the flow tests' ScoreZone.
            GameObject goal = Zone("Goal", "Score Trigger", new Vector3(0f, 1f, 20f));
            root.SetActive(true);
            ContextOver(root);
            // The shooter's situation is set up before the first swipe.
            rig.Shooter.SetupSituation();

            Host.Step(3);
            Swipe(rig, Vector2.zero);
            Host.Step(1);
            Fly(rig, goal);
            // 240 frames run past the end state's timeout.
            Host.Step(240);

            // Past the end state's timeout: had the state not been left, it would report misses.
            Assert.Equal(new[] { "shoot", "score" }, events.ToArray());

            // A second kick touches nothing: the timeout reports one miss and leaves the state.
            end.timeout = 0.5f;
            // With the goal off, the second kick reaches no zone.
            goal.SetActive(false);
            rig.Ball.transform.position = k_BallStart;
            rig.Shooter.SetupSituation();
            Host.Step(3);
            Swipe(rig, Vector2.zero);
            Host.Step(60);
            Assert.Equal(new[] { "shoot", "score", "shoot", "miss" }, events.ToArray());
            // The timeout has moved the animator out of the end state.
            Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("Gameplay.Wait For End Condition"));
        }

        [Fact]
        public void DistanceTextShowsTheGroundDistanceFromBallToGoal()
        {
            GameObject root = NewRoot();
            // The ball is tagged Ball, the tag the DistanceText is set to look for.
            GameObject ball = Child(root, "Ball", "Ball");
            ball.AddComponent<Rigidbody>().isKinematic = true;
            ball.transform.position = new Vector3(3f, 0.11f, 16f);
            GameObject goal = Child(root, "GoalCenter");
            goal.transform.position = new Vector3(0f, 1f, 20f);
            Text text = Child(root, "Distance").AddComponent<Text>();
            Host.Configure(text.gameObject.AddComponent<DistanceText>(), ("m_BallTag", "Ball"), ("m_GoalCenter", goal.transform), ("m_DistanceText", text));
            root.SetActive(true);

            Host.Step(1);
            // Ground distance from (3, 16) to (0, 20) is √(3² + 4²) = 5; the height difference is
            // ignored, and the text shows two decimals.
            Assert.Equal("5.00", text.text);
            ball.transform.position = new Vector3(0f, 0.11f, 8f);
            Host.Step(1);
            // From (0, 8) to (0, 20) the ground distance is 12.
            Assert.Equal("12.00", text.text);
        }

        [Fact]
        public void AvatarProxyDressesThePlayerWithFixedThenRandomTemplates()
        {
            Mesh body = new Mesh();
            Avatar skeleton = new Avatar();
            Material[] red = { new Material(Shader.Find("Standard")) };
            Material[] blue = { new Material(Shader.Find("Standard")) };
            GameObject player = new GameObject("Player");
            player.tag = "Player";
            // The player stays inactive until the combiner's templates are set.
            player.SetActive(false);
            SkinnedMeshRenderer skin = player.AddComponent<SkinnedMeshRenderer>();
            Animator animator = player.AddComponent<Animator>();
            Type owner = typeof(UnitySimpleAvatarCombiner);
            Host.Configure(player.AddComponent<UnitySimpleAvatarCombiner>(), ("m_SkinnedMeshRenderer", skin), ("m_Animator", animator),
                ("m_AvatarTemplates", new[]
                {
                    Entry(owner, "_AvatarTemplate", ("name", "Body"), ("mesh", body), ("avatar", skeleton)),
                    Entry(owner, "_AvatarTemplate", ("name", "RedKit"), ("materials", red)),
                    Entry(owner, "_AvatarTemplate", ("name", "BlueKit"), ("materials", blue))
                }));
            player.SetActive(true);
            SourceProxy source = new SourceProxy();
            // The source finds its target by the injection tag Player.
            Host.SetField(source, "m_SourceType", ProxySourceType.Injection);
            Host.SetField(source, "m_InjectionTag", "Player");
            GameObject hud = NewRoot();
            // The fixed templates Body and RedKit are given, then a random group of weight 1
            // holding only BlueKit.
            Host.Configure(hud.AddComponent<SetUnitySimpleAvatarCombinerProxy>(), ("m_ProxiedSource", source), ("m_SetAvatarOnLink", true),
                ("m_AvatarTemplates", new[] { "Body", "RedKit" }),
                ("m_RandomTemplates", new[] { new UnitySimpleAvatarCombiner._RandomAvatarTemplates { weight = 1f, templates = new[] { "BlueKit" } } }));

            // Activating the HUD links the proxy, and m_SetAvatarOnLink makes it dress the player
            // at once.
            hud.SetActive(true);

            Assert.Same(body, skin.sharedMesh);
            Assert.Same(skeleton, animator.avatar);
            // The materials end up blue, so the later BlueKit replaces RedKit's materials.
            Assert.Equal(blue, skin.sharedMaterials);
        }

        [Fact]
        public void ClickRaycastsOntoItsLayerAndShootsAPrefabAtTheHit()
        {
            GameObject root = NewRoot();
            GameObject cameraObject = Child(root, "Camera");
            cameraObject.transform.position = new Vector3(0f, 1f, -10f);
            GameObject wall = Child(root, "Wall");
            // The wall is on layer 8, the only layer in the click's mask 1 << 8.
            wall.layer = 8;
            wall.transform.position = new Vector3(0f, 1f, 10f);
            wall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 1f);
            GameObject blocker = Child(root, "Blocker");
            // The blocker stays on the default layer between camera and wall, so the mask skips
            // it.
            blocker.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
            blocker.transform.position = new Vector3(0f, 1f, 0f);
            DetectorClickRaycast detector = Host.Configure(Child(root, "Click").AddComponent<DetectorClickRaycast>(),
                ("m_LayerMask", (LayerMask)(1 << 8)), ("m_Camera", cameraObject.AddComponent<Camera>()));
            GameObject shooterObject = Child(root, "Shooter");
            shooterObject.transform.position = new Vector3(0f, 0f, -5f);
            shooterObject.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Rigidbody prefab = Host.CreatePrefab("Shot").AddComponent<Rigidbody>();
            // m_AngularVelocity (1, 0, 0) is given in the shooter's frame; its 90° yaw turns it
            // into (0, 0, -1) in world space.
            PrefabShooter shooter = Host.Configure(shooterObject.AddComponent<PrefabShooter>(), ("m_Prefab", prefab),
                ("m_ShootSource", shooterObject.transform), ("m_Velocity", 10f), ("m_AngularVelocity", new Vector3(1f, 0f, 0f)));
            detector.onWorldClick.AddListener(shooter.ShootAt);
            root.SetActive(true);

            // The click is at screen centre. A camera with no rotation at z = -10 looks along +z
            // and meets the wall's front face at z = 9.5, the wall centre 10 minus half its depth
            // of 1.
            Host.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
            Host.SetMouseButton(0, true);
            Host.Step(1);

            // The blocker on the default layer is passed through: the shot heads for the wall.
            Rigidbody shot = Assert.Single(shooterObject.transform.Cast<Transform>()).GetComponent<Rigidbody>();
            Assert.Equal(new Vector3(0f, 0f, -5f), shot.position);
            // Expected velocity is the direction from the spawn to the hit point, scaled to speed
            // 10.
            Vector3 expected = (new Vector3(0f, 1f, 9.5f) - shot.position).normalized * 10f;
            Assert.True((shot.velocity - expected).magnitude < 1e-3f, shot.velocity.ToString());
            // The spin is given in the shooter's space.
            Assert.True((shot.angularVelocity - new Vector3(0f, 0f, -1f)).magnitude < 1e-4f, shot.angularVelocity.ToString());
            Host.Step(3);
            // With the button still held for three more frames, no further shot appears.
            Assert.Single(shooterObject.transform.Cast<Transform>());
        }

        [Fact]
        public void RigidbodyDiagnosticsShowsTheAverageSpeed()
        {
            GameObject root = NewRoot();
            Rigidbody body = Child(root, "Ball").AddComponent<Rigidbody>();
            body.useGravity = false;
            Text text = Child(root, "Debug").AddComponent<Text>();
            RigidbodyDiagnostics diagnostics = Host.Configure(Child(root, "Diagnostics").AddComponent<RigidbodyDiagnostics>(),
                ("m_Target", body), ("m_UpdateDelay", 100), ("m_DebugText", text));
            diagnostics.SetRecordMode(true);
            root.SetActive(true);
            body.velocity = new Vector3(0f, 0f, 4f);

            // Two samples of 4 m/s.
            Host.Step(8);
            // Both samples are 4 m/s, so the minimum, maximum and average all read 4.00.
            Assert.StartsWith("Velocity: (m:4.00, M:4.00, avg:4.00)", text.text);
        }

        // ---- the scene, as the game's scenes hold it ----

        private sealed class Rig
        {
            public Rigidbody Ball;
            public ShootBallController Shooter;
            public Camera Camera;
            public UnityShakeCameraBehaviour Shake;
        }

        // Services, ball, goal, swipe input, shooter and camera rig, under an inactive root.
        private static Rig BuildRig(GameObject root)
        {
            // Everything is added under the given root, which the caller keeps inactive until all
            // tests' components are configured.
            Rig rig = new Rig();
            // The services object holds the scheduler, clock, document store, message bus, FX
            // service, router and game state together.
            GameObject services = Child(root, "Services");
            services.AddComponent<UnitySchedulerServiceView>();
            services.AddComponent<UnityClockDefinition>();
            services.AddComponent<UnityPlayerPrefsDocumentDBView>();
            services.AddComponent<MessageBusServiceDefinition>();
            Host.Configure(services.AddComponent<SimpleFXServiceView>());
            Host.Configure(services.AddComponent<RouterDefinition>());
            services.AddComponent<GameState>();
            Child(root, "Levels").AddComponent<LevelGenerator>();
            Child(root, "Setup").AddComponent<SetupController>();

            // The ball carries the Ball tag.
            GameObject ball = Child(root, "Ball", "Ball");
            ball.transform.position = k_BallStart;
            rig.Ball = ball.AddComponent<Rigidbody>();
            // The ball stays kinematic until a shot.
            rig.Ball.isKinematic = true;
            ball.AddComponent<SphereCollider>().radius = 0.11f;
            Mesh mesh = new Mesh();
            // The two vertices only give the mesh bounds matching the 0.11-radius collider.
            mesh.vertices = new[] { new Vector3(-0.11f, -0.11f, -0.11f), new Vector3(0.11f, 0.11f, 0.11f) };
            ball.AddComponent<MeshFilter>().sharedMesh = mesh;
            ball.AddComponent<MeshRenderer>();
            Host.Configure(ball.AddComponent<TriggerDetector>(),
                ("onTriggerEnter", new TypedUnityEvents.ColliderEvent()), ("onTriggerExit", new TypedUnityEvents.ColliderEvent()));
            GameObject goal = Child(root, "GoalCenter");
            goal.transform.position = new Vector3(0f, 1f, 20f);

            DragDetector drag = Child(root, "Input").AddComponent<DragDetector>();
            GameObject gestureObject = Child(root, "GestureArea");
            gestureObject.AddComponent<RectTransform>();
            // The constant curves give a velocity of 25 and an inclination of 10 for any swipe
            // length.
            Gesture2Shoot gesture = Host.Configure(gestureObject.AddComponent<Gesture2Shoot>(),
                ("m_DragDetector", drag), ("onShoot", new UnityEvent()),
                ("onContinuousPointProcessed", new DragDetector.DragDataEvent()), ("onImpulsePointProcessed", new DragDetector.DragDataEvent()),
                ("m_Distance2Velocity", Curve(25f)), ("m_Distance2Inclination", Curve(10f)));
            rig.Shooter = Host.Configure(Child(root, "Shooter").AddComponent<ShootBallController>(),
                ("m_GoalCenter", goal.transform), ("m_Ball", rig.Ball), ("m_Gesture2Shoot", gesture));

            GameObject behaviours = Child(root, "CameraBehaviours");
            // The before-shot offsets are constant: (0, 1.5, -4) from the ball, with a field of
            // view of 60.
            UnityBeforeShootCameraBehaviourView beforeView = Host.Configure(behaviours.AddComponent<UnityBeforeShootCameraBehaviourView>(),
                ("m_BehaviourEnabled", true), ("m_Weight", 1f), ("m_DistanceTransformFrom", ball.transform),
                ("m_DistanceTransformTo", goal.transform), ("m_ReferenceTransform", ball.transform),
                ("m_Distance2LocalXOffset", Curve(0f)), ("m_Distance2LocalYOffset", Curve(1.5f)),
                ("m_Distance2LocalZOffset", Curve(-4f)), ("m_Distance2FOV", Curve(60f)));
            // The after-shot animation holds a constant offset of (0, 3, -8) over its time.
            UnityAfterShootCameraBehaviour._PositionAnimation flight = new UnityAfterShootCameraBehaviour._PositionAnimation
            {
                Distance = 0f,
                Time2LocalXOffset = AnimationCurve.Linear(0f, 0f, 1f, 0f),
                Time2LocalYOffset = AnimationCurve.Linear(0f, 3f, 1f, 3f),
                Time2LocalZOffset = AnimationCurve.Linear(0f, -8f, 1f, -8f)
            };
            UnityAfterShootCameraBehaviourView afterView = Host.Configure(behaviours.AddComponent<UnityAfterShootCameraBehaviourView>(),
                ("m_DistanceTransformFrom", ball.transform), ("m_DistanceTransformTo", goal.transform),
                ("m_ReferenceTransform", ball.transform), ("m_PositionAnimations", new[] { flight }),
                ("m_PositionDamping", AnimationCurve.Linear(0f, 1f, 1f, 1f)));
            // Two shake entries, for distances up to 10 and 30, lift the camera by 1 and 2.
            UnityShakeCameraBehaviourView shakeView = Host.Configure(behaviours.AddComponent<UnityShakeCameraBehaviourView>(),
                ("m_DistanceTransformFrom", ball.transform), ("m_DistanceTransformTo", goal.transform), ("m_AnimationDuration", 0.1f),
                ("m_PositionAnimations", new[] { Shake(10f, 1f), Shake(30f, 2f) }));
            rig.Shake = (UnityShakeCameraBehaviour)shakeView.Instance;
            // The camera object carries the MainCamera tag.
            GameObject cameraObject = Child(root, "Main Camera", "MainCamera");
            // The names given here are the ones CrossFade and GetCameraBehaviour look up.
            Host.Configure(cameraObject.AddComponent<UnityCameraControllerView>(), ("m_CameraBehaviours", new[]
            {
                Entry(typeof(UnityCameraControllerView), "_Behaviour", ("name", "BeforeShoot"), ("behaviour", beforeView)),
                Entry(typeof(UnityCameraControllerView), "_Behaviour", ("name", "AfterShoot"), ("behaviour", afterView)),
                Entry(typeof(UnityCameraControllerView), "_Behaviour", ("name", "Shake"), ("behaviour", shakeView))
            }));
            // The rig adds no Camera itself; GetComponent finds the one present with
            // UnityCameraControllerView.
            rig.Camera = cameraObject.GetComponent<Camera>();
            return rig;
        }

        // The rig woken in its context, its shooter set up for a swipe.
        private static Rig ReadyToShoot(Action onShoot)
        {
            // The order is: activate, context, listener, situation setup, then input rect. The
            // swipes that follow hit the ball's screen point only once the input rect is updated.
            GameObject root = NewRoot();
            Rig rig = BuildRig(root);
            root.SetActive(true);
            ContextOver(root);
            rig.Shooter.onShoot.AddListener(() => onShoot());
            rig.Shooter.SetupSituation();
            rig.Shooter.UpdateInputRect();
            return rig;
        }

        private static GameObject NewRoot()
        {
            GameObject root = new GameObject("Scene");
            root.SetActive(false);
            return root;
        }

        // A mouse swipe upward through the ball's screen point, shifted by offset.
        private static void Swipe(Rig rig, Vector2 offset)
        {
            // The swipe is centred on the ball's screen point, moved by offset.
            Vector2 ball = (Vector2)rig.Camera.WorldToScreenPoint(rig.Ball.position) + offset;
            // It presses 150 px below, moves 300 px up on the next frame, and releases on the
            // third.
            Host.SetMousePosition(ball - new Vector2(0f, 150f));
            Host.SetMouseButton(0, true);
            Host.Step(1);
            Host.SetMousePosition(ball + new Vector2(0f, 150f));
            Host.Step(1);
            Host.SetMouseButton(0, false);
            Host.Step(1);
        }

        // The shot ball arrives in a zone.
        private static void Fly(Rig rig, GameObject zone)
        {
            // The ball is moved straight into the zone and three frames run so its triggers fire.
            rig.Ball.transform.position = zone.transform.position;
            Host.Step(3);
        }

        /// <summary>
        /// A zone is a 2 × 2 × 1 trigger box carrying the tag the flows check.
        /// </summary>
        private static GameObject Zone(string name, string tag, Vector3 position)
        {
            GameObject zone = new GameObject(name);
            zone.tag = tag;
            zone.transform.position = position;
            BoxCollider box = zone.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2f, 2f, 1f);
            return zone;
        }

        /// <summary>
        /// An int display whose Text is returned through text and whose format "{0}" shows the bare
        /// number.
        /// </summary>
        private static LogicViewBaseObject IntDisplay(GameObject root, string name, out Text text)
        {
            GameObject display = Child(root, name);
            text = display.AddComponent<Text>();
            MappingText mapping = Host.Configure(display.AddComponent<MappingText>(), ("m_Text", text));
            LogicIntTextDisplayView_Properties properties = new LogicIntTextDisplayView_Properties { format = "{0}" };
            return Host.Configure(display.AddComponent<LogicIntTextDisplayView>(), ("m_Properties", properties), ("m_Mapping", mapping));
        }

        /// <summary>
        /// The operation spawns the prefab and places it from the Vector3Dynamic getter, which
        /// reads the value generated for the tag. Cleanup destroys the object.
        /// </summary>
        private static TagOperationDescription Operation(string tag, GameObject prefab)
        {
            TagOperationDescription.GetObjectOperationDescription get = new TagOperationDescription.GetObjectOperationDescription();
            Host.SetField(get, "m_OperationMethod", TagOperationDescription.GetObjectOperationDescription.GetObjectOperationMethod.Spawn);
            Host.SetField(get, "m_ObjectPrefab", prefab);
            TagOperationDescription.PositionGetterDescription getter = new TagOperationDescription.PositionGetterDescription();
            Host.SetField(getter, "m_GetterMethod", TagOperationDescription.PositionGetterDescription.PositionGetterMethod.Vector3Dynamic);
            TagOperationDescription.SetUpObjectOperationDescription place = new TagOperationDescription.SetUpObjectOperationDescription();
            Host.SetField(place, "m_PositionGetter", getter);
            TagOperationDescription.CleanUpObjectOperationDescription cleanup = new TagOperationDescription.CleanUpObjectOperationDescription();
            Host.SetField(cleanup, "m_OperationMethod", TagOperationDescription.CleanUpObjectOperationDescription.CleanUpObjectOperationMethod.Destroy);
            TagOperationDescription operation = new TagOperationDescription();
            Host.SetField(operation, "m_Tag", tag);
            Host.SetField(operation, "m_GetObjectOperation", get);
            Host.SetField(operation, "m_SetUpObjectOperations", new[] { place });
            Host.SetField(operation, "m_CleanUpObjectOperation", cleanup);
            return operation;
        }

        private static GameObject Child(GameObject parent, string name, string tag = null)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the child's local transform, so a new child starts at its
            // parent's origin.
            go.transform.SetParent(parent.transform, false);
            if (tag != null)
            {
                go.tag = tag;
            }
            return go;
        }

        // A shake entry of the flow's "Default" category for balls up to distance from the goal: it lifts the camera by height.
        private static UnityShakeCameraBehaviour._PositionAnimation Shake(float distance, float height)
        {
            return new UnityShakeCameraBehaviour._PositionAnimation
            {
                Category = "Default",
                Distance = distance,
                Time2LocalXOffset = AnimationCurve.Linear(0f, 0f, 1f, 0f),
                Time2LocalYOffset = AnimationCurve.Linear(0f, height, 1f, height),
                Time2LocalZOffset = AnimationCurve.Linear(0f, 0f, 1f, 0f)
            };
        }

        /// <summary>
        /// A one-point curve; the rig's constant offsets, speed and inclination rely on it giving
        /// this value at any input.
        /// </summary>
        private static CurveData Curve(float value)
        {
            return new CurveData { points = new[] { new Vector2(0f, value) } };
        }
    }
}
