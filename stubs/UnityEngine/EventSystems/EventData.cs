// Stand-in for Unity's pointer event data: what a pointer handler receives (set by the host).
namespace UnityEngine.EventSystems
{
    public abstract class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        // Screen position of the pointer and its move since the last event.
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }
}
