/*
 * Static debug drawing for Unity's OnGUI. Every DrawPoint and DrawLine overload ends in the
 * four-argument DrawLine, filling in GUI.contentColor, width 1 and, for points, size 5 where an
 * argument is left out. That DrawLine stretches and rotates one shared 1x1 texture through the GUI
 * matrix, then puts back the matrix and GUI.color it changed.
 */
using UnityEngine;

public class Drawing
{
    /// <summary>
    /// A shared 1x1 texture, created by the first DrawLine call that finds it missing and reused by
    /// later calls.
    /// </summary>
    public static Texture2D lineTex;

    #region DrawPoint
    public static void DrawPoint(Vector2 point)
    {
        DrawPoint(point, 5f, GUI.contentColor, 1f);
    }

    public static void DrawPoint(Vector2 point, float size)
    {
        DrawPoint(point, size, GUI.contentColor, 1f);
    }

    public static void DrawPoint(Vector2 point, float size, Color color)
    {
        DrawPoint(point, size, color, 1f);
    }

    /// <summary>
    /// Draw a point for debug purpose.
    /// Can be called ONLY in OnGUI.
    /// </summary>
    public static void DrawPoint(Vector2 point, float size, Color color, float width)
    {
        // A point is drawn as a plus sign: one horizontal and one vertical stroke of length size,
        // centred on the point. For example, size 5 at (10,10) spans x 7.5 to 12.5 and y 7.5 to
        // 12.5.
        DrawLine(new Vector2(point.x + size * 0.5f, point.y), new Vector2(point.x - size * 0.5f, point.y), color, width);
        DrawLine(new Vector2(point.x, point.y + size * 0.5f), new Vector2(point.x, point.y - size * 0.5f), color, width);
    }
    #endregion

    #region DrawLine

    public static void DrawLine(Rect rect)
    {
        DrawLine(rect, GUI.contentColor, 1f);
    }

    public static void DrawLine(Rect rect, Color color)
    {
        DrawLine(rect, color, 1f);
    }

    public static void DrawLine(Rect rect, float width)
    {
        DrawLine(rect, GUI.contentColor, width);
    }

    public static void DrawLine(Rect rect, Color color, float width)
    {
        // The rect is read as a segment from its corner (x, y) to (x+width, y+height), so a
        // negative width or height gives a line running left or up.
        DrawLine(new Vector2(rect.x, rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width);
    }

    public static void DrawLine(Vector2 pointA, Vector2 pointB)
    {
        DrawLine(pointA, pointB, GUI.contentColor, 1f);
    }

    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
    {
        DrawLine(pointA, pointB, color, 1f);
    }

    public static void DrawLine(Vector2 pointA, Vector2 pointB, float width)
    {
        DrawLine(pointA, pointB, GUI.contentColor, width);
    }

    /// <summary>
    /// Draw a line between two points for debug purpose.
    /// Can be called ONLY in OnGUI.
    /// </summary>
    public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
    {
        // The matrix is saved before any transform because ScaleAroundPivot and RotateAroundPivot
        // below stack onto GUI.matrix; it is restored after drawing.
        var matrix = GUI.matrix;
        if (!lineTex)
        {
            lineTex = new Texture2D(1, 1);
        }
        var savedColor = GUI.color;
        GUI.color = color;
        // Vector3.Angle is unsigned (0 to 180), so the sign is flipped below when pointB has a
        // smaller y than pointA, which in GUI space means it is higher on screen.
        var angle = Vector3.Angle(pointB - pointA, Vector2.right);
        if (pointA.y > pointB.y)
        {
            angle = -angle;
        }

        // The unit quad is stretched to the segment length horizontally and to width vertically.
        // For example, (0,0) to (3,4) gives a quad 5 long by width high, which is then rotated
        // about pointA.
        GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x, pointA.y + 0.5f));
        GUIUtility.RotateAroundPivot(angle, pointA);
        // The 1x1 rect at pointA becomes the full rotated segment through the transforms above.
        GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);
        GUI.matrix = matrix;
        GUI.color = savedColor;
    }
    #endregion
}
