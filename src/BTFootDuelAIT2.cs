/*
 * Runs a four-step patrol sequence as a Behave tree: HasTargetWaypoint, then MoveToTargetWaypoint,
 * then PerformPointIdle, then FindNextTargetWaypoint. Tick enters Tick4, which picks one of Tick0
 * to Tick3 by the index idx4. Each of those calls sender.TickAgent with its action id and an init
 * flag that is true only when the action is starting fresh. TickAgent runs the delegates stored by
 * ReflectForwards or the Set*Forward methods, or falls back to the sender agent's Tick. Reset is
 * deferred while a tick is in progress, then walks Reset4 down to ResetAgent for each action that
 * ran since the last reset.
 */
using System;
using System.Collections.Generic;
using Behave.Runtime;

public class BTFootDuelAIT2 : Tree
{

	#region Inits

    /// <summary>
    /// The constructor starts the tree and reflects it by default
    /// </summary>
	internal BTFootDuelAIT2(IAgent agent, ICollection collection, bool reflectAgent)
	{
		init0 = true;
			
		init1 = true;
			
		init2 = true;
			
		init3 = true;
        Core.Init();
        ActiveCollection = collection;
        ActiveContext = DefaultContext;
        LastTicked = LastTickedAction = ActiveID = ActionEmptyID;
        LastTickedDecorator = DecoratorEmptyID;
        ActiveComponent = -1;
        TickInit = TickActive = false;
		// Init(agent) runs before the optional ReflectForwards. With reflectAgent false no
		// delegate is bound here, so until the Set*Forward methods fill the slots, TickAgent and
		// ResetAgent fall back to the sender agent's Tick and Reset.
		Init(agent);
        if (reflectAgent)
            ReflectForwards(agent);
	}

    internal BTFootDuelAIT2(IAgent agent, ICollection collection)
        : this(agent, collection, true)
    {
    }

	/// <summary>
	/// Per-action start flags: initN is true when the action ticked by TickN should run its init
	/// delegate on its next tick. It is cleared while that action returns Running and set again
	/// when the action finishes or is reset.
	/// </summary>
	private bool init0 = true;
		
	private bool init1 = true;
		
	private bool init2 = true;
		
	private bool init3 = true;
		
	/// <summary>
	/// Only Core.Init runs here; collection, context, tracking ids and agent keep their defaults
	/// and no delegates are bound.
	/// </summary>
	internal BTFootDuelAIT2()
	{
        Core.Init();
	}

    #endregion

    #region Externals

    /// <summary>
    /// Idle markers: DefaultContext is written into ActiveContext on construction and Reset,
    /// ActionEmptyID into the active and last-ticked action ids, and DecoratorEmptyID into
    /// LastTickedDecorator.
    /// </summary>
    private const int DefaultContext = 9;
    private const int ActionEmptyID = 29;
    private const int DecoratorEmptyID = 30;

