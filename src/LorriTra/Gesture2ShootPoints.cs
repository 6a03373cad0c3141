/*
 * Collects the screen positions reported by the referenced Gesture2Shoot and draws them on each
 * OnGUI pass as two coloured polylines with a dot at every point. Continuous samples are drawn 2
 * units wider than impulse ones. Positions are converted to GUI coordinates on arrival. Each
 * continuous sample adds both ends of its segment, while each impulse sample adds one point, and
 * both lists are cleared whenever the component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ProtoTurtle.BitmapDrawing;
using Behave.Runtime;

using Random = UnityEngine.Random;

namespace LorriTra
{
	public class Gesture2ShootPoints : MonoBehaviour {

		[SerializeField] private Gesture2Shoot m_Gesture2Shoot = null;

		[Header("Injection")][SerializeField][TagField]
		private string m_Gesture2ShootTag = string.Empty;
		[Header("Debug")]
		[SerializeField] private Color m_ContinuousColor = Color.green;
		[SerializeField] private Color m_ImpulseColor = Color.red;
		[SerializeField] private float m_Width = 2;
		[SerializeField] private float m_PointSize = 10;

		private List<Vector2> m_ImpulsePoints = new List<Vector2>();
		private List<Vector2> m_ContinuousPoints = new List<Vector2>();

		public void ClearPoints()
		{
			m_ContinuousPoints.Clear();
			m_ImpulsePoints.Clear();
		}

		void Awake()
		{
			m_Gesture2Shoot = Resolver.GetOrResolveFirstByTag(m_Gesture2Shoot, m_Gesture2ShootTag);
		}
		void OnEnable()
		{
			// Clearing here makes each enable start a fresh trace; the reference resolved in Awake
			// is already set because Awake runs first.
			m_ContinuousPoints.Clear();
			m_ImpulsePoints.Clear();

			m_Gesture2Shoot.onContinuousPointProcessed.AddListener(Gesture2Shoot_OnContinuousPointProcessed);
			m_Gesture2Shoot.onImpulsePointProcessed.AddListener(Gesture2Shoot_OnImpulsePointProcessed);
		}
		void OnDisable()
		{
			m_Gesture2Shoot.onContinuousPointProcessed.RemoveListener(Gesture2Shoot_OnContinuousPointProcessed);
			m_Gesture2Shoot.onImpulsePointProcessed.RemoveListener(Gesture2Shoot_OnImpulsePointProcessed);
		}

		void OnGUI()
		{
			for(var i=0; i<m_ContinuousPoints.Count; ++i)
			{
				// Only points with a successor get a line, so the last point, or a lone point,
				// gets just a dot, and an empty list draws nothing.
				if(i<m_ContinuousPoints.Count-1)
				{
					Drawing.DrawLine(m_ContinuousPoints[i],
					                 m_ContinuousPoints[i+1],
					                 m_ContinuousColor,
					                 m_Width+2);
				}
				Drawing.DrawPoint(m_ContinuousPoints[i],
				                  m_PointSize,
				                  m_ContinuousColor,
				                  m_Width+2);
			}

			// The impulse trace is drawn after the continuous one, so it sits on top where the two
			// overlap.
			for(var i=0; i<m_ImpulsePoints.Count; ++i)
			{
				if(i<m_ImpulsePoints.Count-1)
				{
					Drawing.DrawLine(m_ImpulsePoints[i],
					                 m_ImpulsePoints[i+1],
					                 m_ImpulseColor,
					                 m_Width);
				}
				Drawing.DrawPoint(m_ImpulsePoints[i],
				                  m_PointSize,
				                  m_ImpulseColor,
				                  m_Width);
			}
		}

		void Gesture2Shoot_OnContinuousPointProcessed(DragData eventData)
		{
			// Adds the segment's start, then its end; when one event starts where the previous one
			// ended, the two points coincide and the line joining them has zero length.
			var p = eventData.position-eventData.deltaPosition;
			// GUI coordinates count y from the top and Unity screen positions from the bottom, so
			// y = 1000 on a 1080-pixel screen becomes 80.
			p.y = Screen.height - p.y;
			m_ContinuousPoints.Add(p);

			p = eventData.position;
			p.y = Screen.height - p.y;
			m_ContinuousPoints.Add(p);
		}
		void Gesture2Shoot_OnImpulsePointProcessed(DragData eventData)
		{
			var p = eventData.position;
			p.y = Screen.height - p.y;
			m_ImpulsePoints.Add(p);
		}
	}
}
