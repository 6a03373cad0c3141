/*
 * Inspector front end for a ColliderAxisTagObjectSensor: the serialized axis, center, range and
 * reference transform are copied onto the sensor each time Unity deserializes the component, and
 * the sensor is exposed through ObjectSensor.
 */
using UnityEngine;

namespace LorriTra.AI {
    public class ColliderAxisTagObjectSensorView : TagObjectSensorViewBase, ISerializationCallbackReceiver {
        /// <summary>
        /// Defaults accept positions between 0 and 1 units from the referential's origin along its
        /// local up.
        /// </summary>
        [Header("Properties")]
        [SerializeField] private Vector3                        m_Axis                  = Vector3.up;
        [SerializeField] private Vector3                        m_Center                = Vector3.zero;
        [SerializeField] private float                          m_Min                   = 0;
        [SerializeField] private float                          m_Max                   = 1;
        /// <summary>
        /// Left empty, the sensor rejects every collider.
        /// </summary>
        [SerializeField] private Transform                      m_Referential;

        [Header("Debug")]
        [SerializeField] private bool                           m_ShowDebug             = false;
        [SerializeField] private Color                          m_DebugColor            = new Color(1,0,0,0.5f);

        /* PROPERTY */

        public override ITagObjectSensor    ObjectSensor            { get { return m_ObjectSensor; } }

        /// <summary>
        /// Created with the view, so deserialization always has a sensor to fill.
        /// </summary>
        private ColliderAxisTagObjectSensor m_ObjectSensor          = new ColliderAxisTagObjectSensor();

        /* ISerializationCallbackReceiver */

        public void OnAfterDeserialize() {
            m_ObjectSensor.Axis             = m_Axis;
            m_ObjectSensor.Center           = m_Center;
            m_ObjectSensor.Min              = m_Min;
            m_ObjectSensor.Max              = m_Max;
            m_ObjectSensor.Referential      = m_Referential;
        }

        public void OnBeforeSerialize() { }
    }
}
