/*
 * Forwards debug plotting and drawing calls to one IDebugService held in a static field and set
 * through SetInstance. Every method is marked Conditional("DEBUG"), so when the calling code is
 * built without the DEBUG symbol the whole call vanishes, and its arguments are never evaluated.
 * In DEBUG builds, each method checks the stored service and passes its arguments on unchanged.
 * Calls made before SetInstance are dropped and never queued.
 */
using System.Diagnostics;
using UnityEngine;

namespace LorriTra.Diagnostics
{
	public static class DebugService
	{
		//////////////////////////////////////////////////////////
		// PROPERTIES
		private static IDebugService s_Instance = null;
		/// <summary>
		/// Tag for callers that have no specific category.
		/// </summary>
		public const string DefaultTag = "Default";

		//////////////////////////////////////////////////////////
		// INTERFACE: CONSTRUCTION
		public static void SetInstance(IDebugService instance)
		{
			// Replaces any earlier service. Passing null turns every forwarding call back into a
			// no-op.
			s_Instance = instance;
		}

		//////////////////////////////////////////////////////////
		// INTERFACE: LOGGING
		[Conditional("DEBUG")]
		public static void Plot(object context, string tag, string name, Color color, float value)
		{
			// All calls are ignored silently until SetInstance is given a service.
			if (s_Instance != null)
			{
				s_Instance.Plot(context, tag, name, color, value);
			}
		}

		/// <summary>
		/// An int argument binds to the int overload below, so float and int series reach the
		/// service through separate MultiPlot calls.
		/// </summary>
		[Conditional("DEBUG")]
		public static void MultiPlot(object context, string tag, string name, Color color, float value)
		{
			if (s_Instance != null)
			{
				s_Instance.MultiPlot(context, tag, name, color, value);
			}
		}

		[Conditional("DEBUG")]
		public static void MultiPlot(object context, string tag, string name, Color color, int value)
		{
			if (s_Instance != null)
			{
				s_Instance.MultiPlot(context, tag, name, color, value);
			}
		}

		/// <summary>
		/// The Vector2 and Vector3 plots take no color, so any coloring is left to the service.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Plot(object context, string tag, string name, Vector2 value)
		{
			if (s_Instance != null)
			{
				s_Instance.Plot(context, tag, name, value);
			}
		}

		[Conditional("DEBUG")]
		public static void Plot(object context, string tag, string name, Vector3 value)
		{
			if (s_Instance != null)
			{
				s_Instance.Plot(context, tag, name, value);
			}
		}

		/// <summary>
		/// This overload has an empty body and draws nothing, unlike the one that takes a
		/// background color.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DrawTextAt(object context, string tag, Vector3 position, string text, Color color, int duration = 20)
		{
		}

		/// <summary>
		/// This is the only DrawTextAt overload that reaches the service. A call without
		/// backgroundColor binds to the empty overload above and draws nothing.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DrawTextAt(object context, string tag, Vector3 position, string text, Color color, Color backgroundColor, int duration = 20)
		{
			if (s_Instance != null)
			{
				s_Instance.DrawTextAt(context, tag, position, text, color, backgroundColor, duration);
			}
		}

		/// <summary>
		/// Unlike DrawLine, duration has no default here, so every caller must pass it.
		/// </summary>
		[Conditional("DEBUG")]
		public static void Draw2DLine(object context, string tag, Vector2 from, Vector2 to, Color color, int duration)
		{
			if (s_Instance != null)
			{
				s_Instance.Draw2DLine(context, tag, from, to, color, duration);
			}
		}

		/// <summary>
		/// Duration defaults to 0 here but to 20 in DrawTextAt. How it is measured is up to the
		/// service.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DrawLine(object context, string tag, Vector3 from, Vector3 to, Color color, int duration = 0)
		{
			if (s_Instance != null)
			{
				s_Instance.DrawLine(context, tag, from, to, color, duration);
			}
		}

		[Conditional("DEBUG")]
		public static void DrawCylinder(object context, string tag, Vector3 position, Vector3 axis, float height, float radius, Color color, int duration)
		{
			if (s_Instance != null)
			{
				s_Instance.DrawCylinder(context, tag, position, axis, height, radius, color, duration);
			}
		}

		[Conditional("DEBUG")]
		public static void DrawSphere(object context, string tag, Vector3 position, float radius, Color color, int duration = 0)
		{
			if (s_Instance != null)
			{
				s_Instance.DrawSphere(context, tag, position, radius, color, duration);
			}
		}

		/// <summary>
		/// Both localScale and size are passed on as given, and the service decides how they
		/// combine.
		/// </summary>
		[Conditional("DEBUG")]
		public static void DrawCube(object context, string tag, Vector3 position, Quaternion rotation, Vector3 localScale, Vector3 size, Color color, int duration = 0)
		{
			if (s_Instance != null)
			{
				s_Instance.DrawCube(context, tag, position, rotation, localScale, size, color, duration);
			}
		}
	}
}
