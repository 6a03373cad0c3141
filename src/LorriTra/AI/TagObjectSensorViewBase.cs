/*
 * Base component that exposes the per-object filter tag sensors apply.
 */
using UnityEngine;

namespace LorriTra.AI {
    public abstract class TagObjectSensorViewBase : MonoBehaviour {

        public abstract ITagObjectSensor    ObjectSensor    { get; }
    }
}
