/*
 * Builds a named set of collider tag sensors from Inspector region entries, rebuilding the
 * multi-sensor's dictionary every time Unity deserializes the component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.AI {
    public class ColliderTagMultiSensorView : MultiTagSensorViewBase, ISerializationCallbackReceiver {
        [System.Serializable]
        private struct _Region {
            public string               name;

            public ColliderTagSensorView value;
        }

        [SerializeField] private _Region[]                  m_Regions               = new _Region[0];

        public override IMultiTagSensor                     Sensors                 { get { return m_Sensors; } }

        private ColliderTagMultiSensor                      m_Sensors               = new ColliderTagMultiSensor();

        /* ISerializationCallbackReceiver */

        public void OnAfterDeserialize() {
            // The dictionary is reused and cleared, so entries removed in the Inspector disappear
            // instead of lingering.
            m_Sensors.TagSensors            = m_Sensors.TagSensors ?? new Dictionary<string, ColliderTagSensor>();
            m_Sensors.TagSensors.Clear();

            if (m_Regions != null) {
                for (int i = 0; i < m_Regions.Length; ++i) {
                    // Entries with no view, or whose view does not provide a ColliderTagSensor,
                    // are dropped; when two entries share a name, the later one wins.
                    if (m_Regions[i].value != null && m_Regions[i].value.Sensor is ColliderTagSensor) {
                        m_Sensors.TagSensors[m_Regions[i].name]     = (ColliderTagSensor)m_Regions[i].value.Sensor;
                    }
                }
            }
        }

        public void OnBeforeSerialize() { }
    }
}
