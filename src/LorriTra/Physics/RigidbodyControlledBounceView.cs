/*
 * Wraps a RigidbodyControlledBounce in a component. It forwards collision and gizmo callbacks to
 * the wrapped object and keeps the object's settings in sync with serialized fields. Presets are
 * stored as a key/value list, which Unity can serialize, and rebuilt into the object's dictionary
 * after each deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.Physics
{
    [ExecuteInEditMode]
    public class RigidbodyControlledBounceView : MonoBehaviour, ISerializationCallbackReceiver
    {
        /// <summary>
        /// A key/value pair that stands in for one dictionary entry in the serialized list.
        /// </summary>
        [Serializable]
        private struct _BounceParameters
        {
            public string key;
            public RigidbodyControlledBounce._BounceParameters value;
        }

        [SerializeField]
        private Transform m_PositionReference = null;
        
        [SerializeField]
        private List<_BounceParameters> m_BounceParameters = new List<_BounceParameters>();
        [SerializeField]
        private string m_ActivePreset = null;

        [SerializeField]
        private bool m_DebugShow = false;
        [SerializeField]
        private int m_DebugDuration = 0;
        [SerializeField]
        private float m_DebugGizmosSize = 1.0f;
        [SerializeField]
        private Color m_DebugGizmoColor = Color.red;
        
        
        private RigidbodyControlledBounce m_Instance = new RigidbodyControlledBounce();

        public void OnCollisionEnter(Collision collision)
        {
            m_Instance.OnCollisionEnter(collision);
        }

        /// <summary>
        /// Draws only when the instance's DebugShow is on and its preset resolves.
        /// </summary>
        private void OnDrawGizmos()
        {
            m_Instance.DrawGizmos();
        }

        /// <summary>
        /// The existing dictionary is reused and cleared, so removed presets disappear; with
        /// duplicate keys, the last entry in the list wins.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_Instance.PositionReference = m_PositionReference;
            m_Instance.ActivePreset = m_ActivePreset;

            m_Instance.BounceParameters = m_Instance.BounceParameters ?? new Dictionary<string, RigidbodyControlledBounce._BounceParameters>();
            m_Instance.BounceParameters.Clear();
            
            for (int i = 0; i < m_BounceParameters.Count; i++)
            {
                m_Instance.BounceParameters[m_BounceParameters[i].key] = m_BounceParameters[i].value;
            }

            m_Instance.DebugShow = m_DebugShow;
            m_Instance.DebugDuration = m_DebugDuration;
            m_Instance.DebugGizmoSize = m_DebugGizmosSize;
            m_Instance.DebugGizmosColor = m_DebugGizmoColor;
            // The component itself, not its GameObject, is passed as the debug owner.
            m_Instance.DebugObject = this;
        }

        /// <summary>
        /// Scalar settings changed on the instance are copied back so they persist. Presets are not
        /// copied back, so edits made to the instance's dictionary are replaced by the list on the
        /// next deserialization.
        /// </summary>
        public void OnBeforeSerialize()
        {
            m_PositionReference = m_Instance.PositionReference;
            m_ActivePreset = m_Instance.ActivePreset;

            m_DebugShow = m_Instance.DebugShow;
            m_DebugDuration = m_Instance.DebugDuration;
            m_DebugGizmoColor = m_Instance.DebugGizmosColor;
            m_DebugGizmosSize = m_Instance.DebugGizmoSize;
        }
    }    
}
