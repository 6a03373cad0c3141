/*
 * Runs the defender behaviour as nested nodes, each a Tick/Reset method pair with its own flag.
 * The root node (Tick3) wraps a selector (Tick2), which first runs the patrol sub-tree held in
 * ref0 and falls back to the PerformIdle action if that fails. Actions are dispatched through the
 * sender tree's TickAgent and ResetAgent, which prefer delegates installed by the Set*Forward
 * methods or ReflectForwards. Otherwise they call the defender agent's own Init, Tick and Reset
 * methods. Tick and Reset hold the agent and data only for one pass, and a reset requested
 * mid-tick waits until the tick ends.
 */
using Behave.Runtime;
using Core = Behave.Runtime.Core;
public class BTFootDuelAIT0 : Tree
{
    internal BTFootDuelAIT0()
    {
        Core.Init();
    }
    
    /// <summary>
    /// Starts context, action and decorator IDs at their Unknown values (9, 29 and 30) and the
    /// component at -1 before the base Init takes the agent. With reflectAgent set, the agent's
    /// action methods are then bound as forwards through ReflectForwards.
    /// </summary>
    internal BTFootDuelAIT0(IAgent agent, ICollection collection, bool reflectAgent)
    {
        Core.Init();
        ActiveCollection = collection;
        ActiveContext = (int)BLFootDuelAI.ContextType.Unknown;
        LastTicked = LastTickedAction = ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
        LastTickedDecorator = (int)BLFootDuelAI.DecoratorType.Unknown;
        ActiveComponent = -1;
        TickInit = TickActive = false;
        
        Init(agent);
        if (reflectAgent) ReflectForwards(agent);
    }
    
    internal BTFootDuelAIT0(IAgent agent, ICollection collection)
        : this(agent, collection, true)
    {
    }
    
    /// <summary>
    /// The typed agent skips reflection because TickAgent and ResetAgent already call the defender
    /// agent's methods directly when no forward is set.
    /// </summary>
    internal BTFootDuelAIT0(BAFootDuelAI_DefenderAgent agent, ICollection collection)
        : this((IAgent)agent, collection, false)
    {
    }
    
    /// <summary>
    /// Per-action delegates: AIF runs on the init tick, ATF on every tick and ARF on reset. They
    /// are filled by SetInitForward, SetTickForward, SetResetForward or ReflectForwards, and a null
    /// field falls back to the agent.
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
    private TickForward AIFPerformIdle;
    private TickForward ATFPerformIdle;
    private ResetForward ARFPerformIdle;
    private TickForward AIFPerformPointIdle;
    private TickForward ATFPerformPointIdle;
    private ResetForward ARFPerformPointIdle;
    
    /// <summary>
    /// The patrol tree run as the selector's first child. It is built with the parameterless
    /// constructor and is ticked with the sender's agent and data.
    /// </summary>
    private BTFootDuelAIT2 ref0 = new BTFootDuelAIT2();
    /// <summary>
    /// True when the next PerformIdle tick must run the action's init step; it is cleared while the
    /// action keeps returning Running.
    /// </summary>
    private bool init1 = true;
    
