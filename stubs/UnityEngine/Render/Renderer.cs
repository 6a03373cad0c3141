// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer and TrailRenderer: state only, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        private bool m_MaterialsInstanced;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set { m_SharedMaterials = new Material[] { value }; m_MaterialsInstanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; m_MaterialsInstanced = false; }
        }

        // Like Unity, the first access gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                if (!m_MaterialsInstanced)
                {
                    for (int i = 0; i < m_SharedMaterials.Length; ++i)
                    {
                        if (m_SharedMaterials[i] != null)
                        {
                            m_SharedMaterials[i] = new Material(m_SharedMaterials[i]);
                        }
                    }
                    m_MaterialsInstanced = true;
                }
                return (Material[])m_SharedMaterials.Clone();
            }
            set { sharedMaterials = value; m_MaterialsInstanced = true; }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set { sharedMaterial = value; m_MaterialsInstanced = true; }
        }

        // World-space box around the drawn mesh (a point at the object's position when there is none).
        public Bounds bounds
        {
            get
            {
                Mesh mesh = RenderedMesh();
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = mesh.bounds;
                Vector3 min = local.min;
                Vector3 max = local.max;
                Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; ++i)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        internal virtual Mesh RenderedMesh()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        internal override Mesh RenderedMesh()
        {
            return sharedMesh;
        }
    }

    public class TrailRenderer : Renderer
    {
        // Seconds a trail point lives.
        public float time = 5f;

        /// <summary>
        /// No mesh here, so bounds shrink to a point at the object; Unity's trail bounds enclose
        /// the trail's points.
        /// </summary>
        internal override Mesh RenderedMesh()
        {
            return null;
        }
    }
}
