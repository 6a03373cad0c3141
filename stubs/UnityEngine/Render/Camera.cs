// Stand-in for Unity's Camera: projection state, world/screen conversions and a Render that only clears its target.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public class Camera : Behaviour
    {
        private float m_Aspect = -1f;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic = false;
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        // Width over height of the target unless set explicitly.
        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { m_Aspect = value; }
        }

        // Goes back to the target's own width over height.
        public void ResetAspect()
        {
            m_Aspect = 0f;
        }

        // Half extents of the view at distance 1 (perspective) or of the view volume (orthographic).
        private Vector2 HalfExtents()
        {
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents();
            float depth = orthographic ? 1f : local.z;
            float nx = local.x / (half.x * depth);
            float ny = local.y / (half.y * depth);
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents();
            float nx = position.x / pixelWidth * 2f - 1f;
            float ny = position.y / pixelHeight * 2f - 1f;
            float depth = orthographic ? 1f : position.z;
            Vector3 local = new Vector3(nx * half.x * depth, ny * half.y * depth, position.z);
            return transform.position + transform.rotation * local;
        }

        // The ray starts on the near plane, through the given screen pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector2 half = HalfExtents();
            float nx = position.x / pixelWidth * 2f - 1f;
            float ny = position.y / pixelHeight * 2f - 1f;
            Quaternion rotation = transform.rotation;
            if (orthographic)
            {
                Vector3 local = new Vector3(nx * half.x, ny * half.y, nearClipPlane);
                return new Ray(transform.position + rotation * local, rotation * Vector3.forward);
            }
            Vector3 dir = new Vector3(nx * half.x, ny * half.y, 1f);
            return new Ray(transform.position + rotation * (dir * nearClipPlane), rotation * dir);
        }

        // Nothing is drawn here: the target texture is cleared to the background colour.
        public void Render()
        {
            if (targetTexture != null && clearFlags != CameraClearFlags.Nothing && clearFlags != CameraClearFlags.Depth)
            {
                targetTexture.Fill(backgroundColor);
            }
        }
    }
}
