/*
 * Runs a three-step ball-stopping sequence as a Behave tree: IsBallInActionSensor, then
 * WillBallBeInStopZone, then StopBall. Tick enters Tick3, which picks the child by idx3. Each
 * child calls sender.TickAgent, which runs the delegates bound by ReflectForwards or the
 * Set*Forward methods, or falls back to the sender agent's Tick and Reset. A success from either
 * of the first two steps ticks the next step within the same call, so one Tick can go from the
 * sensor check to StopBall. Reset is deferred while a tick runs and then resets every child that
 * ran.
 */
using System;
using System.Collections.Generic;
using Behave.Runtime;

public class BTFootDuelAIT3 : Tree
{

	#region Inits

    /// <summary>
    /// The constructor starts the tree and reflects it by default
    /// </summary>
	internal BTFootDuelAIT3(IAgent agent, ICollection collection, bool reflectAgent)
	{
		init0 = true;
			
		init1 = true;
			
		init2 = true;
        Core.Init();
        ActiveCollection = collection;
        ActiveContext = DefaultContext;
        LastTicked = LastTickedAction = ActiveID = ActionEmptyID;
        LastTickedDecorator = DecoratorEmptyID;
        ActiveComponent = -1;
        TickInit = TickActive = false;
		// Init(agent) precedes the optional ReflectForwards. Without it, unbound actions use the
		// sender agent's Tick and Reset.
		Init(agent);
        if (reflectAgent)
            ReflectForwards(agent);
	}

    internal BTFootDuelAIT3(IAgent agent, ICollection collection)
        : this(agent, collection, true)
    {
    }

	/// <summary>
	/// initN is true when child N should run its init delegate on its next tick. It stays false
	/// only while that child returns Running.
	/// </summary>
	private bool init0 = true;
		
	private bool init1 = true;
		
	private bool init2 = true;
		
	/// <summary>
	/// Only Core.Init runs; no collection, agent or delegates are set.
	/// </summary>
	internal BTFootDuelAIT3()
	{
        Core.Init();
	}

    #endregion

    #region Externals

    /// <summary>
    /// Idle markers restored into the context and the active and last-ticked ids on construction,
    /// after each dispatch, and on Reset.
    /// </summary>
    private const int DefaultContext = 9;
    private const int ActionEmptyID = 29;
    private const int DecoratorEmptyID = 30;

    /// <summary>
    /// The three ids this tree dispatches, matching the cases in TickAgent, ResetAgent and the
    /// Set*Forward switches.
    /// </summary>
    private static int[] sa = new int[] { (int)BLFootDuelAI.ActionType.IsBallInActionSensor, (int)BLFootDuelAI.ActionType.StopBall, (int)BLFootDuelAI.ActionType.WillBallBeInStopZone };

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
        get { return "StopBallTree"; }
    }

    public override string ToString()
    {
        return Name;
    }

	public override int DataSize
	{
		get { return 55; }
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
/// A Reset issued during Tick3 only sets ResetRequest. It is carried out here after agent and data
/// are cleared, and the Tick3 result is still returned.
/// </summary>
public override BehaveResult Tick(IAgent agent, Tree sender, object data)
{
    TickActive = true;
    ActiveAgent = agent;
	ActiveData = data;
    LastTickTime = Resources.Time;
	BehaveResult result = Tick3(sender);
	ActiveData = null;
	ActiveAgent = null;
	TickActive = false;
    if (ResetRequest)
        Reset(agent, sender, data);
    return result;
}


/// <summary>
/// ResetRequest is cleared first so a deferred reset happens once. Reset3 then resets only the
/// children that ran.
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
	Reset3(sender);
	ActiveData = null;
	ActiveAgent = null;
    LastTicked = LastTickedAction = ActionEmptyID;
    LastTickedDecorator = DecoratorEmptyID;
    ActiveContext = DefaultContext;
}

	#region Ticks

