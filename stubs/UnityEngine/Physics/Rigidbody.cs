// Stand-in for Unity's Rigidbody: plain integration of gravity, forces, drag, velocity and angular velocity.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;
        private Vector3 m_Acceleration;
        private Vector3 m_AngularAcceleration;
        private bool m_IsSleeping;

        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic = false;
        public float maxAngularVelocity = 7f;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; m_IsSleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; m_IsSleeping = false; }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        internal float inverseMass
        {
            get { return (isKinematic || mass <= 0f) ? 0f : 1f / mass; }
        }

        public void Sleep()
        {
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
            m_Acceleration = Vector3.zero;
            m_AngularAcceleration = Vector3.zero;
            m_IsSleeping = true;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Kinematic bodies are not skipped: Impulse and VelocityChange still change velocity,
            // and the body wakes; in Unity forces have no effect on a kinematic body.
            m_IsSleeping = false;
            float invMass = mass > 0f ? 1f / mass : 0f;
            switch (mode)
            {
                case ForceMode.Force:
                    m_Acceleration += force * invMass;
                    break;
                case ForceMode.Acceleration:
                    m_Acceleration += force;
                    break;
                case ForceMode.Impulse:
                    m_Velocity += force * invMass;
                    break;
                case ForceMode.VelocityChange:
                    m_Velocity += force;
                    break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            Vector3 torque = Vector3.Cross(position - transform.position, force);
            // One scalar inertia of a solid sphere, 0.4 times mass times r squared with r from
            // InertiaRadius, stands for the whole body; Unity uses a per-axis inertia tensor built
            // from all attached colliders.
            float invInertia = 1f / Mathf.Max(0.0001f, mass * 0.4f * InertiaRadius() * InertiaRadius());
            switch (mode)
            {
                case ForceMode.Force:
                    m_AngularAcceleration += torque * invInertia;
                    break;
                case ForceMode.Acceleration:
                    m_AngularAcceleration += torque * invInertia * mass;
                    break;
                case ForceMode.Impulse:
                    m_AngularVelocity += torque * invInertia;
                    break;
                case ForceMode.VelocityChange:
                    m_AngularVelocity += torque * invInertia * mass;
                    break;
            }
        }

        // Radius used for a sphere-like inertia: the half-size of the body's first collider.
        private float InertiaRadius()
        {
            Collider c = GetComponentInChildren<Collider>();
            if (c == null)
            {
                return 0.5f;
            }
            Vector3 e = c.bounds.extents;
            return Mathf.Max(0.01f, Mathf.Max(e.x, Mathf.Max(e.y, e.z)));
        }

        // Advances velocity by gravity, accumulated forces and drag over dt (positions move in Integrate).
        internal void ApplyForces(float dt, Vector3 gravity)
        {
            if (m_IsSleeping || isKinematic)
            {
                m_Acceleration = Vector3.zero;
                m_AngularAcceleration = Vector3.zero;
                return;
            }
            Vector3 acceleration = m_Acceleration;
            if (useGravity)
            {
                acceleration += gravity;
            }
            m_Velocity += acceleration * dt;
            m_Velocity *= Mathf.Clamp01(1f - drag * dt);
            m_AngularVelocity += m_AngularAcceleration * dt;
            m_AngularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (m_AngularVelocity.magnitude > maxAngularVelocity)
            {
                m_AngularVelocity = m_AngularVelocity.normalized * maxAngularVelocity;
            }
            m_Acceleration = Vector3.zero;
            m_AngularAcceleration = Vector3.zero;
        }

        // Moves the transform by the current velocities over dt.
        internal void Integrate(float dt)
        {
            if (m_IsSleeping || isKinematic)
            {
                return;
            }
            Transform t = transform;
            t.position = t.position + m_Velocity * dt;
            float speed = m_AngularVelocity.magnitude;
            if (speed > 0f)
            {
                Quaternion delta = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed);
                t.rotation = delta * t.rotation;
            }
        }

        internal bool isSleeping
        {
            get { return m_IsSleeping; }
        }
    }
}
