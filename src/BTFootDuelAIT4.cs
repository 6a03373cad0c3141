/*
 * Runs one teammate's decision cycle as a fixed behaviour tree that is walked one step per Tick
 * call. Tick15 is the root: it tries a sequence (Tick13) and falls back to LookAtTheBall (Tick14)
 * if that sequence fails. The sequence checks, in order: DidIShootTheBall (inverted),
 * IsBallInSensors, EvaluatePassPrecision, and then a zone chosen by the agent's priority choice.
 * Each zone runs GetTargetForKickZone and then ShootBallInZone, passing the matching "top", "mid"
 * or "low" parameter. Every leaf reaches the agent through TickAgent/ResetAgent, which prefer
 * delegates set with SetInitForward, SetTickForward or SetResetForward. The idxN, initN and rstN
 * fields hold each node's progress between calls.
 */
using System;
using Behave.Runtime;
public class BTFootDuelAIT4 : Behave.Runtime.Tree
{
	/// <summary>
	/// Each of the six actions has three optional delegates. AIF is called on the action's init
	/// step, ATF on every tick, and ARF on reset. TickAgent and ResetAgent check these before
	/// falling back to methods on the agent, so a non-null delegate overrides the agent's own
	/// handler.
	/// </summary>
	private Behave.Runtime.TickForward AIFDidIShootTheBall;
	private Behave.Runtime.TickForward ATFDidIShootTheBall;
	private Behave.Runtime.ResetForward ARFDidIShootTheBall;
	private Behave.Runtime.TickForward AIFEvaluatePassPrecision;
	private Behave.Runtime.TickForward ATFEvaluatePassPrecision;
	private Behave.Runtime.ResetForward ARFEvaluatePassPrecision;
	private Behave.Runtime.TickForward AIFGetTargetForKickZone;
	private Behave.Runtime.TickForward ATFGetTargetForKickZone;
	private Behave.Runtime.ResetForward ARFGetTargetForKickZone;
	private Behave.Runtime.TickForward AIFIsBallInSensors;
	private Behave.Runtime.TickForward ATFIsBallInSensors;
	private Behave.Runtime.ResetForward ARFIsBallInSensors;
	private Behave.Runtime.TickForward AIFLookAtTheBall;
	private Behave.Runtime.TickForward ATFLookAtTheBall;
	private Behave.Runtime.ResetForward ARFLookAtTheBall;
	private Behave.Runtime.TickForward AIFShootBallInZone;
	private Behave.Runtime.TickForward ATFShootBallInZone;
	private Behave.Runtime.ResetForward ARFShootBallInZone;
	/// <summary>
	/// rstN is set when node N is ticked and cleared when ResetN runs. ResetN returns early while
	/// it is false, so resetting a parent never calls ResetAgent for a leaf that has not been
	/// ticked since its last reset.
	/// </summary>
	private bool rst0;
	private bool rst1;
	private bool rst2;
	private bool rst3;
	private bool rst4;
	/// <summary>
	/// idxN is the index of the child that composite node N is currently running. It goes back to 0
	/// in ResetN.
	/// </summary>
	private int idx5;
	private bool rst5;
	private bool rst6;
	private bool rst7;
	private int idx8;
	private bool rst8;
	private bool rst9;
	private bool rst10;
	private int idx11;
	private bool rst11;
	private int idx12;
	private bool rst12;
	private int idx13;
	private bool rst13;
	private bool rst14;
	private int idx15;
	private bool rst15;
	
	/// <summary>
	/// Sets the tree to an idle state (no active component, nothing ticked, not mid-tick) before
	/// Init binds the agent. The init flags are set to true again here, so every leaf starts with
	/// an init step.
	/// </summary>
	internal BTFootDuelAIT4 (Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection, bool reflectAgent)
	{
		init0 = true;
		init1 = true;
		init2 = true;
		init3 = true;
		init4 = true;
		init6 = true;
		init7 = true;
		init9 = true;
		init10 = true;
		init12 = true;
		init14 = true;
		Behave.Runtime.Core.Init();
		ActiveCollection = collection;
		// The context and last-ticked fields start as the library's Unknown values; Reset later
		// sets them back to these values as well.
		ActiveContext = (int)BLFootDuelAI.ContextType.Unknown;
		LastTickedAction = LastTicked = ActiveID = LastTickedDecorator = (int)BLFootDuelAI.DecoratorType.Unknown;
		ActiveComponent = -1;
		TickInit = TickActive = false;
		Init(agent);
		// Reflection binds forwarding delegates from the agent object. This only matters for
		// agents that are not BAFootDuelAI_TeammateAgent, because TickAgent calls that type's
		// methods directly.
		if (reflectAgent)
		{
			ReflectForwards(agent);
		}
	}
	
