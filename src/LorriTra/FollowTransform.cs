/*
 * Moves this object each frame to a point fixed in a target's local space and sets its rotation by
 * one of three modes. An Euler offset is applied after the mode.
 */
using UnityEngine;

namespace LorriTra
{
    public class FollowTransform : MonoBehaviour
    {
        #region Properties
        public Vector3 up
        {
            get { return m_Up; }
            set { m_Up = value; }
        }
        public Vector3 forward
        {
            get { return m_Forward; }
            set { m_Forward = value; }
        }
        #endregion

        #region Internal Types
        private enum RotationType
        {
            IgnoreXYRotation,
            KeepUp,
            ForwardAndUp,
        }
        #endregion

        #region Fields       
        private Transform m_Transform;

        [Header("Propertes")]
        [SerializeField]
        private Transform m_Target = null;
        [SerializeField]
        private RotationType m_RotationType = RotationType.IgnoreXYRotation;
        [SerializeField]
        private Vector3 m_RotationOffset = Vector3.zero;
        [SerializeField]
        private Vector3 m_PositionOffset = Vector3.zero;

        [SerializeField]
        private Vector3 m_Up = Vector3.zero;
        [SerializeField]
        private Vector3 m_Forward = Vector3.zero;
        #endregion

        #region Methods
        private void Awake()
        {
            m_Transform = transform;
        }
        private void Update()
        {
            // The offset is in the target's local space, so the target's rotation and scale apply
            // to it. With offset (0,1,0) and target scale 2, the object sits 2 units along the
            // target's up.
            m_Transform.position = m_Target.TransformPoint(m_PositionOffset);

            switch (m_RotationType)
            {
                case RotationType.IgnoreXYRotation:
                    Vector3 targetForward = m_Target.forward;
                    // Subtracting the vertical part of the target's forward leaves only its
                    // heading, so the target's pitch and roll are dropped.
                    targetForward -= Vector3.Project(targetForward, Vector3.up);
                    m_Transform.forward = targetForward;
                    break;

                case RotationType.KeepUp:
                    m_Transform.up = Vector3.up;
                    break;

                case RotationType.ForwardAndUp:
                    // This mode uses the up and forward vectors set through the public properties,
                    // not the target's orientation.
                    m_Transform.rotation = Quaternion.LookRotation(m_Forward, m_Up);
                    break;
                default:
                    break;
            }

            // Left-multiplying applies the offset about the parent's axes after the mode's
            // rotation. Because quaternion order matters, swapping the factors would give a
            // different result.
            m_Transform.localRotation = Quaternion.Euler(m_RotationOffset) * m_Transform.localRotation;
        }
        #endregion
    }
}
