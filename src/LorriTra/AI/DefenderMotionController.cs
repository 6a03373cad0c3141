/*
 * Presents one motion interface for a defender by owning a patrol, an idle and a hit
 * sub-controller and forwarding each call to the right one. Property setters fan shared references
 * out: the transform goes to patrol and idle, the nav mesh agent to patrol and hit, the animator
 * to all three, and the look target to patrol and idle. OnContextComplete has the default context
 * service inject the three sub-controllers. Update must be called each frame to drive patrol and
 * then idle.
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
	public class DefenderMotionController : IContextHandler, IIdleMotionController, IHitMotionController, IPatrolMotionController
	{
		private Transform m_Transform = null;
		private NavMeshAgent m_NavMeshAgent = null;
		private Animator m_Animator = null;
		private Vector3? m_LookAtTarget = null;
		/// <summary>
		/// The three sub-controllers are created with the instance, so properties set before
		/// OnContextComplete still reach them.
		/// </summary>
		private PatrolMotionController m_PatrolMotionController = new PatrolMotionController();
		private IdleMotionController m_IdleMotionController = new IdleMotionController();
		private HitMotionController m_HitMotionController = new HitMotionController();

		public DefenderMotionController()
		{

		}

		public void OnContextComplete()
		{
			ContextService.Default.InjectInstance(m_PatrolMotionController);
			ContextService.Default.InjectInstance(m_IdleMotionController);
			ContextService.Default.InjectInstance(m_HitMotionController);
		}
		
		/// <summary>
		/// Only patrol and idle receive the transform, because the hit controller has no Transform
		/// property.
		/// </summary>
		public Transform Transform { get => m_Transform; set { this.m_Transform = value; m_PatrolMotionController.Transform = value; m_IdleMotionController.Transform = value; } }

		public NavMeshAgent NavMeshAgent { get => m_NavMeshAgent; set { this.m_NavMeshAgent = value; m_PatrolMotionController.NavMeshAgent = value; m_HitMotionController.NavMeshAgent = value; } }

		public Animator Animator { get => m_Animator; set { this.m_Animator = value; m_PatrolMotionController.Animator = value; m_IdleMotionController.Animator = value; m_HitMotionController.Animator = value; } }

		public float AnimatorVelocityXDamping { get => m_PatrolMotionController.AnimatorVelocityXDamping; set => m_PatrolMotionController.AnimatorVelocityXDamping = value; }

		public float AnimatorVelocityYDamping { get => m_PatrolMotionController.AnimatorVelocityYDamping; set => m_PatrolMotionController.AnimatorVelocityYDamping = value; }

		/// <summary>
		/// Gets the reference stances that will govern the idle animation behavior.
		/// </summary>
		public Dictionary<string, AnimatorPropertyDefinition[]> IdleStanceMapping { get => m_IdleMotionController.IdleStanceMapping; set => m_IdleMotionController.IdleStanceMapping = value; }

		/// <summary>
		/// Gets or sets the look target position.
		/// </summary>
		public Vector3? LookAtTarget { get => m_LookAtTarget; set { m_LookAtTarget = value; m_PatrolMotionController.LookAtTarget = value; m_IdleMotionController.LookAtTarget = value; } }

		/// <remarks>
		/// Debug object to be used by <see cref="DebugService"/>.
		/// </remarks>
		public object DebugObject { get => m_PatrolMotionController.DebugObject; set => m_PatrolMotionController.DebugObject = value; }

		/// <summary>
		/// This comes straight from the patrol controller, which gives positive infinity when the
		/// agent is missing or disabled.
		/// </summary>
		public float RemainingDistance
		{
			get => m_PatrolMotionController.RemainingDistance;
		}

		public bool IsIdleStanceRunning { get => m_IdleMotionController.IsIdleStanceRunning; }

		/// <summary>
		/// Patrol runs before idle. When a look target is set, both rotate the same transform
		/// toward it, and the idle pass writes the frame's final facing.
		/// </summary>
		internal void Update()
		{
			m_PatrolMotionController.Update();
			m_IdleMotionController.Update();
		}

		public void StartIdleStance(string stance)
		{
			m_IdleMotionController.StartIdleStance(stance);
		}

		public void StartIdleStance(int duration, string stance)
		{
			m_IdleMotionController.StartIdleStance(duration, stance);
		}

		public void StopIdle()
		{
			m_IdleMotionController.StopIdle();
		}

		public void GoTo(Vector3 target, float targetVelocity)
		{
			// This clears the Idle animator flag and IsIdleStanceRunning before moving, so a later
			// StartIdleStance is accepted again.
			m_IdleMotionController.StopIdle();
			m_PatrolMotionController.GoTo(target, targetVelocity);
		}

		public void StopPatrol()
		{
			m_PatrolMotionController.StopPatrol();
		}

		public void ResumePatrol()
		{
			m_PatrolMotionController.ResumePatrol();
		}

		/// <summary>
		/// Only the hit controller reacts, and it schedules the agent's resume itself. The patrol
		/// target stays as it was.
		/// </summary>
		public void Hit(int stunDuration)
		{
			m_HitMotionController.Hit(stunDuration);
		}
	}
}
