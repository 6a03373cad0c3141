// Stand-in for Unity's Collision and ContactPoint: what one side of a contact sees of the other.
namespace UnityEngine
{
    public struct ContactPoint
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private Collider m_ThisCollider;
        private Collider m_OtherCollider;
        private float m_Separation;

        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            m_Point = point;
            m_Normal = normal;
            m_ThisCollider = thisCollider;
            m_OtherCollider = otherCollider;
            m_Separation = separation;
        }

        public Vector3 point { get { return m_Point; } }
        // Points from the other collider toward this one.
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_ThisCollider; } }
        public Collider otherCollider { get { return m_OtherCollider; } }
        public float separation { get { return m_Separation; } }
    }

    public class Collision
    {
        private Collider m_Collider;
        private Vector3 m_RelativeVelocity;
        private ContactPoint[] m_Contacts;

        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            m_Collider = other;
            m_RelativeVelocity = relativeVelocity;
            m_Contacts = contacts;
        }

        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// This is the collider's own object; Unity returns the attached rigidbody's object when
        /// there is one, as transform below does.
        /// </summary>
        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }

        public Transform transform
        {
            get
            {
                Rigidbody rb = rigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }

        // This body's velocity minus the other's, at the moment of the hit.
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
        /// <summary>
        /// This returns the stored array itself; Unity builds a new array on each read.
        /// </summary>
        public ContactPoint[] contacts { get { return m_Contacts; } }
        public int contactCount { get { return m_Contacts.Length; } }

        public ContactPoint GetContact(int index)
        {
            return m_Contacts[index];
        }
    }
}
