/*
 * Runs a goalkeeper behaviour tree on the Behave runtime. Each Tick goes through Tick4 to a
 * selector (Tick3), which tries the BTFootDuelAIT3 subtree, then the BTFootDuelAIT2 subtree, then
 * the FacePlayer action, moving to the next child one tick after the previous one fails. TickAgent
 * and ResetAgent dispatch actions by id. They prefer delegates installed through the Set*Forward
 * methods or reflection, and otherwise call the matching Init/Tick/Reset methods on a
 * BAFootDuelAI_GoalKeeperAgent, or the agent's generic Tick/Reset. The per-node rst flags, idx3
 * and init2 carry progress between ticks and Reset clears them, but a Reset requested during a
 * tick waits until that tick returns.
 */
using System;
using Behave.Runtime;

public class BTFootDuelAIT1 : Tree
{
	/// <summary>
	/// Three delegates per supported action: AIF* runs when an action starts (init), ATF* on each
	/// tick of it and ARF* when it is reset. A null field falls back to the agent's methods in
	/// TickAgent and ResetAgent.
	/// </summary>
	private TickForward AIFFacePlayer;
	private TickForward ATFFacePlayer;
	private ResetForward ARFFacePlayer;
	private TickForward AIFFindNextTargetWaypoint;
	private TickForward ATFFindNextTargetWaypoint;
	private ResetForward ARFFindNextTargetWaypoint;
	private TickForward AIFHasTargetWaypoint;
	private TickForward ATFHasTargetWaypoint;
	private ResetForward ARFHasTargetWaypoint;
	private TickForward AIFIsBallInActionSensor;
	private TickForward ATFIsBallInActionSensor;
	private ResetForward ARFIsBallInActionSensor;
	private TickForward AIFMoveToTargetWaypoint;
	private TickForward ATFMoveToTargetWaypoint;
	private ResetForward ARFMoveToTargetWaypoint;
	private TickForward AIFPerformPointIdle;
	private TickForward ATFPerformPointIdle;
	private ResetForward ARFPerformPointIdle;
	private TickForward AIFStopBall;
	private TickForward ATFStopBall;
	private ResetForward ARFStopBall;
	private TickForward AIFWillBallBeInStopZone;
	private TickForward ATFWillBallBeInStopZone;
	private ResetForward ARFWillBallBeInStopZone;

	/// <summary>
	/// Puts the runtime state into its Unknown or idle values before Init(agent). With reflectAgent
	/// set, the agent is also passed to ReflectForwards to fill the forward delegates.
	/// </summary>
	internal BTFootDuelAIT1(IAgent agent, ICollection collection, bool reflectAgent)
	{
		Core.Init();
		ActiveCollection = collection;
		ActiveContext = (int)BLFootDuelAI.ContextType.Unknown;
		// LastTickedAction, LastTicked and ActiveID all start as the Unknown action;
		// ActiveComponent -1 means no node is marked as running.
		LastTickedAction = LastTicked = ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
		LastTickedDecorator = (int)BLFootDuelAI.DecoratorType.Unknown;
		ActiveComponent = -1;
		TickInit = TickActive = false;
		Init(agent);
		if (reflectAgent)
		{
			ReflectForwards(agent);
		}
	}

	/// <summary>
	/// For a generic agent, reflection over the agent is switched on so forward delegates can be
	/// found on it.
	/// </summary>
	internal BTFootDuelAIT1(IAgent agent, ICollection collection) : this(agent, collection, true)
	{
	}

	/// <summary>
	/// A goalkeeper agent skips reflection: with its forwards left null, TickAgent and ResetAgent
	/// still reach its typed Init/Tick/Reset methods directly. A null agent is passed on as a null
	/// IAgent.
	/// </summary>
	internal BTFootDuelAIT1(BAFootDuelAI_GoalKeeperAgent agent, ICollection collection) : this((agent == null) ? null : (agent as IAgent), collection, false)
	{
	}

