using System;
using UnityEngine;
using LorriTra.Context;
using LorriTra.Diagnostics;
using Behave.Runtime;
using Random = UnityEngine.Random;

namespace LorriTra.AI
{
	// =================================================================================================================
	// Class: PatrolActionClass
	/// <summary>
	/// Defines behave actions for patrol states of an AI agent.
	/// This class is reflected into a <see cref="Tree"/> allowing the <see cref="DefenderAgent"/>
	///  class to react on triggered behave actions.
	/// </summary>
	public class PatrolActionClass : IActionClass
	{
		#region Variables: Configurable

		/// <inheritdoc cref="Context.IContextService.Lookup(string, bool)"/>
		public string ContextLookupId { get; set; }

		/// <summary>
		/// The patrol behaviour.
		/// </summary>
		public PatrolBehaviour PatrolBehaviour { get; set; }

		/// <inheritdoc cref="Context.IContextService.Lookup(string, bool)"/>
		public string PatrolPathLookUpId { get; set; }

		/// <inheritdoc cref="Context.IContextService.Lookup(string, bool)"/>
		public string LookAtLookUpId { get; set; }

		/// <summary>
		/// The distance the agent has to be towards the waypoint before the waypoint action will return 'Success'.
		/// </summary>
		public float DistanceToReachWaypoint { get; set; }

		#endregion


		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PatrolActionClass"/> class.
		/// </summary>
		public PatrolActionClass()
		{
		}

		#endregion


		#region Variables: Configured

		/// <summary>
		/// The motion controller.
		/// </summary>
		public IPatrolMotionController PatrolMotionController { get; set; }

		/// <summary>
		/// The idle motion controller.
		/// </summary>
		public IIdleMotionController IdleMotionController { get; set; }

		/// <summary>
		/// The object that sends debug information. In the debugging context:
		/// <see cref="PoolSceneObject.Agent"/> will be reported as sender name. If the object derives
		/// from <see cref="UnityEngine.Object"/> the name property will be reflected instead.
		/// </summary>
		/// <seealso cref="DebugService"/>
		public object DebugObject { get; set; }

		/// <summary>
		/// The color of debug messages.
		/// </summary>
		public Color DebugColor { get; set; }

		/// <summary>
		/// The duration of debug messages in milliseconds.
		/// </summary>
		public int DebugDuration { get; set; }

		#endregion


		#region Variables: Generated

		private IWaypoint m_ReachedWaypoint = null;
		private IWaypoint m_TargetWaypoint = null;
		private IWaypointPath m_PatrolPath = null;
		private Transform m_LookAtTransform = null;
		private int m_TargetWaypointIndex = 0;
		private int m_TargetWaypointIncrement = 1;

		/// <summary>
		/// The debug patrol behaviour.
		/// </summary>
		public string DebugPatrolBehaviour
		{
			get { return PatrolBehaviour.ToString(m_ReachedWaypoint == null ? PatrolBehaviour : m_ReachedWaypoint.GetMetadata("Patrol", PatrolBehaviour)); }
		}

		#endregion


		#region Methods: Lifetime

		/// <summary>
		/// Init is called when the tree is created before the first 'Tick'.
		/// </summary>
		public BehaveResult Init(Tree sender)
		{
			// Possibility for initialization

			m_TargetWaypointIndex = 0;

			// The index starts at 0, so the first target is the first waypoint of the path.
			return BehaveResult.Success;
		}

		/// <summary>
		/// OnForward is called the first time an action is about to be run.
		/// </summary>
		public bool OnForward(Tree sender)
		{
			// Allow the action to run
			return true;
		}

		/// <summary>
		/// Reset is called when the tree has completed and is about to restart on the next 'Tick'.
		/// </summary>
		public void Reset(Tree sender)
		{
		}

		/// <summary>
		/// Tick is called until it finish with a result that isn't 'Running'.
		/// </summary>
		public BehaveResult Tick(Tree sender)
		{
			return BehaveResult.Success;
		}

		#endregion


		#region Methods: Action Handler

		/// <summary>
		/// Is there a target waypoint of the patrol. Initialize if there target waypoint is missing.
		/// </summary>
		/// <param name="sender">The tree sender.</param>
		/// <returns>Result of the tick.</returns>
		public BehaveResult TickHasTargetWaypointAction(Tree sender)
		{
			// Initialize target waypoint if it is empty
			if (m_TargetWaypoint == null)
			{
				// The path is resolved once and then cached; a failed lookup stays null and is
				// tried again on the next tick.
				if (m_PatrolPath == null)
				{
					// Initialize the entry path
					IContext context = ContextService.GetContext(ContextLookupId);
					m_PatrolPath = context.Resolve<IWaypointPath>(PatrolPathLookUpId);
				}
				
				// An empty or missing path fails so the tree does not walk on without a target.
				if (m_PatrolPath == null || m_PatrolPath.Waypoints == null || m_PatrolPath.Waypoints.Length == 0)
				{
					return BehaveResult.Failure;
				}

				// Assign target waypoint if exist or failure
				if(m_TargetWaypointIndex >= 0 && m_TargetWaypointIndex < m_PatrolPath.Waypoints.Length)
				{
					m_TargetWaypoint = m_PatrolPath.Waypoints[m_TargetWaypointIndex];
				}
				else
				{
					return BehaveResult.Failure;
				}
			}
			
			return BehaveResult.Success;
		}