/// <summary>
/// On a starting tick the init delegate runs before the tick delegate. A missing init delegate
/// leaves result at Success. With no tick delegate, sender.ActiveAgent.Tick supplies the result.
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

		case (int)BLFootDuelAI.ActionType.StopBall:
			if (init)
			{
if (AIFStopBall != null) { result = AIFStopBall(sender); }
				// Failure from the init delegate skips the tick delegate for this tick.
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFStopBall != null) { result =  ATFStopBall(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			if (init)
			{
if (AIFWillBallBeInStopZone != null) { result = AIFWillBallBeInStopZone(sender); }
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFWillBallBeInStopZone != null) { result =  ATFWillBallBeInStopZone(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			if (init)
			{
if (AIFIsBallInActionSensor != null) { result = AIFIsBallInActionSensor(sender); }
				if (result == BehaveResult.Failure)
					break;
			}
if (ATFIsBallInActionSensor != null) { result =  ATFIsBallInActionSensor(sender); }
else
result = ((TickForward)sender.ActiveAgent.Tick)(sender); break;
		#endregion
		// Ids outside the three supported actions are logged and fail.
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
/// Reset dispatch: the reset delegate if bound, else sender.ActiveAgent.Reset. Unknown ids fall
/// through silently.
/// </summary>
public override void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter)
{
	ActiveID = id;
	ActiveStringParameter = stringParameter;
	ActiveFloatParameter = floatParameter;
	switch (id)
	{
		#region Reset cases
		case (int)BLFootDuelAI.ActionType.StopBall:
			if (ARFStopBall != null) { ARFStopBall(sender); }
			else ((ResetForward)sender.ActiveAgent.Reset)(sender); break;
		case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone:
			if (ARFWillBallBeInStopZone != null) { ARFWillBallBeInStopZone(sender); }
			else ((ResetForward)sender.ActiveAgent.Reset)(sender); break;
		case (int)BLFootDuelAI.ActionType.IsBallInActionSensor:
			if (ARFIsBallInActionSensor != null) { ARFIsBallInActionSensor(sender); }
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
/// AIF slots run on a starting tick, ATF on every tick, ARF on reset. Null means skip, for AIF, or
/// the sender-agent fallback, for ATF and ARF.
/// </summary>
private TickForward AIFIsBallInActionSensor;
private TickForward ATFIsBallInActionSensor;
private ResetForward ARFIsBallInActionSensor;
private TickForward AIFStopBall;
private TickForward ATFStopBall;
private ResetForward ARFStopBall;
private TickForward AIFWillBallBeInStopZone;
private TickForward ATFWillBallBeInStopZone;
private ResetForward ARFWillBallBeInStopZone;

/// <summary>
/// Unsupported ids return false and leave every slot unchanged. The tick and reset setters behave
/// the same.
/// </summary>
public override bool SetInitForward(int id, TickForward forward)
{
	switch (id)
	{
	case (int)BLFootDuelAI.ActionType.StopBall: AIFStopBall = forward; break;
	case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone: AIFWillBallBeInStopZone = forward; break;
	case (int)BLFootDuelAI.ActionType.IsBallInActionSensor: AIFIsBallInActionSensor = forward; break;
	default: return false;
	}
	return true;
}

public override bool SetTickForward(int id, TickForward forward)
{
	switch (id)
	{
	case (int)BLFootDuelAI.ActionType.StopBall: ATFStopBall = forward; break;
	case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone: ATFWillBallBeInStopZone = forward; break;
	case (int)BLFootDuelAI.ActionType.IsBallInActionSensor: ATFIsBallInActionSensor = forward; break;
	default: return false;
	}
	return true;
}

public override bool SetResetForward(int id, ResetForward forward)
{
	switch (id)
	{
	case (int)BLFootDuelAI.ActionType.StopBall: ARFStopBall = forward; break;
	case (int)BLFootDuelAI.ActionType.WillBallBeInStopZone: ARFWillBallBeInStopZone = forward; break;
	case (int)BLFootDuelAI.ActionType.IsBallInActionSensor: ARFIsBallInActionSensor = forward; break;
	default: return false;
	}
	return true;
}

/// <summary>
/// Each of the nine slots is passed by ref so Resources.ClearDelegate can replace it in place.
/// </summary>
public override void ResetForwards(object target)
{
	Resources.ClearDelegate(ref AIFIsBallInActionSensor, target);
	Resources.ClearDelegate(ref ATFIsBallInActionSensor, target);
	Resources.ClearDelegate(ref ARFIsBallInActionSensor, target);
	Resources.ClearDelegate(ref AIFStopBall, target);
	Resources.ClearDelegate(ref ATFStopBall, target);
	Resources.ClearDelegate(ref ARFStopBall, target);
	Resources.ClearDelegate(ref AIFWillBallBeInStopZone, target);
	Resources.ClearDelegate(ref ATFWillBallBeInStopZone, target);
	Resources.ClearDelegate(ref ARFWillBallBeInStopZone, target);
}
public override void ReflectForwards(object target)
{
	// A null target binds nothing; otherwise each id is paired with its name string.
	if (target == null) return;
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.IsBallInActionSensor, "IsBallInActionSensorAction");
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.StopBall, "StopBallAction");
	ReflectForwards(target, (int)BLFootDuelAI.ActionType.WillBallBeInStopZone, "WillBallBeInStopZoneAction");
}

	#endregion
/// <summary>
/// This method controls the active sub-task by sender. If the right active sub-task is running, 
/// Its its Tick method used, if not, Tick starts the slot sender.
/// </summary>
private BehaveResult Tick0(Tree sender)
{
	// Marks this child as ticked, so Reset0 will send a ResetAgent for it.
	rst0 = true;
	SetActiveComponent(0);
	// The string "action" is the only non-empty parameter in this tree. It is visible as
	// ActiveStringParameter only during this dispatch, and Reset0 passes the same string on reset.
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.IsBallInActionSensor, init0, sender, "action", 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.IsBallInActionSensor;
	// A Running sensor check keeps init0 false, so it continues rather than restarts on the next
	// tick.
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
	// ResetAgent is sent only if Tick0 ran since the last reset.
	if (rst0 == false) return;
	init0 = true;
	sender.ResetAgent((int)BLFootDuelAI.ActionType.IsBallInActionSensor, sender, "action", 0);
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
	// Reached in the same Tick as a successful sensor check, through the re-entry in Tick3.
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.WillBallBeInStopZone, init1, sender, string.Empty, 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.WillBallBeInStopZone;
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
	sender.ResetAgent((int)BLFootDuelAI.ActionType.WillBallBeInStopZone, sender, string.Empty, 0);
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
	// StopBall is the only step whose success ends the sequence.
	BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.StopBall, init2, sender, string.Empty, 0);
	sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.StopBall;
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
	sender.ResetAgent((int)BLFootDuelAI.ActionType.StopBall, sender, string.Empty, 0);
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
	// Only the current child runs. A Running child leaves idx3 in place, so the next Tick resumes
	// there without re-checking earlier steps.
	BehaveResult result;
	switch (idx3)
	{
		case 0: result = Tick0(sender); break;
		case 1: result = Tick1(sender); break;
		case 2: result = Tick2(sender); break;
		// An index outside 0..2 resets the sequence and reports Success.
		default: Reset3(sender); return BehaveResult.Success;
	}
	switch (result)
	{
		case BehaveResult.Success:
			// Trace with all three succeeding at once: the sensor succeeds, idx3 becomes 1 and
			// Tick3 re-enters. WillBallBeInStopZone succeeds, idx3 becomes 2 and Tick3 re-enters.
			// StopBall succeeds, idx3 becomes 3, and the sequence resets and reports Success in
			// one Tick. If StopBall returns Running instead, idx3 stays 2 and the next Tick goes
			// straight to StopBall.
			if (++idx3 >= 3) { Reset3(sender); return BehaveResult.Success; }
				if (idx3 - 1 == 0) return Tick3(sender); // inversely tick next node
				if (idx3 - 1 == 1) return Tick3(sender); // inversely tick next node
			return BehaveResult.Running;
		case BehaveResult.Failure:
			// Any failing step aborts the sequence, returning idx3 to 0 and resetting the children
			// that ran.
			Reset3(sender); return BehaveResult.Failure;
	}
	return BehaveResult.Running;
}

/// <summary>
/// Current exceution sequence node while ticking the tree
/// </summary>
private int idx3 = 0;
private bool rst3 = false;
private void Reset3(Tree sender)
{
	// The rst3 guard turns a second reset into a no-op until Tick3 runs again. The child guards
	// skip steps not ticked since their last reset.
	if (rst3 == false) return;
	idx3 = 0;
	Reset0(sender);
	Reset1(sender);
	Reset2(sender);
	rst3 = false;
}
}
