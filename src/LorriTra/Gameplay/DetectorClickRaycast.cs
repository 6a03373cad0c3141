/*
 * Turns a click or tap into a world point. Each frame it takes a left mouse press, or failing that
 * the first touch that began this frame. It casts a ray from m_Camera through that screen point
 * against the layers in m_LayerMask and raises onWorldClick with the hit point.
 */
using UnityEngine;
using static LorriTra.TypedUnityEvents;

namespace LorriTra.Gameplay {
    public class DetectorClickRaycast : MonoBehaviour {
        // Events.
        [Header("Events")]
        public Vector3Event onWorldClick = new Vector3Event();

        // Properties.
        [Header("Properties")]

        // LayerMask to filter the areas on which raycasts should be performed.
        [SerializeField]
        private LayerMask m_LayerMask;

        // Reference to the main Camera.
        [SerializeField]
        private Camera m_Camera;

        private void Update() {
            Vector2 cursorPos = Vector2.zero;
            bool mustCastRay = false;

            // Mouse input.
            if (Input.GetMouseButtonDown(0)) {
                mustCastRay = true;
                cursorPos = Input.mousePosition;
            }

            // Touch input.
            if (!mustCastRay && Input.touchCount > 0) {
                // Mouse wins over touch in the same frame, and only the first began touch is used,
                // so at most one event fires per frame.
                for (int touchIndex = 0; touchIndex < Input.touchCount; touchIndex++) {
                    Touch touch = Input.GetTouch(touchIndex);
                    if (touch.phase == TouchPhase.Began) {
                        cursorPos = touch.position;
                        mustCastRay = true;
                        break;
                    }
                }
            }

            if (mustCastRay) {
                RaycastHit hit;
                // The ray has no length limit, and a miss raises nothing.
                if (UnityEngine.Physics.Raycast(m_Camera.ScreenPointToRay(cursorPos), out hit, float.MaxValue, m_LayerMask.value)) {
                    onWorldClick.Invoke(hit.point);
                }
            }
        }
    }
}