		/// <summary>
		/// Resets the move to target waypoint action.
		/// </summary>
		/// <param name="sender">The sender.</param>
		public void ResetMoveToTargetWaypointAction(Tree sender)
		{
			TickMoveToTargetWaypointAction_yield = 0;
		}

		private int TickMoveToTargetWaypointAction_yield = 0;
		/// <summary>
		/// Moves to target waypoint.
		/// </summary>
		/// <param name="sender">The tree instance.</param>
		/// <returns>The result.</returns>
		/// <remarks>From Behave-Sample.</remarks>
		public BehaveResult TickMoveToTargetWaypointAction(Tree sender)
		{
			if (TickMoveToTargetWaypointAction_yield == 0)
			{
		// The yield counter turns this tick into a coroutine: 0 starts a new move, anything above
		// 0 keeps following it. Every exit with Success or Failure sets it back to 0 so the next
		// run starts fresh.
		TickMoveToTargetWaypointAction_yield = 1;
				if (m_TargetWaypoint == null)
				{
					Logger.LogWarningFormat(DebugObject, "WR000", "Target Waypoint is missing");

					TickMoveToTargetWaypointAction_yield = 0; // reset it, so we'll call again
					return BehaveResult.Failure; // waypoint isn't valid
				}

				if (m_LookAtTransform == null)
				{
					// Resolved on first use and then cached; when missing, the move fails and the
					// lookup runs again next time.
					m_LookAtTransform = ContextService.GetContext(ContextLookupId).Resolve<Transform>(LookAtLookUpId);

					if (m_LookAtTransform == null)
					{
						Logger.LogWarningFormat(DebugObject, "WR000", "LookAt ({0}) is missing", LookAtLookUpId);
						TickMoveToTargetWaypointAction_yield = 0; // reset it, so we'll call again
						return BehaveResult.Failure;
					}
				}

				// Walking speed comes from the waypoint the agent last reached, or from the
				// default behaviour before the first waypoint is reached.
				float patrolVelocity = PatrolBehaviour.GetPatrolVelocity(m_ReachedWaypoint == null ? PatrolBehaviour : m_ReachedWaypoint.GetMetadata("Patrol", PatrolBehaviour));
				PatrolMotionController.GoTo(m_TargetWaypoint.position, patrolVelocity);
				PatrolMotionController.LookAtTarget = m_LookAtTransform.position;
				
				return BehaveResult.Running;
			}
			else
			{
		TickMoveToTargetWaypointAction_yield ++;
				// Updated on every tick so the agent keeps facing a target that may be moving
				// while it walks.
				PatrolMotionController.LookAtTarget = m_LookAtTransform.position;
				DebugService.DrawSphere(DebugObject, "DefenderAgent", m_TargetWaypoint.position, 0.5f, DebugColor, DebugDuration);

				// Success only once the remaining distance is strictly below the threshold; a
				// threshold of 0 or less never counts as reached.
				if (PatrolMotionController.RemainingDistance < DistanceToReachWaypoint)
				{
					TickMoveToTargetWaypointAction_yield = 0; // reset it, so we'll call again
					// The reached waypoint sets speed, idle, turn-back odds and loop mode for the
					// next leg.
					m_ReachedWaypoint = m_TargetWaypoint;
					return BehaveResult.Success; // we successfully reached the waypoint
				}

				return BehaveResult.Running;
			}
		}

