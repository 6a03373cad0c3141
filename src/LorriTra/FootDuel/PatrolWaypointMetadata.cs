/*
 * Attaches one patrol behaviour to a waypoint under the key "Patrol" and fills it from inspector
 * fields, each of which has its own override toggle. After deserialization, every field whose
 * toggle is off is set to null on the behaviour, so only overridden values are present. When the
 * DEBUG symbol is defined, the behaviour's text form is drawn at the waypoint.
 */
using LorriTra.AI;
using LorriTra.AI.Internal;
using LorriTra.Diagnostics;
using System.Diagnostics;
using UnityEngine;

namespace LorriTra.FootDuel
{
    public class PatrolWaypointMetadata : UnityWaypointMetadataBase, ISerializationCallbackReceiver
    {
        [SerializeField]
        [Header("Patrol")]
        bool m_OverridePatrolVelocity = false;
        [SerializeField]
        float m_PatrolVelocity = 1f;

        [SerializeField]
        bool m_OverrideChangeDirectionProbability = false;
        [Range(0, 1)]
        [SerializeField]
        float m_ChangeDirectionProbability = 0;

        [SerializeField]
        bool m_OverrideCurrentPatrolLoopMode = false;
        [SerializeField]
        PatrolLoopMode m_CurrentPatrolLoopMode = PatrolLoopMode.Endless;

        [SerializeField]
        [Header("Idle")]
        bool m_OverrideIdleStance = false;
        [SerializeField]
        string m_IdleStance = "Idle";

        [SerializeField]
        bool m_OverrideIdleDuration = false;
        [SerializeField]
        int m_IdleDuration = 1000;

        /// <summary>
        /// Created once and handed to each waypoint passed in, so those waypoints share this object
        /// and see later deserialization updates.
        /// </summary>
        PatrolBehaviour m_Instance = new PatrolBehaviour();

        public void OnAfterDeserialize()
        {
            // Example: with the probability toggle off, ChangeDirectionProbability becomes null
            // even if the slider shows 0.5.
            m_Instance.ChangeDirectionProbability = m_OverrideChangeDirectionProbability ? (float?)m_ChangeDirectionProbability : default(float?);
            m_Instance.CurrentPatrolLoopMode = m_OverrideCurrentPatrolLoopMode ? (PatrolLoopMode?)m_CurrentPatrolLoopMode : default(PatrolLoopMode?);
            m_Instance.IdleDuration = m_OverrideIdleDuration ? (int?)m_IdleDuration : default(int?);
            m_Instance.IdleStance = m_OverrideIdleStance ? m_IdleStance : null;
            m_Instance.PatrolVelocity = m_OverridePatrolVelocity ? (float?)m_PatrolVelocity : default(float?);
        }

        public void OnBeforeSerialize() { }


        [Conditional("DEBUG")]
        void OnDrawGizmos()
        {
            var text = m_Instance.ToString();
            DebugService.DrawTextAt(gameObject, "PatrolWaypointMetadata", transform.position, text, Color.white);
        }

        public override void SetWaypointMetadata(IWaypoint waypoint)
        {
            waypoint.SetMetadata("Patrol", m_Instance);
        }
    }
}
