/*
 * Re-exposes a DragDetector's drag, down and up events through its own events, so listeners can
 * bind to this component while the actual detector is supplied later by a SourceProxy. Each time a
 * link arrives, the listeners move from the old detector to the new one, and the stored enabled
 * state can be pushed onto it.
 */
using UnityEngine;

namespace LorriTra
{
public class DragDetectorProxy : MonoBehaviour
{
  [System.Flags]
  private enum SetOnLink
  {
    None = 1,
    UnityEnabled = 2
  }

  [Header("Properties")]
  [SerializeField] private SourceProxy m_Source = new SourceProxy();
  [SerializeField]
  [FlagEnum]
  private SetOnLink m_SetOnLink = SetOnLink.None;
  public DragDetector.DragDataEvent onDrag = new DragDetector.DragDataEvent();
  public UnityEngine.Events.UnityEvent onDown = new UnityEngine.Events.UnityEvent();
  public UnityEngine.Events.UnityEvent onUp = new UnityEngine.Events.UnityEvent();

  [SerializeField] private bool m_UnityEnabled = true;
  public bool unityEnabled
  {
    get
    {
      return m_UnityEnabled;
    }

    set
    {
      m_UnityEnabled = value;
      if (m_Link != null)
      {
        m_Link.enabled = value;
      }
      // Setting the flag makes every later link also receive this enabled value in OnLinked.
      m_SetOnLink |= SetOnLink.UnityEnabled;
    }
  }

  private void OnEnable()
  {
    m_Source.GetLink<DragDetector>(OnLinked);
  }

  private void OnDisable()
  {
    if (m_Link != null)
    {
      m_Link.onDown.RemoveListener(Link_OnDown);
      m_Link.onDrag.RemoveListener(Link_OnDrag);
      m_Link.onUp.RemoveListener(Link_OnUp);
    }
  }

  private void Link_OnDown()
  {
    onDown.Invoke();
  }

  private void Link_OnUp()
  {
    onUp.Invoke();
  }

  private void Link_OnDrag(DragData data)
  {
    onDrag.Invoke(data);
  }

  /// <summary>
  /// The old listeners are removed before switching, so a relink never leaves the proxy subscribed
  /// to two detectors or twice to one; a null link just detaches.
  /// </summary>
  private void OnLinked(DragDetector link)
  {
    if (m_Link != null)
    {
      m_Link.onDown.RemoveListener(Link_OnDown);
      m_Link.onDrag.RemoveListener(Link_OnDrag);
      m_Link.onUp.RemoveListener(Link_OnUp);
    }
    m_Link = link;
    if (m_Link != null)
    {
      m_Link.onDown.AddListener(Link_OnDown);
      m_Link.onDrag.AddListener(Link_OnDrag);
      m_Link.onUp.AddListener(Link_OnUp);

      if ((m_SetOnLink & SetOnLink.UnityEnabled) != 0)
      {
        m_Link.enabled = m_UnityEnabled;
      }
    }
  }

  private DragDetector m_Link;
}
}
