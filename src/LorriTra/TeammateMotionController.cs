using RSG;
using UnityEngine;
using LorriTra.Diagnostics;
using LorriTra.Context;

namespace LorriTra
{
	public class TeammateMotionController
	{
		/// <summary>
		/// Start at float.MinValue so the first kick is never blocked by the cooldown.
		/// </summary>
		private float m_KickCoolDownDate = float.MinValue;
		
		static int Animator_KickHeight = 0;
		static int Animator_Kick = 0;
		static int Animator_Locomotion_Kick = 0;

		public TeammateMotionController()
		{
			Animator_Kick = Animator.StringToHash("Kick");
			Animator_KickHeight = Animator.StringToHash("KickHeight");
			Animator_Locomotion_Kick = Animator.StringToHash("Locomotion.Kick");
		}
		
		public Transform Transform { get; set; }

		
		public Animator Animator { get; set; }

		
		public int KickCooldown { get; set; }


		/// <summary>
		/// Gets whether there is a kick over the player.
		/// </summary>
		public bool IsKicking
		{
			// Uses <= here, unlike IsDiving, so the exact end time still counts as kicking.
			get => Clock.time <= m_KickCoolDownDate || (Animator != null && Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator_Locomotion_Kick);
		}

		/// <summary>
		/// Make the player direct its gaze to the <paramref name="target"/> point.
		/// </summary>
		/// <param name="target">The target to direct the player gaze to.</param>
		public void LookAt(Vector3 target)
		{
			var forward = target - Transform.position;
			forward.y = 0;
			Transform.forward = forward.normalized;
		}
		
		public void Kick(float height)
		{
			// Animator and Transform must be set; this path has no null checks.
			if (!IsKicking)
			{
				Animator.SetFloat(Animator_KickHeight, height);
				Animator.SetTrigger(Animator_Kick);

				// KickCooldown is in milliseconds; for example 500 blocks kicks for 0.5 seconds.
				m_KickCoolDownDate = Clock.time + (KickCooldown * 0.001f);
			}
		}
	}
}
