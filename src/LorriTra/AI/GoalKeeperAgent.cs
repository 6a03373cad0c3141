/*
 * Goalkeeper agent driven by a GoalKeeperTree behaviour tree, with the stop-ball and patrol work
 * delegated to two action objects that the tree reflects onto. Most properties store a value and
 * push it straight into one or both action objects, so configuration reaches the actions whenever
 * it is set. When the context completes, both actions receive injection and Initialize runs once:
 * the rig is registered with the AI service, the tree is built, and every tag sensor's enter and
 * exit events are subscribed. Sensor events schedule a tree tick on the next main-thread update,
 * and Dispose undoes the subscriptions and the registration.
 */
using LorriTra.Diagnostics;
using System;
using UnityEngine;
using Behave.Runtime;
using LorriTra.Context;

namespace LorriTra.AI
{
	public class GoalKeeperAgent : BAFootDuelAI_GoalKeeperAgent, IAIRig, IDisposable, IContextHandler
	{
		[InjectAttribute()] private ISchedulerService Scheduler { get; set; }
		[InjectAttribute()] private IAIService AI { get; set; }
		
		#region Members
		
		IMultiTagSensor m_TagSensors = null;
		GoalKeeperMotionController m_MotionController = null;
		string m_BallTag = null;
		string m_ContextLookupId = null;
		string m_LookUpLookAtTransformId = null;
		string m_PatrolPathLookupId = null;
		float m_DistanceToReachWaypoint = 0;
		PatrolBehaviour m_PatrolBehaviour = null;
		Tree m_Tree = null;
		object m_DebugObject = null;
		Transform m_LookAtTarget = null;
		IDisposable m_SensorSubscriptions = null;
		bool m_IsInitialized = false;
		
		/// <summary>
		/// Created with the agent so property setters can forward into them before injection and
		/// Initialize.
		/// </summary>
		StopBallActionClass m_StopBallAction = new StopBallActionClass();
		PatrolActionClass m_PatrolAction = new PatrolActionClass();
		
		#endregion
		
		#region Injection

		public void OnContextComplete()
		{
			// Both actions are injected each time the context completes, even when Initialize has
			// already run.
			ContextService.Default.InjectInstance(m_StopBallAction);
			ContextService.Default.InjectInstance(m_PatrolAction);
			
			if (!m_IsInitialized)
			{
				Initialize();
			}
		}
		#endregion
		
		#region Public Properties
		public string[] ActionZoneNames { get { return m_StopBallAction.ActionZoneNames; } set { m_StopBallAction.ActionZoneNames = value; }}
		public IMultiTagSensor TagSensors { get { return m_TagSensors; } set { m_TagSensors = value; m_StopBallAction.TagSensors = value; }}
		/// <summary>
		/// One controller serves the stop-ball action and both the idle and patrol roles of the
		/// patrol action.
		/// </summary>
		public GoalKeeperMotionController MotionController { get { return m_MotionController; } set { m_MotionController = value; m_StopBallAction.MotionController = value; m_PatrolAction.IdleMotionController = value; m_PatrolAction.PatrolMotionController = value; }}
		public string BallTag { get { return m_BallTag; } set { m_BallTag = value; m_StopBallAction.BallTag = value; }}
		public string ContextLookupId { get { return m_ContextLookupId; } set { m_ContextLookupId = value; m_PatrolAction.ContextLookupId = value; }}
		public string LookUpLookAtTransformId { get { return m_LookUpLookAtTransformId; } set { m_LookUpLookAtTransformId = value; m_PatrolAction.LookAtLookUpId = value; }}
		public string PatrolPathLookupId { get { return m_PatrolPathLookupId; } set { m_PatrolPathLookupId = value; m_PatrolAction.PatrolPathLookUpId = value; }}
		public float DistanceToReachWaypoint { get { return m_DistanceToReachWaypoint; } set { m_DistanceToReachWaypoint = value; m_PatrolAction.DistanceToReachWaypoint = value; } }
		public PatrolBehaviour PatrolBehaviour { get { return m_PatrolBehaviour; } set { m_PatrolBehaviour = value; m_PatrolAction.PatrolBehaviour = value; }}
		public int CanStopXBall { get { return m_StopBallAction.CanStopXBall; } set { m_StopBallAction.CanStopXBall = value;  }}
		public System.Collections.Generic.Dictionary<string, StopBallActionClass._DiveAnimation> DiveAnimations { get { return m_StopBallAction.DiveAnimations; } set { m_StopBallAction.DiveAnimations = value; } }
		public int BallSimulationStepCount { get { return m_StopBallAction.BallSimulationStepCount; } set { m_StopBallAction.BallSimulationStepCount = value; } }
		public float BallSimulationStepDuration { get { return m_StopBallAction.BallSimulationStepDuration; } set { m_StopBallAction.BallSimulationStepDuration = value; } }
		public int BallSimulationLayerMask { get { return m_StopBallAction.BallSimulationLayerMask; } set { m_StopBallAction.BallSimulationLayerMask = value; } }
		public Vector3 SideOrientation { get { return m_StopBallAction.SideOrientation; } set { m_StopBallAction.SideOrientation = value; } }


		
		#endregion
		
