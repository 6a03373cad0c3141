/*
 * Base component that exposes a multi-tag sensor to other code.
 */
using UnityEngine;

namespace LorriTra.AI {
    public abstract class MultiTagSensorViewBase : MonoBehaviour {
        public abstract IMultiTagSensor     Sensors     { get; }
    }
}