    public override System.Type LibraryActions { get { return typeof(BLFootDuelAI.ActionType); } }
    /// <summary>
    /// The five action IDs this tree dispatches, matching the cases in TickAgent, ResetAgent and
    /// the Set*Forward methods; adding an action means updating all of them.
    /// </summary>
    private static int[] sa = new int[]{
        (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint,
        (int)BLFootDuelAI.ActionType.HasTargetWaypoint,
        (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint,
        (int)BLFootDuelAI.ActionType.PerformIdle,
        (int)BLFootDuelAI.ActionType.PerformPointIdle
        };
    public override int[] SupportedActions { get { return sa; } }
    public override float Frequency { get { return 1.0f; } }
    public override string Name { get { return "DefenderTree"; } }
    public override string ToString() { return Name; }
    public override int DataSize { get { return 120; } }
    
    /// <summary>
    /// Only component 0, the patrol reference node, exposes a reference tree; every other component
    /// clears it.
    /// </summary>
    private void SetActiveComponent(int id)
    {
        ActiveComponent = id;
        
        switch (id)
        {
            case 0: ActiveReferenceTree = ref0; break;
            default: ActiveReferenceTree = null; break;
        }
    }
    
    /// <summary>
    /// TickActive is cleared before the deferred-reset check, because a Reset called while it is
    /// still true would only set ResetRequest again.
    /// </summary>
    public override BehaveResult Tick(IAgent agent, global::Behave.Runtime.Tree sender, object data)
    {
        TickActive = true;
        ActiveAgent = agent;
        ActiveData = data;
        LastTickTime = Resources.Time;
        BehaveResult result = Tick3(sender);
        ActiveData = null;
        ActiveAgent = null;
        TickActive = false;
        if (ResetRequest) Reset(agent, sender, data);
        return result;
    }
    
    /// <summary>
    /// A reset that arrives during a tick only sets ResetRequest, and Tick performs it once the
    /// pass is over, so node state is not torn down under a running Tick3.
    /// </summary>
    public override void Reset(IAgent agent, global::Behave.Runtime.Tree sender, object data)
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
        // After the reset, the last-ticked IDs and the context return to the Unknown values the
        // constructor set.
        LastTickedAction = LastTicked = (int)BLFootDuelAI.ActionType.Unknown;
        LastTickedDecorator = (int)BLFootDuelAI.DecoratorType.Unknown;
        ActiveContext = (int)BLFootDuelAI.ContextType.Unknown;
    }
    
    /// <summary>
    /// Dispatches one action ID. With init true, the init forward or the defender agent's
    /// Init…Action runs first. If the init step has neither a forward nor a defender agent, result
    /// stays Success and the tick step still runs. The tick forward, the defender agent's
    /// Tick…Action, or the generic agent Tick then supplies the result.
    /// </summary>
    public override BehaveResult TickAgent(int id, bool init, global::Behave.Runtime.Tree sender, string stringParameter,
                                           float floatParameter)
    {
        BehaveResult result = BehaveResult.Success;
        ActiveID = id;
        TickInit = init;
        ActiveStringParameter = stringParameter;
        ActiveFloatParameter = floatParameter;
        
        // Agent methods are called on sender.ActiveAgent, the agent held by the tree whose Tick
        // started this pass.
        switch (id)
        {
            case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
                if (init)
                {
                    if (AIFFindNextTargetWaypoint != null)
                    {
                        result = AIFFindNextTargetWaypoint(sender);
                    }
                    else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    {
                        result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).InitFindNextTargetWaypointAction(sender);
                    }

                    // An init step that is still Running returns at once. Tick1 then sets init1
                    // false, so the next call runs only the tick step.
                    if (result == BehaveResult.Running) break;
                }

                if (ATFFindNextTargetWaypoint != null)
                {
                    result = ATFFindNextTargetWaypoint(sender);
                }
                else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                {
                    result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).TickFindNextTargetWaypointAction(sender);
                }
                else
                    result = sender.ActiveAgent.Tick(sender);
                break;
            case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
                if (init)
                {
                    if (AIFHasTargetWaypoint != null)
                    {
                        result = AIFHasTargetWaypoint(sender);
                    }
                    else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    {
                        result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).InitHasTargetWaypointAction(sender);
                    }

                    if (result == BehaveResult.Running) break;
                }

