/*
 * Plays a wall defender's reactions to the ball through an Animator. A ball collision fires the
 * hit trigger, unless a cooldown is still running or the hit state is already current. While the
 * ball stays inside a trigger collider, its position is flattened into the referential's
 * horizontal plane, drawn with its distance and yaw, and passed as a distance float before the
 * look-at trigger fires. Animator hashes are computed once in Awake and used by both reactions.
 */
using LorriTra.Diagnostics;
using System.Diagnostics;
using UnityEngine;

namespace LorriTra.FootDuel
{
    /// <summary>
    /// Wall Defender Agent.
    /// Behaviour :
    /// - "Idle" state AnimationLoop
    /// - Transition to "Hit" "Ball-Goal-KeeperHit" whenever Ball collides
    /// - "LookAt"
    /// </summary>
    public class UnitySimpleDefenderWallAgent : MonoBehaviour
    {
        [SerializeField, Header("Animation")]
        Animator m_Animator = null;

        [SerializeField]
        string m_HitStateName = "Hit";

        [SerializeField]
        int m_HitStateLayer = 0;

        [SerializeField]
        string m_HitTriggerName = "Hit";

        [SerializeField]
        string m_LookAtTriggerName = "LookAt";

        [SerializeField]
        string m_LookAtStateName = "LookAt";

        [SerializeField]
        int m_LookAtStateLayer = 0;

        [SerializeField]
        string m_Distance2BallFloatPropertyName = null;

        /// <summary>
        /// In milliseconds; scaled to seconds before it is compared against Time.time.
        /// </summary>
        [SerializeField, Header("Ball Hit")]
        int m_HitAnimationCoolDown = 500;

        /// <summary>
        /// Only its radius is read, and only to size the gizmo lines.
        /// </summary>
        [SerializeField, Header("Ball Look At")]
        SphereCollider m_BallLookAtSensor = null;

        /// <summary>
        /// These angles are read only by the gizmo drawing, which turns them about the
        /// referential's up axis from its forward direction.
        /// </summary>
        [SerializeField, Range(0, 360)]
        float m_FromAngle = 45.0f;

        [SerializeField, Range(0, 360)]
        float m_ToAngle = 315.0f;

        [SerializeField]
        Transform m_Referential = null;

        [SerializeField]
        int m_LookAtAnimationCoolDown = 3000;

        [SerializeField, TagField, Header("Ball Detection")]
        string m_BallTag = "Ball";


        /// <summary>
        /// Starts at float.MinValue so the first cooldown check always passes.
        /// </summary>
        float m_LastHitAnimationPlay = float.MinValue;
        int m_AnimatorHash_HitState = 0;
        int m_AnimatorHash_HitTrigger = 0;
        private bool IsHitAnimationPlaying
        {
            get
            {
                // Reads true while the cooldown is still running or the hit state is the current
                // one on its layer; either condition is enough.
                return Time.time < m_LastHitAnimationPlay + m_HitAnimationCoolDown * 0.001f || m_Animator.GetCurrentAnimatorStateInfo(m_HitStateLayer).fullPathHash == m_AnimatorHash_HitState;
            }
        }

        float m_LastLookAtAnimationPlay = float.MinValue;
        int m_AnimatorHash_LookAtState = 0;
        int m_AnimatorHash_LookAtTrigger = 0;
        int m_AnimatorHash_Distance2BallProperty = 0;
        private bool IsLookAtAnimationPlaying
        {
            get
            {
                return Time.time > m_LastLookAtAnimationPlay + m_LookAtAnimationCoolDown && m_Animator.GetCurrentAnimatorStateInfo(m_LookAtStateLayer).fullPathHash == m_AnimatorHash_LookAtState;
            }

        }

