/*
 * Exposes a GoalKickTargetEvaluator as a MonoBehaviour so scenes can configure and find it. The
 * evaluator object is created once with the component. After each deserialization, the scene
 * references that are set, the lookup names, the per-zone curve tables and the debug flags are
 * copied into it. The same object is returned both as the view's Evaluator and as the context
 * injection instance, so any object set up through either route reaches the same evaluator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// Lets callers reach an evaluator through a component reference without knowing the concrete
    /// view type.
    /// </summary>
    public abstract class IPositionTargetEvaluatorViewBase : MonoBehaviour
    {
        public abstract IPositionTargetEvaluator Evaluator { get; }
    }

    /// <summary>
    /// Evaluate target for goal kick target from all scene context values
    /// - GoalZonesSensor : to detect current zone and filter positions to shoot at
    /// - GoalLeft & GoalRightTransform : localize goal shooting zone
    /// - ShooterTransform : localize shooter
    /// Target computed :
    /// - Middle position of selected GoalShootingZone (random)
    /// And if ball defined target is shift to ball position.
    /// </summary>
    public class GoalKickTargetEvaluatorView : IPositionTargetEvaluatorViewBase, ISerializationCallbackReceiver, IContextObjectInjection
    {
        [SerializeField, Header("Properties")]
        GoalZonesSensorView m_GoalZoneSensor = null;

        [SerializeField]
        string m_GoalZonesSensor_Name = string.Empty;


        [SerializeField]
        Rigidbody m_BallRigidbody = null;

        [SerializeField]
        string m_BallRigidbody_Name = string.Empty;

        [SerializeField]
        Transform m_GoalLeftTransform = null;

        [SerializeField]
        string m_GoalLeftTransform_Name = string.Empty;

        [SerializeField]
        Transform m_GoalRightTransform = null;

        [SerializeField]
        string m_GoalRightTransform_Name = string.Empty;

        [SerializeField]
        Transform m_ShooterTransform = null;

        [SerializeField]
        string m_ShooterTransform_Name = string.Empty;


        [SerializeField]
        _NamedCurveData[] m_GoalZonesWeights = new _NamedCurveData[0];

        [SerializeField]
        _NamedCurveData[] m_GoalPositionWeights = new _NamedCurveData[0];

        [SerializeField, Header("Debug")]
        bool m_DebugShow = false;

        [SerializeField]
        int m_DebugDuration = 1000;

        /// <summary>
        /// Created with the component and kept for its lifetime; deserialization updates it in
        /// place rather than replacing it.
        /// </summary>
        GoalKickTargetEvaluator m_Evaluator = new GoalKickTargetEvaluator();

        #region MonoBehaviour
        /// <summary>
        /// Unity API such as gameObject is not to be used from serialization callbacks, so the
        /// debug owner is set here instead.
        /// </summary>
        void Awake()
        {
            m_Evaluator.DebugObject = gameObject;
        }
        #endregion

        #region IPositionTargetEvaluatorViewBase implementation

        public override IPositionTargetEvaluator Evaluator
        {
            get
            {
                return m_Evaluator;
            }
        }

        #endregion

        #region IContextObjectInjection Impl.

        /// <summary>
        /// Returns the same object as Evaluator; its properties carry InjectWith attributes naming
        /// the *_Name properties copied below.
        /// </summary>
        object IContextObjectInjection.Instance
        {
            get
            {
                return m_Evaluator;
            }
        }

        #endregion

        #region ISerializationCallbackReceiver Impl.

        /// <summary>
        /// Names are always copied, but a reference field that is empty leaves the evaluator's
        /// property as it is, so that property can be filled by name instead.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if (m_GoalZoneSensor != null)
            {
                m_Evaluator.GoalZonesSensor = m_GoalZoneSensor.Sensor;
            }
            m_Evaluator.GoalZonesSensor_Name = m_GoalZonesSensor_Name;

            if (m_BallRigidbody != null)
            {
                m_Evaluator.BallRigidbody = m_BallRigidbody;
            }
            m_Evaluator.BallRigidbody_Name = m_BallRigidbody_Name;


            if (m_GoalLeftTransform != null)
            {
                m_Evaluator.GoalLeftTransform = m_GoalLeftTransform;
            }
            m_Evaluator.GoalLeftTransform_Name = m_GoalLeftTransform_Name;

            if (m_GoalRightTransform != null)
            {
                m_Evaluator.GoalRightTransform = m_GoalRightTransform;
            }
            m_Evaluator.GoalRightTransform_Name = m_GoalRightTransform_Name;

            if (m_ShooterTransform != null)
            {
                m_Evaluator.ShooterTransform = m_ShooterTransform;
            }
            m_Evaluator.ShooterTransform_Name = m_ShooterTransform_Name;


            // The dictionaries are reused and cleared, so curves removed in the inspector drop
            // out; the evaluator looks them up by zone type, and zones without an entry keep their
            // unshaped weight.
            m_Evaluator.GoalZoneWeights = m_Evaluator.GoalZoneWeights ?? new Dictionary<string, CurveData>();
            m_Evaluator.GoalZoneWeights.Clear();

            for (int i = 0; i < m_GoalZonesWeights.Length; ++i)
            {
                // With the indexer, a repeated key does not throw; the last entry with that key is
                // used.
                m_Evaluator.GoalZoneWeights[m_GoalZonesWeights[i].key] = m_GoalZonesWeights[i].value;
            }

            m_Evaluator.GoalPositionWeights = m_Evaluator.GoalPositionWeights ?? new Dictionary<string, CurveData>();
            m_Evaluator.GoalPositionWeights.Clear();

            for (int i = 0; i < m_GoalPositionWeights.Length; ++i)
            {
                m_Evaluator.GoalPositionWeights[m_GoalPositionWeights[i].key] = m_GoalPositionWeights[i].value;
            }

            m_Evaluator.DebugShow = m_DebugShow;
            m_Evaluator.DebugDuration = m_DebugDuration;
        }

        public void OnBeforeSerialize()
        {

        }

        #endregion

        #region Types

        /// <summary>
        /// Stands in for a dictionary entry, which Unity cannot serialize directly; key is the zone
        /// type the curve applies to.
        /// </summary>
        [Serializable]
        struct _NamedCurveData
        {
            public string key;
            public CurveData value;
        }

        #endregion

    }
}
