/*
 * Unity component that feeds its own trigger contacts into a ColliderTagSensor and runs the
 * sensor's Update once per frame.
 */
using UnityEngine;

namespace LorriTra.AI {
    public class ColliderTagSensorView : TagSensorViewBase, ISerializationCallbackReceiver {
        [Header("Properties")]
        [SerializeField] private TagObjectSensorViewBase        m_TagObjectSensor;

        /* PROPERTIES */

        public override ITagSensor          Sensor                  { get { return m_Sensor; } }

        private ColliderTagSensor           m_Sensor                = new ColliderTagSensor();
        
        /* ISerializationCallbackReceiver */

        public void OnAfterDeserialize() {
            // Re-read after every deserialization, so the optional object filter follows the
            // Inspector field.
            m_Sensor.ObjectSensor           = m_TagObjectSensor != null ? m_TagObjectSensor.ObjectSensor : null;
        }

        private void Awake() {
            // Point checks use this GameObject's collider bounds; PointChecker stays unset until
            // Awake.
            m_Sensor.PointChecker = new UnityColliderPointChecker(GetComponent<Collider>());
        }

        public void OnBeforeSerialize() { }
        #region MonoBehaviour
        private void OnTriggerStay(Collider other) {
            // Reports the other collider's Unity tag, so the sensor's buffers are keyed by tag
            // names.
            m_Sensor.OnObjectStayInSensor(other, other.tag);
        }

        private void Update() {
            m_Sensor.Update();
        }
        #endregion
    }
}
