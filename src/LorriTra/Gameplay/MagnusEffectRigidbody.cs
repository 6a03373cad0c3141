/*
 * Applies the MagnusEffect to the attached Rigidbody on every physics step. It uses the
 * rigidbody's velocity and angular velocity and the radius of a SphereCollider on the same object.
 * Inspector curves and the factor reach the effect only through OnAfterDeserialize. Awake caches
 * the components and sets the angular velocity cap.
 */
using UnityEngine;

namespace LorriTra.Gameplay{
    [RequireComponent(typeof(Rigidbody))]
    public class MagnusEffectRigidbody : MonoBehaviour, ISerializationCallbackReceiver {
        // Type of multiplication.
        [Header("Magnus Effect")]
        [SerializeField]
        private CurveData m_AngularVelocityMagnitudeFactor = new CurveData();
        [SerializeField]
        private CurveData m_LinearVelocityMagnitudeFactor = new CurveData();
        [SerializeField]
        private float m_Factor = 1;

        [Header("Rigidbody")]
        [SerializeField]
        private float m_MaxAngularVelocity = 100;

        [Header("Debug")]

        [SerializeField]
        private bool m_DebugShow = false;
        [SerializeField]
        private float m_DebugHeight = 1;
        [SerializeField]
        private int m_DebugDuration = 0;

        private Rigidbody m_Rigidbody;
        private SphereCollider m_SphereCollider;

        private MagnusEffect m_Effect = new MagnusEffect();
        public MagnusEffect Instance => m_Effect;

        /// <summary>
        /// Without a SphereCollider the radius is 0, and since the force scales with its square, no
        /// force is added.
        /// </summary>
        public float GetCylinderRadius() {
            if ( m_SphereCollider != null ) {
                return m_SphereCollider.radius;
            }

            return 0;
        }

        /// <summary>
        /// Runs after Unity loads serialized values and copies them into m_Effect. These three
        /// values, if set through Instance at runtime, are replaced the next time this runs.
        /// </summary>
        public void OnAfterDeserialize() {
            m_Effect.AngularVelocityMagnitudeFactor = m_AngularVelocityMagnitudeFactor;
            m_Effect.LinearVelocityMagnitudeFactor = m_LinearVelocityMagnitudeFactor;
            m_Effect.Factor = m_Factor;
        }

        public void OnBeforeSerialize() {
        }

        private void Awake() {
            m_Rigidbody = GetComponent<Rigidbody>();
            // This cap bounds the spin that the rigidbody can reach, and so bounds the spin fed
            // into the effect.
            m_Rigidbody.maxAngularVelocity = m_MaxAngularVelocity;

            m_SphereCollider = GetComponent<SphereCollider>();
        }

        private void FixedUpdate() {
            var radius = GetCylinderRadius();
            var finalForce = m_Effect.ComputeMagnusEffect( m_Rigidbody.velocity, m_Rigidbody.angularVelocity, radius );

            m_Rigidbody.AddForce( finalForce );
        }
    }
}