		/// <summary>
		/// Finds the next target waypoint. Success if there is a next waypoint, otherwise failure.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <returns>Result of the tick.</returns>
		public BehaveResult TickFindNextTargetWaypointAction(Tree sender)
		{
			// Clear current target waypoint
			m_TargetWaypoint = null;

			// If path is missing then return failure
			if (m_PatrolPath == null || m_PatrolPath.Waypoints == null)
			{
				Logger.LogWarningFormat(DebugObject, "WR000", "Waypoint path is missing");
				return BehaveResult.Failure;
			}

			// Import patrol behaviour setting
			PatrolBehaviour waypointMetadata = m_ReachedWaypoint == null ? PatrolBehaviour : m_ReachedWaypoint.GetMetadata("Patrol", PatrolBehaviour);

			// Import change current waypoint direction probability
			float changeDirectionProbability = PatrolBehaviour.GetChangeDirectionProbability(waypointMetadata);
			
			// Change target waypoint direction
			float roll = Random.Range(0.0f, 1.0f);
			// A roll at or below the probability reverses the walking direction before the step; a
			// probability of 0 can still flip on a roll of exactly 0, and 1 always flips.
			if (roll <= changeDirectionProbability)
			{
				// The direction stays flipped for later steps too, until another roll or a Boomerang
				// bounce changes it.
				m_TargetWaypointIncrement *= -1;
			}

			// Plot roll value
			DebugService.Plot(DebugObject, GetType().Name, $"{DebugObject}.ChangeDirection", Color.green, roll);

			// Add incrementer to target waypoint
			PatrolLoopMode waypointLoopMode = PatrolBehaviour.GetCurrentPatrolLoopMode(waypointMetadata);
			// Moves one step in the current direction, which may just have been flipped; the loop
			// mode comes from the reached waypoint's metadata, so each waypoint can loop
			// differently.
			m_TargetWaypointIndex += m_TargetWaypointIncrement;

			// Handle target waypoint loop
			if (m_TargetWaypointIndex >= m_PatrolPath.Waypoints.Length)
			{
				switch (waypointLoopMode)
				{
					case PatrolLoopMode.Boomerang:
					{
						// Boomerang bounces back to the second-to-last waypoint so the last one is not
						// visited twice; e.g. with 5 waypoints, stepping past index 4 gives index
						// 3, going backwards. On a one-waypoint path this yields -1 and the step
						// fails below.
						m_TargetWaypointIndex = m_PatrolPath.Waypoints.Length - 2;
						m_TargetWaypointIncrement = -1;
						break;
					}
					case PatrolLoopMode.Endless:
					{
						// Endless wraps forwards to the first waypoint, so the path is walked as a
						// closed loop.
						m_TargetWaypointIndex = 0;
						break;
					}
					case PatrolLoopMode.Once:
					{
						return BehaveResult.Failure;
					}
				}
			}
			else if (m_TargetWaypointIndex < 0)
			{
				switch (waypointLoopMode)
				{
					case PatrolLoopMode.Boomerang:
					{
						// Boomerang from the start bounces to index 1 and walks forward again; with a
						// single waypoint, index 1 is out of range and the step fails below.
						m_TargetWaypointIndex = 1;
						m_TargetWaypointIncrement = 1;
						break;
					}
					case PatrolLoopMode.Endless:
					{
						// Endless wraps backwards to the last waypoint, so walking in reverse loops
						// endlessly.
						m_TargetWaypointIndex = m_PatrolPath.Waypoints.Length - 1;
						break;
					}
					case PatrolLoopMode.Once:
					{
						return BehaveResult.Failure;
					}
				}
			}

			// Validate waypoint index
			if (m_TargetWaypointIndex >= 0 && m_TargetWaypointIndex < m_PatrolPath.Waypoints.Length)
			{
				m_TargetWaypoint = m_PatrolPath.Waypoints[m_TargetWaypointIndex];
				return BehaveResult.Success;
			}

			// Reached only with a loop mode not handled above, or when a bounce still lands out of
			// range.
			return BehaveResult.Failure;
		}

		public void ResetPerformIdleAction(Tree sender)
		{
			TickPerformIdleAction_yield = 0;
		}

		private int TickPerformIdleAction_yield = 0;
		public BehaveResult TickPerformIdleAction(Tree sender)
		{
			if (TickPerformIdleAction_yield == 0)
			{
		TickPerformIdleAction_yield = 1;
				// Import patrol behaviour setting
				PatrolBehaviour waypointMetadata = m_ReachedWaypoint == null ? PatrolBehaviour : m_ReachedWaypoint.GetMetadata("Patrol", PatrolBehaviour);
				string idleStance = PatrolBehaviour.GetIdleStance(waypointMetadata);

				IdleMotionController.StartIdleStance(idleStance);

				return BehaveResult.Running;
			}
			else
			{
		TickPerformIdleAction_yield ++;
				// Stays Running until the idle motion controller says the stance has ended.
				if (IdleMotionController.IsIdleStanceRunning)
				{
					return BehaveResult.Running;
				}

				TickPerformIdleAction_yield = 0; // reset it, so we'll call again
				return BehaveResult.Success;
			}
		}

		public void ResetPerformPointIdleAction(Tree sender)
		{
			TickPerformPointIdleAction_yield = 0;
		}

		private int TickPerformPointIdleAction_yield = 0;
		public BehaveResult TickPerformPointIdleAction(Tree sender)
		{
			if (TickPerformPointIdleAction_yield == 0)
			{
		TickPerformPointIdleAction_yield = 1;
				// Import patrol behaviour setting
				PatrolBehaviour waypointMetadata = m_ReachedWaypoint == null ? PatrolBehaviour : m_ReachedWaypoint.GetMetadata("Patrol", PatrolBehaviour);
				int idleDuration = PatrolBehaviour.GetIdleDuration(waypointMetadata);

				// Idle of point is turned off
				if (idleDuration <= 0)
				{
					TickPerformPointIdleAction_yield = 0; // reset it, so we'll call again
					return BehaveResult.Success;
				}

				// Start point idle with idle duration and stance type
				string idleStance = PatrolBehaviour.GetIdleStance(waypointMetadata);
				IdleMotionController.StartIdleStance(idleDuration, idleStance);

				return BehaveResult.Running;
			}
			else
		{
				TickPerformPointIdleAction_yield ++;
				if (IdleMotionController.IsIdleStanceRunning)
				{
					return BehaveResult.Running;
				}

				TickPerformPointIdleAction_yield = 0; // reset it, so we'll call again
				return BehaveResult.Success;
			}
		}
		#endregion
	}
}
