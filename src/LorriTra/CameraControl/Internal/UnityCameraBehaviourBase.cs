/*
 * Base component that exposes a camera behaviour instance to the camera controller view.
 */
namespace LorriTra.CameraControl.Internal {
    public abstract class UnityCameraBehaviourBase : UnityEngine.MonoBehaviour {
        /* PROPRETIES */

        public abstract ICameraBehaviour    Instance    { get; }
    }
}
