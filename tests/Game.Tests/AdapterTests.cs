/*
 * Each test builds a small scene in the setup callback of TestWorld's LoadScene and keeps the
 * component under test in a local. It then drives that component directly or steps the Host, and
 * asserts on what the component sent or showed. Host.Configure assigns serialized fields by name,
 * and Entry builds an instance of a nested type of the given owner from named field values, so
 * these strings must match the component's own field names. The display and FX tests add a
 * UnitySchedulerServiceView and call ContextOver over their objects, and they only assert after
 * Host steps or runs frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorriTra;
using LorriTra.FX.Internal;
using LorriTra.Math;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The adapter, display, FX and barycentric jobs, each through the components a scene holds.
    /// </summary>
    public class AdapterTests : TestWorld
    {
        [Fact]
        public void IntValueToEventSendsAValueToTheEntryWithTheHighestFromAtOrBelowIt()
        {
            var calls = new List<string>();
            // Each listener records the entry's label followed by the value, so the call list
            // shows which entry took each value.
            TypedUnityEvents.IntEvent Named(string name)
            {
                var e = new TypedUnityEvents.IntEvent();
                e.AddListener(v => calls.Add(name + v));
                return e;
            }
            IntValueToEvent adapter = null;
            // The from-10 entry comes first in the list and the from-0 entry second; the expected
            // calls show that entries are picked by their threshold, not by list position.
            LoadScene("Adapters", () => adapter = Host.Configure(new GameObject("Adapter").AddComponent<IntValueToEvent>(), ("m_OnValues", new[]
            {
                Entry(typeof(IntValueToEvent), "IntValueEvent", ("from", 10), ("onValue", Named("ten:"))),
                Entry(typeof(IntValueToEvent), "IntValueEvent", ("from", 0), ("onValue", Named("zero:"))),
            })));
            // onBelow is set in code after the scene loads; it takes any value under every entry's
            // from, here -1.
            adapter.onBelow = Named("below:");

            // Trace: -1 is under 0 and goes to below; 7 is at least 0 but under 10 and goes to
            // zero; 10 equals ten's from, so from is inclusive; 12 goes to ten.
            foreach (int value in new[] { -1, 7, 10, 12 })
            {
                adapter.OnNext(value);
            }

            Assert.Equal(new[] { "below:-1", "zero:7", "ten:10", "ten:12" }, calls);
        }

        [Fact]
        public void JSONToValueSendsTheValueAtEachPathOrItsDefault()
        {
            JSONToValue adapter = null;
            LoadScene("Adapters", () => adapter = new GameObject("Json").AddComponent<JSONToValue>());
            var values = new List<string>();
            // Each property reads one dotted path. The second path names no key in the JSON, so
            // its defaultValue "none" is sent instead.
            adapter.onStringProperties = new[] { "player.name", "player.missing" }.Select(path =>
            {
                var property = new JSONToValue.StringProperty { path = path, defaultValue = "none" };
                property.onTrigger.AddListener(values.Add);
                return property;
            }).ToArray();

            // The values arrive in the order of the property array, so the expected list follows
            // the paths.
            adapter.SetAndTrigger("{\"player\":{\"name\":\"Zico\"}}");

            Assert.Equal(new[] { "Zico", "none" }, values);
        }

        [Fact]
        public void IntTextDisplayShowsTheFormattedValueThroughItsMapping()
        {
            Text text = null;
            LogicIntTextDisplayView display = null;
            LoadScene("Adapters", () =>
            {
                GameObject scheduler = new GameObject("Scheduler");
                scheduler.AddComponent<UnitySchedulerServiceView>();
                GameObject label = new GameObject("Score");
                text = label.AddComponent<Text>();
                // The display writes through this MappingText, which holds the Text read by the
                // assertion.
                MappingText mapping = Host.Configure(label.AddComponent<MappingText>(), ("m_Text", text));
                display = Host.Configure(label.AddComponent<LogicIntTextDisplayView>(),
                    ("m_Properties", new LogicIntTextDisplayView_Properties { format = "Score {0:000}" }), ("m_Mapping", mapping));
                ContextOver(scheduler, label);
            });

            // The display is driven through its Logic object: the value is set and UpdateDisplay
            // is called, and the text is only checked after two frames.
            display.Logic.value = 42;
            display.Logic.UpdateDisplay();
            Host.Step(2);

            // The format "Score {0:000}" pads 42 to three digits.
            Assert.Equal("Score 042", text.text);
        }

        [Fact]
        public void FXTriggerShowsTheServicesEffectWhereTheColliderEntersAndRemovesItAfterItsDuration()
        {
            // The spawned effect is found by name, using Unity's "(Clone)" suffix on instances of
            // this prefab.
            GameObject spark = Host.CreatePrefab("Spark");
            LoadScene("Adapters", () =>
            {
                GameObject services = new GameObject("Services");
                services.AddComponent<UnitySchedulerServiceView>();
                // The FX service maps the key "Goal" to the spark with duration 500, and the
                // trigger's m_FXID names that key.
                Host.Configure(services.AddComponent<SimpleFXServiceView>(), ("m_FxPrefabs", new[]
                {
                    Entry(typeof(SimpleFXServiceView), "_FxDefinition", ("key", "Goal"), ("value", new SimpleFXService._FxDefinition { prefab = spark, duration = 500 })),
                }));
                GameObject goal = new GameObject("GoalTrigger");
                BoxCollider zone = goal.AddComponent<BoxCollider>();
                zone.isTrigger = true;
                // The 4-unit cube centred on the origin spans -2 to 2 on each axis, so the ball at
                // (1, 0.5, -1) starts inside it.
                zone.size = new Vector3(4f, 4f, 4f);
                // m_UseOtherRotation makes the effect take the entering collider's rotation: the
                // ball's 90° yaw is checked below.
                Host.Configure(goal.AddComponent<UnityFXTriggerView>(), ("m_FXID", "Goal"), ("m_UseOtherRotation", true));
                GameObject ball = new GameObject("Ball");
                ball.transform.position = new Vector3(1f, 0.5f, -1f);
                ball.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
                ball.AddComponent<SphereCollider>();
                // Unity sends trigger messages only when one of the two colliders has a Rigidbody;
                // a kinematic one keeps the ball still.
                ball.AddComponent<Rigidbody>().isKinematic = true;
                ContextOver(services, goal, ball);
            });

            Assert.True(Host.RunUntil(() => GameObject.Find("Spark(Clone)") != null, 10));
            Transform effect = GameObject.Find("Spark(Clone)").transform;
            // The effect sits at the ball's position, not at the trigger's centre.
            Assert.Equal(new Vector3(1f, 0.5f, -1f), effect.position);
            Assert.Equal(90f, effect.rotation.eulerAngles.y, 3);
            // The duration of 500 must run out and the clone be removed within 60 frames.
            Assert.True(Host.RunUntil(() => GameObject.Find("Spark(Clone)") == null, 60));
        }

        [Fact]
        public void RegionResolverFindsTheTriangleHoldingAPointAndItsWeights()
        {
            UnityWorld2DBarycentricRegionResolverView resolver = null;
            LoadScene("Adapters", () =>
            {
                // Corners lie on the y = 0 plane, so only x and z matter for the triangles.
                Transform Corner(float x, float z)
                {
                    Transform corner = new GameObject("Corner").transform;
                    corner.position = new Vector3(x, 0f, z);
                    return corner;
                }
                Transform referential = new GameObject("Field").transform;
                UnityWorldBarycentricRegionView Region(string name, Transform a, Transform b, Transform c) =>
                    Host.Configure(new GameObject(name).AddComponent<UnityWorldBarycentricRegionView>(), ("m_A", a), ("m_B", b), ("m_C", c), ("m_Referential", referential));
                // Left and Right split the unit square along the diagonal from (1, 0) to (0, 1).
                UnityWorldBarycentricRegionView left = Region("Left", Corner(0f, 0f), Corner(1f, 0f), Corner(0f, 1f));
                UnityWorldBarycentricRegionView right = Region("Right", Corner(1f, 0f), Corner(1f, 1f), Corner(0f, 1f));
                resolver = Host.Configure(new GameObject("Resolver").AddComponent<UnityWorld2DBarycentricRegionResolverView>(), ("m_Regions", new[]
                {
                    Entry(typeof(UnityWorld2DBarycentricRegionResolverView), "_Region", ("key", "Left"), ("value", left)),
                    Entry(typeof(UnityWorld2DBarycentricRegionResolverView), "_Region", ("key", "Right"), ("value", right)),
                }));
            });

            // Height above the field plays no part.
            Assert.True(resolver.Instance.ResolveFromWorldPosition(new Vector3(0.75f, 3f, 0.75f), out Vector3 weights, out string region));
            // At (0.75, 0.75), x + z = 1.5 is past the diagonal, so the point lies outside Left
            // and inside Right.
            Assert.Equal("Right", region);
            // For Right's corners A(1,0), B(1,1), C(0,1): x = wa + wb = 0.75 and z = wb + wc =
            // 0.75 with wa + wb + wc = 1, giving wb = 0.5 and wa = wc = 0.25.
            Assert.Equal(new Vector3(0.25f, 0.5f, 0.25f), weights);
            // (2, 2) lies in neither triangle, so the call returns false and the region comes back
            // null.
            Assert.False(resolver.Instance.ResolveFromWorldPosition(new Vector3(2f, 0f, 2f), out _, out region));
            Assert.Null(region);
        }

        [Fact]
        public void Barycentric2PositionPlacesItselfBetweenTwoPointsByItsDistanceCurve()
        {
            GameObject follower = null;
            LoadScene("Adapters", () =>
            {
                Transform first = new GameObject("First").transform;
                Transform second = new GameObject("Second").transform;
                // First stays at the origin, so the two points are 4 apart along x.
                second.position = new Vector3(4f, 0f, 0f);
                // Points as the inspector may hold them, out of order.
                CurveData curve = new CurveData { points = new[] { new Vector2(10f, 1f), new Vector2(0f, 0f), new Vector2(2f, 0.5f) } };
                follower = new GameObject("Follower");
                Host.Configure(follower.AddComponent<Barycentric2Position>(), ("m_FirstTransform", first), ("m_SecondTransform", second), ("m_Distance2Weight", curve));
            });

            // After one step the follower sits at first + 0.625 × (4, 0, 0) = (2.5, 0, 0), so the
            // weight runs from the first point toward the second.
            Host.Step();

            // Distance 4 lies on the segment (2, 0.5)-(10, 1): weight 0.625.
            Assert.Equal(new Vector3(2.5f, 0f, 0f), follower.transform.position);
        }
    }
}
