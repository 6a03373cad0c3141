/*
 * Predicts where a tagged ball will travel and makes a dive motion to stop it, through three
 * behaviour-tree actions that share state in fields and must run in order.
 * TickIsBallInActionSensorAction stores the first object with BallTag in the "action" sensor in
 * m_Ball. TickWillBallBeInStopZoneAction simulates that object's flight and stores the name of the
 * first action zone its path enters in m_BallWillBeInSensor. TickStopBallAction looks that name up
 * in DiveAnimations, starts the dive on MotionController and returns Running until the dive ends.
 * A trigger counter limits the number of dives to CanStopXBall.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Behave.Runtime;
using UnityEngine;
using LorriTra;
using LorriTra.Context;
using LorriTra.Physics;
using LorriTra.Diagnostics;
using Tree = Behave.Runtime.Tree;

namespace LorriTra.AI
{
	public class StopBallActionClass : IActionClass
	{
	    /// <summary>
	    /// The interface members do no work: Init and Tick report Success and OnForward returns
	    /// true. The behaviour is in the named Tick and Reset methods below.
	    /// </summary>
	    public BehaveResult Init(Tree sender)
	    {
	        return BehaveResult.Success;
	    }
	    
	    public bool OnForward(Tree sender)
	    {
	        return true;
	    }
	    
	    public void Reset(Tree sender)
	    {
	    }
	    
	    public BehaveResult Tick(Tree sender)
	    {
	        return BehaveResult.Success;
	    }
	    
		#region Fields
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IRigidbodySimulatorConfigurationFactory m_RigidbodySimulatorFactory;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IRigidbodySimulator m_RigidbodySimulator;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string m_BallTag;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_BallSimulationStepCount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float m_BallSimulationStepDuration;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_BallSimulationLayerMask;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IDiveMotionController m_MotionController;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Vector3 m_SideOrientation;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Dictionary<string, _DiveAnimation> m_DiveAnimations;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IMultiTagSensor m_TagSensors;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string[] m_ActionZoneNames;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_CanStopXBall;
		/// <summary>
		/// The debug fields only feed DebugService drawing calls and do not change any result.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private object m_DebugObject;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private float m_DebugFoundBallRadius;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_DebugFoundBallDuration;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int m_DebugSimulationDuration;
	    
		/// <summary>
		/// Phase marker for TickStopBallAction. Zero means no dive has been started, and any
		/// positive value means a dive was triggered and later ticks wait for it. The value grows
		/// each tick, but only zero versus positive is tested.
		/// </summary>
		private int m_TickStopBallAction_Yield = 0;
		private object m_Ball = null;
		/// <summary>
		/// Zone name chosen by the prediction and used as the DiveAnimations key. Null or empty
		/// means no zone was hit.
		/// </summary>
		private string m_BallWillBeInSensor = null;
		/// <summary>
		/// Only ever incremented in this class, so once it reaches CanStopXBall every later
		/// prediction fails.
		/// </summary>
		private int m_StopBallActionTriggerCount = 0;
		#endregion

		#region Properties
		/// <summary>
		/// Marked [Inject] and never assigned in this class, so the factory and simulator must be
		/// supplied from outside before the prediction runs.
		/// </summary>
		[Inject]
		private IRigidbodySimulatorConfigurationFactory RigidbodySimulatorFactory
		{
		    get { return m_RigidbodySimulatorFactory; }
		    set { m_RigidbodySimulatorFactory = value; }
		}
		[Inject]
		private IRigidbodySimulator RigidbodySimulator
		{
		    get { return m_RigidbodySimulator; }
		    set { m_RigidbodySimulator = value; }
		}
		public string BallTag
		{
		    get { return m_BallTag; }
		    set { m_BallTag = value; }
		}
		public int BallSimulationStepCount
		{
		    get { return m_BallSimulationStepCount; }
		    set { m_BallSimulationStepCount = value; }
		}
		public float BallSimulationStepDuration
		{
		    get { return m_BallSimulationStepDuration; }
		    set { m_BallSimulationStepDuration = value; }
		}
		public int BallSimulationLayerMask
		{
		    get { return m_BallSimulationLayerMask; }
		    set { m_BallSimulationLayerMask = value; }
		}
		public IDiveMotionController MotionController
		{
		    get { return m_MotionController; }
		    set { m_MotionController = value; }
		}
		public Vector3 SideOrientation
		{
		    get { return m_SideOrientation; }
		    set { m_SideOrientation = value; }
		}
		public Dictionary<string, _DiveAnimation> DiveAnimations
		{
		    get { return m_DiveAnimations; }
		    set { m_DiveAnimations = value; }
		}
		public IMultiTagSensor TagSensors
		{
		    get { return m_TagSensors; }
		    set { m_TagSensors = value; }
		}
		public string[] ActionZoneNames
		{
		    get { return m_ActionZoneNames; }
		    set { m_ActionZoneNames = value; }
		}
		public int CanStopXBall
		{
		    get { return m_CanStopXBall; }
		    set { m_CanStopXBall = value; }
		}
		public object DebugObject
		{
		    get { return m_DebugObject; }
		    set { m_DebugObject = value; }
		}
		public float DebugFoundBallRadius
		{
		    get { return m_DebugFoundBallRadius; }
		    set { m_DebugFoundBallRadius = value; }
		}
		public int DebugFoundBallDuration
		{
		    get { return m_DebugFoundBallDuration; }
		    set { m_DebugFoundBallDuration = value; }
		}
		public int DebugSimulationDuration
		{
		    get { return m_DebugSimulationDuration; }
		    set { m_DebugSimulationDuration = value; }
		}
		#endregion

		#region Methods
		public BehaveResult TickIsBallInActionSensorAction(Tree sender)
		{
			// Cleared first, so a ball that has left the sensor is not carried over from an
			// earlier tick.
			m_Ball = null;
			// Without an "action" sensor, m_Ball stays null and the action reports Failure.
			if (TagSensors.HasSensor("action"))
			{
				m_Ball = TagSensors.GetSensor("action").GetFirstObjectWithTag(BallTag);
			}
			return m_Ball != null ? BehaveResult.Success : BehaveResult.Failure;
		}

		public BehaveResult TickWillBallBeInStopZoneAction(Tree sender)
		{
			if (m_Ball == null)
			{
				Logger.LogWarningFormat(this, "WR000", "Ball is null");
				return BehaveResult.Failure;
			}
			
            // The cap is checked before any simulation. With CanStopXBall at 0, this action always
            // fails.
            if (m_StopBallActionTriggerCount >= CanStopXBall)
            {
			    return BehaveResult.Failure;
            }

			// The simulation covers BallSimulationStepCount steps of BallSimulationStepDuration
			// each, against colliders in BallSimulationLayerMask.
			RigidbodySimulationConfiguration configuration = RigidbodySimulatorFactory
				.Build(m_Ball)
				.SetStepCount(BallSimulationStepCount)
				.SetStepDuration(BallSimulationStepDuration)
				.SetLayerMask(BallSimulationLayerMask);

            RigidbodySimulationStep[] steps = RigidbodySimulator.Simulate(configuration);
            if (steps != null)
            {
                // Draws one segment per consecutive pair of steps, so a path with fewer than two
                // steps draws nothing.
                for (int i = 0; i < steps.Length - 1; i++)
                {
    			    DebugService.DrawLine(DebugObject, "GoalKeeperAgent", steps[i].position, steps[i + 1].position, Color.green, DebugSimulationDuration);
                }
            }

            string sensorWasUsedInHit = null;
            if (steps != null)
            {
                // Steps are scanned in time order and zones in ActionZoneNames order, so the
                // earliest step wins. For example, if step 3 lies in both "high" and "low" and the
                // list is {"high","low"}, "high" is chosen.
                for (int i = 0; i < steps.Length; i++)
                {
                    foreach (string sensorName in ActionZoneNames)
                    {
                        ITagSensor sensor = TagSensors.GetSensor(sensorName);
                        // A listed zone with no matching sensor is skipped rather than ending the
                        // search.
                        if (sensor == null)
                        {
                            continue;
                        }

                        if (sensor.ContainsPoint(steps[i].position))
                        {
                            sensorWasUsedInHit = sensorName;
			                DebugService.DrawSphere(DebugObject, "GoalKeeperAgent", steps[i].position, DebugFoundBallRadius, Color.cyan, DebugFoundBallDuration);
			                DebugService.DrawTextAt(DebugObject, "GoalKeeperAgent", steps[i].position, sensorWasUsedInHit, Color.cyan, DebugFoundBallDuration);
                            break;
                        }
                    }

                    // Stops the outer loop after the first hit, so later steps cannot replace the
                    // chosen zone.
                    if (!string.IsNullOrEmpty(sensorWasUsedInHit))
                    {
                        break;
                    }
                }
            }

			// Overwritten on every full run, including with null when nothing is hit. The two
			// early returns above leave the previous value in place.
			m_BallWillBeInSensor = sensorWasUsedInHit;
			return !string.IsNullOrEmpty(sensorWasUsedInHit) ? BehaveResult.Success : BehaveResult.Failure;
		}

		public void ResetStopBallAction(Tree sender)
		{
			// Returns the dive action to its first phase, so the next tick starts a new dive. The
			// trigger count is left unchanged.
			m_TickStopBallAction_Yield = 0;
		}

		public BehaveResult TickStopBallAction(Tree sender)
		{
			// First phase: checks the predicted zone, starts the dive and returns Running.
			if (m_TickStopBallAction_Yield == 0)
			{
				m_TickStopBallAction_Yield += 1;
				
				if (string.IsNullOrEmpty(m_BallWillBeInSensor))
				{
					// Resets to zero so the next tick retries the first phase instead of waiting
					// for a dive that never started.
					m_TickStopBallAction_Yield = 0;
					return BehaveResult.Failure;
				}
				
				Logger.LogFormat(this, "StoppingBall {0}", m_BallWillBeInSensor);

				float diveHeight, diveSide;
				bool useSideOrientation = false;

				// A zone with no entry, or a null dictionary, gives a dive with zero side and
				// height and no turn.
				if (DiveAnimations != null && DiveAnimations.ContainsKey(m_BallWillBeInSensor))
				{
					diveHeight = DiveAnimations[m_BallWillBeInSensor].diveHeight;
					diveSide = DiveAnimations[m_BallWillBeInSensor].diveSide;
					useSideOrientation = DiveAnimations[m_BallWillBeInSensor].useSideOrientation;
				}
				else
				{
					diveHeight = 0f;
					diveSide = 0f;
					useSideOrientation = false;
				}

				if (useSideOrientation)
				{
					// SideOrientation is an offset from the mover's current position, so the look
					// target is a point beside it.
					MotionController.LookAtTarget = MotionController.Position + SideOrientation;
				}

				// Counted when the dive starts, not when it finishes.
				m_StopBallActionTriggerCount += 1;
				MotionController.Dive(diveSide, diveHeight);
				return BehaveResult.Running;
			}
			else if (m_TickStopBallAction_Yield > 0)
			{
				// Later phases: keep returning Running while MotionController reports a dive, then
				// reset the phase and report Success.
				m_TickStopBallAction_Yield += 1;

				if (MotionController.IsDiving)
				{
					return BehaveResult.Running;
				}
			
				m_TickStopBallAction_Yield = 0;
				return BehaveResult.Success;
			}
			else
			{
				return BehaveResult.Failure;
			}
		}
		#endregion
		
		#region Internal Types
		/// <summary>
		/// Dive parameters for one action zone. diveSide and diveHeight are passed to Dive in that
		/// order, and useSideOrientation turns the mover toward SideOrientation first.
		/// </summary>
		[Serializable]
		public struct _DiveAnimation
		{
			public float diveSide;
			public float diveHeight;
			public bool useSideOrientation;
		}
		#endregion		
	}
}