        /// <summary>
        /// String names are hashed once here so the per-collision and per-frame calls avoid string
        /// lookups; changing a name at runtime needs these hashes recomputed.
        /// </summary>
        private void Awake()
        {
            m_AnimatorHash_HitState = Animator.StringToHash(m_HitStateName);
            m_AnimatorHash_HitTrigger = Animator.StringToHash(m_HitTriggerName);
            m_AnimatorHash_LookAtState = Animator.StringToHash(m_LookAtStateName);
            m_AnimatorHash_LookAtTrigger = Animator.StringToHash(m_LookAtTriggerName);
            m_AnimatorHash_Distance2BallProperty = Animator.StringToHash(m_Distance2BallFloatPropertyName);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Example: with the 500 ms cooldown, a hit at 10.0 s blocks another at 10.3 s, while
            // one at 10.6 s passes if the hit state is not current.
            if (collision.gameObject.tag == m_BallTag && m_Animator.isActiveAndEnabled && !IsHitAnimationPlaying)
            {
                m_Animator.SetTrigger(m_AnimatorHash_HitTrigger);
                m_LastHitAnimationPlay = Time.time;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (other.gameObject.tag != m_BallTag || m_Referential == null)
            {
                return;
            }

            // Localize Ball into Wall referential
            // Filter about Z axis
            Vector3 localizedBallPos = m_Referential.InverseTransformPoint(other.transform.position);
            // Removing the part along local up keeps only the horizontal offset, so the ball's
            // height does not change the distance or angle.
            Vector3 ballPosInXZPlane = localizedBallPos - Vector3.Project(localizedBallPos, Vector3.up);
            // This return also avoids dividing by a zero magnitude just below.
            if (ballPosInXZPlane == Vector3.zero)
            {
                // Ball on the goalie ... no need to go further
                return;
            }


            float distance2Ball = ballPosInXZPlane.magnitude;
            Vector3 dirBall = ballPosInXZPlane / distance2Ball;
            // Acos of the forward component gives 0 to π radians; the sign of x marks the side.
            // Example: local (1, 0, 1) gives direction (0.707, 0, 0.707), acos 0.785, signed
            // +0.785.
            float yawAngle = Mathf.Acos(dirBall.z);
            float signedYaw = Mathf.Sign(dirBall.x) * yawAngle;

            // Converts the flattened offset back to world space, so the debug line lies at the
            // referential's height.
            Vector3 globalBall = m_Referential.TransformPoint(ballPosInXZPlane);
            LorriTra.Diagnostics.DebugService.DrawLine(this, GetType().Name, m_Referential.position, globalBall, Color.red, 0);
            LorriTra.Diagnostics.DebugService.DrawTextAt(this, GetType().Name, globalBall, string.Format("Angle: {0:F1}', Distance: {1:F1}m", signedYaw, distance2Ball), Color.white, 20);


            // State is not allowed
            if (IsLookAtAnimationPlaying || m_Animator == null || !m_Animator.isActiveAndEnabled)
            {
                return;
            }

            // The distance is set before the trigger so the transition fired in this same step
            // reads the current value.
            m_Animator.SetFloat(m_AnimatorHash_Distance2BallProperty, distance2Ball);
            m_Animator.SetTrigger(m_AnimatorHash_LookAtTrigger);

        }

        /// <summary>
        /// The Conditional attribute removes calls to this method from builds without the DEBUG
        /// symbol.
        /// </summary>
        [Conditional("DEBUG")]
        private void OnDrawGizmos()
        {
            if (m_Referential == null || m_BallLookAtSensor == null)
            {
                // no need for drawing window
                return;
            }
            Vector3 fromDir = Quaternion.Euler(0, m_FromAngle, 0) * Vector3.forward * m_BallLookAtSensor.radius;
            Vector3 globalFromDir = m_Referential.TransformPoint(fromDir);

            Vector3 toDir = Quaternion.Euler(0, m_ToAngle, 0) * Vector3.forward * m_BallLookAtSensor.radius;
            Vector3 globalToDir = m_Referential.TransformPoint(toDir);


            LorriTra.Diagnostics.DebugService.DrawLine(this, GetType().Name, m_Referential.position, globalFromDir, Color.green, 0);
            LorriTra.Diagnostics.DebugService.DrawLine(this, GetType().Name, m_Referential.position, globalToDir, Color.green, 0);
        }
    }
}
