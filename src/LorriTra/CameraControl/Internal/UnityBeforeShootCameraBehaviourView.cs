/*
 * Inspector component holding the settings of a UnityBeforeShootCameraBehaviour and keeping them
 * in step with the behaviour instance it exposes. After Unity deserializes the component, every
 * serialized field is pushed onto the instance. Before Unity serializes it, the same values are
 * pulled back, so values changed on the instance are what Unity saves and shows. The instance is
 * created with the component, so both callbacks always have a target.
 */
using UnityEngine;

namespace LorriTra.CameraControl.Internal {
    public class UnityBeforeShootCameraBehaviourView : UnityCameraBehaviourBase, ISerializationCallbackReceiver {
        
        /// <summary>
        /// Fields without initializers start as false, zero or null, so a freshly added behaviour
        /// is disabled with weight 0.
        /// </summary>
        [Header("Camera Behaviour")]
        [SerializeField] private bool                                                   m_BehaviourEnabled;
        [SerializeField] private float                                                  m_Weight;
        /// <summary>
        /// Handed to the instance as its lookup context name; it is "Default" unless changed.
        /// </summary>
        [SerializeField] private string                                                 m_LookupContextName = "Default";

        /// <summary>
        /// Each Transform slot below is paired with a lookup id string; both are handed to the
        /// instance unchanged, and the instance decides how one is used over the other.
        /// </summary>
        [Header("Distance Metric")]
        [SerializeField] private UnityEngine.Transform                                  m_DistanceTransformFrom;
        [SerializeField] private string                                                 m_DistanceTransformFromLookupId;
        [SerializeField] private UnityEngine.Transform                                  m_DistanceTransformTo;
        [SerializeField] private string                                                 m_DistanceTransformToLookupId;

        [Header("Position")]
        [SerializeField] private UnityEngine.Transform                                  m_ReferenceTransform;
        [SerializeField] private string                                                 m_ReferenceTransformLookupId;
        /// <summary>
        /// The three offset curves and the FOV curve are passed through as they are; the instance
        /// evaluates them.
        /// </summary>
        [SerializeField] private CurveData                                              m_Distance2LocalXOffset;
        [SerializeField] private CurveData                                              m_Distance2LocalYOffset;
        [SerializeField] private CurveData                                              m_Distance2LocalZOffset;

        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        [Header("Look At")]
        [SerializeField] private System.Collections.Generic.List<UnityBeforeShootCameraBehaviour._LookAtTarget> m_LookAtTargets = new System.Collections.Generic.List<UnityBeforeShootCameraBehaviour._LookAtTarget>();

        [Header("FOV")]
        [SerializeField] private CurveData                                              m_Distance2FOV;

        /// <summary>
        /// The debug settings are mirrored like the rest; only their colors get initial values
        /// here, and the radius and duration start at 0.
        /// </summary>
        [Header("Debug")]
        [SerializeField] private bool                                                   m_DebugShow;
        [SerializeField] private int                                                    m_DebugDuration;
        [SerializeField] private UnityEngine.Color                                      m_DebugDistanceColor        = UnityEngine.Color.green;
        [SerializeField] private UnityEngine.Color                                      m_DebugPositionColor        = UnityEngine.Color.red;
        [SerializeField] private UnityEngine.Color                                      m_DebugLookAtColor          = UnityEngine.Color.black;
        [SerializeField] private float                                                  m_DebugLookAtRadius;
        
        /* PROPERTIES */

        public override ICameraBehaviour    Instance { get { return m_Instance; } }

        /* MEMBERS */

        private UnityBeforeShootCameraBehaviour m_Instance = new UnityBeforeShootCameraBehaviour();

        /* ISerializationCallbackReceiver */

        public void OnAfterDeserialize() {
            // A field added to this class needs a line here and one in OnBeforeSerialize: without
            // this line the instance never sees the field, and without the other, changes made on
            // the instance are not saved.
            m_Instance.Enabled                          = m_BehaviourEnabled;
            m_Instance.Weight                           = m_Weight;
            m_Instance.LookupContextName                = m_LookupContextName;
            m_Instance.DistanceTransformFrom            = m_DistanceTransformFrom;
            m_Instance.DistanceTransformFromLookupId    = m_DistanceTransformFromLookupId;
            m_Instance.DistanceTransformTo              = m_DistanceTransformTo;
            m_Instance.DistanceTransformToLookupId      = m_DistanceTransformToLookupId;
            m_Instance.ReferenceTransform               = m_ReferenceTransform;
            m_Instance.ReferenceTransformLookupId       = m_ReferenceTransformLookupId;
            m_Instance.Distance2LocalXOffset            = m_Distance2LocalXOffset;
            m_Instance.Distance2LocalYOffset            = m_Distance2LocalYOffset;
            m_Instance.Distance2LocalZOffset            = m_Distance2LocalZOffset;
            m_Instance.LookAtTargets                    = m_LookAtTargets;
            m_Instance.Distance2FOV                     = m_Distance2FOV;
            m_Instance.DebugShow                        = m_DebugShow;
            m_Instance.DebugDuration                    = m_DebugDuration;
            m_Instance.DebugDistanceColor               = m_DebugDistanceColor;
            m_Instance.DebugPositionColor               = m_DebugPositionColor;
            m_Instance.DebugLookAtColor                 = m_DebugLookAtColor;
            m_Instance.DebugLookAtRadius                = m_DebugLookAtRadius;
            // Set only in this direction, because it always points at this component and has no
            // serialized field.
            m_Instance.DebugObject                      = this;
        }

        /// <summary>
        /// Pulls every mirrored value back from the instance just before Unity writes the fields,
        /// so a value set in code on the instance survives the next save and deserialization
        /// instead of being reset to the old field value.
        /// </summary>
        public void OnBeforeSerialize() {
            m_BehaviourEnabled                  = m_Instance.Enabled;
            m_Weight                            = m_Instance.Weight;
            m_LookupContextName                 = m_Instance.LookupContextName;
            m_DistanceTransformFrom             = m_Instance.DistanceTransformFrom;
            m_DistanceTransformFromLookupId     = m_Instance.DistanceTransformFromLookupId;
            m_DistanceTransformTo               = m_Instance.DistanceTransformTo;
            m_DistanceTransformToLookupId       = m_Instance.DistanceTransformToLookupId;
            m_ReferenceTransform                = m_Instance.ReferenceTransform;
            m_ReferenceTransformLookupId        = m_Instance.ReferenceTransformLookupId;
            m_Distance2LocalXOffset             = m_Instance.Distance2LocalXOffset;
            m_Distance2LocalYOffset             = m_Instance.Distance2LocalYOffset;
            m_Distance2LocalZOffset             = m_Instance.Distance2LocalZOffset;
            m_LookAtTargets                     = m_Instance.LookAtTargets;
            m_Distance2FOV                      = m_Instance.Distance2FOV;
            m_DebugShow                         = m_Instance.DebugShow;
            m_DebugDuration                     = m_Instance.DebugDuration;
            m_DebugDistanceColor                = m_Instance.DebugDistanceColor;
            m_DebugPositionColor                = m_Instance.DebugPositionColor;
            m_DebugLookAtColor                  = m_Instance.DebugLookAtColor;
            m_DebugLookAtRadius                 = m_Instance.DebugLookAtRadius;
        }
    }
}
