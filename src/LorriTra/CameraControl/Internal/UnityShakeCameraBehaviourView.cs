/*
 * Exposes the shake camera behaviour as a serialized Unity component whose inspector fields mirror
 * a UnityShakeCameraBehaviour instance that it owns. Unity's serialization callbacks copy the
 * fields into the instance after loading and back from it before saving. Both Instance properties
 * return that same object, one to the camera system and one to context injection.
 */
using UnityEngine;
using System.Collections.Generic;

using Object = UnityEngine.Object;

namespace LorriTra.CameraControl.Internal
{
    /// <summary>
    /// <see cref="UnityShakeCameraBehaviourView"/>
    /// </summary>
    public class UnityShakeCameraBehaviourView : UnityCameraBehaviourBase, ISerializationCallbackReceiver, IContextObjectInjection
    {
        #region CameraBehaviourBase

        /// <summary>
        /// With this default the behaviour stays off until it is enabled in the inspector.
        /// </summary>
        [Header("Camera Behaviour")]
        [SerializeField]
        private bool m_BehaviourEnabled = false;
        [SerializeField]
        private float m_Weight;

        public override ICameraBehaviour Instance => m_Instance;
        object IContextObjectInjection.Instance => m_Instance;

        #endregion

        #region UI

        /// <summary>
        /// Context name passed to the instance for resolving lookup ids.
        /// </summary>
        [Header("References")]
        [SerializeField]
        private string m_LookupContextName = "Default";

        /// <summary>
        /// Direct references or lookup ids for the two distance transforms, handed to the instance
        /// unchanged.
        /// </summary>
        [Header("Distance Metric")]
        [SerializeField]
        private Transform m_DistanceTransformFrom = null;
        [SerializeField]
        private string m_DistanceTransformFromLookupId = null;
        [SerializeField]
        private Transform m_DistanceTransformTo = null;
        [SerializeField]
        private string m_DistanceTransformToLookupId = null;

        [Header("Animation")]
        [SerializeField]
        private float m_AnimationDuration = 1.0f;

        [Header("Position")]
        [SerializeField]
        private List<UnityShakeCameraBehaviour._PositionAnimation> m_PositionAnimations = new List<UnityShakeCameraBehaviour._PositionAnimation>();

        [Header("Debug")]
        [SerializeField]
        private int m_DebugDuration = 0;
        [SerializeField]
        private Color m_DebugDistanceColor = Color.green;
        [SerializeField]
        private Color m_DebugPositionColor = Color.red;

        #endregion

        /// <summary>
        /// Created along with the component, so the callbacks have an instance to copy into before
        /// any load.
        /// </summary>
        private UnityShakeCameraBehaviour m_Instance = new UnityShakeCameraBehaviour();

        /// <summary>
        /// Copies every serialized field into the instance and points DebugObject at this
        /// component.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // --- Camera Behaviour
            m_Instance.Enabled = m_BehaviourEnabled;
            m_Instance.Weight = m_Weight;
            m_Instance.LookupContextName = m_LookupContextName;

            // --- Distance Metric
            m_Instance.DistanceTransformFrom = m_DistanceTransformFrom;
            m_Instance.DistanceTransformFromLookupId = m_DistanceTransformFromLookupId;
            m_Instance.DistanceTransformTo = m_DistanceTransformTo;
            m_Instance.DistanceTransformToLookupId = m_DistanceTransformToLookupId;

            // --- Animation
            m_Instance.AnimationDuration = m_AnimationDuration;

            // --- Position
            m_Instance.PositionAnimations = m_PositionAnimations;

            // --- Debug
            m_Instance.DebugDuration = m_DebugDuration;
            m_Instance.DebugDistanceColor = m_DebugDistanceColor;
            m_Instance.DebugPositionColor = m_DebugPositionColor;
            m_Instance.DebugObject = this;
        }

        /// <summary>
        /// Reads values back from the instance so that runtime changes are saved; DebugObject is
        /// not serialized.
        /// </summary>
        public void OnBeforeSerialize()
        {
            // --- Camera Behaviour
            m_BehaviourEnabled = m_Instance.Enabled;
            m_Weight = m_Instance.Weight;
            m_LookupContextName = m_Instance.LookupContextName;

            // --- Distance Metric
            m_DistanceTransformFrom = m_Instance.DistanceTransformFrom;
            m_DistanceTransformFromLookupId = m_Instance.DistanceTransformFromLookupId;
            m_DistanceTransformTo = m_Instance.DistanceTransformTo;
            m_DistanceTransformToLookupId = m_Instance.DistanceTransformToLookupId;

            // --- Animation
            m_AnimationDuration = m_Instance.AnimationDuration;

            // --- Position
            m_PositionAnimations = m_Instance.PositionAnimations;

            // --- Debug
            m_DebugDuration = m_Instance.DebugDuration;
            m_DebugDistanceColor = m_Instance.DebugDistanceColor;
            m_DebugPositionColor = m_Instance.DebugPositionColor;
        }
    }
}