                if (ATFHasTargetWaypoint != null)
                {
                    result = ATFHasTargetWaypoint(sender);
                }
                else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                {
                    result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).TickHasTargetWaypointAction(sender);
                }
                else
                    result = sender.ActiveAgent.Tick(sender);
                break;
            case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
                if (init)
                {
                    if (AIFMoveToTargetWaypoint != null)
                    {
                        result = AIFMoveToTargetWaypoint(sender);
                    }
                    else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    {
                        result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).InitMoveToTargetWaypointAction(sender);
                    }

                    if (result == BehaveResult.Running) break;
                }

                if (ATFMoveToTargetWaypoint != null)
                {
                    result = ATFMoveToTargetWaypoint(sender);
                }
                else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                {
                    result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).TickMoveToTargetWaypointAction(sender);
                }
                else
                    result = sender.ActiveAgent.Tick(sender);
                break;
            case (int)BLFootDuelAI.ActionType.PerformIdle:
                if (init)
                {
                    if (AIFPerformIdle != null)
                    {
                        result = AIFPerformIdle(sender);
                    }
                    else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    {
                        result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).InitPerformIdleAction(sender);
                    }

                    if (result == BehaveResult.Running) break;
                }

                if (ATFPerformIdle != null)
                {
                    result = ATFPerformIdle(sender);
                }
                else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                {
                    result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).TickPerformIdleAction(sender);
                }
                else
                    result = sender.ActiveAgent.Tick(sender);
                break;
            case (int)BLFootDuelAI.ActionType.PerformPointIdle:
                if (init)
                {
                    if (AIFPerformPointIdle != null)
                    {
                        result = AIFPerformPointIdle(sender);
                    }
                    else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    {
                        result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).InitPerformPointIdleAction(sender);
                    }

                    if (result == BehaveResult.Running) break;
                }

                if (ATFPerformPointIdle != null)
                {
                    result = ATFPerformPointIdle(sender);
                }
                else if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                {
                    result = ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).TickPerformPointIdleAction(sender);
                }
                else
                    result = sender.ActiveAgent.Tick(sender);
                break;
            // An ID outside the five supported actions is logged and fails.
            default:
                Resources.LogError("Tree evaluation error: Invalid ID: " + id);
                result = BehaveResult.Failure;
                break;
        }
        
        // Clearing after each dispatch keeps ActiveID and the parameters meaningful only during an
        // agent call.
        ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
        ActiveStringParameter = string.Empty;
        ActiveFloatParameter = 0.0f;
        return result;
    }
    
    /// <summary>
    /// Resets follow the same order as TickAgent: the reset forward, else the defender agent's
    /// Reset…Action, else the generic agent Reset. IDs without a case are ignored without a log.
    /// </summary>
    public override void ResetAgent(int id, global::Behave.Runtime.Tree sender, string stringParameter, float floatParameter)
    {
        ActiveID = id;
        ActiveStringParameter = stringParameter;
        ActiveFloatParameter = floatParameter;
        
        switch (id)
        {
            case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint:
                if (ARFFindNextTargetWaypoint != null)
                {
                    ARFFindNextTargetWaypoint(sender);
                    break;
                }
                if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).ResetFindNextTargetWaypointAction(sender);
                else
                    sender.ActiveAgent.Reset(sender);
                break;
            case (int)BLFootDuelAI.ActionType.HasTargetWaypoint:
                if (ARFHasTargetWaypoint != null)
                {
                    ARFHasTargetWaypoint(sender);
                    break;
                }
                if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).ResetHasTargetWaypointAction(sender);
                else
                    sender.ActiveAgent.Reset(sender);
                break;
            case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint:
                if (ARFMoveToTargetWaypoint != null)
                {
                    ARFMoveToTargetWaypoint(sender);
                    break;
                }
                if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).ResetMoveToTargetWaypointAction(sender);
                else
                    sender.ActiveAgent.Reset(sender);
                break;
            case (int)BLFootDuelAI.ActionType.PerformIdle:
                if (ARFPerformIdle != null)
                {
                    ARFPerformIdle(sender);
                    break;
                }
                if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).ResetPerformIdleAction(sender);
                else
                    sender.ActiveAgent.Reset(sender);
                break;
            case (int)BLFootDuelAI.ActionType.PerformPointIdle:
                if (ARFPerformPointIdle != null)
                {
                    ARFPerformPointIdle(sender);
                    break;
                }
                if (sender.ActiveAgent is BAFootDuelAI_DefenderAgent)
                    ((BAFootDuelAI_DefenderAgent) sender.ActiveAgent).ResetPerformPointIdleAction(sender);
                else
                    sender.ActiveAgent.Reset(sender);
                break;
        }
        
        ActiveID = (int)BLFootDuelAI.ActionType.Unknown;
        ActiveStringParameter = string.Empty;
        ActiveFloatParameter = 0.0f;
    }

    /// <summary>
    /// Returns false and stores nothing for an unsupported ID. Passing null clears the forward, so
    /// dispatch falls back to the agent.
    /// </summary>
    public override bool SetInitForward(int id, TickForward forward)
    {
        switch (id)
        {
            case (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint: AIFFindNextTargetWaypoint = forward; break;
            case (int)BLFootDuelAI.ActionType.HasTargetWaypoint: AIFHasTargetWaypoint = forward; break;
            case (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint: AIFMoveToTargetWaypoint = forward; break;
            case (int)BLFootDuelAI.ActionType.PerformIdle: AIFPerformIdle = forward; break;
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
            case (int)BLFootDuelAI.ActionType.PerformIdle: ATFPerformIdle = forward; break;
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
            case (int)BLFootDuelAI.ActionType.PerformIdle: ARFPerformIdle = forward; break;
            case (int)BLFootDuelAI.ActionType.PerformPointIdle: ARFPerformPointIdle = forward; break;
            default: return false;
        }

        return true;
    }
    
    /// <summary>
    /// Hands each of the fifteen forward fields, by ref, to Resources.ClearDelegate together with
    /// the target.
    /// </summary>
    public override void ResetForwards(object target)
    {
        Resources.ClearDelegate(ref this.AIFFindNextTargetWaypoint, target);
        Resources.ClearDelegate(ref this.ATFFindNextTargetWaypoint, target);
        Resources.ClearDelegate(ref this.ARFFindNextTargetWaypoint, target);
        Resources.ClearDelegate(ref this.AIFHasTargetWaypoint, target);
        Resources.ClearDelegate(ref this.ATFHasTargetWaypoint, target);
        Resources.ClearDelegate(ref this.ARFHasTargetWaypoint, target);
        Resources.ClearDelegate(ref this.AIFMoveToTargetWaypoint, target);
        Resources.ClearDelegate(ref this.ATFMoveToTargetWaypoint, target);
        Resources.ClearDelegate(ref this.ARFMoveToTargetWaypoint, target);
        Resources.ClearDelegate(ref this.AIFPerformIdle, target);
        Resources.ClearDelegate(ref this.ATFPerformIdle, target);
        Resources.ClearDelegate(ref this.ARFPerformIdle, target);
        Resources.ClearDelegate(ref this.AIFPerformPointIdle, target);
        Resources.ClearDelegate(ref this.ATFPerformPointIdle, target);
        Resources.ClearDelegate(ref this.ARFPerformPointIdle, target);
    }
    
    /// <summary>
    /// The suffix strings match the agent methods called above (InitPerformIdleAction,
    /// TickPerformIdleAction, ResetPerformIdleAction and so on), so renaming an agent method means
    /// changing its string here.
    /// </summary>
    public override void ReflectForwards(object target)
    {
        if (target == null) return;
        base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.FindNextTargetWaypoint, "FindNextTargetWaypointAction");
        base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.HasTargetWaypoint, "HasTargetWaypointAction");
        base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.MoveToTargetWaypoint, "MoveToTargetWaypointAction");
        base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.PerformIdle, "PerformIdleAction");
        base.ReflectForwards(target, (int)BLFootDuelAI.ActionType.PerformPointIdle, "PerformPointIdleAction");
    }
    
    /// <summary>
    /// Reference node: a finished result resets the patrol tree before being returned, so the next
    /// run starts it afresh; any other result is reported as Running.
    /// </summary>
    private BehaveResult Tick0(global::Behave.Runtime.Tree sender)
    {
        rst0 = true;
        SetActiveComponent(0);
        switch(ref0.Tick(sender.ActiveAgent, sender, sender.ActiveData))
        {
            case BehaveResult.Success: Reset0(sender); return BehaveResult.Success;
            case BehaveResult.Failure: Reset0(sender); return BehaveResult.Failure;
            default: return BehaveResult.Running;
        }
    }
    
    /// <summary>
    /// The rst flag is true only between a node's tick and its reset, so resetting an untouched or
    /// already reset node does nothing.
    /// </summary>
    private void Reset0(global::Behave.Runtime.Tree sender)
    {
        if (rst0 == false) return;
        ref0.Reset(sender.ActiveAgent, sender, sender.ActiveData);
        rst0 = false;
    }
    private bool rst0;
    
    /// <summary>
    /// Action node for PerformIdle, dispatched through sender.TickAgent so the sender's forwards
    /// apply. A Running result sets init1 false so later ticks skip the init step, and Success or
    /// Failure sets it true again.
    /// </summary>
    private BehaveResult Tick1(global::Behave.Runtime.Tree sender)
    {
        rst1 = true;
        SetActiveComponent(1);
        BehaveResult result = sender.TickAgent((int)BLFootDuelAI.ActionType.PerformIdle, init1, sender, string.Empty, 0.0f);
        sender.LastTickedAction = sender.LastTicked = (int)BLFootDuelAI.ActionType.PerformIdle;
        init1 = !(result == BehaveResult.Running);
        switch(result)
        {
            case BehaveResult.Success: Reset1(sender); return BehaveResult.Success;
            case BehaveResult.Failure: Reset1(sender); return BehaveResult.Failure;
            default: return BehaveResult.Running;
        }
    }
    
    /// <summary>
    /// Restores init1 so the next run starts with the init step, then lets the action clean up
    /// through sender.ResetAgent.
    /// </summary>
    private void Reset1(global::Behave.Runtime.Tree sender)
    {
        if (rst1 == false) return;
        init1 = true;
        sender.ResetAgent((int)BLFootDuelAI.ActionType.PerformIdle, sender, string.Empty, 0.0f);
        rst1 = false;
    }
    private bool rst1;

    /// <summary>
    /// Index of the selector child to tick next: 0 for the patrol tree, 1 for PerformIdle.
    /// </summary>
    private int idx2 = 0;
    /// <summary>
    /// Selector that ticks one child per call. Trace: if patrol fails, idx2 becomes 1 and Running
    /// is returned. On the next tick PerformIdle runs; Success returns Success with idx2 back at 0,
    /// while Failure makes idx2 2, resets everything and returns Failure. A Running child keeps
    /// idx2, so it resumes on the next tick.
    /// </summary>
    private BehaveResult Tick2(global::Behave.Runtime.Tree sender)
    {
        rst2 = true;
        SetActiveComponent(2);
        BehaveResult result;
        switch (idx2)
        {
            case 0: result = Tick0(sender); break;
            case 1: result = Tick1(sender); break;
            // An index outside 0 and 1 resets the node and fails.
            default: Reset2(sender); return BehaveResult.Failure;
        }

        switch (result)
        {
            case BehaveResult.Success: idx2 = 0; Reset2(sender); return BehaveResult.Success;
            case BehaveResult.Failure:
                if (++idx2 >= 2)
                {
                    Reset2(sender);
                    return BehaveResult.Failure;
                }
                // The next child is not tried in this same tick; Running brings the caller back
                // for it.
                return BehaveResult.Running;
            default: return BehaveResult.Running;
        }
    }

    /// <summary>
    /// Resets both children, each guarded by its own flag, and points the selector back at the
    /// patrol tree.
    /// </summary>
    private void Reset2(global::Behave.Runtime.Tree sender)
    {
        if (rst2 == false) return;
        idx2 = 0;
        Reset0(sender);
        Reset1(sender);
        
        rst2 = false;
    }
    private bool rst2;

    /// <summary>
    /// Root node: it adds only its flag and component ID around the selector and returns the
    /// selector's result unchanged.
    /// </summary>
    private BehaveResult Tick3(global::Behave.Runtime.Tree sender)
    {
        rst3 = true;
        SetActiveComponent(3);
        BehaveResult result = Tick2(sender);

        return result;
    }
    
    /// <summary>
    /// Called from Reset; resetting the selector clears the whole tree.
    /// </summary>
    private void Reset3(global::Behave.Runtime.Tree sender)
    {
        if (rst3 == false) return;
        Reset2(sender);
        rst3 = false;
    }
    private bool rst3;
    
}
