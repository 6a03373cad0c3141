/*
 * Draws each drag reported by a DragDetector as a line segment on a debug texture and shows the
 * average frame time over all recorded drags. The detector is looked up by tag on enable and its
 * events are subscribed, then unsubscribed on disable. Recorded drags pile up until Clear empties
 * them.
 */
using System.Linq;
using LorriTra;
using ProtoTurtle.BitmapDrawing;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace LorriTra
{
  public class DragDetectorDebug : MonoBehaviour
  {
    [SerializeField] private DragDetector m_DragDetector = null;
    [SerializeField] private DebugTexture m_DebugTexture = null;

    [Header("Injections")]
    [TagField]
    [SerializeField]
    private string m_DragDetectorTag = string.Empty;

    [Header("Configuration")]
    [SerializeField] private Color m_Color = Color.green;

    [SerializeField]
    private bool m_Write = true;

    [Header("Links")]
    [SerializeField]
    private Text m_AverageDeltaTime;
    [SerializeField]
    private string m_AverageFormat = "{0:F2}ms";

    public bool write
    {
      get
      {
        return m_Write;
      }

      set
      {
        m_Write = value;
      }
    }

    public void Clear()
    {
      m_DragDatas.Clear();
    }

    void OnEnable()
    {
      m_DragDetector = Resolver.GetOrResolveFirstByTag(m_DragDetector, m_DragDetectorTag);
      m_DragDetector.onDrag.AddListener(DragDetector_OnDrag);
      m_DragDetector.onUp.AddListener(DragDetector_OnUp);
      m_DragDetector.onDown.AddListener(DragDetector_OnDown);
    }

    void OnDisable()
    {
      if (m_DragDetector != null)
      {
        m_DragDetector.onDrag.RemoveListener(DragDetector_OnDrag);
        m_DragDetector.onUp.RemoveListener(DragDetector_OnUp);
        m_DragDetector.onDown.RemoveListener(DragDetector_OnDown);
      }
    }

    void DragDetector_OnDrag(DragData dragData)
    {
      if (m_Write)
      {
        Vector2 position = dragData.position;
        // The segment runs from the previous point (position minus delta) to the current one. Y is
        // mirrored against Screen.height, so with a height of 1080 a point at y=100 is drawn at
        // y=980.
        Vector2 previousPosition = dragData.position - dragData.deltaPosition;
        position.y = Screen.height - position.y;
        previousPosition.y = Screen.height - previousPosition.y;
        m_DebugTexture.texture.DrawLine(position, previousPosition, m_Color);
        m_DebugTexture.texture.Apply();
      }

      m_DragDatas.Add(dragData);

      if (m_AverageDeltaTime != null)
      {
        // The average is recomputed over every stored drag: delta times of 0.016 and 0.018 give
        // 0.017 s, shown as 17.00ms with the default format.
        m_AverageDeltaTime.text = string.Format(m_AverageFormat, m_DragDatas.Average(d => d.deltaTime) * 1000f);
      }
    }

    void DragDetector_OnUp()
    {
    }

    void DragDetector_OnDown()
    {
    }

    private List<DragData> m_DragDatas = new List<DragData>();
  }
}
