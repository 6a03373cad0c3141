/*
 * Turns raw touch and left-mouse input into drag, press and release events. Update polls in a
 * fixed order: press and release tracking for mouse and touch first, then the current touch and
 * mouse drag handlers. Each input source is a two-state machine held in a delegate. A waiting
 * method swaps itself for a tracking method when a drag starts, and the tracking method swaps back
 * when the drag ends. Touch and mouse run independently, so both can report drags in the same
 * frame.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace LorriTra
{
  public class DragDetector : MonoBehaviour
  {
    [Serializable]
    public class DragDataEvent : UnityEvent<DragData> {}

    public DragDataEvent onDrag = new DragDataEvent();
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();

    /// <summary>
    /// Compared against a squared distance, so the threshold in screen units is its square root,
    /// about 0.032.
    /// </summary>
    private static float MinimumDeltaForMouseDragSqr = 0.001f;

    /// <summary>
    /// Installs the waiting handlers and seeds the last mouse position so the first frame does not
    /// treat the distance from the origin as movement.
    /// </summary>
    void Awake()
    {
      m_UpdateTouchMethod = WaitForTouchDrag;
      m_UpdateMouseMethod = WaitForMouseDrag;
      m_LastMousePosition = Input.mousePosition;
    }

    void Update()
    {
      // Down and up tracking runs before the drag handlers. On the frame a dragging finger ends,
      // its id still matches in TrackTouchDown, so onUp fires before TrackingTouchDrag resets the
      // id.
      TrackMouseDown();
      TrackTouchDown();
      m_UpdateTouchMethod();
      m_UpdateMouseMethod();
    }

    /// <summary>
    /// Only the first touch found in the Began phase starts a drag, and its first event carries a
    /// zero delta.
    /// </summary>
    void WaitForTouchDrag()
    {
      for (int i = 0; i < Input.touchCount; ++i)
      {
        Touch touch = Input.GetTouch(i);
        if (touch.phase == TouchPhase.Began)
        {
          m_DraggingFingerId = touch.fingerId;
          m_UpdateTouchMethod = TrackingTouchDrag;
          onDrag.Invoke(new DragData(touch.position, Vector2.zero, touch.deltaTime));
          break;
        }
      }
    }

    void TrackingTouchDrag()
    {
      for (int i = 0; i < Input.touchCount; ++i)
      {
        Touch touch = Input.GetTouch(i);
        if (touch.fingerId == m_DraggingFingerId)
        {
          if (touch.phase == TouchPhase.Moved)
          {
            onDrag.Invoke(new DragData(touch.position, touch.deltaPosition, touch.deltaTime));
            return;
          }
          else if (touch.phase == TouchPhase.Stationary)
          {
            return;
          }
          else
          {
            // Any phase other than Moved or Stationary (Ended, Canceled) ends the drag and returns
            // to waiting.
            m_DraggingFingerId = -1;
          }
          break;
        }
      }
      // Reached when the tracked finger ended or was canceled, or is no longer among the touches
      // at all.
      m_UpdateTouchMethod = WaitForTouchDrag;
    }

    void TrackTouchDown()
    {
      for (int i = 0; i < Input.touchCount; ++i)
      {
        Touch touch = Input.GetTouch(i);
        if (touch.fingerId == m_DraggingFingerId && touch.phase == TouchPhase.Ended)
        {
          onUp.Invoke();
        }
        else if (touch.phase == TouchPhase.Began)
        {
          onDown.Invoke();
        }
      }
    }

    void WaitForMouseDrag()
    {
      Vector3 diff = Input.mousePosition - m_LastMousePosition;
      bool didMove = (diff).sqrMagnitude > MinimumDeltaForMouseDragSqr;

      if (Input.GetMouseButton(0))
      {
        if (didMove)
        {
          onDrag.Invoke(new DragData(Input.mousePosition, Vector2.zero, Time.deltaTime));
          m_UpdateMouseMethod = TrackingMouseDrag;
        }
      }
      // The last position only advances once movement passes the threshold, so slow motion
      // accumulates: a frame moving 0.02 units gives 0.0004 squared and is ignored, but after a
      // second such frame the diff is 0.04, which gives 0.0016 and counts.
      if (didMove)
      {
        m_LastMousePosition = Input.mousePosition;
      }
    }

    void TrackingMouseDrag()
    {
      // The last position updates every frame here, so each onDrag delta covers exactly one frame;
      // releasing the button sends no final drag event.
      Vector3 diff = Input.mousePosition - m_LastMousePosition;
      m_LastMousePosition = Input.mousePosition;

      if (Input.GetMouseButton(0))
      {
        onDrag.Invoke(new DragData(Input.mousePosition, diff, Time.deltaTime));
      }
      else
      {
        m_UpdateMouseMethod = WaitForMouseDrag;
      }
    }

    void TrackMouseDown()
    {
      if (Input.GetMouseButtonDown(0))
      {
        onDown.Invoke();
      }
      if (Input.GetMouseButtonUp(0))
      {
        onUp.Invoke();
      }
    }

    private Vector3 m_LastMousePosition = Vector3.zero;

    private int m_DraggingFingerId = int.MinValue;
    /// <summary>
    /// Placeholder so both delegates are non-null before Awake replaces them.
    /// </summary>
    private static void DummyAction() { }
    private Action m_UpdateTouchMethod = DummyAction;
    private Action m_UpdateMouseMethod = DummyAction;
  }

  public class DragData
  {
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;

    public DragData(Vector2 position, Vector2 deltaPosition, float deltaTime)
    {
      this.position = position;
      this.deltaPosition = deltaPosition;
      this.deltaTime = deltaTime;
    }
  }
}
