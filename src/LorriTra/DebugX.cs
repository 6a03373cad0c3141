/*
 * Debugging helpers: DrawPoint draws a three-axis cross with Debug.DrawLine, and DrawTextAt places
 * a GUI label at a world position as seen by the main camera.
 */
namespace LorriTra
{
	using UnityEngine;

	public static class DebugX
	{
		public static void DrawPoint(Vector3 position)
		{
			DrawPoint(position, 1.0f, Color.white, 1.0f);
		}
		public static void DrawPoint(Vector3 position, float size)
		{
			DrawPoint(position, size, Color.white, 1.0f);
		}
		public static void DrawPoint(Vector3 position, float size, Color color)
		{
			DrawPoint(position, size, color, 1.0f);
		}
		public static void DrawPoint(Vector3 position, float size, Color color, float duration)
		{
			// Each line spans twice the size, so the default overloads give a cross 2 units wide
			// on each axis, shown for one second.
			Debug.DrawLine(position + Vector3.up * size, position - Vector3.up * size, color, duration);
			Debug.DrawLine(position + Vector3.right * size, position - Vector3.right * size, color, duration);
			Debug.DrawLine(position + Vector3.forward * size, position - Vector3.forward * size, color, duration);
		}

		public static void GUIDrawTextAt(string text, Vector3 position)
		{
			DrawTextAt(text, position, Vector2.one * 100.0f);
		}

		public static void DrawTextAt(string text, Vector3 position, Vector2 boxSize)
		{
			Vector3 guiPosition = Camera.main.WorldToScreenPoint(position);
			// Screen coordinates start at the bottom left while GUI rectangles start at the top
			// left, hence the flip; GUI.Label only draws when called from OnGUI.
			guiPosition.y = Screen.height - guiPosition.y;
			GUI.Label(new Rect(guiPosition, boxSize), text);
		}
	}
}
