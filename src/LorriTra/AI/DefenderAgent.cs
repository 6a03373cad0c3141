using UnityEngine;
using System;
using Behave.Runtime;
using LorriTra.Context;
using LorriTra.Diagnostics;

namespace LorriTra.AI
{
	// =================================================================================================================
	// Class: DefenderAgent
	/// <summary>
	/// Behave AI agent for defenders such as the goalie.
	/// </summary>

	public class DefenderAgent : BAFootDuelAI_DefenderAgent, IAIRig, IDisposable, IContextHandler
	{
		#region Variables: Configurable

		private Tree m_Tree = null;

		/// <inheritdoc cref="Context.IContextService.Lookup(string, bool)"/>
		public string ContextLookupId
		{
			get
			{
				return m_ContextLookupId;
			}
			set
			{
				m_ContextLookupId = value;
				// Passed on at once, so the action class never holds a different lookup id from
				// the agent.
				m_PatrolAction.ContextLookupId = value;
			}
		}

		private string m_ContextLookupId = null;

		/// <inheritdoc cref="Context.IContextService.Lookup(string, bool)"/>
		public string LookAtLookUpId
		{
			get
			{
				return m_LookAtLookUpId;
			}
			set
			{
				m_LookAtLookUpId = value;
				m_PatrolAction.LookAtLookUpId = value;
			}
		}

		private string m_LookAtLookUpId = null;

		/// <inheritdoc cref="Context.IContextService.Lookup(string, bool)"/>
		public string PatrolPathLookupId
		{
			get
			{
				return m_PatrolAction.PatrolPathLookUpId;
			}
			set
			{
				m_PatrolAction.PatrolPathLookUpId = value;
			}
		}
		
		/// <summary>
		/// The distance the defender has to be towards a waypoint before this waypoint will be regared as reached.
		/// </summary>
		public float DistanceToReachWaypoint
		{
			get
			{
				return m_PatrolAction.DistanceToReachWaypoint;
			}
			set
			{
				m_PatrolAction.DistanceToReachWaypoint = value;
			}
		}
		
		/// <summary>
		/// The patrol behaviour.
		/// </summary>
		public PatrolBehaviour PatrolBehaviour
		{
			get
			{
				return m_PatrolAction.PatrolBehaviour;
			}
			set
			{
				m_PatrolAction.PatrolBehaviour = value;
			}
		}

		/// <summary>
		/// The duration in seconds for how long the defender will be stunned when hit by the ball.
		/// </summary>
		public int StunDuration { get; set; }

		#endregion


		#region Variables: Configured

		/// <summary>
		/// The agent's motion controller.
		/// </summary>
		public DefenderMotionController MotionController
		{
			get
			{
				return m_MotionController;
			}
			set
			{
				m_MotionController = value;
				// One controller serves both the patrol motion and the idle motion of the action
				// class.
				m_PatrolAction.IdleMotionController = value;
				m_PatrolAction.PatrolMotionController = value;
			}
		}

		private DefenderMotionController m_MotionController = null;

		/// <summary>
		/// The object that sends debug information. In the debugging context:
		/// <see cref="PoolSceneObject.Agent"/> will be reported as sender name. If the object derives
		/// from <see cref="UnityEngine.Object"/> the name property will be reflected instead.
		/// </summary>
		/// <seealso cref="DebugService"/>
		public object DebugObject { get; set; }

		/// <summary>
		/// Color of debug messages.
		/// </summary>
		public Color DebugColor { get; set; }

		/// <summary>
		/// Duration of debug messages in milliseconds.
		/// </summary>
		public int DebugDuration { get; set; }

		#endregion


		#region Variables: Generated

		private bool m_IsInitialized = false;

		/// <summary>
		/// The debug patrol behaviour.
		/// </summary>
		public string DebugPatrolBehaviour
		{
			get
			{
				return m_PatrolAction.DebugPatrolBehaviour;
			}
		}

		private PatrolActionClass m_PatrolAction = new PatrolActionClass();

		#endregion


		#region Methods: Properties

		/// <inheritdoc cref="IAIRig.Agent"/>
		public IAgent Agent
		{
			get { return this; }
		}

		/// <inheritdoc cref="IAIRig.Tree"/>
		public Tree Tree
		{
			get { return m_Tree; }
		}

		#endregion


		#region Methods: Injected

		/// <summary>
		/// Instance of <see cref="ISchedulerService"/>.
		/// </summary>
		[Inject]
		private ISchedulerService Scheduler { get; set; }

		/// <summary>
		/// Instance of <see cref="IAIService"/>.
		/// </summary>
		[Inject]
		private IAIService AI { get; set; }
		#endregion


		#region Methods: Lifetime

		/// <summary>
		/// Called once the context has been completed.
		/// </summary>
		public void OnContextComplete()
		{
			// Injection runs on every context completion, but the tree is built only once.
			ContextService.Default.InjectInstance(m_PatrolAction);

			if (!m_IsInitialized)
			{
				Initialize();
			}
		}

		/// <summary>
		/// Initialize the defender agent.
		/// </summary>
		public void Initialize()
		{
			// Set before the tree is built so that nested or repeated completion calls do not
			// initialize twice.
			m_IsInitialized = true;
			AI.AddAIRig(this);
			// The tree has to exist before the action class is reflected into it.
			m_Tree = BLFootDuelAI.InstantiateTree(BLFootDuelAI.TreeType.DefenderTree, this);
			// Binds the tree's action handlers to this patrol action instance.
			m_Tree.ReflectForwards(m_PatrolAction); // Initialize the patrol action for the tree.
		}

		/// <summary>
		/// Disposes of the agent
		/// </summary>
		public void Dispose()
		{
			// AI is injected, so it may still be null if disposal happens before the context
			// completes.
			if (AI != null)
			{
				AI.RemoveAIRig(this);
			}
		}

		/// <summary>
		/// Collision callback for defender colliders. The defender will be deflected if hit by an object.
		/// </summary>
		/// <param name="collision">The collision data.</param>
		public void OnCollisionEnter(Collision collision)
		{
			// Any collision stuns the agent, whatever struck it; the stun length is in seconds.
			MotionController.Hit(StunDuration);
		}
		#endregion


		#region Methods: Actions

		private void ForceTick()
		{
			// Requires Initialize to have run first, since the tree is null until then.
			m_Tree.Tick();
		}

		#endregion
	}
}
