// Stand-in for Unity's immediate-mode GUI and GUIUtility: the GUI state (color, content color,
// matrix) is kept and transformed for real; there is no screen here, so draw calls draw nothing.
namespace UnityEngine
{
    public static class GUI
    {
        private static Color s_Color = new Color(1f, 1f, 1f, 1f);
        private static Color s_ContentColor = new Color(1f, 1f, 1f, 1f);
        private static Matrix4x4 s_Matrix = Matrix4x4.identity;

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static Color contentColor
        {
            get { return s_ContentColor; }
            set { s_ContentColor = value; }
        }

        public static Matrix4x4 matrix
        {
            get { return s_Matrix; }
            set { s_Matrix = value; }
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUIUtility
    {
        // Scales the GUI matrix about a screen point.
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            AroundPivot(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)), pivotPoint);
        }

        // Rotates the GUI matrix about a screen point by an angle in degrees.
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            AroundPivot(Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, angle), Vector3.one), pivotPoint);
        }

        private static void AroundPivot(Matrix4x4 transform, Vector2 pivotPoint)
        {
            Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
            Matrix4x4 toPivot = Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one);
            Matrix4x4 fromPivot = Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0f), Quaternion.identity, Vector3.one);
            GUI.matrix = toPivot * transform * fromPivot * GUI.matrix;
        }
    }
}
