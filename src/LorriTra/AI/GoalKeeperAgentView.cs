/*
 * Copies the goalkeeper agent's inspector settings into the wrapped GoalKeeperAgent instance each
 * time Unity finishes deserializing this component. Sensors and the motion controller come from
 * other view components, and the dive animations are rebuilt from a serialized key/value array
 * into the agent's dictionary. OnSetupControllerGet is separate from deserialization: it can later
 * replace the patrol path id with a value from setup metadata.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.AI
{
    /// <summary>
    /// Holds no runtime logic of its own; every setting lives on m_Instance once OnAfterDeserialize
    /// has run.
    /// </summary>
    public class GoalKeeperAgentView : AgentViewBase<GoalKeeperAgent>, ISerializationCallbackReceiver, ISetupControllerGetHandler
    {
        [SerializeField, Header("Agent Properties")]
        private string[] m_ActionZoneNames = new string[] { "low-left", "mid-left", "top-left", "top", "mid", "top-right", "mid-right", "low-right" };

        [SerializeField]
        private MultiTagSensorViewBase m_TagSensors = null;

        [SerializeField]
        private string m_BallTag = "ball";

        [SerializeField]
        private GoalKeeperMotionControllerView m_GoalKeeperMotionController = null;

        [SerializeField, Header("Prediction")]
        private int m_BallSimulationStepCount = 10;

        [SerializeField]
        private float m_BallSimulationStepDuration = 0.1f;

        [SerializeField]
        private LayerMask m_BallSimulationLayerMask = 0;

        [SerializeField, Header("Side Orientation")]
        private Vector3 m_SideOrientation = Vector3.forward;

        [SerializeField, Header("Stop Ball")]
        private int m_CanStopXBall = 1;

        [SerializeField]
        private _DiveAnimations[] m_DiveAnimations = new _DiveAnimations[0];

        [SerializeField, Header("Context")]
        private string m_ContextLookupId = "Default";

        [SerializeField]
        private string m_LookUpLookAtTransformId = null;

        [SerializeField, Header("Patrol")]
        private string m_PatrolPathLookupId = null;

        [SerializeField]
        private float m_DistanceToReachWaypoint = 0.0f;

        [SerializeField]
        private PatrolLoopMode m_CurrentPatrolLoopMode = PatrolLoopMode.Boomerang;

        [SerializeField]
        private float m_PatrolDefaultVelocity = 1.0f;

        [SerializeField, Range(0.0f, 1.0f)]
        private float m_ChangeDirectionDefaultProbability = 0.0f;

        [SerializeField]
        private string m_IdleDefaultStance = "Idle";

        [SerializeField]
        private int m_IdleDefaultDuration = 1000;

        [SerializeField]
        private string m_MetadataKeyForPatrolPath = null;

        [SerializeField, Header("Debug")]
        private int m_DebugSimulationDuration = 1000;

        [SerializeField]
        private float m_DebugFoundBallRadius = 1.0f;

        [SerializeField]
        private int m_DebugFoundBallDuration = 1000;

        /// <summary>
        /// Runs after every deserialization, including inspector edits, so the agent always mirrors
        /// the current serialized values; nested view references are unwrapped here rather than
        /// passed as components.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_Instance.ActionZoneNames = m_ActionZoneNames;
            // An empty sensor or motion-controller slot gives the agent null instead of throwing.
            m_Instance.TagSensors = m_TagSensors == null ? null : m_TagSensors.Sensors;
            m_Instance.BallTag = m_BallTag;
            m_Instance.MotionController = m_GoalKeeperMotionController == null ? null : m_GoalKeeperMotionController.MotionController;
            m_Instance.BallSimulationStepCount = m_BallSimulationStepCount;
            m_Instance.BallSimulationStepDuration = m_BallSimulationStepDuration;
            // The agent takes the raw integer bitmask, not the LayerMask wrapper.
            m_Instance.BallSimulationLayerMask = m_BallSimulationLayerMask.value;
            m_Instance.CanStopXBall = m_CanStopXBall;
            m_Instance.ContextLookupId = m_ContextLookupId;
            m_Instance.LookUpLookAtTransformId = m_LookUpLookAtTransformId;
            m_Instance.SideOrientation = m_SideOrientation;
            m_Instance.PatrolPathLookupId = m_PatrolPathLookupId;
            m_Instance.DistanceToReachWaypoint = m_DistanceToReachWaypoint;
            // A new PatrolBehaviour is built on each call, so default patrol values are reset to
            // the inspector values every time.
            m_Instance.PatrolBehaviour = new PatrolBehaviour() {
                IdleStance = m_IdleDefaultStance,
                IdleDuration = m_IdleDefaultDuration,
                CurrentPatrolLoopMode = m_CurrentPatrolLoopMode,
                PatrolVelocity = m_PatrolDefaultVelocity,
                ChangeDirectionProbability = m_ChangeDirectionDefaultProbability
            };
            // The existing dictionary is reused and cleared, so entries removed from the inspector
            // array do not remain.
            m_Instance.DiveAnimations = m_Instance.DiveAnimations ?? new Dictionary<string, StopBallActionClass._DiveAnimation>();
            m_Instance.DiveAnimations.Clear();

            if (m_DiveAnimations != null)
            {
                for (int i = 0; i < m_DiveAnimations.Length; ++i)
                {
                    // The indexer is used instead of Add, so a repeated key does not throw; the
                    // later array entry wins.
                    m_Instance.DiveAnimations[m_DiveAnimations[i].key] = m_DiveAnimations[i].value;
                }
            }

            m_Instance.DebugSimulationDuration = m_DebugSimulationDuration;
            m_Instance.DebugFoundBallDuration = m_DebugFoundBallDuration;
            m_Instance.DebugFoundBallRadius = m_DebugFoundBallRadius;
            m_Instance.DebugObject = this;
        }

        public void OnBeforeSerialize()
        {
           
        }

        /// <summary>
        /// Only overrides the patrol path when a metadata key is configured and the metadata holds
        /// it; otherwise the inspector value stays.
        /// </summary>
        public void OnSetupControllerGet(string tag, Dictionary<string, string> metadatas)
        {
            if (metadatas != null && !string.IsNullOrEmpty(m_MetadataKeyForPatrolPath) && metadatas.ContainsKey(m_MetadataKeyForPatrolPath))
            {
                m_Instance.PatrolPathLookupId = metadatas[m_MetadataKeyForPatrolPath];
            }
        }

        /// <summary>
        /// Unity cannot serialize a Dictionary, so dive animations are stored as this key/value
        /// pair array and converted in OnAfterDeserialize.
        /// </summary>
        [Serializable]
        private struct _DiveAnimations
        {
            public string key;
            public StopBallActionClass._DiveAnimation value;
        }
    }
}
