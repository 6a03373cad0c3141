/*
 * Triggers a dive animation with side and height parameters. A new dive is refused until a
 * millisecond cooldown has passed and the animator has left the Locomotion.Dive state. Setting
 * LookAtTarget turns the transform at once to face the target on the horizontal plane.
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
	public class DiveMotionController : IDiveMotionController
	{
		public Animator Animator { get; set; }

		public Transform Transform { get; set; }

		private float m_DiveCooldownDate = float.MinValue;

		public Vector3 Position { get => Transform == null ? Vector3.zero : Transform.position; }

		public int DiveCooldown { get; set; }

		/// <summary>
		/// These parameter hashes are static and are recomputed by every constructor from the same
		/// fixed names, so they keep the same values.
		/// </summary>
		static int Animator_DiveSide = 0;
		static int Animator_DiveHeight = 0;
		static int Animator_Dive = 0;
		static int Animator_Locomotion_Dive = 0;

		public DiveMotionController()
		{
			Animator_DiveHeight = Animator.StringToHash("DiveHeight");
			Animator_DiveSide = Animator.StringToHash("DiveSide");
			Animator_Dive = Animator.StringToHash("Dive");
			Animator_Locomotion_Dive = Animator.StringToHash("Locomotion.Dive");
		}

		private Vector3? m_LookAtTarget = null;
		/// <summary>
		/// Gets or sets the look target position.
		/// </summary>
		public Vector3? LookAtTarget { 
			get => m_LookAtTarget; 
			set { 
				m_LookAtTarget = value;

				if (m_LookAtTarget.HasValue && Transform != null)
				{
					var localTarget = m_LookAtTarget.Value - Transform.position;
					// The vertical component is removed so that only yaw changes. A target
					// straight above or below gives zero length, and the facing is left unchanged.
					var normalTarget = localTarget - Vector3.Project(localTarget, Vector3.up);
					var normalTargetMagnitude = normalTarget.magnitude;
					if (normalTargetMagnitude > 0)
					{
						var direction = normalTarget / normalTargetMagnitude;
						Transform.forward = direction;
					}
				}
			}
		}

		/// <summary>
		/// Gets whether there is a dive currently running.
		/// </summary>
		public bool IsDiving
		{
			// This is true while the cooldown is pending or while layer 0 is in Locomotion.Dive,
			// and either condition alone blocks Dive.
			get => Clock.time < m_DiveCooldownDate || (Animator != null && Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator_Locomotion_Dive);
		}

		public void Dive(float side, float height)
		{
			if (!IsDiving && Animator != null && Animator.isActiveAndEnabled)
			{
				Animator.SetFloat(Animator_DiveHeight, height);
				Animator.SetFloat(Animator_DiveSide, side);
				Animator.SetTrigger(Animator_Dive);

				// DiveCooldown is in milliseconds, so a value of 500 sets the end to Clock.time +
				// 0.5 seconds.
				m_DiveCooldownDate = Clock.time + (DiveCooldown * 0.001f);
			}
		}
	}
}
