// Stand-in for Unity's RectTransform: a Transform with a rectangle laid out against the parent's
// rectangle by anchors, pivot, anchored position and size delta. The anchored position is read
// from and written to the local position, so moving the transform moves the rectangle too.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // Anchor changes keep the anchored position, so the rectangle moves with its anchors.
        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { Vector2 ap = anchoredPosition; m_AnchorMin = value; anchoredPosition = ap; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { Vector2 ap = anchoredPosition; m_AnchorMax = value; anchoredPosition = ap; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { Vector2 ap = anchoredPosition; m_Pivot = value; anchoredPosition = ap; }
        }

        // Size minus the size of the span between the anchors.
        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // Position of the pivot relative to the anchor point (the anchors blended by the pivot).
        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 local = localPosition;
                Vector2 reference = AnchorReference();
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                Vector3 local = localPosition;
                Vector2 reference = AnchorReference();
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, local.z);
            }
        }

        // Lower left corner relative to the lower left anchor.
        public Vector2 offsetMin
        {
            get
            {
                Vector2 ap = anchoredPosition;
                return new Vector2(ap.x - m_SizeDelta.x * m_Pivot.x, ap.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 current = offsetMin;
                Vector2 shift = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 ap = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x - shift.x, m_SizeDelta.y - shift.y);
                anchoredPosition = new Vector2(ap.x + shift.x * (1f - m_Pivot.x), ap.y + shift.y * (1f - m_Pivot.y));
            }
        }

        // Upper right corner relative to the upper right anchor.
        public Vector2 offsetMax
        {
            get
            {
                Vector2 ap = anchoredPosition;
                return new Vector2(ap.x + m_SizeDelta.x * (1f - m_Pivot.x), ap.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 current = offsetMax;
                Vector2 shift = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 ap = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x + shift.x, m_SizeDelta.y + shift.y);
                anchoredPosition = new Vector2(ap.x + shift.x * m_Pivot.x, ap.y + shift.y * m_Pivot.y);
            }
        }

        // The rectangle in local space, with the pivot at the origin.
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        // Corners in world space: lower left, upper left, upper right, lower right.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        // A root screen-space canvas covers the screen; otherwise the size is the anchor span of
        // the parent's rectangle plus the size delta.
        private Vector2 Size()
        {
            RectTransform parentRect = parent as RectTransform;
            if (parentRect == null)
            {
                Canvas canvas = GetComponent<Canvas>();
                if (canvas != null && canvas.renderMode != RenderMode.WorldSpace)
                {
                    return new Vector2(Screen.width, Screen.height);
                }
                return m_SizeDelta;
            }
            Vector2 parentSize = parentRect.Size();
            return new Vector2(
                (m_AnchorMax.x - m_AnchorMin.x) * parentSize.x + m_SizeDelta.x,
                (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y + m_SizeDelta.y);
        }

        // The anchor point in the parent's local space; a parent without a rectangle counts as a
        // zero-size rectangle at its origin.
        private Vector2 AnchorReference()
        {
            RectTransform parentRect = parent as RectTransform;
            if (parentRect == null)
            {
                return new Vector2(0f, 0f);
            }
            Rect p = parentRect.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(p.x + ax * p.width, p.y + ay * p.height);
        }
    }
}
