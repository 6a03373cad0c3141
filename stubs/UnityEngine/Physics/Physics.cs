// Stand-in for Unity's Physics: the fixed-step simulation (integration, overlaps, trigger and
// collision messages, a simple contact response) and Raycast against the colliders' shapes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        // Contacts slower than this along the normal do not bounce (Unity's default threshold).
        private const float k_BounceThreshold = 2f;
        // Bounciness when neither collider has a PhysicMaterial.
        private const float k_DefaultBounciness = 0.2f;
        private const float k_DefaultFriction = 0.6f;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        private static Dictionary<long, Collider[]> s_TriggerPairs = new Dictionary<long, Collider[]>();
        private static Dictionary<long, Collider[]> s_CollisionPairs = new Dictionary<long, Collider[]>();
        private static readonly Dictionary<Collider, int> s_Ids = new Dictionary<Collider, int>(ReferenceEqualityComparer.Instance);
        private static int s_NextId;

        public static Vector3 gravity
        {
            get { return s_Gravity; }
            set { s_Gravity = value; }
        }

        // One contact found during a step, with what each side will be told.
        private class ContactRecord
        {
            public Collider A;
            public Collider B;
            public Vector3 Normal;
            public Vector3 Point;
            public float Depth;
            public Vector3 RelativeVelocity;
        }

        public static void Simulate(float step)
        {
            if (step <= 0f)
            {
                return;
            }

            ForgetDestroyedIds();
            List<Rigidbody> bodies = ActiveBodies();
            List<Collider> colliders = ActiveColliders();
            int count = colliders.Count;
            Rigidbody[] attached = new Rigidbody[count];
            for (int i = 0; i < count; ++i)
            {
                attached[i] = colliders[i].attachedRigidbody;
            }

            foreach (Rigidbody rb in bodies)
            {
                rb.ApplyForces(step, s_Gravity);
            }

            int substeps = SubstepCount(bodies, colliders, attached, step);
            float dt = step / substeps;

            Dictionary<long, Collider[]> triggers = new Dictionary<long, Collider[]>();
            Dictionary<long, ContactRecord> contacts = new Dictionary<long, ContactRecord>();

            for (int s = 0; s < substeps; ++s)
            {
                foreach (Rigidbody rb in bodies)
                {
                    rb.Integrate(dt);
                }

                WorldShape[] shapes = new WorldShape[count];
                for (int i = 0; i < count; ++i)
                {
                    shapes[i] = colliders[i].GetWorldShape();
                }

                for (int i = 0; i < count; ++i)
                {
                    for (int j = i + 1; j < count; ++j)
                    {
                        Collider a = colliders[i];
                        Collider b = colliders[j];
                        Rigidbody rbA = attached[i];
                        Rigidbody rbB = attached[j];
                        if (rbA == null && rbB == null)
                        {
                            continue;
                        }
                        if ((object)rbA == (object)rbB || a.gameObject == b.gameObject)
                        {
                            continue;
                        }
                        bool isTrigger = a.isTrigger || b.isTrigger;
                        bool dynamicA = rbA != null && !rbA.isKinematic;
                        bool dynamicB = rbB != null && !rbB.isKinematic;
                        if (!isTrigger && !dynamicA && !dynamicB)
                        {
                            continue;
                        }
                        if (!AabbOverlap(shapes[i], shapes[j]))
                        {
                            continue;
                        }
                        Vector3 normal;
                        float depth;
                        Vector3 point;
                        if (!Contact(shapes[i], shapes[j], out normal, out depth, out point))
                        {
                            continue;
                        }
                        long key = PairKey(a, b);
                        if (isTrigger)
                        {
                            triggers[key] = new Collider[] { a, b };
                            continue;
                        }
                        Vector3 vA = rbA != null ? rbA.velocity : Vector3.zero;
                        Vector3 vB = rbB != null ? rbB.velocity : Vector3.zero;
                        if (!contacts.ContainsKey(key))
                        {
                            contacts[key] = new ContactRecord { A = a, B = b, Normal = normal, Point = point, Depth = depth, RelativeVelocity = vA - vB };
                        }
                        Respond(a, b, dynamicA ? rbA : null, dynamicB ? rbB : null, normal, depth);
                        if (dynamicA)
                        {
                            shapes[i] = a.GetWorldShape();
                        }
                        if (dynamicB)
                        {
                            shapes[j] = b.GetWorldShape();
                        }
                    }
                }
            }

            SendTriggerMessages(triggers);
            SendCollisionMessages(contacts);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            Vector3 origin = ray.origin;
            Vector3 dir = ray.direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in ActiveColliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0)
                {
                    continue;
                }
                // UseGlobal counts as Collide here, so triggers are always hit; Unity follows
                // Physics.queriesHitTriggers for UseGlobal.
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                float t;
                Vector3 normal;
                if (RayShape(origin, dir, c.GetWorldShape(), out t, out normal) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit(origin + dir * t, normal, t, c);
                    found = true;
                }
            }
            return found;
        }

        private static List<Rigidbody> ActiveBodies()
        {
            List<Rigidbody> result = new List<Rigidbody>();
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb != null && rb.gameObject != null && rb.gameObject.activeInHierarchy)
                {
                    result.Add(rb);
                }
            }
            return result;
        }

        private static List<Collider> ActiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        // Enough substeps that no moving body travels more than half its smallest size per substep.
        private static int SubstepCount(List<Rigidbody> bodies, List<Collider> colliders, Rigidbody[] attached, float step)
        {
            float worst = 1f;
            for (int i = 0; i < colliders.Count; ++i)
            {
                Rigidbody rb = attached[i];
                if (rb == null || rb.isKinematic || rb.isSleeping)
                {
                    continue;
                }
                Vector3 e = colliders[i].bounds.extents;
                float size = Mathf.Max(0.02f, Mathf.Min(e.x, Mathf.Min(e.y, e.z)));
                float ratio = rb.velocity.magnitude * step / size;
                if (ratio > worst)
                {
                    worst = ratio;
                }
            }
            return Mathf.Clamp(Mathf.CeilToInt(worst), 1, 16);
        }

        // Pairs are keyed by ids this class gives each collider the first time it sees it.
        private static int Id(Collider c)
        {
            int id;
            if (!s_Ids.TryGetValue(c, out id))
            {
                id = ++s_NextId;
                s_Ids[c] = id;
            }
            return id;
        }

        private static long PairKey(Collider a, Collider b)
        {
            int idA = Id(a);
            int idB = Id(b);
            int lo = Mathf.Min(idA, idB);
            int hi = Mathf.Max(idA, idB);
            return ((long)lo << 32) | (uint)hi;
        }

        private static void ForgetDestroyedIds()
        {
            List<Collider> dead = new List<Collider>();
            foreach (Collider c in s_Ids.Keys)
            {
                if (c == null)
                {
                    dead.Add(c);
                }
            }
            foreach (Collider c in dead)
            {
                s_Ids.Remove(c);
            }
        }

        // Pushes the dynamic bodies apart along the normal (which points from b to a) and removes
        // the approaching normal velocity, with a bounce and friction from the materials.
        private static void Respond(Collider a, Collider b, Rigidbody rbA, Rigidbody rbB, Vector3 normal, float depth)
        {
            float invA = rbA != null ? rbA.inverseMass : 0f;
            float invB = rbB != null ? rbB.inverseMass : 0f;
            float invSum = invA + invB;
            if (invSum <= 0f)
            {
                return;
            }
            if (rbA != null)
            {
                rbA.transform.position = rbA.transform.position + normal * (depth * invA / invSum);
            }
            if (rbB != null)
            {
                rbB.transform.position = rbB.transform.position - normal * (depth * invB / invSum);
            }

            Rigidbody fullA = a.attachedRigidbody;
            Rigidbody fullB = b.attachedRigidbody;
            Vector3 vA = fullA != null ? fullA.velocity : Vector3.zero;
            Vector3 vB = fullB != null ? fullB.velocity : Vector3.zero;
            Vector3 relative = vA - vB;
            float vn = Vector3.Dot(relative, normal);
            if (vn >= 0f)
            {
                return;
            }

            float bounciness;
            float friction;
            if (a.sharedMaterial == null && b.sharedMaterial == null)
            {
                // Unity's default material has bounciness 0, so two colliders without materials
                // bounce here and would not in Unity.
                bounciness = k_DefaultBounciness;
                friction = k_DefaultFriction;
            }
            else
            {
                bounciness = ((a.sharedMaterial != null ? a.sharedMaterial.bounciness : 0f) + (b.sharedMaterial != null ? b.sharedMaterial.bounciness : 0f)) * 0.5f;
                friction = ((a.sharedMaterial != null ? a.sharedMaterial.dynamicFriction : k_DefaultFriction) + (b.sharedMaterial != null ? b.sharedMaterial.dynamicFriction : k_DefaultFriction)) * 0.5f;
            }
            if (-vn < k_BounceThreshold)
            {
                bounciness = 0f;
            }

            float j = -(1f + bounciness) * vn / invSum;
            Vector3 impulse = normal * j;
            Vector3 tangent = relative - normal * vn;
            float tangentSpeed = tangent.magnitude;
            if (tangentSpeed > 1e-5f)
            {
                float jt = Mathf.Min(friction * j, tangentSpeed / invSum);
                impulse -= tangent / tangentSpeed * jt;
            }
            if (rbA != null)
            {
                rbA.velocity = rbA.velocity + impulse * invA;
            }
            if (rbB != null)
            {
                rbB.velocity = rbB.velocity - impulse * invB;
            }
        }

        private static void SendTriggerMessages(Dictionary<long, Collider[]> current)
        {
            Dictionary<long, Collider[]> previous = s_TriggerPairs;
            s_TriggerPairs = current;
            foreach (KeyValuePair<long, Collider[]> pair in previous)
            {
                if (current.ContainsKey(pair.Key))
                {
                    continue;
                }
                Collider a = pair.Value[0];
                Collider b = pair.Value[1];
                if (IsLive(a) && IsLive(b))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            }
            foreach (KeyValuePair<long, Collider[]> pair in new List<KeyValuePair<long, Collider[]>>(current))
            {
                string message = previous.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter";
                Collider a = pair.Value[0];
                Collider b = pair.Value[1];
                Send(a, message, b);
                Send(b, message, a);
            }
        }

        /// <summary>
        /// Only OnCollisionEnter is sent, once for each pair that was not touching in the previous
        /// step. Unity also sends OnCollisionStay while the pair keeps touching and OnCollisionExit
        /// when it parts, and this stub sends neither.
        /// </summary>
        private static void SendCollisionMessages(Dictionary<long, ContactRecord> current)
        {
            Dictionary<long, Collider[]> previous = s_CollisionPairs;
            s_CollisionPairs = new Dictionary<long, Collider[]>();
            foreach (KeyValuePair<long, ContactRecord> pair in current)
            {
                s_CollisionPairs[pair.Key] = new Collider[] { pair.Value.A, pair.Value.B };
            }
            foreach (KeyValuePair<long, ContactRecord> pair in current)
            {
                if (previous.ContainsKey(pair.Key))
                {
                    continue;
                }
                ContactRecord r = pair.Value;
                // Each side gets a single contact point; Unity can report several for one
                // collision.
                ContactPoint[] forA = { new ContactPoint(r.Point, r.Normal, r.A, r.B, -r.Depth) };
                ContactPoint[] forB = { new ContactPoint(r.Point, -r.Normal, r.B, r.A, -r.Depth) };
                Send(r.A, "OnCollisionEnter", new Collision(r.B, r.RelativeVelocity, forA));
                Send(r.B, "OnCollisionEnter", new Collision(r.A, -r.RelativeVelocity, forB));
            }
        }

        private static bool IsLive(Collider c)
        {
            return c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
        }

        // Like Unity, the message goes to the collider's object and to its rigidbody's object.
        private static void Send(Collider c, string message, object arg)
        {
            if (c == null || c.gameObject == null)
            {
                return;
            }
            GameObject target = c.gameObject;
            Rigidbody rb = c.attachedRigidbody;
            target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != null && rb.gameObject != target)
            {
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool AabbOverlap(WorldShape a, WorldShape b)
        {
            return a.Min.x <= b.Max.x && a.Max.x >= b.Min.x
                && a.Min.y <= b.Max.y && a.Max.y >= b.Min.y
                && a.Min.z <= b.Max.z && a.Max.z >= b.Min.z;
        }

        // Overlap test; normal points from b toward a; point is where the surfaces meet.
        private static bool Contact(WorldShape a, WorldShape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            if (a.IsBox && b.IsBox)
            {
                return BoxBox(a, b, out normal, out depth, out point);
            }
            if (!a.IsBox && !b.IsBox)
            {
                return RoundedRounded(a, b, out normal, out depth, out point);
            }
            if (b.IsBox)
            {
                return RoundedBox(a, b, out normal, out depth, out point);
            }
            bool hit = RoundedBox(b, a, out normal, out depth, out point);
            normal = -normal;
            return hit;
        }

        private static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            if (len2 <= 1e-12f)
            {
                return a;
            }
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        private static Vector3 ToBoxLocal(WorldShape box, Vector3 p)
        {
            Vector3 d = p - box.Center;
            return new Vector3(Vector3.Dot(d, box.AxisX), Vector3.Dot(d, box.AxisY), Vector3.Dot(d, box.AxisZ));
        }

        private static Vector3 FromBoxLocal(WorldShape box, Vector3 l)
        {
            return box.Center + box.AxisX * l.x + box.AxisY * l.y + box.AxisZ * l.z;
        }

        private static Vector3 ClosestOnBox(WorldShape box, Vector3 p)
        {
            Vector3 l = ToBoxLocal(box, p);
            l = new Vector3(Mathf.Clamp(l.x, -box.Half.x, box.Half.x), Mathf.Clamp(l.y, -box.Half.y, box.Half.y), Mathf.Clamp(l.z, -box.Half.z, box.Half.z));
            return FromBoxLocal(box, l);
        }

        private static bool RoundedRounded(WorldShape a, WorldShape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 q = (b.A + b.B) * 0.5f;
            Vector3 p = ClosestOnSegment(a.A, a.B, q);
            for (int k = 0; k < 4; ++k)
            {
                q = ClosestOnSegment(b.A, b.B, p);
                p = ClosestOnSegment(a.A, a.B, q);
            }
            Vector3 d = p - q;
            float dist = d.magnitude;
            float radii = a.Radius + b.Radius;
            normal = dist > 1e-6f ? d / dist : Vector3.up;
            depth = radii - dist;
            point = q + normal * b.Radius;
            return dist < radii;
        }

        // a is rounded, box is the box; normal points from the box toward a.
        private static bool RoundedBox(WorldShape a, WorldShape box, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 p = (a.A + a.B) * 0.5f;
            Vector3 q = ClosestOnBox(box, p);
            for (int k = 0; k < 4; ++k)
            {
                p = ClosestOnSegment(a.A, a.B, q);
                q = ClosestOnBox(box, p);
            }
            Vector3 d = p - q;
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                normal = d / dist;
                depth = a.Radius - dist;
                point = q;
                return dist < a.Radius;
            }
            // The core point is inside the box: leave through the nearest face.
            Vector3 l = ToBoxLocal(box, p);
            float dx = box.Half.x - Mathf.Abs(l.x);
            float dy = box.Half.y - Mathf.Abs(l.y);
            float dz = box.Half.z - Mathf.Abs(l.z);
            float inside;
            if (dx <= dy && dx <= dz)
            {
                normal = box.AxisX * (l.x >= 0f ? 1f : -1f);
                inside = dx;
            }
            else if (dy <= dz)
            {
                normal = box.AxisY * (l.y >= 0f ? 1f : -1f);
                inside = dy;
            }
            else
            {
                normal = box.AxisZ * (l.z >= 0f ? 1f : -1f);
                inside = dz;
            }
            depth = a.Radius + inside;
            point = p + normal * inside;
            return true;
        }

        // Boxes are compared by their world AABBs.
        private static bool BoxBox(WorldShape a, WorldShape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            // A rotated box's AABB is larger than the box itself. Rotated boxes can therefore
            // touch here, and be pushed apart along a world axis, while Unity, which tests the
            // boxes themselves, still sees a gap.
            float ox = Mathf.Min(a.Max.x, b.Max.x) - Mathf.Max(a.Min.x, b.Min.x);
            float oy = Mathf.Min(a.Max.y, b.Max.y) - Mathf.Max(a.Min.y, b.Min.y);
            float oz = Mathf.Min(a.Max.z, b.Max.z) - Mathf.Max(a.Min.z, b.Min.z);
            Vector3 lo = Vector3.Max(a.Min, b.Min);
            Vector3 hi = Vector3.Min(a.Max, b.Max);
            point = (lo + hi) * 0.5f;
            Vector3 delta = a.Center - b.Center;
            if (ox <= oy && ox <= oz)
            {
                normal = new Vector3(delta.x >= 0f ? 1f : -1f, 0f, 0f);
                depth = ox;
            }
            else if (oy <= oz)
            {
                normal = new Vector3(0f, delta.y >= 0f ? 1f : -1f, 0f);
                depth = oy;
            }
            else
            {
                normal = new Vector3(0f, 0f, delta.z >= 0f ? 1f : -1f);
                depth = oz;
            }
            return ox > 0f && oy > 0f && oz > 0f;
        }

        // Ray (unit direction) against a shape, from outside only, as Unity does.
        private static bool RayShape(Vector3 origin, Vector3 dir, WorldShape shape, out float t, out Vector3 normal)
        {
            if (shape.IsBox)
            {
                return RayBox(origin, dir, shape, out t, out normal);
            }
            // Sphere centred on the point of the core segment nearest the ray.
            Vector3 c = ClosestOnSegment(shape.A, shape.B, origin);
            for (int k = 0; k < 6; ++k)
            {
                float along = Mathf.Max(0f, Vector3.Dot(c - origin, dir));
                c = ClosestOnSegment(shape.A, shape.B, origin + dir * along);
            }
            return RaySphere(origin, dir, c, shape.Radius, out t, out normal);
        }

        private static bool RaySphere(Vector3 origin, Vector3 dir, Vector3 center, float radius, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Vector3 oc = origin - center;
            float b = Vector3.Dot(oc, dir);
            float c = Vector3.Dot(oc, oc) - radius * radius;
            if (c <= 0f)
            {
                return false;
            }
            float disc = b * b - c;
            if (b > 0f || disc < 0f)
            {
                return false;
            }
            t = -b - Mathf.Sqrt(disc);
            normal = (origin + dir * t - center) / radius;
            return true;
        }

        private static bool RayBox(Vector3 origin, Vector3 dir, WorldShape box, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Vector3 o = ToBoxLocal(box, origin);
            Vector3 d = new Vector3(Vector3.Dot(dir, box.AxisX), Vector3.Dot(dir, box.AxisY), Vector3.Dot(dir, box.AxisZ));
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int enterAxis = -1;
            float enterSign = 0f;
            for (int axis = 0; axis < 3; ++axis)
            {
                float oa = o[axis];
                float da = d[axis];
                float h = box.Half[axis];
                if (Mathf.Abs(da) < 1e-9f)
                {
                    if (oa < -h || oa > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h - oa) / da;
                float t2 = (h - oa) / da;
                float near = Mathf.Min(t1, t2);
                float far = Mathf.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    enterAxis = axis;
                    enterSign = da > 0f ? -1f : 1f;
                }
                tExit = Mathf.Min(tExit, far);
            }
            if (enterAxis < 0 || tEnter < 0f || tEnter > tExit)
            {
                return false;
            }
            t = tEnter;
            normal = (enterAxis == 0 ? box.AxisX : enterAxis == 1 ? box.AxisY : box.AxisZ) * enterSign;
            return true;
        }
    }
}