		#region IAIRig implementation
		
		public IAgent Agent { get { return this; } }
		public Tree Tree { get { return m_Tree; } }
		
		#endregion
		
		#region Debug Properties
		
		public int DebugSimulationDuration { get { return m_StopBallAction.DebugSimulationDuration; } set { m_StopBallAction.DebugSimulationDuration = value; } }
		public float DebugFoundBallRadius { get { return m_StopBallAction.DebugFoundBallRadius; } set { m_StopBallAction.DebugFoundBallRadius = value; } }
		public int DebugFoundBallDuration { get { return m_StopBallAction.DebugFoundBallDuration; } set { m_StopBallAction.DebugFoundBallDuration = value; } }
		public Color DebugColor { get { return m_PatrolAction.DebugColor; } set { m_PatrolAction.DebugColor = value; } }
		public int DebugDuration { get { return m_PatrolAction.DebugDuration; } set { m_PatrolAction.DebugDuration = value; } }
		public object DebugObject { get { return m_DebugObject; } set { m_DebugObject = value; m_StopBallAction.DebugObject = value; m_PatrolAction.DebugObject = value; } }
		
		#endregion
		

		#region Initialisation
		
		public void Initialize ()
		{
			AI.AddAIRig(this);

			// The flag is set before the tree is built, so a later OnContextComplete will not call
			// Initialize again once this has started.
			m_IsInitialized = true;
			
			m_Tree = BLFootDuelAI.InstantiateTree(BLFootDuelAI.TreeType.GoalKeeperTree, this);
			m_Tree.ReflectForwards(m_StopBallAction);
			m_Tree.ReflectForwards(m_PatrolAction);
			
			Action onComplete = null;
			// TagSensors must be set before this point. Each sensor gets both handlers, and each
			// lambda captures its own iteration's sensor, so the combined onComplete removes the
			// handlers from every sensor that was subscribed.
			foreach(string sensorName in TagSensors.SensorNames)
			{
				var sensor = TagSensors.GetSensor(sensorName);
				sensor.ObjectEnter += Value_ObjectEnter;
				sensor.ObjectExit += Value_ObjectExit;
				onComplete += () => {
					sensor.ObjectEnter -= Value_ObjectEnter;
					sensor.ObjectExit -= Value_ObjectExit;
				};
			}
			m_SensorSubscriptions = new ActionDisposable( onComplete );
		}
		
		public void Dispose()
		{
			// Nulling the field keeps a second Dispose from unsubscribing again, while RemoveAIRig
			// is still called each time.
			if (m_SensorSubscriptions != null)
			{
				m_SensorSubscriptions.Dispose();
				m_SensorSubscriptions = null;
			}
			AI.RemoveAIRig(this);
		}
		
		void Value_ObjectEnter(object sender, TagSensorEventArgs e)
		{
			// A ball entering any sensor resets the tree before the scheduled tick, so that tick
			// evaluates from a reset state; other tags only trigger the tick.
			if (e.Tag == BallTag)
			{
				m_Tree.Reset();
			}
			Scheduler.ScheduleOnceNextUpdateOnMainThread(ForceTick);
		}
		void Value_ObjectExit(object sender, TagSensorEventArgs e)
		{
			Scheduler.ScheduleOnceNextUpdateOnMainThread(ForceTick);
		}
		#endregion
		
		#region BaseClass Override

		public override BehaveResult TickFacePlayerAction(Tree sender)
		{
			// The look-at transform is resolved lazily from the named context and cached once
			// found. While it resolves to null the lookup repeats every tick, and the action
			// returns Success either way.
			if (m_LookAtTarget == null)
			{
				m_LookAtTarget = ContextService.GetContext(ContextLookupId).Resolve<Transform>(LookUpLookAtTransformId);
			}
			if (m_LookAtTarget != null)
			{
				MotionController.LookAtTarget = m_LookAtTarget.position;
			}
			return BehaveResult.Success;
		}
		#endregion
		
		#region Custom
		
		void ForceTick()
		{
			m_Tree.Tick();
		}
		#endregion
	}
}
