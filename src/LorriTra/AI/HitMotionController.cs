/*
 * Fires the Hit trigger and halts the nav mesh agent. It then schedules the agent to resume on the
 * main thread after the stun duration, given in milliseconds.
 */
using System;
using RSG;
using UnityEngine;
using UnityEngine.AI;
using LorriTra.Diagnostics;
using LorriTra.Context;
using Object = UnityEngine.Object;

namespace LorriTra.AI
{
	public class HitMotionController : IHitMotionController
	{
		static int Animator_Hit;

		public NavMeshAgent NavMeshAgent { get; set; }

		public Animator Animator { get; set; }

		/// <remarks>
		/// Debug object to be used by <see cref="DebugService"/>.
		/// </remarks>
		public object DebugObject { get; set; }

		public HitMotionController()
		{
			Animator_Hit = Animator.StringToHash("Hit");
		}

		public void Hit(int stunDuration)
		{
			if (Animator != null && Animator.isActiveAndEnabled)
			{
				Animator.SetTrigger(Animator_Hit);
			}

			if (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled)
			{
				NavMeshAgent.Stop();

				// The callback checks the agent again because it may have been cleared or disabled
				// during the stun. A stunDuration of 1500 becomes a 1.5 second delay.
				Scheduler.ScheduleInSecondsOnMainThread(() => {
					if (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled)
					{
						NavMeshAgent.Resume();
					}
				}, stunDuration * 0.001f);
			}
		}

	}
}
