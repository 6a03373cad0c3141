/*
 * A piecewise-linear curve over serialized 2D points, with constant or linear extrapolation past
 * either end. Evaluate sorts the points by x once in play mode, then interpolates within the
 * segment that holds x. UpdateAnimationCurve separately bakes the points into a Unity
 * AnimationCurve kept in a hidden serialized field.
 */
namespace LorriTra
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	[Serializable]
	public class CurveData
	{
		#region Private fields

		[SerializeField, HideInInspector]
		private AnimationCurve m_AnimationCurve;

		[SerializeField]
		private ExtrapolationType m_StartExtrapolation;
		[SerializeField]
		private ExtrapolationType m_EndExtrapolation;

		[SerializeField]
		private Vector2[]	m_Points = new Vector2[0];

		private bool m_Sorted = false;

		#endregion

		#region Default

		/// <summary>
		/// Each read builds a new instance running from (0,0) to (1,1), with constant extrapolation
		/// at both ends.
		/// </summary>
		public static CurveData Default
		{
			get
			{
				return new CurveData()
				{
					m_Points = new Vector2[] { Vector2.zero, Vector2.one }
				};
			}
		}

		#endregion

		#region Properties

		public Vector2[] points
		{
			get { return m_Points; }
			set { m_Points = value; }
		}
		public ExtrapolationType startExtrapolation
		{
			get { return m_StartExtrapolation; }
			set { m_StartExtrapolation = value; }
		}
		public ExtrapolationType endExtrapolation
		{
			get { return m_EndExtrapolation; }
			set { m_EndExtrapolation = value; }
		}

		#endregion

		#region Enumerations

		public enum ExtrapolationType
		{
			Constant,
			Linear
		}

		#endregion

		#region Private classes

		private class Vector2XComparer : IComparer<Vector2>
		{
			#region Private contructor

			private Vector2XComparer() { }

			#endregion

			#region Public static properties

			public static Vector2XComparer Default
			{
				get { return new Vector2XComparer(); }
			}

			#endregion

			#region Public methods

			public int Compare(Vector2 x, Vector2 y)
			{
				return (int)Mathf.Sign(x.x - y.x);
			}

			#endregion
		}

		#endregion

		#region Public methods

		public float Evaluate(float x)
		{
			// Sorting happens once per instance and only in play mode; outside play mode the
			// points are used in their stored order.
			if(Application.isPlaying && !m_Sorted)
			{
				m_Sorted = true;
				SortPoints();
			}

			if (points.Length == 0)
			{
				return 0f;
			}
			if (points.Length == 1)
			{
				return points[0].y;
			}

			float startX = points[0].x;
			float endX = points[points.Length - 1].x;

			if (x < startX)
			{
				switch (startExtrapolation)
				{
					case ExtrapolationType.Constant:
						return points[0].y;

					case ExtrapolationType.Linear:
						// Linear extrapolation extends the first or last segment, so with
						// (0,0),(1,2) at the start, x = -1 gives -2.
						return LinearInterpolation(x, points[0], points[1]);

					default:
						throw new InvalidOperationException();
				}
			}
			if (x > endX)
			{
				switch (endExtrapolation)
				{
					case ExtrapolationType.Constant:
						return points[points.Length - 1].y;

					case ExtrapolationType.Linear:
						return LinearInterpolation(x, points[points.Length - 2], points[points.Length - 1]);

					default:
						throw new InvalidOperationException();
				}
			}

			int index = 0;

			// Advances while the next point lies left of x and stops at the last segment; with
			// points (0,0),(1,2),(3,2) and x = 2 it stops at index 1 and gives 2.
			for (index = 0; index < points.Length - 2 && points[index + 1].x < x; ++index) ;
			
			return LinearInterpolation(x, points[index], points[index + 1]);
		}

		public void UpdateAnimationCurve()
		{
			Keyframe[] keyframes = new Keyframe[points.Length];

			// Points are taken in pairs (0,1), (2,3) and so on; each pair's slope becomes the
			// out-tangent of its first key and the in-tangent of its second, while tangents
			// between pairs stay flat.
			for (int i = 0; i < points.Length - 1; i += 2)
			{
				float inclination = (points[i + 1].y - points[i].y) / (points[i + 1].x - points[i].x);

				keyframes[i] = new Keyframe(points[i].x, points[i].y, 0f, inclination);
				keyframes[i + 1] = new Keyframe(points[i + 1].x, points[i + 1].y, inclination, 0f);
			}
			// With an odd count, the last point has no pair and gets a key with default tangents,
			// so three points give one sloped pair plus a lone third key.
			if (((points.Length - 1) & 1) == 0)
			{
				keyframes[keyframes.Length - 1] = new Keyframe(points[keyframes.Length - 1].x, points[keyframes.Length - 1].y);
			}

			m_AnimationCurve = new AnimationCurve(keyframes);
		}

		#endregion

		#region Private methods

		private void SortPoints()
		{
			Array.Sort(points, Vector2XComparer.Default);
		}

		private float LinearInterpolation(float x, Vector2 pointA, Vector2 pointB)
		{
			// Equal x values cause a float division by zero, which produces infinity or NaN rather
			// than an exception.
			return pointA.y + (pointA.y - pointB.y) / (pointA.x - pointB.x) * (x - pointA.x);
		}

		#endregion
	}
}
