// Stand-in for Unity's CanvasRenderer: holds the materials a UI graphic renders with.
using System.Collections.Generic;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        [System.NonSerialized]
        private List<Material> m_Materials;

        /// <summary>
        /// Only stores the material by slot; Unity's CanvasRenderer also renders with it.
        /// </summary>
        public void SetMaterial(Material material, int index)
        {
            if (m_Materials == null)
            {
                m_Materials = new List<Material>();
            }
            while (m_Materials.Count <= index)
            {
                m_Materials.Add(null);
            }
            m_Materials[index] = material;
        }

        public Material GetMaterial()
        {
            return GetMaterial(0);
        }

        public Material GetMaterial(int index)
        {
            return m_Materials != null && index >= 0 && index < m_Materials.Count ? m_Materials[index] : null;
        }
    }
}
