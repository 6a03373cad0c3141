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
public abstract class BAFootDuelAI_TeammateAgent : IAgent
{
    /// <summary>
    /// Supported types of trees for this agent.
    /// </summary>
    static readonly BLFootDuelAI.TreeType[] st = new BLFootDuelAI.TreeType[]
    {
        BLFootDuelAI.TreeType.TeammateTree,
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
    public virtual BehaveResult InitDidIShootTheBallAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickDidIShootTheBallAction(Tree sender)
    {
        // This question is answered through the shared Tick; left at default it reports Success,
        // so the tree acts as if the teammate did shoot.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetDidIShootTheBallAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitEvaluatePassPrecisionAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickEvaluatePassPrecisionAction(Tree sender)
    {
        // With the default Success, the precision check of every pass passes until this or Tick is
        // overridden.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetEvaluatePassPrecisionAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitGetTargetForKickZoneAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickGetTargetForKickZoneAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetGetTargetForKickZoneAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// Built as an action with Init, Tick and Reset although named like a sensor; the default Tick
    /// makes it report the ball as present.
    /// </summary>
    public virtual BehaveResult InitIsBallInSensorsAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickIsBallInSensorsAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetIsBallInSensorsAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitLookAtTheBallAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickLookAtTheBallAction(Tree sender)
    {
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetLookAtTheBallAction(Tree sender)
    {
        Reset(sender);
    }
    
    public virtual BehaveResult InitShootBallInZoneAction(Tree sender)
    {
        return BehaveResult.Success;
    }
    
    /// <summary>
    /// By default calling the Tick function.
    /// </summary>
    public virtual BehaveResult TickShootBallInZoneAction(Tree sender)
    {
        // A shot may span several ticks; with the default Success it ends at once, so override
        // this or Tick to return Running while it plays out.
        return Tick(sender);
    }
    
    /// <summary>
    /// By default calling the Reset function.
    /// </summary>
    public virtual void ResetShootBallInZoneAction(Tree sender)
    {
        Reset(sender);
    }
    
    /// <summary>
    /// Supported types of trees for this agent.
    /// </summary>
    public static BLFootDuelAI.TreeType[] SupportedTrees
    {
        // Returns the shared static array itself, so a caller that writes into it changes the
        // supported trees for every teammate agent.
        get { return st; }
    }
}