	/// <summary>
	/// Subtree run by Tick0 while the selector is at index 0; it is published as
	/// ActiveReferenceTree while it runs.
	/// </summary>
	private BTFootDuelAIT3 ref0 = new BTFootDuelAIT3();

	/// <summary>
	/// Subtree run by Tick1 while the selector is at index 1.
	/// </summary>
	private BTFootDuelAIT2 ref1 = new BTFootDuelAIT2();

	/// <summary>
	/// Whether the next FacePlayer dispatch is an init call. It starts true, goes false while the
	/// action keeps returning Running, and goes back to true when the action finishes or is reset.
	/// </summary>
	private bool init2 = true;

	/// <summary>
	/// Only initialises the core. Unlike the other constructors it sets no context, IDs or agent,
	/// though the field initialisers still create both subtrees.
	/// </summary>
	internal BTFootDuelAIT1()
	{
		Core.Init();
	}

	/// <summary>
	/// Ids of the eight actions this tree can dispatch. SupportedActions returns this same static
	/// array, so a change made through it is seen by every instance.
	/// </summary>
	private static int[] sa = new int[]
	{
		(int)BLFootDuelAI.ActionType.FacePlayer,
		(int)BLFootDuelAI.ActionType.FindNextTargetWaypoint,
		(int)BLFootDuelAI.ActionType.HasTargetWaypoint,
		(int)BLFootDuelAI.ActionType.IsBallInActionSensor,
		(int)BLFootDuelAI.ActionType.MoveToTargetWaypoint,
		(int)BLFootDuelAI.ActionType.PerformPointIdle,
		(int)BLFootDuelAI.ActionType.StopBall,
		(int)BLFootDuelAI.ActionType.WillBallBeInStopZone
	};

	/// <summary>
	/// Enum whose values are the action ids used in sa, TickAgent, ResetAgent and the forward
	/// setters.
	/// </summary>
	public override Type LibraryActions
	{
		get
		{
			return typeof(BLFootDuelAI.ActionType);
		}
	}

	public override int[] SupportedActions
	{
		get
		{
			return sa;
		}
	}

	public override float Frequency
	{
		get
		{
			return 1f;
		}
	}

	public override string Name
	{
		get
		{
			return "GoalKeeperTree";
		}
	}

	public override string ToString()
	{
		return Name;
	}

	public override int DataSize
	{
		get
		{
			return 186;
		}
	}

	/// <summary>
	/// Records which node is running. Only ids 0 and 1 are subtree nodes, so any other id, such as
	/// 2 for the FacePlayer leaf, 3 for the selector or 4 for the root, clears ActiveReferenceTree.
	/// </summary>
	private void SetActiveComponent(int id)
	{
		ActiveComponent = id;
		switch (id)
		{
		case 0:
			ActiveReferenceTree = ref0;
			break;
		case 1:
			ActiveReferenceTree = ref1;
			break;
		default:
			ActiveReferenceTree = null;
			break;
		}
	}

	/// <summary>
	/// Binds agent and data only for the length of the walk and clears them once Tick4 returns.
	/// TickActive is true meanwhile, so a Reset called from inside the walk is only recorded.
	/// </summary>
	public override BehaveResult Tick(IAgent agent, Tree sender, object data)
	{
		TickActive = true;
		ActiveAgent = agent;
		ActiveData = data;
		// LastTickTime takes the runtime clock at the start of each tick.
		LastTickTime = Resources.Time;
		BehaveResult result = this.Tick4(sender);
		ActiveData = null;
		ActiveAgent = null;
		TickActive = false;
		// A reset requested during the walk runs now, with the same agent and data, and the tick's
		// result is still returned as computed.
		if (ResetRequest)
		{
			Reset(agent, sender, data);
		}
		return result;
	}

