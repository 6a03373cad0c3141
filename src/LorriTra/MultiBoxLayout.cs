/*
 * Places and sizes BoxColliders as sub-boxes of one main box defined on this transform. Each zone
 * gives its extent on each axis as a fraction of the main box's half-size. In edit mode the layout
 * is recomputed every frame. At runtime, Awake schedules a routine that recomputes it and
 * schedules itself again after m_UpdateDelay milliseconds. When DEBUG is defined, gizmo drawing
 * shows the main box and every zone in their own colours.
 */
using LorriTra.Diagnostics;
using System;
using System.Diagnostics;
using UnityEngine;

namespace LorriTra
{
    [ExecuteInEditMode]
    public class MultiBoxLayout : MonoBehaviour
    {
        #region Types
        [Serializable]
        private struct _Zone
        {
            /// <summary>
            /// Each min and max bound is a multiple of the main box's half-size on that axis. A
            /// range of -1 to 1 spans the whole box, and ±2 reaches twice its extent.
            /// </summary>
            public string id;
            [Range(-2f, 2f)]
            public float xMin;
            [Range(-2f, 2f)]
            public float xMax;
            [Range(-2f, 2f)]
            public float yMin;
            [Range(-2f, 2f)]
            public float yMax;
            [Range(-2f, 2f)]
            public float zMin;
            [Range(-2f, 2f)]
            public float zMax;
            public Color color;
            public BoxCollider target;
        }
        #endregion

        #region Fields
        [Header("Properties")]
        [SerializeField]
        private _Zone[] m_Zones = null;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;
        [SerializeField]
        private Color m_GlobalColor = new Color(0f, 1f, 0f, 0.5f);
        /// <summary>
        /// In milliseconds. It is multiplied by 0.001 for the scheduler, so 500 gives 0.5 seconds
        /// between runtime updates.
        /// </summary>
        [SerializeField]
        private int m_UpdateDelay = 500;

        private Transform m_Transform = null;
        #endregion

        #region Methods
        private void Awake()
        {
            m_Transform = transform;
            // Only this first call is made from Awake. After that, each run of the routine
            // schedules the next one.
            UnitySchedulerServiceView.Service.ScheduleInSecondsOnMainThread(UpdateLayout_Routine, m_UpdateDelay * 0.001f);
        }

        private void Update()
        {
            // During play, the scheduled routine does the updates. Outside play mode, Update does
            // them.
            if (!Application.isPlaying)
            {
                UpdateLayout();
            }
        }

        [Conditional("DEBUG")]
        private void OnDrawGizmos()
        {
            DebugService.DrawCube(this, GetType().Name, m_Transform.TransformPoint(m_Center), m_Transform.rotation, m_Transform.localScale, m_Size, m_GlobalColor);
            foreach (_Zone zone in m_Zones)
            {
                DrawZone(zone);
            }
        }

        private void UpdateLayout_Routine()
        {
            UpdateLayout();
            UnitySchedulerServiceView.Service.ScheduleInSecondsOnMainThread(UpdateLayout_Routine, m_UpdateDelay * 0.001f);
        }

        private void UpdateLayout()
        {
            if (m_Zones != null)
            {
                for (int i = 0; i < m_Zones.Length; i++)
                {
                    if (m_Zones[i].target != null)
                    {
                        BoxCollider bcol = m_Zones[i].target;
                        Transform trans = bcol.transform;
                        Vector3 localCenter, size;
                        GetLocalCenterOfZoneAndSize(m_Zones[i], out localCenter, out size);
                        // The zone centre is offset from m_Center in local space and then
                        // transformed, so the collider follows this object's position, rotation
                        // and scale.
                        trans.position = m_Transform.TransformPoint(m_Center + localCenter);
                        trans.rotation = m_Transform.rotation;
                        // Only the collider's size is set. Its own transform scale is not changed.
                        bcol.size = size;
                    }
                }
            }
        }

        private void GetLocalCenterOfZoneAndSize(_Zone zone, out Vector3 localCenter, out Vector3 size)
        {
            // Bounds are scaled by the main box size and halved. For example, with xMin 0, xMax 2
            // and m_Size.x 2, min is 0 and max is 2, which gives a local centre of 1 and a size of
            // 2.
            Vector3 min = new Vector3(zone.xMin * m_Size.x, zone.yMin * m_Size.y, zone.zMin * m_Size.z) * 0.5f;
            Vector3 max = new Vector3(zone.xMax * m_Size.x, zone.yMax * m_Size.y, zone.zMax * m_Size.z) * 0.5f;

            localCenter = (min + max) * 0.5f;
            size = max - min;
        }

        [Conditional("DEBUG")]
        private void DrawZone(_Zone zone)
        {
            Vector3 localCenter;
            Vector3 size;
            GetLocalCenterOfZoneAndSize(zone, out localCenter, out size);            Vector3 p = m_Transform.TransformPoint(m_Center + localCenter);
            // Drawn with this transform's scale, the same way as the main box.
            DebugService.DrawCube(this, GetType().Name, p, m_Transform.rotation, m_Transform.localScale, size, zone.color);
        }

        private void DrawCube(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 size, Color color)
        {
            Gizmos.color = color;
            Matrix4x4 tmp = Gizmos.matrix;
            Gizmos.matrix = Matrix4x4.TRS(position, rotation, scale);
            Gizmos.DrawCube(Vector3.zero, size);
            Gizmos.matrix = tmp;
        }
        #endregion
    }
}
