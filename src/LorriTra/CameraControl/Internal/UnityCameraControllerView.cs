/*
 * Camera component that wires a CameraController to this camera. Each deserialization passes this
 * view to the controller as the camera state it writes to, along with the three damping values and
 * every named behaviour listed in the Inspector. Every frame, Update asks the controller to update
 * that state, and the results arrive back here through the position, forward and fov accessors.
 */
using UnityEngine;
using LorriTra.Context;

namespace LorriTra.CameraControl.Internal {
    /// <summary>
    /// The fov accessors need a Camera on the same GameObject. The component also runs in edit
    /// mode, so the controller updates in the editor as well.
    /// </summary>
    [RequireComponent(typeof(UnityEngine.Camera))]
    [ExecuteInEditMode]
    public class UnityCameraControllerView : ContextDefinitionBase<CameraController, ICameraController>, ICameraStateSetter, ISerializationCallbackReceiver {
        [System.Serializable]
        private struct _Behaviour {
            public string                       name;
            public UnityCameraBehaviourBase     behaviour;
        }

        [Header("Camera Lerp")]
        [SerializeField] private float                                                  m_PositionDamping           = 1f;
        [SerializeField] private float                                                  m_ForwardDamping            = 1f;
        [SerializeField] private float                                                  m_FOVDamping                = 1f;

        [Header("Camera Behaviours")]
        [SerializeField] private _Behaviour[]                                           m_CameraBehaviours          = new _Behaviour[0];

        #region ICameraStateSetter
        /// <summary>
        /// Cached in Awake; the accessors also fill the cache themselves, so they work if called
        /// before Awake.
        /// </summary>
        private UnityEngine.Transform       m_Transform;
        private UnityEngine.Camera          m_Camera;
        
        public UnityEngine.Vector3      position {
            get { m_Transform = m_Transform ?? transform; return m_Transform.position; }
            set { m_Transform = m_Transform ?? transform; m_Transform.position = value; }
        }

        public UnityEngine.Vector3      forward {
            get { m_Transform = m_Transform ?? transform; return m_Transform.forward; }
            // Rebuilds the rotation from the direction with world up, so any roll is discarded.
            set { m_Transform = m_Transform ?? transform; m_Transform.rotation = UnityEngine.Quaternion.LookRotation(value, UnityEngine.Vector3.up); }
        }

        public float                    fov {
            get { m_Camera = m_Camera ?? GetComponent<UnityEngine.Camera>(); return m_Camera.fieldOfView; } 
            set { m_Camera = m_Camera ?? GetComponent<UnityEngine.Camera>(); m_Camera.fieldOfView = value; }
        }
        #endregion

        #region MonoBehaviour

        private void        Awake()             { m_Transform = transform; m_Camera = GetComponent<UnityEngine.Camera>(); }
        private void        Update()            { m_Instance.UpdateState(); }
        #endregion

        #region ISerializationCallbackReceiver
        public void OnAfterDeserialize() {
            m_Instance.CameraState          = this;
            m_Instance.PositionDamping      = m_PositionDamping;
            m_Instance.ForwardDamping       = m_ForwardDamping;
            m_Instance.FOVDamping           = m_FOVDamping;

            if (m_CameraBehaviours != null) {
                foreach (_Behaviour behaviour in m_CameraBehaviours) {
                    // Entries missing a name or a behaviour are skipped. Unity can deserialize a
                    // component more than once, and each pass adds every valid entry again.
                    if (!string.IsNullOrEmpty(behaviour.name) && behaviour.behaviour != null) {
                        m_Instance.AddCameraBehaviour(behaviour.name, behaviour.behaviour.Instance);
                    }
                }
            }
        }

        public void OnBeforeSerialize() { }
        #endregion
    }
}
