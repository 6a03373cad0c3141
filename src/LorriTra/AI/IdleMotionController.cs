/*
 * Holds an idle stance by applying a named set of animator properties and raising the Idle bool.
 * IsIdleStanceRunning records this, so a second stance is refused until the current one ends. A
 * stance ends through StopIdle or, for the timed overload, through a main-thread callback after
 * the given milliseconds. Update turns the transform toward the look target each frame and draws a
 * blue debug line to it.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;
using LorriTra.Diagnostics;
using LorriTra.Context;
using Object = UnityEngine.Object;

namespace LorriTra.AI
{
	public class IdleMotionController : IIdleMotionController
	{
		static int Animator_Idle;

		public Transform Transform { get; set; }

		public Animator Animator { get; set; }

		/// <summary>
		/// Gets the reference stances that will govern the idle animation behavior.
		/// </summary>
		public Dictionary<string, AnimatorPropertyDefinition[]> IdleStanceMapping { get; set; }

		public bool IsIdleStanceRunning { get; private set; }

		private Vector3? m_LookTarget = null;
		/// <summary>
		/// Gets or sets the look target position.
		/// </summary>
		public Vector3? LookAtTarget { get => m_LookTarget; set => m_LookTarget = value; }

		/// <remarks>
		/// Debug object to be used by <see cref="DebugService"/>.
		/// </remarks>
		public object DebugObject { get; set; }

		public IdleMotionController()
		{
			Animator_Idle = Animator.StringToHash("Idle");

			IsIdleStanceRunning = false;
		}

		internal void Update()
		{
			// The y component is zeroed so that only yaw changes. Transform must be set whenever a
			// look target exists.
			if (m_LookTarget.HasValue)
			{
				var lookDeviation = m_LookTarget.Value - Transform.position;
				lookDeviation.y = 0;
				Transform.forward = lookDeviation.normalized;
			}

			if (m_LookTarget.HasValue)
			{
				DebugService.DrawLine(DebugObject, this.GetType().Name, Transform.position, m_LookTarget.Value, Color.blue);
			}
		}

		public void StartIdleStance(string stance)
		{
			// The request is refused while a stance runs, when the mapping lacks the name, or when
			// the animator is missing or disabled. The flag is set only if applying the properties
			// reports success.
			if (!IsIdleStanceRunning && IdleStanceMapping != null && IdleStanceMapping.ContainsKey(stance) && Animator != null && Animator.isActiveAndEnabled)
			{
				var result = AnimatorPropertyDefinition.ApplyPropertiesTo(Animator, IdleStanceMapping[stance]);
				
				if (result)
				{
					Animator.SetBool(Animator_Idle, true);
					IsIdleStanceRunning = true;
				}
			}
		}

		public void StartIdleStance(int duration, string stance)
		{
			if (!IsIdleStanceRunning && IdleStanceMapping != null && IdleStanceMapping.ContainsKey(stance) && Animator != null && Animator.isActiveAndEnabled)
			{
				var result = AnimatorPropertyDefinition.ApplyPropertiesTo(Animator, IdleStanceMapping[stance]);
				
				if (result)
				{
					Animator.SetBool(Animator_Idle, true);
					IsIdleStanceRunning = true;

					// Duration is in milliseconds, so 2000 ends the stance 2 seconds later. The
					// flag is cleared even if the animator is gone by then.
					Scheduler.ScheduleInSecondsOnMainThread(() => {
						IsIdleStanceRunning = false;

						if (Animator != null && Animator.isActiveAndEnabled)
						{
							Animator.SetBool(Animator_Idle, false);
						}
						
					}, duration * 0.001f);
				}
			}
		}

		public void StopIdle()
		{
			if (Animator != null && Animator.isActiveAndEnabled)
			{
				Animator.SetBool(Animator_Idle, false);
			}

			// The flag is cleared even when the animator is unavailable, so a later
			// StartIdleStance can go ahead.
			IsIdleStanceRunning = false;
		}
	}
}
