// Stand-in for Unity's Input: the mouse and touches the Host sets. Mouse buttons stay as set;
// Down/Up are the changes since the previous frame. Touches set by the Host last one frame.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition;
        internal static readonly bool[] s_Held = new bool[3];
        private static readonly bool[] s_HeldLastFrame = new bool[3];
        internal static Touch[] s_NextTouches;
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return Valid(button) && s_Held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Valid(button) && s_Held[button] && !s_HeldLastFrame[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Valid(button) && !s_Held[button] && s_HeldLastFrame[button];
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        private static bool Valid(int button)
        {
            // Only buttons 0 to 2 exist here. Any other index, such as 3 or 4, which Unity reports
            // for extra mouse buttons, reads as not held, down or up.
            return button >= 0 && button < s_Held.Length;
        }

        internal static void BeginFrame()
        {
            s_Touches = s_NextTouches ?? new Touch[0];
            s_NextTouches = null;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < s_Held.Length; ++i)
            {
                s_HeldLastFrame[i] = s_Held[i];
            }
        }

        internal static void Reset()
        {
            s_MousePosition = Vector3.zero;
            for (int i = 0; i < s_Held.Length; ++i)
            {
                s_Held[i] = false;
                s_HeldLastFrame[i] = false;
            }
            s_NextTouches = null;
            s_Touches = new Touch[0];
        }
    }
}
