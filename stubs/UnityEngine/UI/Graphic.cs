// Stand-in for Unity's Graphic and MaskableGraphic: the base of drawn UI elements, keeping a color
// and a material that it hands to its CanvasRenderer when enabled. Nothing is drawn here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        [System.NonSerialized]
        private CanvasRenderer m_CanvasRenderer;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                canvasRenderer.SetMaterial(m_Material, 0);
            }
        }

        // The CanvasRenderer beside this graphic, added if the object has none yet.
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        protected virtual void OnEnable()
        {
            canvasRenderer.SetMaterial(m_Material, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