    /// <summary>
    /// The action ids this tree dispatches; they are exactly the four cases handled by TickAgent,
    /// ResetAgent and the Set*Forward switches.
    /// </summary>
    private static int[] sa = new int[] { (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint, (int)BLFootDuelAI.ActionType.HasTargetWaypoint, (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint, (int)BLFootDuelAI.ActionType.PerformPointIdle };

    public override System.Type LibraryActions
    {
        get { return typeof(BLFootDuelAI.ActionType); }
    }

    public override int[] SupportedActions
    {
        get { return sa; }
    }
	
	public override float Frequency
	{
		get { return 1.0f; }
	}

    public override string Name
    {
        get { return "PatrolTree"; }
    }

    public override string ToString()
    {
        return Name;
    }

	public override int DataSize
	{
		get { return 60; }
	}

	#endregion

/// <summary>
/// Used to store the last component which accessed the tree, in order to reset it later
/// if necessary.
/// </summary>
private void SetActiveComponent(int id)
{
	ActiveComponent = id;
	ActiveReferenceTree = null;
}

/// <summary>
/// TickActive brackets the evaluation, so a Reset arriving from inside an action only sets
/// ResetRequest. The deferred reset runs here once agent and data are cleared, and the caller still
/// receives the result Tick4 produced.
/// </summary>
public override BehaveResult Tick(IAgent agent, Tree sender, object data)
{
    TickActive = true;
    ActiveAgent = agent;
	ActiveData = data;
    LastTickTime = Resources.Time;
	BehaveResult result = Tick4(sender);
	ActiveData = null;
	ActiveAgent = null;
	TickActive = false;
    if (ResetRequest)
        Reset(agent, sender, data);
    return result;
}


/// <summary>
/// ResetRequest is cleared before resetting, so a deferred request runs exactly once.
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
	Reset4(sender);
	ActiveData = null;
	ActiveAgent = null;
    LastTicked = LastTickedAction = ActionEmptyID;
    LastTickedDecorator = DecoratorEmptyID;
    ActiveContext = DefaultContext;
}

	#region Ticks

/// <summary>
/// Dispatches one action id to its delegates. On a starting tick the init delegate runs first;
/// without one, result stays Success and the tick proceeds. The tick delegate's result is returned,
/// or, when none is bound, the result of sender.ActiveAgent.Tick used as a TickForward.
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
		#region Tick Cases

		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			if (init)
			{
if (AIFFindNextTargetWaypoint != null) { result = AIFFindNextTargetWaypoint(sender); }
				// An init delegate returning Failure ends the case with Failure, and the tick
				// delegate is never called on that tick.
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFFindNextTargetWaypoint != null) { result =  ATFFindNextTargetWaypoint(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			if (init)
			{
if (AIFHasTargetWaypoint != null) { result = AIFHasTargetWaypoint(sender); }
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFHasTargetWaypoint != null) { result =  ATFHasTargetWaypoint(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			if (init)
			{
if (AIFMoveToTargetWaypoint != null) { result = AIFMoveToTargetWaypoint(sender); }
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFMoveToTargetWaypoint != null) { result =  ATFMoveToTargetWaypoint(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			if (init)
			{
if (AIFPerformPointIdle != null) { result = AIFPerformPointIdle(sender); }
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFPerformPointIdle != null) { result =  ATFPerformPointIdle(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		#endregion
		// Any id outside the four supported actions is logged and reported as Failure.
		default:
			Resources.LogError("Tree evaluation error: Invalid ID: " + id);
			result = BehaveResult.Failure;
			break;
	}
	ActiveID = ActionEmptyID;
	ActiveStringParameter = string.Empty;
	ActiveFloatParameter = 0.0f;
	return result;
}

/// <summary>
/// Mirrors TickAgent for resets, falling back to sender.ActiveAgent.Reset. Unknown ids are ignored
/// without logging.
/// </summary>
public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
{
	ActiveID = id;
	ActiveStringParameter = stringParameter;
	ActiveFloatParameter = floatParameter;
	switch (id)
	{
		#region Reset cases
		case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
			if (ARFFindNextTargetWaypoint != null) { ARFFindNextTargetWaypoint(sender); }
			else ((ResetForward)sender.ActiveAgent.Reset)(sender); break;
		case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
			if (ARFHasTargetWaypoint != null) { ARFHasTargetWaypoint(sender); }
			else ((ResetForward)sender.ActiveAgent.Reset)(sender); break;
		case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
			if (ARFMoveToTargetWaypoint != null) { ARFMoveToTargetWaypoint(sender); }
			else ((ResetForward)sender.ActiveAgent.Reset)(sender); break;
		case (int)BLFootDuelAI.ActionType.PerformPointIdle:
			if (ARFPerformPointIdle != null) { ARFPerformPointIdle(sender); }
			else ((ResetForward)sender.ActiveAgent.Reset)(sender); break;
		#endregion
		default:
			break;
	}
	ActiveID = ActionEmptyID;
	ActiveStringParameter = string.Empty;
	ActiveFloatParameter = 0.0f;
}

#endregion

	#region Forwards

/// <summary>
/// Three slots per action: AIF runs on a starting tick, ATF on every tick, ARF on reset. A null AIF
/// skips the init step; a null ATF or ARF uses the sender agent's fallback.
/// </summary>
private TickForward AIFFindNextTargetWaypoint;
private TickForward ATFFindNextTargetWaypoint;
private ResetForward ARFFindNextTargetWaypoint;
private TickForward AIFHasTargetWaypoint;
private TickForward ATFHasTargetWaypoint;
private ResetForward ARFHasTargetWaypoint;
private TickForward AIFMoveToTargetWaypoint;
private TickForward ATFMoveToTargetWaypoint;
private ResetForward ARFMoveToTargetWaypoint;
private TickForward AIFPerformPointIdle;
private TickForward ATFPerformPointIdle;
private ResetForward ARFPerformPointIdle;

/// <summary>
/// Returns false and changes nothing for unsupported ids; SetTickForward and SetResetForward follow
/// the same contract for their slots.
/// </summary>
public override bool SetInitForward(int id, TickForward forward)
{
	switch (id)
	{
	case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint: AIFFindNextTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.HasTargetWaypoint: AIFHasTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint: AIFMoveToTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.PerformPointIdle: AIFPerformPointIdle = forward; break;
	default: return false;
	}
	return true;
}

public override bool SetTickForward(int id, TickForward forward)
{
	switch (id)
	{
	case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint: ATFFindNextTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.HasTargetWaypoint: ATFHasTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint: ATFMoveToTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.PerformPointIdle: ATFPerformPointIdle = forward; break;
	default: return false;
	}
	return true;
}

public override bool SetResetForward(int id, ResetForward forward)
{
	switch (id)
	{
	case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint: ARFFindNextTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.HasTargetWaypoint: ARFHasTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint: ARFMoveToTargetWaypoint = forward; break;
	case (int)BLFootDuelAI.ActionType.PerformPointIdle: ARFPerformPointIdle = forward; break;
	default: return false;
	}
	return true;
}

/// <summary>
/// Each of the twelve slots is passed by ref, so Resources.ClearDelegate can replace the stored
/// delegate in place.
/// </summary>
public override void ResetForwards(object target)
{
	Resources.ClearDelegate(ref AIFFindNextTargetWaypoint, target);
	Resources.ClearDelegate(ref ATFFindNextTargetWaypoint, target);
	Resources.ClearDelegate(ref ARFFindNextTargetWaypoint, target);
	Resources.ClearDelegate(ref AIFHasTargetWaypoint, target);
	Resources.ClearDelegate(ref ATFHasTargetWaypoint, target);
	Resources.ClearDelegate(ref ARFHasTargetWaypoint, target);
	Resources.ClearDelegate(ref AIFMoveToTargetWaypoint, target);
	Resources.ClearDelegate(ref ATFMoveToTargetWaypoint, target);
	Resources.ClearDelegate(ref ARFMoveToTargetWaypoint, target);
	Resources.ClearDelegate(ref AIFPerformPointIdle, target);
	Resources.ClearDelegate(ref ATFPerformPointIdle, target);
	Resources.ClearDelegate(ref ARFPerformPointIdle, target);
}
public override void ReflectForwards(object target)
{
	// A null target binds nothing; otherwise each supported id is paired with its name string for
	// the three-argument overload.
	if (target == null) return;
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint, "FindNextTargetWaypointAction");
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.HasTargetWaypoint, "HasTargetWaypointAction");
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint, "MoveToTargetWaypointAction");
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.PerformPointIdle, "PerformPointIdleAction");
}

	#endregion
/// <summary>
/// This method controls the active sub-task by sender. If the right active sub-task is running, 
/// Its its Tick method used, if not, Tick starts the slot sender.
/// </summary>
private BehaveResult Tick0(Tree sender)
{
	// Setting rst0 here is what lets Reset0 later send a ResetAgent for this action.
	rst0 = true;
	SetActiveComponent(0);
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.HasTargetWaypoint, init0, sender, string.Empty, 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.HasTargetWaypoint;
	// Only Running keeps init0 false, so the next tick continues the action instead of restarting
	// it.
	init0 = result != BehaveResult.Running;
	switch (result)
	{
		case BehaveResult.Success:
			Reset0(sender); return BehaveResult.Success;
		case BehaveResult.Failure:
			Reset0(sender); return BehaveResult.Failure;
		default: return BehaveResult.Running;
	}
}

/// <summary>
/// Used to reset a sub-task if it's running
/// </summary>
private bool rst0 = false;
private void Reset0(Tree sender)
{
	// The guard sends ResetAgent only if Tick0 ran since the last reset, so a parent reset leaves
	// actions that never started untouched.
	if (rst0 == false) return;
	init0 = true;
	sender.ResetAgent((int)BLFootDuelAI.ActionType.HasTargetWaypoint, sender, string.Empty, 0);
	rst0 = false;
}
/// <summary>
/// This method controls the active sub-task by sender. If the right active sub-task is running, 
/// Its its Tick method used, if not, Tick starts the slot sender.
/// </summary>
private BehaveResult Tick1(Tree sender)
{
	rst1 = true;
	SetActiveComponent(1);
	// Same pattern as Tick0, for the step that follows a successful HasTargetWaypoint.
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.MoveToTargetWaypoint, init1, sender, string.Empty, 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint;
	init1 = result != BehaveResult.Running;
	switch (result)
	{
		case BehaveResult.Success:
			Reset1(sender); return BehaveResult.Success;
		case BehaveResult.Failure:
			Reset1(sender); return BehaveResult.Failure;
		default: return BehaveResult.Running;
	}
}

/// <summary>
/// Used to reset a sub-task if it's running
/// </summary>
private bool rst1 = false;
private void Reset1(Tree sender)
{
	if (rst1 == false) return;
	init1 = true;
	sender.ResetAgent((int)BLFootDuelAI.ActionType.MoveToTargetWaypoint, sender, string.Empty, 0);
	rst1 = false;
}
/// <summary>
/// This method controls the active sub-task by sender. If the right active sub-task is running, 
/// Its its Tick method used, if not, Tick starts the slot sender.
/// </summary>
private BehaveResult Tick2(Tree sender)
{
	rst2 = true;
	SetActiveComponent(2);
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.PerformPointIdle, init2, sender, string.Empty, 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.PerformPointIdle;
	init2 = result != BehaveResult.Running;
	switch (result)
	{
		case BehaveResult.Success:
			Reset2(sender); return BehaveResult.Success;
		case BehaveResult.Failure:
			Reset2(sender); return BehaveResult.Failure;
		default: return BehaveResult.Running;
	}
}

/// <summary>
/// Used to reset a sub-task if it's running
/// </summary>
private bool rst2 = false;
private void Reset2(Tree sender)
{
	if (rst2 == false) return;
	init2 = true;
	sender.ResetAgent((int)BLFootDuelAI.ActionType.PerformPointIdle, sender, string.Empty, 0);
	rst2 = false;
}
/// <summary>
/// This method controls the active sub-task by sender. If the right active sub-task is running, 
/// Its its Tick method used, if not, Tick starts the slot sender.
/// </summary>
private BehaveResult Tick3(Tree sender)
{
	rst3 = true;
	SetActiveComponent(3);
	// Same pattern, for the last step of the sequence; its success completes Tick4.
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.FindNextTargetWaypoint, init3, sender, string.Empty, 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint;
	init3 = result != BehaveResult.Running;
	switch (result)
	{
		case BehaveResult.Success:
			Reset3(sender); return BehaveResult.Success;
		case BehaveResult.Failure:
			Reset3(sender); return BehaveResult.Failure;
		default: return BehaveResult.Running;
	}
}

/// <summary>
/// Used to reset a sub-task if it's running
/// </summary>
private bool rst3 = false;
private void Reset3(Tree sender)
{
	if (rst3 == false) return;
	init3 = true;
	sender.ResetAgent((int)BLFootDuelAI.ActionType.FindNextTargetWaypoint, sender, string.Empty, 0);
	rst3 = false;
}
/// <summary>
/// This method controls the active sub-task by sender. If the right active sub-task is running, 
/// Its its Tick method used, if not, Tick starts the slot sender.
/// </summary>
private BehaveResult Tick4(Tree sender)
{
	// Only the current child is ticked. A Running child leaves idx4 unchanged, so the next Tick
	// resumes with that same child.
	rst4 = true;
	SetActiveComponent(4);
	BehaveResult result;
	switch (idx4)
	{
		case 0: result = Tick0(sender); break;
		case 1: result = Tick1(sender); break;
		case 2: result = Tick2(sender); break;
		case 3: result = Tick3(sender); break;
		// An index outside 0..3 resets the sequence and reports Success.
		default: Reset4(sender); return BehaveResult.Success;
	}
	switch (result)
	{
		case BehaveResult.Success:
			// Trace: at idx4 0, HasTargetWaypoint succeeds, idx4 becomes 1, and the check below
			// re-enters Tick4 at once, so MoveToTargetWaypoint ticks in the same call. Successes
			// at indices 1 and 2 only advance idx4 and return Running, so those next children
			// start on a fresh Tick. Success at index 3 makes idx4 4, which resets the sequence
			// and reports Success.
			if (++idx4 >= 4) { Reset4(sender); return BehaveResult.Success; }
				if (idx4 - 1 == 0) return Tick4(sender); // inversely tick next node
			return BehaveResult.Running;
		case BehaveResult.Failure:
			// Any child failure aborts the whole sequence: idx4 returns to 0 and every ticked
			// child is reset.
			Reset4(sender); return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

/// <summary>
/// Current exceution sequence node while ticking the tree
/// </summary>
private int idx4 = 0;
private bool rst4 = false;
private void Reset4(Tree sender)
{
	// The rst4 guard makes repeated resets a no-op until Tick4 runs again. The child guards skip
	// actions not ticked since their own last reset.
	if (rst4 == false) return;
	idx4 = 0;
	Reset0(sender);
	Reset1(sender);
	Reset2(sender);
	Reset3(sender);
	rst4 = false;
}
}
