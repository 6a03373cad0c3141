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
public abstract class BAFootDuelAI_GoalKeeperAgent : IAgent
{
    /// <summary>
    /// Supported types of trees for this agent.
    /// </summary>
    static readonly BLFootDuelAI.TreeType[] st = new BLFootDuelAI.TreeType[]
    {
        BLFootDuelAI.TreeType.StopBallTree,
        BLFootDuelAI.TreeType.PatrolTree,
        BLFootDuelAI.TreeType.GoalKeeperTree,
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
    /// Fallback for every Reset*Action method not overridden; empty by default, so per-action state
    /// must be cleared in an override.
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
    /// Init succeeds without setup; an action that needs to be prepared before ticking must
    /// override this.
    /// </summary>
    public virtual BehaveResult InitFacePlayerAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickFacePlayerAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetFacePlayerAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitFindNextTargetWaypointAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickFindNextTargetWaypointAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetFindNextTargetWaypointAction(Tree sender)
    {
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
    /// Although named like a sensor, this is built as an action with Init, Tick and Reset. By
    /// default its Tick returns Success, so the check passes until it is overridden.
    /// </summary>
    public virtual BehaveResult InitIsBallInActionSensorAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickIsBallInActionSensorAction(Tree sender)
    {
        // Left at default, the sensor check reports Success on every tick.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetIsBallInActionSensorAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitMoveToTargetWaypointAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickMoveToTargetWaypointAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetMoveToTargetWaypointAction(Tree sender)
    {
        Reset(sender);
    }
    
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
    /// Every Init handler here succeeds by default, so setup for the stop must be done in an
    /// override.
    /// </summary>
    public virtual BehaveResult InitStopBallAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickStopBallAction(Tree sender)
    {
        // Stopping the ball likely spans several ticks; with the default Success the action ends
        // at once, so override this or Tick to return Running until it is done.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetStopBallAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// Built as an action like IsBallInActionSensor; by default its Tick returns Success, so the
    /// prediction passes until it is overridden.
    /// </summary>
    public virtual BehaveResult InitWillBallBeInStopZoneAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickWillBallBeInStopZoneAction(Tree sender)
    {
        // Left at default, every prediction of whether the ball will be in the stop zone reports
        // Success.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetWillBallBeInStopZoneAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// Supported types of trees for this agent.
    /// </summary>
    public static BLFootDuelAI.TreeType[] SupportedTrees
    {
        // Returns the shared static array itself, so a caller that writes into it changes the
        // supported trees for every goalkeeper agent.
        get { return st; }
    }
}
