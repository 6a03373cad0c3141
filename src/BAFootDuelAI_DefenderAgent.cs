using Behave.Runtime;
using Behave.Runtime.Attributes;

/// <summary>
/// Agent interface for the [Behave AI] FootDuelAI build.
/// The build defines supported trees and their actions, sensors and decorators.
/// An agent implements the interface in order to provide the implementation of the defined nodes.
/// An instance of this agent is attached to every active [Behave] tree 
/// attached to a game entity.
/// 
/// Agent interface methods are:
/// Tick
/// Reset
/// SelectTopPriority
/// and all the actions, composites, decorators and sensors defined by the particular build.
/// 
/// All node function has the standard sensor or decorator signature, such as
/// BehaveResult IsVisible(Tree sender)
///
/// While the action functions has additional generic signatures:
/// BehaveResult InitSpecialAttackAction(Tree sender)
/// BehaveResult TickSpecialAttackAction(Tree sender)
/// void ResetSpecialAttackAction(Tree sender)
/// </summary>
public abstract class BAFootDuelAI_DefenderAgent : IAgent
{
    /// <summary>
    /// Supported types of trees for this agent.
    /// </summary>
    static readonly BLFootDuelAI.TreeType[] st = new BLFootDuelAI.TreeType[]
    {
        BLFootDuelAI.TreeType.PatrolTree,
        BLFootDuelAI.TreeType.DefenderTree,
    };
    /// <summary>
    /// Fallback for every Tick*Action method not overridden, so it decides their result too;
    /// returning Success makes any un-overridden action finish on its first tick.
    /// </summary>
    public virtual BehaveResult Tick(Tree sender)
    {
        return BehaveResult.Success;
    }
    /// <summary>
    /// Fallback for every Reset*Action method not overridden; empty by default, so an action that
    /// keeps state must clear it in its own override or here.
    /// </summary>
    public virtual void Reset(Tree sender)
    {
    }
    /// <summary>
    /// Always picks the first id, so with default handling the first listed child wins every time.
    /// An empty ids array throws IndexOutOfRangeException.
    /// </summary>
    public virtual int SelectTopPriority(Tree sender, params int[] ids)
    {
        return ids[0];
    }
    
    /// <summary>
    /// Init succeeds without setup; the work of the action is left to its Tick handler.
    /// </summary>
    public virtual BehaveResult InitFindNextTargetWaypointAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickFindNextTargetWaypointAction(Tree sender)
    {
        // Overriding the shared Tick changes this action and every other action that has no
        // override of its own.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetFindNextTargetWaypointAction(Tree sender)
    {
        // Overriding the shared Reset changes this action and every other action that has no
        // override of its own.
        Reset(sender);
    }
    
    public virtual BehaveResult InitHasTargetWaypointAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickHasTargetWaypointAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetHasTargetWaypointAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// Every Init handler here succeeds by default, so an action that needs setup must override
    /// Init to do it.
    /// </summary>
    public virtual BehaveResult InitMoveToTargetWaypointAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickMoveToTargetWaypointAction(Tree sender)
    {
        // Waypoint movement usually spans several ticks; with the default Success it ends at once,
        // so override this or Tick to return Running while moving.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetMoveToTargetWaypointAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitPerformIdleAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickPerformIdleAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetPerformIdleAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// PerformIdle and PerformPointIdle are separate actions, and each needs its own overrides.
    /// </summary>
    public virtual BehaveResult InitPerformPointIdleAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickPerformPointIdleAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetPerformPointIdleAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// Supported types of trees for this agent.
    /// </summary>
    public static BLFootDuelAI.TreeType[] SupportedTrees
    {
        // Returns the shared static array itself, so a caller that writes into it changes the
        // supported trees for every defender agent.
        get { return st; }
    }
}
