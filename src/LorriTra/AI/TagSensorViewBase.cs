/*
 * Base component that exposes a single tag sensor to other code.
 */
using UnityEngine;

namespace LorriTra.AI {
    public abstract class TagSensorViewBase : MonoBehaviour {
        public abstract ITagSensor      Sensor      { get; }
    }
}
