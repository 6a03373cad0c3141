/*
 * Turns each continuous drag sample from the referenced Gesture2Shoot into a readable debug line.
 * For each sample it times the gap since the previous one and asks Gesture2Shoot for the velocity
 * and angular velocity that this gap, the drag delta and the ball-to-goal distance yield. It
 * stores the result in a four-slot ring of strings. Update writes the last gap and the ring to a
 * UI Text every frame. References are resolved in Awake, which Unity runs before OnEnable
 * subscribes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ProtoTurtle.BitmapDrawing;
using Behave.Runtime;

using Random = UnityEngine.Random;
using UnityEngine.UI;

namespace LorriTra
{
	public class Gesture2ShootAnalysis : MonoBehaviour {

		[SerializeField] private Gesture2Shoot m_Gesture2Shoot = null;
		[SerializeField] private Transform m_GoalCenter = null;
		[SerializeField] private Rigidbody m_Ball = null;

		[Header("Injection")]
		[SerializeField][TagField]
		private string m_Gesture2ShootTag = string.Empty;
		[SerializeField][TagField]
		private string m_GoalCenterTag = string.Empty;
		[SerializeField][TagField]
		private string m_BallTag = string.Empty;

		public Transform goalCenter{set{ m_GoalCenter = value;}get{ return m_GoalCenter;}}
		public Rigidbody ball{set{ m_Ball = value;}get{ return m_Ball;}}

		[Header("GUI")]
		[SerializeField] private Text m_DebugText = null;

		/// <summary>
		/// Ring of the four most recent sample lines; slots start null, which string.Join prints as
		/// empty.
		/// </summary>
		private string[] m_ListDebug = new string[4];
		private int m_ListDebugIndex;

		private float m_LastContinuousDate;
		private float m_LastContinuousDeltaTime;
		
		public void ClearSamples()
		{
			// Empties every slot but leaves m_ListDebugIndex where it is, so the next sample
			// continues at the current slot.
			for(var i=0; i<m_ListDebug.Length; ++i)
			{
				m_ListDebug[i] = string.Empty;
			}
		}

		void Awake()
		{
			m_Gesture2Shoot = Resolver.GetOrResolveFirstByTag(m_Gesture2Shoot, m_Gesture2ShootTag);
			m_GoalCenter = Resolver.GetOrResolveFirstByTag(m_GoalCenter, m_GoalCenterTag);
			m_Ball = Resolver.GetOrResolveFirstByTag(m_Ball, m_BallTag);
		}
		void OnEnable()
		{
			m_Gesture2Shoot.onContinuousPointProcessed.AddListener(Gesture2Shoot_OnContinuousPointProcessed);
		}
		void OnDisable()
		{
			m_Gesture2Shoot.onContinuousPointProcessed.RemoveListener(Gesture2Shoot_OnContinuousPointProcessed);
		}
		void Update()
		{
			m_DebugText.text =
				string.Format("Continuous Sampling: {0:F2} ms,\n{1}",
				              m_LastContinuousDeltaTime,
				              string.Join("\n",m_ListDebug));
		}

		void Gesture2Shoot_OnContinuousPointProcessed (DragData eventData)
		{
			// Gap since the previous callback in Time.time seconds; on the first callback
			// m_LastContinuousDate is still zero, so the gap is the whole time since startup.
			m_LastContinuousDeltaTime = Time.time - m_LastContinuousDate;
			m_LastContinuousDate = Time.time;

			Vector3 velocity, angularVelocity;
			m_Gesture2Shoot.GetVelocityForContinuousData(eventData.deltaPosition, m_LastContinuousDeltaTime, (goalCenter.position - ball.transform.position).magnitude, out velocity, out angularVelocity);

			// Expresses the delta as a fraction of screen size: a (192, 108) pixel move on a
			// 1920x1080 screen gives (0.1, 0.1).
			var ratioDeltaPosition = Vector2.Scale(eventData.deltaPosition, new Vector2(1f/Screen.width, 1f/Screen.height));
			m_ListDebug[m_ListDebugIndex] =
				string.Format("Time: {0}, Delta: ({1:F4}, {2:F4}), Velocity: ({3:F4}, {4:F4}, {5:F4}), AngularVelocity: ({6:F4}, {7:F4}, {8:F4})", m_LastContinuousDeltaTime, ratioDeltaPosition.x, ratioDeltaPosition.y, velocity.x, velocity.y, velocity.z, angularVelocity.x, angularVelocity.y, angularVelocity.z);
			// Wraps the write slot, so after slot 3 comes slot 0 and the oldest line is
			// overwritten.
			m_ListDebugIndex = (m_ListDebugIndex + 1) % m_ListDebug.Length;
		}
	}
}
