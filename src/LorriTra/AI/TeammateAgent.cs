/*
 * Teammate agent driven by a TeammateTree behaviour tree, which calls the overrides here to detect
 * the ball in named zone sensors, pick a kick target and shoot. State passes between tree actions
 * through fields: the ball check caches the ball's rigidbody, the target action stores a target
 * that stays until a shot completes, and a per-zone counter marks the first tick of each shot.
 * Initialize runs once from OnContextComplete; it registers the rig, builds the tree and
 * subscribes to every sensor, whose enter and exit events schedule a tick on the next main-thread
 * update.
 */
using LorriTra;
using LorriTra.Context;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Behave.Runtime;

namespace LorriTra.AI
{
	public class TeammateAgent : BAFootDuelAI_TeammateAgent, IAIRig, IDisposable, IContextHandler
	{
		[InjectAttribute()] private ISchedulerService Scheduler { get; set; }
		[InjectAttribute()] private IAIService AI { get; set; }
		
		#region Injection
		public void OnContextComplete()
		{
			if (!m_IsInitialized)
			{
				Initialize();
			}
		}
		#endregion
		
		#region Public Properties
		public IMultiTagSensor TagSensors { get; set; }
		public TeammateMotionController MotionController { get; set; }
		public string BallTag { get; set; }
		public IPositionTargetEvaluator KickTargetEvaluator { get; set; }
		[Serializable()] public class _KickProperties
		{ 
			public float velocityFactor = 1f;
		}

				
		public Dictionary<string, _KickProperties> KickProperties { get; set; }

		#endregion

		#region IAIRig implementation
		
		public IAgent Agent { get { return this; } }
		public Tree Tree { get { return m_Tree; } }
		public Vector3? CurrentGoalTarget { get { return m_BallTarget; } }

		#endregion
		

		#region Initialisation		
		public void Initialize ()
		{
			m_IsInitialized = true;
			
			AI.AddAIRig(this);
			
			m_Tree = BLFootDuelAI.InstantiateTree(BLFootDuelAI.TreeType.TeammateTree, this);
			
			Action onComplete = null;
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
			if (m_SensorSubscriptions != null)
			{
				m_SensorSubscriptions.Dispose();
				m_SensorSubscriptions = null;
			}
			AI.RemoveAIRig(this);
		}
		
		void Value_ObjectEnter(object sender, TagSensorEventArgs e)
		{
			Scheduler.ScheduleOnceNextUpdateOnMainThread(ForceTick);
		}
		void Value_ObjectExit(object sender, TagSensorEventArgs e)
		{
			Scheduler.ScheduleOnceNextUpdateOnMainThread(ForceTick);
		}
		#endregion
		
		#region BaseClass Override
		public override BehaveResult TickDidIShootTheBallAction(Tree sender)
		{
			return BehaveResult.Failure;
		}
		
		public override BehaveResult TickGetTargetForKickZoneAction(Tree sender)
		{
			var zone = sender.ActiveStringParameter;
			// The evaluator is asked only while no target is stored, and the action returns
			// Failure when it yields none.
			if (!m_BallTarget.HasValue)
			{
				m_BallTarget = KickTargetEvaluator.Evaluate();
			}
			return !m_BallTarget.HasValue ? BehaveResult.Failure : BehaveResult.Success;
		}
		
		public override int SelectTopPriority(Tree sender, params int[] ids)
		{
			
			// Sensors are checked in the order top, mid, low, and the first one holding the ball
			// decides the returned id; 13 is returned when none does.
			if (IsBallInSensor("top"))
				return 12;
			if (IsBallInSensor("mid"))
				return 11;
			if (IsBallInSensor("low"))
				return 10;
			return 13;
		}
		
		public override BehaveResult TickEvaluatePassPrecisionAction(Tree sender)
		{
			if(!m_PassPrecision.HasValue)
			{
				
				
			}
			return base.TickEvaluatePassPrecisionAction(sender);
		}
		
		public override BehaveResult TickIsBallInSensorsAction(Tree sender)
		{
			string zone = sender.ActiveStringParameter;
			if (IsBallInSensor(zone))
			{
				// Caches the ball's rigidbody for TickShootBallInZoneAction, which only redirects
				// the ball when this has run first.
				m_BallRigidbody = (TagSensors.GetSensor(zone).GetFirstObjectWithTag(BallTag) as Collider).GetComponent<Rigidbody>();
				return BehaveResult.Success;
			}
			return BehaveResult.Failure;
		}
		

