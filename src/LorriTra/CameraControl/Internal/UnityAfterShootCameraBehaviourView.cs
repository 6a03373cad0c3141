/*
 * Exposes the after-shot camera behaviour as a serialized Unity component. The inspector edits
 * private fields, and Unity's serialization callbacks copy them into and out of one behaviour
 * instance that the component owns. OnAfterDeserialize pushes every field into the instance after
 * loading, and OnBeforeSerialize pulls the instance's values back before saving, so changes made
 * on the instance at runtime are what gets written. Both Instance properties hand out that same
 * object, one to the camera system and one to context injection.
 */
using UnityEngine;
using System.Collections.Generic;

using Object = UnityEngine.Object;

namespace LorriTra.CameraControl.Internal
{
    /// <summary>
    /// <see cref="UnityAfterShootCameraBehaviourView"/>
    /// </summary>
    public class UnityAfterShootCameraBehaviourView : UnityCameraBehaviourBase, ISerializationCallbackReceiver, IContextObjectInjection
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
        /// Name of the context used to resolve, from its lookup id, any transform left unassigned.
        /// </summary>
        [Header("References")]
        [SerializeField]
        private string m_LookupContextName = "Default";

        /// <summary>
        /// Each endpoint takes either a direct Transform or a lookup id, and the id is used only
        /// when the Transform is null.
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
        [SerializeField]
        private AnimationCurve m_PositionDamping = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        [Header("Position")]
        [SerializeField]
        private Transform m_ReferenceTransform = null;
        [SerializeField]
        private string m_ReferenceTransformLookupId = null;
        /// <summary>
        /// Entries are selected by the measured base distance, so they should be listed in
        /// ascending Distance order.
        /// </summary>
        [SerializeField]
        private List<UnityAfterShootCameraBehaviour._PositionAnimation> m_PositionAnimations = new List<UnityAfterShootCameraBehaviour._PositionAnimation>();

        [Header("Look At")]
        [SerializeField]
        private List<UnityAfterShootCameraBehaviour._LookAtTarget> m_LookAtTargets = new List<UnityAfterShootCameraBehaviour._LookAtTarget>();
        [SerializeField]
        private AnimationCurve m_LookAtDamping = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        [Header("FOV")]
        [SerializeField]
        private List<UnityAfterShootCameraBehaviour._FOVAnimation> m_FOVAnimation = new List<UnityAfterShootCameraBehaviour._FOVAnimation>();
        [SerializeField]
        private AnimationCurve m_FOVDamping = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

        [Header("Debug")]
        [SerializeField]
        private bool m_DebugShow = false;
        [SerializeField]
        private int m_DebugDuration = 0;
        [SerializeField]
        private Color m_DebugDistanceColor = Color.green;
        [SerializeField]
        private Color m_DebugPositionColor = Color.red;
        [SerializeField]
        private Color m_DebugLookAtColor = Color.black;
        /// <summary>
        /// Debug settings are passed through to the instance; this component does not read them
        /// itself.
        /// </summary>
        [SerializeField]
        private float m_DebugLookAtRadius = 0.0f;

        #endregion

        /// <summary>
        /// Created along with the component, so the callbacks always have an instance to copy into.
        /// </summary>
        private UnityAfterShootCameraBehaviour m_Instance = new UnityAfterShootCameraBehaviour();

        /// <summary>
        /// Runs after Unity loads the serialized fields. It copies each field into the instance and
        /// sets DebugObject to this component, a value that is not serialized back.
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
            m_Instance.FOVDamping = m_FOVDamping;

            // --- FOV
            m_Instance.FOVAnimations = m_FOVAnimation;

            // --- Position
            m_Instance.PositionAnimations = m_PositionAnimations;
            m_Instance.PositionDamping = m_PositionDamping;
            m_Instance.ReferenceTransform = m_ReferenceTransform;
            m_Instance.ReferenceTransformLookupId = m_ReferenceTransformLookupId;

            // --- Look At
            m_Instance.LookAtTargets = m_LookAtTargets;
            m_Instance.LookAtDamping = m_LookAtDamping;

            // --- Debug
            m_Instance.DebugShow = m_DebugShow;
            m_Instance.DebugDuration = m_DebugDuration;
            m_Instance.DebugDistanceColor = m_DebugDistanceColor;
            m_Instance.DebugPositionColor = m_DebugPositionColor;
            m_Instance.DebugLookAtColor = m_DebugLookAtColor;
            m_Instance.DebugLookAtRadius = m_DebugLookAtRadius;
            m_Instance.DebugObject = this;
        }

        /// <summary>
        /// Runs before Unity saves. Reading from the instance keeps runtime edits, and a transform
        /// that was resolved through a lookup id is saved as a direct reference from then on.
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

            // --- FOV
            m_FOVAnimation = m_Instance.FOVAnimations;
            m_FOVDamping = m_Instance.FOVDamping;

            // --- Position
            m_ReferenceTransform = m_Instance.ReferenceTransform;
            m_ReferenceTransformLookupId = m_Instance.ReferenceTransformLookupId;
            m_PositionAnimations = m_Instance.PositionAnimations;
            m_PositionDamping = m_Instance.PositionDamping;

            // --- Look At
            m_LookAtTargets = m_Instance.LookAtTargets;
            m_LookAtDamping = m_Instance.LookAtDamping;

            // --- Debug
            m_DebugShow = m_Instance.DebugShow;
            m_DebugDuration = m_Instance.DebugDuration;
            m_DebugDistanceColor = m_Instance.DebugDistanceColor;
            m_DebugPositionColor = m_Instance.DebugPositionColor;
            m_DebugLookAtColor = m_Instance.DebugLookAtColor;
            m_DebugLookAtRadius = m_Instance.DebugLookAtRadius;
        }
    }
}
