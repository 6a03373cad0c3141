// Stand-in for Unity's NavMeshAgent: no navigation mesh here; the agent moves in a straight line on the
// horizontal plane toward its destination at its speed and acceleration, turning to face its motion.
namespace UnityEngine.AI
{
    /// <summary>
    /// Each Update eases velocity toward desiredVelocity by acceleration per second, shortens the
    /// step so it never passes the destination, and turns at most angularSpeed degrees per second.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;
        private bool m_HasPath;
        private Vector3 m_Velocity;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance = 0f;
        public bool isStopped = false;
        public bool updateRotation = true;

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool hasPath { get { return m_HasPath; } }
        /// <summary>
        /// pathPending is always false and isOnNavMesh always true in this stub, and SetDestination
        /// accepts any target, unlike Unity, which plans paths asynchronously and can fail.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return true; } }
        public Vector3 velocity { get { return m_Velocity; } }

        // Distance left on the horizontal plane; 0 without a path.
        public float remainingDistance
        {
            get
            {
                if (!m_HasPath)
                {
                    return 0f;
                }
                Vector3 d = m_Destination - transform.position;
                d.y = 0f;
                return d.magnitude;
            }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                float remaining = remainingDistance;
                if (!m_HasPath || isStopped || remaining <= Mathf.Max(stoppingDistance, 0.0001f))
                {
                    return Vector3.zero;
                }
                Vector3 d = m_Destination - transform.position;
                d.y = 0f;
                return d / remaining * speed;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
        }

        public void Stop()
        {
            isStopped = true;
        }

        public void Resume()
        {
            isStopped = false;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            if (isStopped)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            m_Velocity = Vector3.MoveTowards(m_Velocity, desiredVelocity, acceleration * dt);
            Vector3 step = m_Velocity * dt;
            float remaining = remainingDistance;
            if (m_HasPath && step.magnitude > remaining)
            {
                step = step.normalized * remaining;
            }
            transform.position = transform.position + step;
            if (updateRotation && m_Velocity.sqrMagnitude > 1e-6f)
            {
                Quaternion facing = Quaternion.LookRotation(m_Velocity, Vector3.up);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, facing, angularSpeed * dt);
            }
        }
    }
}
