/*
 * Looks up collider tag sensors by region name in a dictionary that its view fills.
 */
using System.Collections.Generic;

namespace LorriTra.AI {
    public class ColliderTagMultiSensor : IMultiTagSensor {
        public Dictionary<string, ColliderTagSensor>    TagSensors      { get; set; }
        public ITagSensor       GetSensor(string region) {
            ColliderTagSensor   sensor;

            // Unknown names yield null rather than throwing.
            if (TagSensors.TryGetValue(region, out sensor)) {
                return sensor;
            }

            return null;
        }
        /// <summary>
        /// Returns false while TagSensors is unset.
        /// </summary>
        public bool             HasSensor(string sensorName){ return TagSensors != null && TagSensors.ContainsKey(sensorName); }
        public IEnumerable<string> SensorNames          { get { return TagSensors.Keys; }}
    }
}
