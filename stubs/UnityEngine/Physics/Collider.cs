// Stand-in for Unity's Collider, SphereCollider, BoxCollider and CapsuleCollider: shapes in world space for Physics.
namespace UnityEngine
{
    // A collider's shape in world space: a rounded shape (a segment A-B swept by Radius; a sphere
    // has A == B) or an oriented box (Center, axes, Half extents), with its world AABB.
    internal struct WorldShape
    {
        public bool IsBox;
        public Vector3 A;
        public Vector3 B;
        public float Radius;
        public Vector3 Center;
        public Vector3 AxisX;
        public Vector3 AxisY;
        public Vector3 AxisZ;
        public Vector3 Half;
        public Vector3 Min;
        public Vector3 Max;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger = false;
        public PhysicMaterial sharedMaterial;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>
        /// This box is built from the shape even when the collider is disabled or its object is
        /// inactive; Unity returns an empty box at the origin in those cases.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                WorldShape s = GetWorldShape();
                return new Bounds((s.Min + s.Max) * 0.5f, s.Max - s.Min);
            }
        }

        internal abstract WorldShape GetWorldShape();

        internal static Vector3 AbsScale(Transform t)
        {
            Vector3 s = t.lossyScale;
            return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }

        internal static WorldShape Rounded(Vector3 a, Vector3 b, float radius)
        {
            WorldShape s = new WorldShape();
            s.A = a;
            s.B = b;
            s.Radius = radius;
            s.Center = (a + b) * 0.5f;
            Vector3 r = new Vector3(radius, radius, radius);
            s.Min = Vector3.Min(a, b) - r;
            s.Max = Vector3.Max(a, b) + r;
            return s;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override WorldShape GetWorldShape()
        {
            Vector3 scale = AbsScale(transform);
            float r = radius * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
            Vector3 c = transform.TransformPoint(center);
            return Rounded(c, c, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        // 0 = X axis, 1 = Y axis, 2 = Z axis.
        public int direction = 1;

        internal override WorldShape GetWorldShape()
        {
            Transform t = transform;
            Vector3 scale = AbsScale(t);
            Vector3 axis;
            float axisScale;
            float radiusScale;
            if (direction == 0)
            {
                axis = t.right;
                axisScale = scale.x;
                radiusScale = Mathf.Max(scale.y, scale.z);
            }
            else if (direction == 2)
            {
                axis = t.forward;
                axisScale = scale.z;
                radiusScale = Mathf.Max(scale.x, scale.y);
            }
            else
            {
                axis = t.up;
                axisScale = scale.y;
                radiusScale = Mathf.Max(scale.x, scale.z);
            }
            float r = radius * radiusScale;
            float halfSegment = Mathf.Max(0f, height * axisScale * 0.5f - r);
            Vector3 c = t.TransformPoint(center);
            return Rounded(c - axis * halfSegment, c + axis * halfSegment, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override WorldShape GetWorldShape()
        {
            Transform t = transform;
            Vector3 scale = AbsScale(t);
            WorldShape s = new WorldShape();
            s.IsBox = true;
            s.Center = t.TransformPoint(center);
            s.AxisX = t.right;
            s.AxisY = t.up;
            s.AxisZ = t.forward;
            s.Half = new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z) * 0.5f;
            Vector3 ext = new Vector3(
                Mathf.Abs(s.AxisX.x) * s.Half.x + Mathf.Abs(s.AxisY.x) * s.Half.y + Mathf.Abs(s.AxisZ.x) * s.Half.z,
                Mathf.Abs(s.AxisX.y) * s.Half.x + Mathf.Abs(s.AxisY.y) * s.Half.y + Mathf.Abs(s.AxisZ.y) * s.Half.z,
                Mathf.Abs(s.AxisX.z) * s.Half.x + Mathf.Abs(s.AxisY.z) * s.Half.y + Mathf.Abs(s.AxisZ.z) * s.Half.z);
            s.Min = s.Center - ext;
            s.Max = s.Center + ext;
            return s;
        }
    }
}
