/*
 * Moves a character along a nav mesh and feeds its motion into the animator. GoTo stores the
 * target and sets the agent's destination and speed with agent rotation off, so Update handles
 * facing through the look target. Each Update converts the agent's world velocity into the
 * transform's local frame. It writes damped VelocityX and VelocityY, a signed Direction angle and
 * an AccelerationX to the animator, then draws debug lines and plots. StopPatrol and ResumePatrol
 * pause and continue the agent.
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
	public class PatrolMotionController : IPatrolMotionController
	{
		static int Animator_VelocityX;
		static int Animator_VelocityY;

		/// <summary>
		/// This holds the local velocity from the last Update that had a usable agent and animator,
		/// and acceleration is computed from it. It starts at zero, so the first such frame's
		/// acceleration is the whole velocity divided by deltaTime.
		/// </summary>
		Vector3 m_LastLocalVelocity = Vector3.zero;
		Vector3? m_Target = null;

		public Transform Transform { get; set; }

		public NavMeshAgent NavMeshAgent { get; set; }

		public Animator Animator { get; set; }

		/// <summary>
		/// Gets/sets the horizontal velocity damping.
		/// </summary>
		public float AnimatorVelocityXDamping { get; set; }

		/// <summary>
		/// Gets/sets the vertical velocity damping.
		/// </summary>
		public float AnimatorVelocityYDamping { get; set; }

		private Vector3? m_LookTarget = null;
		/// <summary>
		/// Gets or sets the look target position.
		/// </summary>
		public Vector3? LookAtTarget { get => m_LookTarget; set => m_LookTarget = value; }

		/// <remarks>
		/// Debug object to be used by <see cref="DebugService"/>.
		/// </remarks>
		public object DebugObject { get; set; }

		public float RemainingDistance
		{
			// When there is no usable agent the result is positive infinity, so it never falls
			// below a finite arrival threshold.
			get => (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled) ? NavMeshAgent.remainingDistance : float.PositiveInfinity;
		}

		public PatrolMotionController()
		{
			Animator_VelocityX = Animator.StringToHash("VelocityX");
			Animator_VelocityY = Animator.StringToHash("VelocityY");
		}

		internal void Update()
		{
			if (m_LookTarget.HasValue)
			{
				var lookDeviation = m_LookTarget.Value - Transform.position;
				lookDeviation.y = 0;
				Transform.forward = lookDeviation.normalized;
			}

			if (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled && Animator != null && Animator.isActiveAndEnabled)
			{
				Vector3 worldVelocity = NavMeshAgent.velocity;
				Vector3 localVelocity = Transform.InverseTransformDirection(worldVelocity);

				// X is negated, so motion toward the transform's right gives a negative VelocityX.
				// The last two arguments damp the change over the frame time.
				Animator.SetFloat(Animator_VelocityX, -localVelocity.x, AnimatorVelocityXDamping, Clock.deltaTime);
				Animator.SetFloat(Animator_VelocityY, localVelocity.z, AnimatorVelocityYDamping, Clock.deltaTime);

				// Compute orientation and expose it to the animator as well
				var normalLocalVelocity = localVelocity - Vector3.Project(localVelocity, Vector3.up);
				// The unsigned angle from forward on the horizontal plane is signed by the cross
				// product's y. Velocity to the local right (1,0,0) gives a cross y of -1, so
				// Direction is -90. Velocity to the left gives +90.
				var orientation = Vector3.Angle(normalLocalVelocity, Vector3.forward) * Mathf.Sign(Vector3.Cross(normalLocalVelocity, Vector3.forward).y);
				Animator.SetFloat("Direction", orientation);

				// This is the change in local velocity per second: going from 0 to 2 on x in 0.02
				// s gives 100.
				var acceleration = (localVelocity - m_LastLocalVelocity) / Clock.deltaTime;
				Animator.SetFloat("AccelerationX", acceleration.x);
				m_LastLocalVelocity = localVelocity;

				DebugService.MultiPlot(DebugObject, this.GetType().Name, $"{DebugObject}.AccelerationX", Color.green, acceleration.x);
				DebugService.MultiPlot(DebugObject, this.GetType().Name, $"{DebugObject}.Direction", Color.red, orientation);
				DebugService.MultiPlot(DebugObject, this.GetType().Name, $"{DebugObject}.VelocityX", Color.blue, localVelocity.x);
			}

			if (m_Target.HasValue)
			{
				DebugService.DrawLine(DebugObject, "DefenderMotionController", Transform.position, m_Target.Value, Color.red);
			}

			if (m_LookTarget.HasValue)
			{
				DebugService.DrawLine(DebugObject, "DefenderMotionController", Transform.position, m_LookTarget.Value, Color.blue);
			}

			if (NavMeshAgent != null)
			{
				DebugService.DrawLine(DebugObject, "DefenderMotionController", Transform.position, NavMeshAgent.velocity, Color.green);
			}
		}

		public void StopPatrol()
		{
			if (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled)
			{
				NavMeshAgent.Stop();
			}
		}

		public void ResumePatrol()
		{
			if (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled)
			{
				NavMeshAgent.Resume();
			}
		}

		public void GoTo(Vector3 target, float targetVelocity)
		{
			// The target is stored even when the agent is unusable, so Update still draws the red
			// debug line to it.
			this.m_Target = target;

			if (NavMeshAgent != null && NavMeshAgent.isActiveAndEnabled)
			{
				// Turning the agent's rotation off leaves facing to the look-target step in
				// Update.
				NavMeshAgent.updateRotation = false;
				NavMeshAgent.SetDestination(target);
				NavMeshAgent.speed = targetVelocity;
			}
		}
	}
}