		public override void ResetShootBallInZoneAction(Tree sender)
		{
			var zone = sender.ActiveStringParameter;
			m_TickShootBallInZoneAction_Yield[zone] = 0;
		}
		
		public override BehaveResult TickShootBallInZoneAction(Tree sender)
		{
			var zone = sender.ActiveStringParameter;
			m_DidIShootTheBall = true;
			
			if (!m_TickShootBallInZoneAction_Yield.ContainsKey(zone))
			{
				m_TickShootBallInZoneAction_Yield[zone] = 0;
			}
			
			// A counter of 0 marks the first tick of a shot, so the kick and the velocity change
			// happen once; later ticks only wait for the kick to end.
			if (m_TickShootBallInZoneAction_Yield[zone] == 0)
			{
				Logger.LogFormat(this, "Shooting ball {0}", zone);
				float height = 1f;

				switch (zone)
				{
					case "top":
						height = 1f;
						break;
					case "mid":
						height = 0f;
						break;
					case "low":
						height = -1f;
						break;
					// Zones other than top, mid and low kick at the same height as top.
					default:
						height = 1f;
						break;
				}

				// The kick is played even when the rigidbody or target is missing; in that case
				// only the velocity change is skipped, with a warning.
				MotionController.Kick(height);
				if (m_BallTarget.HasValue)
				{
					MotionController.LookAt(m_BallTarget.Value);
				}

				if (m_BallRigidbody == null)
				{
					Logger.LogWarning(this, "Missing BallRigidbody to perform shoot", "WR000");
				}
				else if (!m_BallTarget.HasValue)
				{
					Logger.LogWarning(this, "Missing BallTarget to perform shoot", "WR000");
				}
				else
				{
					// The ball keeps its current speed but is turned toward the target. At speed
					// 10 with the target straight along +x, the direction (1,0,0) gives velocity
					// (10,0,0), and a zone velocityFactor of 1.5 makes it (15,0,0).
					Vector3 oldBallVelocity = m_BallRigidbody.velocity;
					float ballVelocityMagnitude = oldBallVelocity.magnitude;

					Vector3 ballToTarget = m_BallTarget.Value - m_BallRigidbody.position;
					float ballToTargetMagnitude = ballToTarget.magnitude;

					Vector3 ballToTargetDirection = ballToTarget / ballToTargetMagnitude;
					Vector3 newBallVelocity = ballToTargetDirection * ballVelocityMagnitude;

					if (KickProperties != null && KickProperties.ContainsKey(zone))
					{
						newBallVelocity *= KickProperties[zone].velocityFactor;
					}

					m_BallRigidbody.velocity = newBallVelocity;
				}
			}
			// While the kick runs the action returns Running. When it ends, the counter, target
			// and pass precision are cleared, so the next shot starts fresh and evaluates a new
			// target.
			if (MotionController.IsKicking)
			{
				m_TickShootBallInZoneAction_Yield[zone]++;
				return BehaveResult.Running;
			}
			else
			{
				m_TickShootBallInZoneAction_Yield[zone] = 0;
				this.m_BallTarget = null;
				this.m_PassPrecision = null;
				return BehaveResult.Success;
			}
		}

		
		#endregion
		
		#region Custom
	
		private bool IsBallInSensor(string name)
		{
			// HasSensor is checked first so an unknown zone name gives false.
			return TagSensors.HasSensor(name) && TagSensors.GetSensor(name).CountContainedObjectWithTags(BallTag) > 0;
		}
		
		void ForceTick()
		{
			m_Tree.Tick();
		}
		#endregion
		
		#region Members
		
		Tree m_Tree = null;
		float? m_PassPrecision;
		private Dictionary<string, int> m_TickShootBallInZoneAction_Yield = new Dictionary<string, int>();
		private Rigidbody m_BallRigidbody = null;
		private IDisposable m_SensorSubscriptions = null;
		bool m_DidIShootTheBall = false;
		Vector3? m_BallTarget = null;
		private bool m_IsInitialized = false;
		
		#endregion
		
	}
}
