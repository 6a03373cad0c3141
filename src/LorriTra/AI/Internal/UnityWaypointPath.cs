/*
 * Scene component that turns an ordered array of transforms into a WaypointPath. Each
 * deserialization wraps every transform in a TransformWaypoint. Awake lets metadata components on
 * those transforms annotate their waypoints, and gizmos draw the path as spheres joined by lines.
 */
using System.Linq;
using UnityEngine;
using LorriTra.Context;

namespace LorriTra.AI.Internal {
    /// <summary>
    /// Also runs in edit mode, so Awake and gizmo drawing happen in the editor too.
    /// </summary>
    [ExecuteInEditMode]
    public class UnityWaypointPath : ContextDefinitionBase<WaypointPath, IWaypointPath>, ISerializationCallbackReceiver {
        [Header("Waypoints")]
        [SerializeField] private Transform[]    m_Waypoints         = new Transform[0];

        [Header("Debug")]
        [SerializeField] private Color          m_DebugColor        = Color.green;
        [SerializeField] private float          m_DebugPointSize    = 1;
        
        /* PROPERTIES */

        public Transform[]      waypoints           { get { return m_Waypoints; } set { m_Waypoints = value; } }

        /* MONOBEHAVIOUR */

        private void Awake() {
            if (m_Instance.Waypoints != null) {
                for (int i = 0; i < m_Instance.Waypoints.Length; ++i) {
                    // The casts assume every waypoint is a TransformWaypoint, as
                    // OnAfterDeserialize builds them; null transforms are skipped.
                    if (((TransformWaypoint)m_Instance.Waypoints[i]).transform == null) continue;
                    foreach(UnityWaypointMetadataBase metadata in ((TransformWaypoint)m_Instance.Waypoints[i]).transform.GetComponents<UnityWaypointMetadataBase>()) {
                        // The cast unboxes a copy of the struct, but the copy shares the metadata
                        // dictionary, so writes reach the stored waypoint.
                        metadata.SetWaypointMetadata((IWaypoint)((TransformWaypoint)m_Instance.Waypoints[i]));
                    }
                }
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        private void OnDrawGizmos() {
            if (m_Waypoints != null) {
                //Draw lines
                for (int i = 0; i < m_Waypoints.Length - 1; ++i) {
                    // A null slot drops the segments on both sides of it but keeps all the others.
                    if (m_Waypoints[i] != null && m_Waypoints[i+1] != null) {
                        Gizmos.DrawLine(m_Waypoints[i].position, m_Waypoints[i+1].position);
                    }
                }

                //Draw nodes
                for (int i = 0; i < m_Waypoints.Length; ++i) {
                    if (m_Waypoints[i] != null) {
                        Gizmos.DrawSphere(m_Waypoints[i].position, m_DebugPointSize);
                    }
                }
            }
        }

        /* ISerializationCallbackReceiver */

        public void OnAfterDeserialize() {
            m_Instance.SetWaypoints(m_Waypoints.Select(t => (IWaypoint)new TransformWaypoint(t)).ToArray());
        }

        public void OnBeforeSerialize() { }
    }
}
