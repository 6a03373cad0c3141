/*
 * Builds small scenes through the test host and checks what the goalkeeper, defender and teammate
 * rigs do as frames pass. Each test calls the private LoadScene(int, Func), which adds a services
 * object (scheduler, clock, rigidbody simulator and an AI service with the given tick delay) and a
 * "Shooter" point, appends the rigs the test builds, and makes a context over all of these roots.
 * The builder helpers set the components' named members through Host.Configure. Points built with
 * an id are registered under it, and the rigs are given those ids. The tests then step frames and
 * assert on NavMeshAgent, Animator and ball state. Every frame lasts 1/30 s, set in the
 * constructor, and the timing test's bounds depend on it.
 */
using System;
using System.Collections.Generic;
using LorriTra;
using LorriTra._Clock.Unity;
using LorriTra.AI;
using LorriTra.AI.Internal;
using LorriTra.Context;
using LorriTra.FootDuel;
using LorriTra.Physics;
using LorriTra.Physics.Unity;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The AI jobs: the goalkeeper, defender and teammate rigs on their Behave
    /// trees, ticked by the AI service, each built as a scene holds it.
    /// </summary>
    public class AITests : TestWorld
    {
        /// <summary>
        /// The posts stand 7.32 apart, centred on x = 0 on the goal line z = 0; the teammate test
        /// requires its kick to cross z = 0 between them.
        /// </summary>
        private static readonly Vector3 s_PostLeft = new Vector3(-3.66f, 0f, 0f);
        private static readonly Vector3 s_PostRight = new Vector3(3.66f, 0f, 0f);

        public AITests()
        {
            // A mobile frame rate: every frame holds a physics step, so trigger sensors see the ball each frame.
            Host.FrameDeltaTime = 1f / 30f;
        }

        // ---- the jobs ----

        [Fact]
        public void GoalKeeperPatrolsItsWaypointsFacingTheShooterWhenThereIsNoBall()
        {
            GoalKeeperAgentView keeper = null;
            LoadScene(100, () =>
            {
                keeper = Keeper("KeeperPath");
                GameObject path = Path("KeeperPath", new Vector3(-1f, 0f, 0f), new Vector3(1f, 0f, 0f));
                // Leaving the first waypoint, the keeper walks at that waypoint's own speed.
                Host.Configure(path.GetComponent<UnityWaypointPath>().waypoints[0].gameObject.AddComponent<PatrolWaypointMetadata>(),
                    ("m_OverridePatrolVelocity", true), ("m_PatrolVelocity", 3f));
                return new[] { keeper.gameObject, path };
            });
            NavMeshAgent agent = keeper.GetComponent<NavMeshAgent>();

            Assert.True(Host.RunUntil(() => agent.hasPath && agent.destination == new Vector3(-1f, 0f, 0f), 30));
            // No waypoint has been left yet, so the keeper walks at its m_PatrolDefaultVelocity of
            // 2 set in Keeper.
            Assert.Equal(2f, agent.speed);
            Assert.True(Host.RunUntil(() => agent.destination == new Vector3(1f, 0f, 0f), 90));
            // The -0.9 bound leaves room for the keeper's m_DistanceToReachWaypoint of 0.1 around
            // x = -1.
            Assert.True(keeper.transform.position.x < -0.9f, "the keeper reached the first waypoint before heading for the next");
            Assert.Equal(3f, agent.speed);
            // The Shooter point is at (0, 0, -20), straight down -z from the keeper at the origin,
            // so facing it means a forward close to Vector3.back.
            Assert.True(Vector3.Dot(keeper.transform.forward, Vector3.back) > 0.99f, "the keeper faces the shooter");
        }

        [Fact]
        public void GoalKeeperDivesToTheStopZoneABallInItsActionSensorIsHeadingFor()
        {
            GoalKeeperAgentView keeper = null;
            LoadScene(100, () =>
            {
                keeper = Keeper(null);
                // Shot from the left of the goal, it crosses the line inside the keeper's low-left zone.
                Ball(new Vector3(-2f, 1f, -10.5f), new Vector3(0f, 3f, 15f));
                return new[] { keeper.gameObject };
            });
            Animator animator = keeper.GetComponent<Animator>();

            Assert.True(Host.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Locomotion.Dive"), 20));
            // -1 is the diveSide that Keeper pairs with the "low-left" zone.
            Assert.Equal(-1f, animator.GetFloat("DiveSide"));
            Assert.True(keeper.GetComponent<NavMeshAgent>().isStopped, "the dive stops the patrol");
        }

        [Fact]
        public void DefenderIdlesInItsStanceWhenItsPatrolFails()
        {
            DefenderAgentView defender = null;
            LoadScene(100, () =>
            {
                // No Path in this scene registers "NoSuchPath", so the defender's patrol lookup
                // finds nothing.
                defender = Defender("NoSuchPath", 1f);
                return new[] { defender.gameObject };
            });
            Animator animator = defender.GetComponent<Animator>();

            Assert.True(Host.RunUntil(() => animator.GetBool("Idle"), 30));
            // 2 is the intValue of the "Guard" mapping built in Defender, which
            // m_IdleDefaultStance selects.
            Assert.Equal(2, animator.GetInteger("Stance"));
            Assert.False(defender.GetComponent<NavMeshAgent>().hasPath);
        }

        [Fact]
        public void TeammateWaitsForTheBallThenKicksItAtTheGoalFromTheZoneHoldingIt()
        {
            GameObject mate = null;
            Rigidbody ball = null;
            LoadScene(100, () =>
            {
                ball = Ball(new Vector3(0f, 0.75f, -30f), Vector3.zero);
                // Without gravity the ball keeps y = 0.75, inside the "mid" band (y 0.5 to 1.0),
                // and flies straight, so the crossing extrapolated below is exact.
                ball.useGravity = false;
                GameObject goal = new GameObject("Goal");
                GoalZonesSensorView zones = Host.Configure(goal.AddComponent<GoalZonesSensorView>());
                Point("GoalKeeper", Vector3.zero);
                // The teammate stands at (8, 0, -12), and its sensors span z -14 to -10, so the
                // ball at z = -30 starts outside all of them.
                mate = Teammate(new Vector3(8f, 0f, -12f), ball, zones, Point("GoalLeft", s_PostLeft), Point("GoalRight", s_PostRight));
                return new[] { mate, goal };
            });
            Animator animator = mate.GetComponent<Animator>();

            // No sensor holds the ball: the tree falls back to its LookAtTheBall leaf (the base agent's) and no kick comes.
            Host.Step(15);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Locomotion.Idle"));
            Assert.Equal(Vector3.zero, ball.velocity);

            // A slow pass reaches its "action" and "mid" sensors.
            ball.position = new Vector3(8f, 0.75f, -12f);
            // At speed 1 along -x, the ball from x = 8 stays inside the action box's x span of 6
            // to 10 for two seconds. Its sphere, from y 0.64 to 0.86, touches neither the low band
            // nor the top band.
            ball.velocity = new Vector3(-1f, 0f, 0f);
            Assert.True(Host.RunUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Locomotion.Kick"), 30));

            Assert.Equal(0f, animator.GetFloat("KickHeight"));
            Vector3 v = ball.velocity;
            // The pass moved at speed 1, so the "mid" velocityFactor of 10 gives a kick speed of
            // 10.
            Assert.Equal(10f, v.magnitude, 3);
            Assert.True(v.z > 0f && Mathf.Abs(v.y) < 1e-4f);
            // This is x where the straight flight reaches z = 0: t = -z / v.z, and x + v.x·t. For
            // example, z = -12 and v.z = 8 give t = 1.5.
            float crossing = ball.position.x + v.x * (-ball.position.z / v.z);
            Assert.InRange(crossing, s_PostLeft.x, s_PostRight.x);
        }

        [Fact]
        public void AIServiceTicksItsTreesEveryTickDelayAndRestartsTheFinishedOnes()
        {
            // In milliseconds, as the 0.001 factor in the final assertion shows.
            const int tickDelay = 200;
            DefenderAgentView defender = null;
            LoadScene(tickDelay, () =>
            {
                // Every waypoint counts as reached, so one patrol pass takes four ticks and ends the tree.
                defender = Defender("DefenderPath", 100f);
                // The defender is at the origin, and both waypoints at x = ±5 lie within its reach
                // distance of 100.
                return new[] { defender.gameObject, Path("DefenderPath", new Vector3(-5f, 0f, 0f), new Vector3(5f, 0f, 0f)) };
            });
            NavMeshAgent agent = defender.GetComponent<NavMeshAgent>();

            Assert.True(Host.RunUntil(() => agent.hasPath, 30));
            // The first path appears at the first tick, so its time is the reference for the later
            // ticks.
            float firstTick = Time.time;
            Assert.True(Host.RunUntil(() => agent.destination == new Vector3(5f, 0f, 0f), 120));

            // The fifth tick, in the tree's second run, heads for the second waypoint.
            float elapsed = Time.time - firstTick;
            // Four tick delays separate the first tick from the fifth, so the lower bound is 4 ×
            // 0.2 = 0.8 s. The upper bound, 4 × (0.2 + 3/30) = 1.2 s, lets each tick run up to
            // three frames late.
            Assert.InRange(elapsed, 4 * tickDelay * 0.001f, 4 * (tickDelay * 0.001f + 3 * Host.FrameDeltaTime));
        }

        // ---- scene pieces ----

        // A scene with the services the rigs are injected with, and a context over them and the given roots.
        private static void LoadScene(int tickDelay, Func<GameObject[]> build)
        {
            LoadScene("AI", () =>
            {
                GameObject services = new GameObject("Services");
                services.AddComponent<UnitySchedulerServiceView>();
                services.AddComponent<UnityClockDefinition>();
                services.AddComponent<RigidbodySimulatorView>();
                services.AddComponent<UnityRigidbodySimulatorConfigurationFactoryDefinition>();
                // TickDelay is the only property set; each test passes its own value.
                Host.Configure(services.AddComponent<AIServiceView>(), ("m_Properties", new AIService._Properties { TickDelay = tickDelay }));
                // The keeper finds this point through m_LookUpLookAtTransformId and the defender
                // through m_LookAtLookUpId, both set to "Shooter".
                Point("Shooter", new Vector3(0f, 0f, -20f));

                List<GameObject> instances = new List<GameObject> { services };
                instances.AddRange(build());
                ContextOver(instances.ToArray());
            });
        }

        // A goalkeeper on the goal line at the origin, facing the field (-z); its stop zones are on its left and right.
        private static GoalKeeperAgentView Keeper(string pathId)
        {
            GameObject keeper = new GameObject("GoalKeeper");
            Animator animator = AnimatorWith(keeper, "Dive");
            NavMeshAgent agent = keeper.AddComponent<NavMeshAgent>();
            GoalKeeperMotionControllerView motion = Host.Configure(keeper.AddComponent<GoalKeeperMotionControllerView>(),
                ("m_Animator", animator), ("m_Transform", keeper.transform), ("m_NavMeshAgent", agent), ("m_DiveCooldown", 500));
            // The action box spans x -5 to 5 and z -10 to 0, in front of the keeper. Low-left
            // spans x -3 to -1 and low-right x 1 to 3, both with z from -1 to 1.
            ColliderTagMultiSensorView sensors = Sensors(keeper,
                ("action", new Vector3(0f, 1f, -5f), new Vector3(10f, 4f, 10f)),
                ("low-left", new Vector3(-2f, 0f, 0f), new Vector3(2f, 4f, 2f)),
                ("low-right", new Vector3(2f, 0f, 0f), new Vector3(2f, 4f, 2f)));
            // Each entry pairs one of the m_ActionZoneNames with the diveSide that the dive test
            // reads back as the animator's DiveSide.
            object[] dives =
            {
                Entry(typeof(GoalKeeperAgentView), "_DiveAnimations", ("key", "low-left"), ("value", new StopBallActionClass._DiveAnimation { diveSide = -1f })),
                Entry(typeof(GoalKeeperAgentView), "_DiveAnimations", ("key", "low-right"), ("value", new StopBallActionClass._DiveAnimation { diveSide = 1f })),
            };
            // 20 ball simulation steps of 0.05 cover 1 s, more than the 0.7 s the dive test's shot
            // needs to reach the goal line. A null pathId leaves the keeper without a patrol path.
            return Host.Configure(keeper.AddComponent<GoalKeeperAgentView>(),
                ("m_ActionZoneNames", new[] { "low-left", "low-right" }), ("m_TagSensors", sensors), ("m_GoalKeeperMotionController", motion),
                ("m_BallSimulationStepCount", 20), ("m_BallSimulationStepDuration", 0.05f), ("m_DiveAnimations", dives),
                ("m_LookUpLookAtTransformId", "Shooter"), ("m_PatrolPathLookupId", pathId), ("m_DistanceToReachWaypoint", 0.1f),
                ("m_CurrentPatrolLoopMode", PatrolLoopMode.Endless), ("m_PatrolDefaultVelocity", 2f), ("m_IdleDefaultDuration", 0));
        }

        // A defender whose idle stance "Guard" sets the animator's Stance to 2.
        private static DefenderAgentView Defender(string pathId, float distanceToReachWaypoint)
        {
            GameObject defender = new GameObject("Defender");
            Animator animator = defender.AddComponent<Animator>();
            NavMeshAgent agent = defender.AddComponent<NavMeshAgent>();
            // A single Int property, which the defender test reads back as Stance = 2.
            AnimatorPropertyDefinition[] guard = { new AnimatorPropertyDefinition { propertyName = "Stance", propertyType = AnimatorPropertyType.Int, intValue = 2 } };
            DefenderMotionControllerView motion = Host.Configure(defender.AddComponent<DefenderMotionControllerView>(),
                ("m_Transform", defender.transform), ("m_NavMeshAgent", agent), ("m_Animator", animator),
                ("m_IdleStanceMapping", new[] { Entry(typeof(DefenderMotionControllerView), "_StringPair", ("key", "Guard"), ("value", guard)) }));
            return Host.Configure(defender.AddComponent<DefenderAgentView>(),
                ("m_ContextLookupId", ContextService.DefaultName), ("m_PatrolPathLookupId", pathId), ("m_DefenderMotionControllerView", motion),
                ("m_DistanceToReachWaypoint", distanceToReachWaypoint), ("m_LookAtLookUpId", "Shooter"),
                ("m_IdleDefaultStance", "Guard"), ("m_IdleDefaultDuration", 0));
        }

        // A teammate with its ball sensors around it, kicking "mid" balls ten times faster at a zone of the goal.
        private static GameObject Teammate(Vector3 position, Rigidbody ball, GoalZonesSensorView zones, Transform postLeft, Transform postRight)
        {
            GameObject mate = new GameObject("Teammate");
            mate.transform.position = position;
            Animator animator = AnimatorWith(mate, "Kick");
            TeammateMotionControllerView motion = Host.Configure(mate.AddComponent<TeammateMotionControllerView>(), ("m_Animator", animator), ("m_Transform", mate.transform));
            // The bands split the height around the teammate: low from 0 to 0.5, mid from 0.5 to
            // 1.0 and top from 1.0 to 2.0, all 4 by 4 wide. The action box covers y 0 to 2.
            ColliderTagMultiSensorView sensors = Sensors(mate,
                ("action", new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 4f)),
                ("low", new Vector3(0f, 0.25f, 0f), new Vector3(4f, 0.5f, 4f)),
                ("mid", new Vector3(0f, 0.75f, 0f), new Vector3(4f, 0.5f, 4f)),
                ("top", new Vector3(0f, 1.5f, 0f), new Vector3(4f, 1f, 4f)));
            // The shooter transform is the teammate itself, so the kick target is evaluated from
            // where it stands.
            GoalKickTargetEvaluatorView evaluator = Host.Configure(mate.AddComponent<GoalKickTargetEvaluatorView>(),
                ("m_GoalZoneSensor", zones), ("m_BallRigidbody", ball),
                ("m_GoalLeftTransform", postLeft), ("m_GoalRightTransform", postRight), ("m_ShooterTransform", mate.transform));
            Host.Configure(mate.AddComponent<TeammateAgentView>(), ("m_TagSensors", sensors), ("m_TeammateMotionController", motion),
                ("m_IPositionTargetEvaluatorViewBase", evaluator),
                ("m_KickProperties_Keys", new[] { "mid" }), ("m_KickProperties_Values", new[] { new TeammateAgent._KickProperties { velocityFactor = 10f } }));
            return mate;
        }

        // Named trigger boxes (centre and size around the owner) gathered by a multi-sensor on the owner.
        private static ColliderTagMultiSensorView Sensors(GameObject owner, params (string name, Vector3 center, Vector3 size)[] regions)
        {
            object[] entries = new object[regions.Length];
            for (int i = 0; i < regions.Length; ++i)
            {
                GameObject region = new GameObject(regions[i].name);
                // With worldPositionStays false, the region keeps a zero local position, so it
                // sits on the owner and its box centre is an offset from the owner. With true, it
                // would stay at the world origin.
                region.transform.SetParent(owner.transform, false);
                BoxCollider box = region.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.center = regions[i].center;
                box.size = regions[i].size;
                // Each region's sensor view is added with no settings, and the multi-sensor lists
                // it under the region's name.
                entries[i] = Entry(typeof(ColliderTagMultiSensorView), "_Region", ("name", regions[i].name), ("value", Host.Configure(region.AddComponent<ColliderTagSensorView>())));
            }
            return Host.Configure(owner.AddComponent<ColliderTagMultiSensorView>(), ("m_Regions", entries));
        }

        // An animator whose default state "Locomotion.Idle" plays "Locomotion.<action>" (one second) on the trigger of that name.
        private static Animator AnimatorWith(GameObject go, string action)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            RuntimeAnimatorController.State idle = controller.AddState("Locomotion.Idle");
            RuntimeAnimatorController.State act = controller.AddState("Locomotion." + action);
            act.loop = false;
            // The condition uses a parameter named after the action, so the Dive or Kick trigger
            // starts the action state.
            controller.AddTransition(idle, act).AddCondition(RuntimeAnimatorController.ConditionMode.If, 0f, action);
            // The non-looping action state returns to idle once it ends, so a later trigger can
            // play it again.
            controller.AddTransition(act, idle).exitTime = 1f;
            Animator animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        private static Rigidbody Ball(Vector3 position, Vector3 velocity)
        {
            GameObject ball = new GameObject("Ball");
            ball.tag = "ball";
            ball.transform.position = position;
            ball.AddComponent<SphereCollider>().radius = 0.11f;
            Rigidbody body = ball.AddComponent<Rigidbody>();
            body.velocity = velocity;
            return body;
        }

        private static GameObject Path(string id, params Vector3[] points)
        {
            GameObject path = new GameObject(id);
            Transform[] waypoints = new Transform[points.Length];
            for (int i = 0; i < points.Length; ++i)
            {
                // These waypoints get no id, so they are not registered and are reachable only
                // through the path.
                waypoints[i] = Point(null, points[i]);
            }
            // m_ObjectName carries the id that a rig's m_PatrolPathLookupId must match.
            Host.Configure(path.AddComponent<UnityWaypointPath>(), ("m_ObjectName", id), ("m_Waypoints", waypoints));
            return path;
        }

        // A point, registered in the default context as a Transform under id when one is given.
        private static Transform Point(string id, Vector3 position)
        {
            GameObject point = new GameObject(id ?? "Point");
            point.transform.position = position;
            if (id != null)
            {
                // The Transform is registered under the id, so lookups by id return this point's
                // transform.
                Host.Configure(point.AddComponent<RegisterGameObject>(), ("m_Identifier", id), ("m_Component", point.transform));
            }
            return point.transform;
        }
    }
}