	/// <summary>
	/// Agents that are not known to be of the teammate type are reflected, so their handlers can be
	/// found as forwards.
	/// </summary>
	internal BTFootDuelAIT4 (Behave.Runtime.IAgent agent, Behave.Runtime.ICollection collection) : this(agent, collection, true)
	{
	}
	/// <summary>
	/// A BAFootDuelAI_TeammateAgent skips reflection: with no forwards set, TickAgent and
	/// ResetAgent cast to this type and call its Init/Tick/Reset methods directly.
	/// </summary>
	internal BTFootDuelAIT4 (BAFootDuelAI_TeammateAgent agent, Behave.Runtime.ICollection collection) : this(agent, collection, false)
	{
	}
	
	/// <summary>
	/// initN is true when leaf N's next TickAgent call must run the action's init step. It becomes
	/// false only after the leaf returns Running, and goes back to true on reset.
	/// </summary>
	private bool init0 = true, init1 = true, init2 = true, init3 = true, init4 = true, init6 = true, init7 = true, init9 = true, init10 = true, init12 = true, init14 = true;
	
	/// <summary>
	/// This constructor only initialises the runtime core. It sets no collection or agent and does
	/// not call Init.
	/// </summary>
	internal BTFootDuelAIT4 ()
	{
		Behave.Runtime.Core.Init();
	}
	/// <summary>
	/// The ids of the six actions this tree can dispatch, in the same order as the switch cases in
	/// TickAgent.
	/// </summary>
	private static int[] sa = {
		(int)BLFootDuelAI.ActionType.DidIShootTheBall,
		(int)BLFootDuelAI.ActionType.EvaluatePassPrecision,
		(int)BLFootDuelAI.ActionType.GetTargetForKickZone,
		(int)BLFootDuelAI.ActionType.IsBallInSensors,
		(int)BLFootDuelAI.ActionType.LookAtTheBall,
		(int)BLFootDuelAI.ActionType.ShootBallInZone
		};
	public override System.Type LibraryActions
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
			return "TeammateTree";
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
			return 104;
		}
	}
	/// <summary>
	/// Records which node (0–15) is being ticked and clears ActiveReferenceTree, so no referenced
	/// tree stays active while a node of this tree runs.
	/// </summary>
	private void SetActiveComponent (int id)
	{
		ActiveComponent = id;
		ActiveReferenceTree = null;
	}
	
	/// <summary>
	/// One entry point per step. It stores the agent and data so nodes can use them, runs the root
	/// node once, then clears that state. TickActive stays true for the whole walk, so a Reset
	/// requested from inside an action is deferred rather than run mid-walk.
	/// </summary>
	public override Behave.Runtime.BehaveResult Tick (Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		TickActive = true;
		ActiveAgent = agent;
		ActiveData = data;
		LastTickTime = Behave.Runtime.Resources.Time;
		Behave.Runtime.BehaveResult result;
		result = Tick15(sender);
		ActiveData = null;
		ActiveAgent = null;
		TickActive = false;
		// Carries out a Reset that was requested during the walk now that the walk is finished, so
		// the next Tick starts from the root's first child.
		if (ResetRequest)
		{
			Reset(agent, sender, data);
		}
		return result;
	}
	
	/// <summary>
	/// Resets the whole tree through Reset15, which cascades down to every node that has been
	/// ticked, and sets the tracking fields back to Unknown.
	/// </summary>
	public override void Reset (Behave.Runtime.IAgent agent, Behave.Runtime.Tree sender, object data)
	{
		// Called while a tick is in progress: only flag the request. Tick will run the actual
		// reset when the walk finishes.
		if (TickActive)
		{
			ResetRequest = true;
			return;
		}
		ResetRequest = false;
		ActiveAgent = agent;
		ActiveData = data;
		Reset15(sender);
		ActiveData = null;
		ActiveAgent = null;
		LastTickedAction = LastTicked = ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
		LastTickedDecorator = (int)BLFootDuelAI.DecoratorType.Unknown;
		ActiveContext = (int)BLFootDuelAI.ContextType.Unknown;
	}
	
	/// <summary>
	/// Runs one leaf action for the given id. When init is true, the init handler runs first, and a
	/// Failure from it returns Failure without ticking. Otherwise the tick handler's result is
	/// returned. The handler is chosen as the delegate first, then the teammate agent's typed
	/// method, and finally the generic agent Tick.
	/// </summary>
	public override Behave.Runtime.BehaveResult TickAgent (int id, bool init, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
	{
		Behave.Runtime.BehaveResult result = Behave.Runtime.BehaveResult.Success;
		ActiveID = id;
		TickInit = init;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.DidIShootTheBall:
			// If there is no init delegate and the agent is not the teammate type, no init step
			// runs: result stays Success and the tick goes ahead.
			if (init)
			{
				if (AIFDidIShootTheBall != null)
				{
					result = AIFDidIShootTheBall(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
				{
					result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).InitDidIShootTheBallAction(sender);
				}
				// A failed init skips the tick entirely, so the caller sees Failure on this same
				// call.
				if (result == Behave.Runtime.BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFDidIShootTheBall != null)
			{
				result = ATFDidIShootTheBall(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).TickDidIShootTheBallAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.EvaluatePassPrecision:
			if (init)
			{
				if (AIFEvaluatePassPrecision != null)
				{
					result = AIFEvaluatePassPrecision(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
				{
					result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).InitEvaluatePassPrecisionAction(sender);
				}
				if (result == Behave.Runtime.BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFEvaluatePassPrecision != null)
			{
				result = ATFEvaluatePassPrecision(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).TickEvaluatePassPrecisionAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.GetTargetForKickZone:
			if (init)
			{
				if (AIFGetTargetForKickZone != null)
				{
					result = AIFGetTargetForKickZone(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
				{
					result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).InitGetTargetForKickZoneAction(sender);
				}
				if (result == Behave.Runtime.BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFGetTargetForKickZone != null)
			{
				result = ATFGetTargetForKickZone(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).TickGetTargetForKickZoneAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInSensors:
			if (init)
			{
				if (AIFIsBallInSensors != null)
				{
					result = AIFIsBallInSensors(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
				{
					result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).InitIsBallInSensorsAction(sender);
				}
				if (result == Behave.Runtime.BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFIsBallInSensors != null)
			{
				result = ATFIsBallInSensors(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).TickIsBallInSensorsAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.LookAtTheBall:
			if (init)
			{
				if (AIFLookAtTheBall != null)
				{
					result = AIFLookAtTheBall(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
				{
					result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).InitLookAtTheBallAction(sender);
				}
				if (result == Behave.Runtime.BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFLookAtTheBall != null)
			{
				result = ATFLookAtTheBall(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).TickLookAtTheBallAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.ShootBallInZone:
			if (init)
			{
				if (AIFShootBallInZone != null)
				{
					result = AIFShootBallInZone(sender);
				}
				else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
				{
					result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).InitShootBallInZoneAction(sender);
				}
				if (result == Behave.Runtime.BehaveResult.Failure)
				{
					break;
				}
			}
			if (ATFShootBallInZone != null)
			{
				result = ATFShootBallInZone(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				result = ((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).TickShootBallInZoneAction(sender);
			}
			else
			{
				result = sender.ActiveAgent.Tick(sender);
			}
			break;
		// An id outside the six supported actions is logged and reported as Failure, so the parent
		// node fails instead of waiting forever.
		default:
			Behave.Runtime.Resources.LogError("Tree evaluation error: Invalid ID: " + id);
			result = Behave.Runtime.BehaveResult.Failure;
			break;
		}
		// Clears the per-call state so later code does not see a stale action id or parameters.
		ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0;
		return result;
	}
	
	/// <summary>
	/// Resets one leaf action: its reset delegate if set, then the teammate agent's typed Reset
	/// method, then the generic agent Reset. An unknown id falls through the switch and does
	/// nothing.
	/// </summary>
	public override void ResetAgent (int id, Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
	{
		ActiveID = id;
		ActiveStringParameter = stringParameter;
		ActiveFloatParameter = floatParameter;
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.DidIShootTheBall:
			if (ARFDidIShootTheBall != null)
			{
				ARFDidIShootTheBall(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).ResetDidIShootTheBallAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.EvaluatePassPrecision:
			if (ARFEvaluatePassPrecision != null)
			{
				ARFEvaluatePassPrecision(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).ResetEvaluatePassPrecisionAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.GetTargetForKickZone:
			if (ARFGetTargetForKickZone != null)
			{
				ARFGetTargetForKickZone(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).ResetGetTargetForKickZoneAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInSensors:
			if (ARFIsBallInSensors != null)
			{
				ARFIsBallInSensors(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).ResetIsBallInSensorsAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.LookAtTheBall:
			if (ARFLookAtTheBall != null)
			{
				ARFLookAtTheBall(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).ResetLookAtTheBallAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		case (int)BLFootDuelAI.ActionType.ShootBallInZone:
			if (ARFShootBallInZone != null)
			{
				ARFShootBallInZone(sender);
			}
			else if (sender.ActiveAgent is BAFootDuelAI_TeammateAgent)
			{
				((BAFootDuelAI_TeammateAgent)sender.ActiveAgent).ResetShootBallInZoneAction(sender);
			}
			else
			{
				sender.ActiveAgent.Reset(sender);
			}
			break;
		}
		ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
		ActiveStringParameter = string.Empty;
		ActiveFloatParameter = 0;
	}
	
	/// <summary>
	/// Binds or replaces the init delegate for one action and returns true. Passing null removes
	/// the override. An unsupported id changes nothing and returns false.
	/// </summary>
	public override bool SetInitForward (int id, Behave.Runtime.TickForward forward)
	{
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.DidIShootTheBall:
			AIFDidIShootTheBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.EvaluatePassPrecision:
			AIFEvaluatePassPrecision = forward;
			break;
		case (int)BLFootDuelAI.ActionType.GetTargetForKickZone:
			AIFGetTargetForKickZone = forward;
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInSensors:
			AIFIsBallInSensors = forward;
			break;
		case (int)BLFootDuelAI.ActionType.LookAtTheBall:
			AIFLookAtTheBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.ShootBallInZone:
			AIFShootBallInZone = forward;
			break;
		default:
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Binds the per-tick delegate, with the same id rules and return value as SetInitForward.
	/// </summary>
	public override bool SetTickForward (int id, Behave.Runtime.TickForward forward)
	{
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.DidIShootTheBall:
			ATFDidIShootTheBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.EvaluatePassPrecision:
			ATFEvaluatePassPrecision = forward;
			break;
		case (int)BLFootDuelAI.ActionType.GetTargetForKickZone:
			ATFGetTargetForKickZone = forward;
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInSensors:
			ATFIsBallInSensors = forward;
			break;
		case (int)BLFootDuelAI.ActionType.LookAtTheBall:
			ATFLookAtTheBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.ShootBallInZone:
			ATFShootBallInZone = forward;
			break;
		default:
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Binds the reset delegate, with the same id rules and return value as SetInitForward.
	/// </summary>
	public override bool SetResetForward (int id, Behave.Runtime.ResetForward forward)
	{
		switch (id)
		{
		case (int)BLFootDuelAI.ActionType.DidIShootTheBall:
			ARFDidIShootTheBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.EvaluatePassPrecision:
			ARFEvaluatePassPrecision = forward;
			break;
		case (int)BLFootDuelAI.ActionType.GetTargetForKickZone:
			ARFGetTargetForKickZone = forward;
			break;
		case (int)BLFootDuelAI.ActionType.IsBallInSensors:
			ARFIsBallInSensors = forward;
			break;
		case (int)BLFootDuelAI.ActionType.LookAtTheBall:
			ARFLookAtTheBall = forward;
			break;
		case (int)BLFootDuelAI.ActionType.ShootBallInZone:
			ARFShootBallInZone = forward;
			break;
		default:
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Passes each of the 18 delegate fields by reference, together with target, to
	/// Resources.ClearDelegate.
	/// </summary>
	public override void ResetForwards (object target)
	{
		Behave.Runtime.Resources.ClearDelegate(ref AIFDidIShootTheBall, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFDidIShootTheBall, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFDidIShootTheBall, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFEvaluatePassPrecision, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFEvaluatePassPrecision, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFEvaluatePassPrecision, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFGetTargetForKickZone, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFGetTargetForKickZone, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFGetTargetForKickZone, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFIsBallInSensors, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFIsBallInSensors, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFIsBallInSensors, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFLookAtTheBall, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFLookAtTheBall, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFLookAtTheBall, target);
		Behave.Runtime.Resources.ClearDelegate(ref AIFShootBallInZone, target);
		Behave.Runtime.Resources.ClearDelegate(ref ATFShootBallInZone, target);
		Behave.Runtime.Resources.ClearDelegate(ref ARFShootBallInZone, target);
	}
	
	/// <summary>
	/// Binds forwards for each supported action from target, pairing each action id with its name
	/// string. A null target does nothing.
	/// </summary>
	public override void ReflectForwards (object target)
	{
		if (target != null)
		{
			ReflectForwards(target, (int)BLFootDuelAI.ActionType.DidIShootTheBall, "DidIShootTheBallAction");
			ReflectForwards(target, (int)BLFootDuelAI.ActionType.EvaluatePassPrecision, "EvaluatePassPrecisionAction");
			ReflectForwards(target, (int)BLFootDuelAI.ActionType.GetTargetForKickZone, "GetTargetForKickZoneAction");
			ReflectForwards(target, (int)BLFootDuelAI.ActionType.IsBallInSensors, "IsBallInSensorsAction");
			ReflectForwards(target, (int)BLFootDuelAI.ActionType.LookAtTheBall, "LookAtTheBallAction");
			ReflectForwards(target, (int)BLFootDuelAI.ActionType.ShootBallInZone, "ShootBallInZoneAction");
		}
	}
	
	/// <summary>
	/// Inverter leaf. DidIShootTheBall returning Success makes this node fail, which fails the
	/// whole sequence. Failure becomes Success, so the sequence moves on. Running passes through
	/// unchanged.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick0 (Behave.Runtime.Tree sender)
	{
		rst0 = true;
		SetActiveComponent(0 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.DidIShootTheBall, init0, sender, string.Empty, 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.DidIShootTheBall;
		// After Running, the next call skips init and the action keeps going. After Success or
		// Failure, Reset0 sets the flag to true again anyway.
		init0 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset0(sender);
			return Behave.Runtime.BehaveResult.Failure;
		case Behave.Runtime.BehaveResult.Failure:
			Reset0(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	/// <summary>
	/// The rst guard makes repeated resets cheap and ensures ResetAgent runs only for an action
	/// that was actually ticked.
	/// </summary>
	private void Reset0 (Behave.Runtime.Tree sender)
	{
		if (!rst0)
		{
			return;
		}
		init0 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.DidIShootTheBall, sender, string.Empty, 0f);
		rst0 = false;
	}
	
	/// <summary>
	/// Plain leaf for IsBallInSensors with the string parameter "action". Its Success or Failure
	/// passes straight up to the sequence.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick1 (Behave.Runtime.Tree sender)
	{
		rst1 = true;
		SetActiveComponent(1 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.IsBallInSensors, init1, sender, "action", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.IsBallInSensors;
		init1 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset1(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset1(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset1 (Behave.Runtime.Tree sender)
	{
		if (!rst1)
		{
			return;
		}
		init1 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.IsBallInSensors, sender, "action", 0f);
		rst1 = false;
	}
	
	/// <summary>
	/// Plain leaf for EvaluatePassPrecision. After it succeeds, the sequence moves to the zone
	/// choice on the next Tick rather than on this call.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick2 (Behave.Runtime.Tree sender)
	{
		rst2 = true;
		SetActiveComponent(2 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.EvaluatePassPrecision, init2, sender, string.Empty, 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.EvaluatePassPrecision;
		init2 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset2(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset2(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset2 (Behave.Runtime.Tree sender)
	{
		if (!rst2)
		{
			return;
		}
		init2 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.EvaluatePassPrecision, sender, string.Empty, 0f);
		rst2 = false;
	}
	
	/// <summary>
	/// Plain leaf for GetTargetForKickZone with the parameter "top". It is the first step of the
	/// top-zone sequence.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick3 (Behave.Runtime.Tree sender)
	{
		rst3 = true;
		SetActiveComponent(3 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.GetTargetForKickZone, init3, sender, "top", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.GetTargetForKickZone;
		init3 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset3(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset3(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset3 (Behave.Runtime.Tree sender)
	{
		if (!rst3)
		{
			return;
		}
		init3 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.GetTargetForKickZone, sender, "top", 0f);
		rst3 = false;
	}
	
	/// <summary>
	/// Plain leaf for ShootBallInZone with the parameter "top". It runs after the top target has
	/// been obtained.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick4 (Behave.Runtime.Tree sender)
	{
		rst4 = true;
		SetActiveComponent(4 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.ShootBallInZone, init4, sender, "top", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.ShootBallInZone;
		init4 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset4(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset4(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset4 (Behave.Runtime.Tree sender)
	{
		if (!rst4)
		{
			return;
		}
		init4 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.ShootBallInZone, sender, "top", 0f);
		rst4 = false;
	}
	
	/// <summary>
	/// Top-zone sequence: get the target, then shoot, and succeed only if both succeed. Example:
	/// Tick3 succeeds, idx5 becomes 1, and Tick4 is ticked on the same call. If Tick4 also
	/// succeeds, idx5 becomes 2 and the node returns Success.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick5 (Behave.Runtime.Tree sender)
	{
		rst5 = true;
		SetActiveComponent(5 );
		Behave.Runtime.BehaveResult result;
		switch (idx5)
		{
		case 0:
			result = Tick3(sender);
			break;
		case 1:
			result = Tick4(sender);
			break;
		// idx5 never rests at 2 or more, because reaching 2 resets it at once. This default only
		// guards an out-of-range index.
		default:
			Reset5(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			if (++idx5 >= 2)
			{
				Reset5(sender);
				return Behave.Runtime.BehaveResult.Success;
			}
			// After the first child succeeds, the second child is ticked on this same call instead
			// of waiting for the next Tick.
			if (idx5 - 1 == 0)
			{
				return Tick5(sender);
			}
			return Behave.Runtime.BehaveResult.Running;
		case Behave.Runtime.BehaveResult.Failure:
			Reset5(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	/// <summary>
	/// Clears the sequence position and resets both leaves, which in turn reset only if they were
	/// ticked.
	/// </summary>
	private void Reset5 (Behave.Runtime.Tree sender)
	{
		if (!rst5)
		{
			return;
		}
		idx5 = 0;
		Reset3(sender);
		Reset4(sender);
		rst5 = false;
	}
	
	/// <summary>
	/// Leaf for GetTargetForKickZone with the parameter "mid", the first step of the mid-zone
	/// sequence.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick6 (Behave.Runtime.Tree sender)
	{
		rst6 = true;
		SetActiveComponent(6 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.GetTargetForKickZone, init6, sender, "mid", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.GetTargetForKickZone;
		init6 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset6(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset6(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset6 (Behave.Runtime.Tree sender)
	{
		if (!rst6)
		{
			return;
		}
		init6 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.GetTargetForKickZone, sender, "mid", 0f);
		rst6 = false;
	}
	
	/// <summary>
	/// Leaf for ShootBallInZone with the parameter "mid", run after the mid target is obtained.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick7 (Behave.Runtime.Tree sender)
	{
		rst7 = true;
		SetActiveComponent(7 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.ShootBallInZone, init7, sender, "mid", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.ShootBallInZone;
		init7 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset7(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset7(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset7 (Behave.Runtime.Tree sender)
	{
		if (!rst7)
		{
			return;
		}
		init7 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.ShootBallInZone, sender, "mid", 0f);
		rst7 = false;
	}
	
	/// <summary>
	/// Mid-zone sequence, with the same stepping as Tick5 but over Tick6 and Tick7.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick8 (Behave.Runtime.Tree sender)
	{
		rst8 = true;
		SetActiveComponent(8 );
		Behave.Runtime.BehaveResult result;
		switch (idx8)
		{
		case 0:
			result = Tick6(sender);
			break;
		case 1:
			result = Tick7(sender);
			break;
		default:
			Reset8(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			if (++idx8 >= 2)
			{
				Reset8(sender);
				return Behave.Runtime.BehaveResult.Success;
			}
			if (idx8 - 1 == 0)
			{
				return Tick8(sender);
			}
			return Behave.Runtime.BehaveResult.Running;
		case Behave.Runtime.BehaveResult.Failure:
			Reset8(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset8 (Behave.Runtime.Tree sender)
	{
		if (!rst8)
		{
			return;
		}
		idx8 = 0;
		Reset6(sender);
		Reset7(sender);
		rst8 = false;
	}
	
	/// <summary>
	/// Leaf for GetTargetForKickZone with the parameter "low", the first step of the low-zone
	/// sequence.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick9 (Behave.Runtime.Tree sender)
	{
		rst9 = true;
		SetActiveComponent(9 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.GetTargetForKickZone, init9, sender, "low", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.GetTargetForKickZone;
		init9 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset9(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset9(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset9 (Behave.Runtime.Tree sender)
	{
		if (!rst9)
		{
			return;
		}
		init9 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.GetTargetForKickZone, sender, "low", 0f);
		rst9 = false;
	}
	
	/// <summary>
	/// Leaf for ShootBallInZone with the parameter "low", run after the low target is obtained.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick10 (Behave.Runtime.Tree sender)
	{
		rst10 = true;
		SetActiveComponent(10 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.ShootBallInZone, init10, sender, "low", 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.ShootBallInZone;
		init10 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset10(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset10(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset10 (Behave.Runtime.Tree sender)
	{
		if (!rst10)
		{
			return;
		}
		init10 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.ShootBallInZone, sender, "low", 0f);
		rst10 = false;
	}
	
	/// <summary>
	/// Low-zone sequence, with the same stepping as Tick5 but over Tick9 and Tick10.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick11 (Behave.Runtime.Tree sender)
	{
		rst11 = true;
		SetActiveComponent(11 );
		Behave.Runtime.BehaveResult result;
		switch (idx11)
		{
		case 0:
			result = Tick9(sender);
			break;
		case 1:
			result = Tick10(sender);
			break;
		default:
			Reset11(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			if (++idx11 >= 2)
			{
				Reset11(sender);
				return Behave.Runtime.BehaveResult.Success;
			}
			if (idx11 - 1 == 0)
			{
				return Tick11(sender);
			}
			return Behave.Runtime.BehaveResult.Running;
		case Behave.Runtime.BehaveResult.Failure:
			Reset11(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset11 (Behave.Runtime.Tree sender)
	{
		if (!rst11)
		{
			return;
		}
		idx11 = 0;
		Reset9(sender);
		Reset10(sender);
		rst11 = false;
	}
	
	/// <summary>
	/// Zone selector. On its first tick, the agent's SelectTopPriority choice picks one zone
	/// sequence: TopZone→Tick5, MidZone→Tick8, LowZone→Tick11. That branch alone runs, and its
	/// result becomes this node's result.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick12 (Behave.Runtime.Tree sender)
	{
		rst12 = true;
		SetActiveComponent(12 );
		// The agent is asked to choose only when init12 is true. While the chosen branch keeps
		// returning Running, the choice is kept, so the branch cannot switch zones mid-run.
		if (init12)
		{
			// The fixed candidate list is passed as is. The returned value is cast to the priority
			// enum.
			switch ((BLFootDuelAI.PriorityType)sender.ActiveAgent.SelectTopPriority(sender, new int[] { 12, 11, 10 }))
			{
			case BLFootDuelAI.PriorityType.TopZone:
				idx12 = 0;
				break;
			case BLFootDuelAI.PriorityType.MidZone:
				idx12 = 1;
				break;
			case BLFootDuelAI.PriorityType.LowZone:
				idx12 = 2;
				break;
			// Any other priority fails the node without resetting it. The parent sequence's
			// Reset13 then calls Reset12, which sets init12 to true again.
			default:
				return Behave.Runtime.BehaveResult.Failure;
			}
		}
		Behave.Runtime.BehaveResult result = Behave.Runtime.BehaveResult.Failure;
		switch (idx12)
		{
		case 0:
			result = Tick5(sender);
			break;
		case 1:
			result = Tick8(sender);
			break;
		case 2:
			result = Tick11(sender);
			break;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset12(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset12(sender);
			return Behave.Runtime.BehaveResult.Failure;
		// Marks the choice as committed, so the next tick continues the same zone branch without
		// asking the agent again.
		case Behave.Runtime.BehaveResult.Running:
			init12 = false;
			return Behave.Runtime.BehaveResult.Running;
		}
		return Behave.Runtime.BehaveResult.Failure;
	}
	/// <summary>
	/// Sets the selector back to the state where the agent must choose again, and resets whichever
	/// zone sequences were ticked.
	/// </summary>
	private void Reset12 (Behave.Runtime.Tree sender)
	{
		if (!rst12)
		{
			return;
		}
		init12 = true;
		idx12 = 0;
		Reset5(sender);
		Reset8(sender);
		Reset11(sender);
		rst12 = false;
	}
	
	/// <summary>
	/// Main sequence: not-already-shot, ball in sensors, pass evaluation, then zone shot. Example:
	/// Tick0 succeeds (idx13=1) and Tick1 runs at once. Tick1 succeeds (idx13=2) and Tick2 runs at
	/// once. Tick2 succeeds (idx13=3) and the node returns Running. On the next Tick, Tick12 runs;
	/// when it succeeds, idx13 reaches 4 and the node returns Success.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick13 (Behave.Runtime.Tree sender)
	{
		rst13 = true;
		SetActiveComponent(13 );
		Behave.Runtime.BehaveResult result;
		switch (idx13)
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
		case 3:
			result = Tick12(sender);
			break;
		default:
			Reset13(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			if (++idx13 >= 4)
			{
				Reset13(sender);
				return Behave.Runtime.BehaveResult.Success;
			}
			// Only the first two checks chain straight into the next child. After
			// EvaluatePassPrecision succeeds, control returns Running, and the zone choice starts
			// on the following Tick.
			if (idx13 - 1 == 0)
			{
				return Tick13(sender);
			}
			if (idx13 - 1 == 1)
			{
				return Tick13(sender);
			}
			return Behave.Runtime.BehaveResult.Running;
		// Any failing child fails the whole sequence. Reset13 then resets every child that was
		// ticked, and the next attempt starts again from Tick0.
		case Behave.Runtime.BehaveResult.Failure:
			Reset13(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	/// <summary>
	/// Sets the position back to the first child and resets every child, including the zone
	/// selector, so the next attempt re-checks from the start.
	/// </summary>
	private void Reset13 (Behave.Runtime.Tree sender)
	{
		if (!rst13)
		{
			return;
		}
		idx13 = 0;
		Reset0(sender);
		Reset1(sender);
		Reset2(sender);
		Reset12(sender);
		rst13 = false;
	}
	
	/// <summary>
	/// Fallback leaf for LookAtTheBall, reached only after the main sequence has failed.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick14 (Behave.Runtime.Tree sender)
	{
		rst14 = true;
		SetActiveComponent(14 );
		var result = sender.TickAgent((int)BLFootDuelAI.ActionType.LookAtTheBall, init14, sender, string.Empty, 0f);
		sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.LookAtTheBall;
		init14 = result != Behave.Runtime.BehaveResult.Running;
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Success:
			Reset14(sender);
			return Behave.Runtime.BehaveResult.Success;
		case Behave.Runtime.BehaveResult.Failure:
			Reset14(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	private void Reset14 (Behave.Runtime.Tree sender)
	{
		if (!rst14)
		{
			return;
		}
		init14 = true;
		sender.ResetAgent((int)BLFootDuelAI.ActionType.LookAtTheBall, sender, string.Empty, 0f);
		rst14 = false;
	}
	
	/// <summary>
	/// Root selector. It runs the main sequence, and if that fails, tries LookAtTheBall; the first
	/// child to succeed makes the root succeed. Example: DidIShootTheBall returns Success, Tick0
	/// inverts it to Failure, Tick13 fails, idx15 becomes 1, and the root returns Running. On the
	/// next Tick, Tick14 runs.
	/// </summary>
	private Behave.Runtime.BehaveResult Tick15 (Behave.Runtime.Tree sender)
	{
		rst15 = true;
		SetActiveComponent(15 );
		Behave.Runtime.BehaveResult result;
		switch (idx15)
		{
		case 0:
			result = Tick13(sender);
			break;
		case 1:
			result = Tick14(sender);
			break;
		default:
			Reset15(sender);
			return Behave.Runtime.BehaveResult.Failure;
		}
		switch (result)
		{
		case Behave.Runtime.BehaveResult.Failure:
			// The fallback is not ticked on the same call as the failure; Running is returned
			// instead. Once both children have failed, idx15 reaches 2 and the root returns
			// Failure after resetting.
			if (++idx15 >= 2)
			{
				Reset15(sender);
				return Behave.Runtime.BehaveResult.Failure;
			}
			return Behave.Runtime.BehaveResult.Running;
		// Success from either child resets the root, so the next Tick starts over with the main
		// sequence.
		case Behave.Runtime.BehaveResult.Success:
			Reset15(sender);
			return Behave.Runtime.BehaveResult.Success;
		}
		return Behave.Runtime.BehaveResult.Running;
	}
	/// <summary>
	/// Root reset. It sets idx15 back to the main sequence and cascades through Reset13 and
	/// Reset14, reaching every node ticked since the last reset.
	/// </summary>
	private void Reset15 (Behave.Runtime.Tree sender)
	{
		if (!rst15)
		{
			return;
		}
		idx15 = 0;
		Reset13(sender);
		Reset14(sender);
		rst15 = false;
	}
}