	/// <summary>
	/// While a tick is running, this only sets ResetRequest so nodes are not torn down mid-walk;
	/// Tick carries it out afterwards. Otherwise it resets the root, which cascades to every node
	/// ticked since its last reset, then sets the last-ticked markers and context back to Unknown.
	/// </summary>
	public override void Reset(IAgent agent, Tree sender, object data)
	{
		if (TickActive)
		{
			ResetRequest = true;
			return;
		}
		ResetRequest = false;
		ActiveAgent = agent;
		ActiveData = data;
		this.Reset4(sender);
		ActiveData = null;
		ActiveAgent = null;
		LastTickedAction = LastTicked = (int)BLFootDuelAI.ActionType.Unknown;
		LastTickedDecorator = (int)BLFootDuelAI.DecoratorType.Unknown;
		ActiveContext = (int)BLFootDuelAI.ContextType.Unknown;
	}

	/// <summary>
	/// Runs one action by id. On an init call the init step runs first, and a Failure there ends
	/// the call without ticking. Any other init result, including the untouched Success when no
	/// init forward exists and the agent is not a goalkeeper, falls through to the tick step.
	/// Example: FacePlayer with init true and no forwards on a goalkeeper agent calls
	/// InitFacePlayerAction, then TickFacePlayerAction, and returns the latter's result.
	/// </summary>
	public override BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter)
	{
		BehaveResult result = BehaveResult.Success;
		ActiveID = id;
		TickInit = init;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.FacePlayer:
			if (init)
			{
				if (AIFFacePlayer != null)
				{
					result = AIFFacePlayer(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitFacePlayerAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFFacePlayer != null)
			{
				result = ATFFacePlayer(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickFacePlayerAction(sender);
			}
			else
			{
				// Any other agent type gets the generic IAgent.Tick, so the same call serves every
				// action; the id and parameters are in ActiveID and the Active*Parameter fields
				// set above on this tree.
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			if (init)
			{
				if (AIFFindNextTargetWaypoint != null)
				{
					result = AIFFindNextTargetWaypoint(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitFindNextTargetWaypointAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFFindNextTargetWaypoint != null)
			{
				result = ATFFindNextTargetWaypoint(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickFindNextTargetWaypointAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			if (init)
			{
				if (AIFHasTargetWaypoint != null)
				{
					result = AIFHasTargetWaypoint(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitHasTargetWaypointAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFHasTargetWaypoint != null)
			{
				result = ATFHasTargetWaypoint(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickHasTargetWaypointAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			if (init)
			{
				if (AIFIsBallInActionSensor != null)
				{
					result = AIFIsBallInActionSensor(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitIsBallInActionSensorAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFIsBallInActionSensor != null)
			{
				result = ATFIsBallInActionSensor(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickIsBallInActionSensorAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			if (init)
			{
				if (AIFMoveToTargetWaypoint != null)
				{
					result = AIFMoveToTargetWaypoint(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitMoveToTargetWaypointAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFMoveToTargetWaypoint != null)
			{
				result = ATFMoveToTargetWaypoint(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickMoveToTargetWaypointAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			if (init)
			{
				if (AIFPerformPointIdle != null)
				{
					result = AIFPerformPointIdle(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitPerformPointIdleAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFPerformPointIdle != null)
			{
				result = ATFPerformPointIdle(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickPerformPointIdleAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.StopBall:
			if (init)
			{
				if (AIFStopBall != null)
				{
					result = AIFStopBall(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitStopBallAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFStopBall != null)
			{
				result = ATFStopBall(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickStopBallAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			if (init)
			{
				if (AIFWillBallBeInStopZone != null)
				{
					result = AIFWillBallBeInStopZone(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
				{
					result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).InitWillBallBeInStopZoneAction(sender);
				}
				if (result == BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFWillBallBeInStopZone != null)
			{
				result = ATFWillBallBeInStopZone(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				result = (sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).TickWillBallBeInStopZoneAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		// Ids outside the eight supported actions are logged and fail.
		default:
			Resources.LogError("Tree evaluation error: Invalid ID: " + id, new object[0]);
			result = BehaveResult.Failure;
			break;
		}
		// Dispatch state is cleared after every call, so ActiveID and the parameters mean
		// something only while an action runs. TickInit keeps its last value.
		ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0f;
		return result;
	}

	/// <summary>
	/// Uses the same three-level lookup as TickAgent, but for reset. There is no default case, so
	/// an unknown id only sets and then clears ActiveID and the parameters.
	/// </summary>
	public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
	{
		ActiveID = id;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.FacePlayer:
			if (ARFFacePlayer != null)
			{
				ARFFacePlayer(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetFacePlayerAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			if (ARFFindNextTargetWaypoint != null)
			{
				ARFFindNextTargetWaypoint(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetFindNextTargetWaypointAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			if (ARFHasTargetWaypoint != null)
			{
				ARFHasTargetWaypoint(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetHasTargetWaypointAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			if (ARFIsBallInActionSensor != null)
			{
				ARFIsBallInActionSensor(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetIsBallInActionSensorAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			if (ARFMoveToTargetWaypoint != null)
			{
				ARFMoveToTargetWaypoint(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetMoveToTargetWaypointAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			if (ARFPerformPointIdle != null)
			{
				ARFPerformPointIdle(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetPerformPointIdleAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.StopBall:
			if (ARFStopBall != null)
			{
				ARFStopBall(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetStopBallAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			if (ARFWillBallBeInStopZone != null)
			{
				ARFWillBallBeInStopZone(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_GoalKeeperAgent)
			{
				(sender.ActiveAgent as BAFootDuelAI_GoalKeeperAgent).ResetWillBallBeInStopZoneAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		}
		ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0f;
	}

	/// <summary>
	/// Installs or replaces the init delegate for one action; passing null restores the fallback to
	/// the agent. Ids outside the eight supported actions store nothing and return false.
	/// </summary>
	public override bool SetInitForward(int id, TickForward forward)
	{
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.FacePlayer:
			AIFFacePlayer = forward;
			break;
		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			AIFFindNextTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			AIFHasTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			AIFIsBallInActionSensor = forward;
			break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			AIFMoveToTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			AIFPerformPointIdle = forward;
			break;
		case (int)BLFootDuelAI.ActionType.StopBall:
			AIFStopBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			AIFWillBallBeInStopZone = forward;
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same contract as SetInitForward, for the delegate run on every tick of the action.
	/// </summary>
	public override bool SetTickForward(int id, TickForward forward)
	{
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.FacePlayer:
			ATFFacePlayer = forward;
			break;
		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			ATFFindNextTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			ATFHasTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			ATFIsBallInActionSensor = forward;
			break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			ATFMoveToTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			ATFPerformPointIdle = forward;
			break;
		case (int)BLFootDuelAI.ActionType.StopBall:
			ATFStopBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			ATFWillBallBeInStopZone = forward;
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same contract as SetInitForward, for the delegate run when the action is reset.
	/// </summary>
	public override bool SetResetForward(int id, ResetForward forward)
	{
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.FacePlayer:
			ARFFacePlayer = forward;
			break;
		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			ARFFindNextTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			ARFHasTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			ARFIsBallInActionSensor = forward;
			break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			ARFMoveToTargetWaypoint = forward;
			break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			ARFPerformPointIdle = forward;
			break;
		case (int)BLFootDuelAI.ActionType.StopBall:
			ARFStopBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			ARFWillBallBeInStopZone = forward;
			break;
		default:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Hands each of the 24 forward fields, by ref, to Resources.ClearDelegate together with
	/// target, so each field can be replaced in place.
	/// </summary>
	public override void ResetForwards(object target)
	{
		Resources.ClearDelegate<TickForward>(ref AIFFacePlayer, target);
		Resources.ClearDelegate<TickForward>(ref ATFFacePlayer, target);
		Resources.ClearDelegate<ResetForward>(ref ARFFacePlayer, target);
		Resources.ClearDelegate<TickForward>(ref AIFFindNextTargetWaypoint, target);
		Resources.ClearDelegate<TickForward>(ref ATFFindNextTargetWaypoint, target);
		Resources.ClearDelegate<ResetForward>(ref ARFFindNextTargetWaypoint, target);
		Resources.ClearDelegate<TickForward>(ref AIFHasTargetWaypoint, target);
		Resources.ClearDelegate<TickForward>(ref ATFHasTargetWaypoint, target);
		Resources.ClearDelegate<ResetForward>(ref ARFHasTargetWaypoint, target);
		Resources.ClearDelegate<TickForward>(ref AIFIsBallInActionSensor, target);
		Resources.ClearDelegate<TickForward>(ref ATFIsBallInActionSensor, target);
		Resources.ClearDelegate<ResetForward>(ref ARFIsBallInActionSensor, target);
		Resources.ClearDelegate<TickForward>(ref AIFMoveToTargetWaypoint, target);
		Resources.ClearDelegate<TickForward>(ref ATFMoveToTargetWaypoint, target);
		Resources.ClearDelegate<ResetForward>(ref ARFMoveToTargetWaypoint, target);
		Resources.ClearDelegate<TickForward>(ref AIFPerformPointIdle, target);
		Resources.ClearDelegate<TickForward>(ref ATFPerformPointIdle, target);
		Resources.ClearDelegate<ResetForward>(ref ARFPerformPointIdle, target);
		Resources.ClearDelegate<TickForward>(ref AIFStopBall, target);
		Resources.ClearDelegate<TickForward>(ref ATFStopBall, target);
		Resources.ClearDelegate<ResetForward>(ref ARFStopBall, target);
		Resources.ClearDelegate<TickForward>(ref AIFWillBallBeInStopZone, target);
		Resources.ClearDelegate<TickForward>(ref ATFWillBallBeInStopZone, target);
		Resources.ClearDelegate<ResetForward>(ref ARFWillBallBeInStopZone, target);
	}

	/// <summary>
	/// A null target is ignored. Each action id is paired with the name the base class uses to look
	/// up that action's forward methods on the target.
	/// </summary>
	public override void ReflectForwards(object target)
	{
		if (target == null)
		{
			return;
		}
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.FacePlayer, "FacePlayerAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint, "FindNextTargetWaypointAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.HasTargetWaypoint, "HasTargetWaypointAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.IsBallInActionSensor, "IsBallInActionSensorAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint, "MoveToTargetWaypointAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.PerformPointIdle, "PerformPointIdleAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.StopBall, "StopBallAction");
		base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.WillBallBeInStopZone, "WillBallBeInStopZoneAction");
	}

	/// <summary>
	/// True once Tick0 has run since its last reset. Reset0 returns early while it is false, so a
	/// subtree that was never started is not reset.
	/// </summary>
	private bool rst0;

	/// <summary>
	/// Ticks the BTFootDuelAIT3 subtree with the sender's agent and data. A finished result
	/// (Success or Failure) resets it at once, so the next selection starts it fresh; any other
	/// result reports Running.
	/// </summary>
	private BehaveResult Tick0(Tree sender)
	{
		if (rst0 == false)
		{
			rst0 = true;
		}
		SetActiveComponent(0);
		switch (ref0.Tick(sender.ActiveAgent, sender, sender.ActiveData))
		{
		case BehaveResult.Failure:
			Reset0(sender);
			return BehaveResult.Failure;
		case BehaveResult.Success:
			Reset0(sender);
			return BehaveResult.Success;
		}
		return BehaveResult.Running;
	}

	private void Reset0(Tree sender)
	{
		if (rst0 == false)
		{
			return;
		}
		ref0.Reset(sender.ActiveAgent, sender, sender.ActiveData);
		rst0 = false;
	}

	private bool rst1;

	/// <summary>
	/// Same as Tick0, for the BTFootDuelAIT2 subtree at selector index 1.
	/// </summary>
	private BehaveResult Tick1(Tree sender)
	{
		if (rst1 == false)
		{
			rst1 = true;
		}
		SetActiveComponent(1);
		switch (ref1.Tick(sender.ActiveAgent, sender, sender.ActiveData))
		{
		case BehaveResult.Failure:
			Reset1(sender);
			return BehaveResult.Failure;
		case BehaveResult.Success:
			Reset1(sender);
			return BehaveResult.Success;
		}
		return BehaveResult.Running;
	}

	private void Reset1(Tree sender)
	{
		if (rst1 == false)
		{
			return;
		}
		ref1.Reset(sender.ActiveAgent, sender, sender.ActiveData);
		rst1 = false;
	}

	private bool rst2;

	/// <summary>
	/// Leaf for FacePlayer. It dispatches through sender.TickAgent, so the sender tree's forwards
	/// and agent carry out the action.
	/// </summary>
	private BehaveResult Tick2(Tree sender)
	{
		if (rst2 == false)
		{
			rst2 = true;
		}
		SetActiveComponent(2);
		BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.FacePlayer, init2, sender, string.Empty, 0f);
		// Marks FacePlayer as the last action ticked on the sender, whatever its result.
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.FacePlayer;
		// Example: a first tick returning Running sets init2 false, so the next tick continues
		// without re-running init. Once Success or Failure comes back, init2 is true again for the
		// next run.
		init2 = (result != BehaveResult.Running);
		if (result != BehaveResult.Failure)
		{
			if (result != BehaveResult.Success)
			{
				return BehaveResult.Running;
			}
			Reset2(sender);
			return BehaveResult.Success;
		}
		else
		{
			Reset2(sender);
			return BehaveResult.Failure;
		}
	}

	/// <summary>
	/// Besides resetting the action through sender.ResetAgent, this restores init2, so an
	/// interrupted FacePlayer starts with init next time.
	/// </summary>
	private void Reset2(Tree sender)
	{
		if (rst2 == false)
		{
			return;
		}
		init2 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.FacePlayer, sender, string.Empty, 0f);
		rst2 = false;
	}

	/// <summary>
	/// Index of the selector child to tick next: 0, 1 or 2. Reaching 3 means every child failed.
	/// </summary>
	private int idx3;

	private bool rst3;

	/// <summary>
	/// Selector: it keeps ticking the current child until that child succeeds, which ends the
	/// selector with Success, or fails, which advances idx3.
	/// </summary>
	private BehaveResult Tick3(Tree sender)
	{
		if (!rst3)
		{
			rst3 = true;
		}
		SetActiveComponent(3);
		BehaveResult result;
		switch (idx3)
		{
		case 0:
			result = Tick0(sender);
			break;
		case 1:
			result = Tick1(sender);
			break;
		case 2:
			result = Tick2(sender);
			break;
		// An idx3 outside 0..2 resets the selector and fails.
		default:
			Reset3(sender);
			return BehaveResult.Failure;
		}
		switch (result)
		{
		case BehaveResult.Failure:
			// A failed child has already reset itself. The selector moves to the next child but
			// returns Running, so that child is ticked on the following tick. Trace with every
			// child failing: idx3 goes 0→1 (Running), 1→2 (Running), 2→3 (Failure and reset),
			// which takes three ticks.
			idx3 = idx3 + 1;
			if (idx3 >= 3)
			{
				Reset3(sender);
				return BehaveResult.Failure;
			}
			return BehaveResult.Running;
		case BehaveResult.Success:
			Reset3(sender);
			return BehaveResult.Success;
		default:
			return BehaveResult.Running;
		}
	}

	/// <summary>
	/// Puts idx3 back to 0 and resets all three children. Each child's own rst flag makes this a
	/// no-op for any child not ticked since its last reset.
	/// </summary>
	private void Reset3(Tree sender)
	{
		if (rst3 == false)
		{
			return;
		}
		idx3 = 0;
		Reset0(sender);
		Reset1(sender);
		Reset2(sender);
		rst3 = false;
	}

	private bool rst4;

	/// <summary>
	/// Root node: it marks itself active and passes the selector's result up unchanged.
	/// </summary>
	private BehaveResult Tick4(Tree sender)
	{
		if (rst4 == false)
		{
			rst4 = true;
		}
		SetActiveComponent(4);
		return Tick3(sender);
	}

	/// <summary>
	/// Root reset used by Reset; it cascades through Reset3 to every child.
	/// </summary>
	private void Reset4(Tree sender)
	{
		if (rst4 == false)
		{
			return;
		}
		Reset3(sender);
		rst4 = false;
	}
}
