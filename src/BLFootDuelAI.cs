/*
 * Builds behaviour trees and classifies IDs for the footballer AI, using one shared integer space
 * for all its enums. The enums hold non-overlapping ranges: tree types 1 to 6, record 7,
 * collection 8, context 9, priorities 10 to 13, actions 14 to 29 and decorator 30. Because the
 * ranges don't overlap, IsAction and IsDecorator can classify an ID by range alone. The
 * InstantiateTree overloads map a TreeType to one of five tree classes. Type and DidInstantiate
 * map a tree back to its TreeType by its runtime class.
 */
using Behave.Runtime;
using Core = Behave.Runtime.Core;
public class BLFootDuelAI
{
    public enum TreeType
    {
        /// <summary>
        /// Tree types count from 1, so the five real trees take 1 to 5 and Unknown is 6; Type(Tree)
        /// returns Unknown for any tree of another class.
        /// </summary>
        DefenderTree = 1,
        GoalKeeperTree,
        PatrolTree,
        StopBallTree,
        TeammateTree,
        Unknown
    }
    public enum RecordType : int
    {
        Unknown = 7
    }
    public enum CollectionType : int
    {
        Unknown = 8
    }
    public enum ContextType : int
    {
        Unknown = 9
    }
    public enum PriorityType : int
    {
        LowZone = 10,
        MidZone,
        TopZone,
        Unknown
    }
    public enum ActionType : int
    {
        /// <summary>
        /// Action IDs start at 14 and end with Unknown at 29, so they never collide with the tree,
        /// record, collection, context, priority or decorator values; IsAction relies on this run
        /// being contiguous.
        /// </summary>
        DidIShootTheBall = 14,
        EvaluatePassPrecision,
        FacePlayer,
        FindNextTargetWaypoint,
        GetTargetForKickZone,
        HasTargetWaypoint,
        IsBallInActionSensor,
        IsBallInSensors,
        LookAtTheBall,
        MoveToTargetWaypoint,
        PerformIdle,
        PerformPointIdle,
        ShootBallInZone,
        StopBall,
        WillBallBeInStopZone,
        Unknown
    }
    public enum DecoratorType : int
    {
        Unknown = 30
    }
    public static Tree InstantiateTree(TreeType treeType, BAFootDuelAI_DefenderAgent agent)
    {
        return InstantiateTree(treeType, agent, null);
    }

    /// <summary>
    /// A defender agent asking for DefenderTree gets the tree built through its typed constructor,
    /// which skips binding forwards by reflection. Any other tree type goes to the two-argument
    /// IAgent overload, so the tree built there receives a null collection rather than the one
    /// given here.
    /// </summary>
    public static Tree InstantiateTree(TreeType treeType, BAFootDuelAI_DefenderAgent agent, ICollection collection)
    {
        switch (treeType)
        {
            case TreeType.DefenderTree:
                return new BTFootDuelAIT0(agent, collection);
        }
        return InstantiateTree(treeType, (IAgent) agent);
    }

    public static Tree InstantiateTree(TreeType treeType, BAFootDuelAI_GoalKeeperAgent agent)
    {
        return InstantiateTree(treeType, agent, null);
    }

    public static Tree InstantiateTree(TreeType treeType, BAFootDuelAI_GoalKeeperAgent agent, ICollection collection)
    {
        switch (treeType)
        {
            case TreeType.GoalKeeperTree:
                return new BTFootDuelAIT1(agent, collection);
        }
        return InstantiateTree(treeType, (IAgent) agent);
    }

    public static Tree InstantiateTree(TreeType treeType, BAFootDuelAI_TeammateAgent agent)
    {
        return InstantiateTree(treeType, agent, null);
    }

    public static Tree InstantiateTree(TreeType treeType, BAFootDuelAI_TeammateAgent agent, ICollection collection)
    {
        switch (treeType)
        {
            case TreeType.TeammateTree:
                return new BTFootDuelAIT4(agent, collection);
        }
        return InstantiateTree(treeType, (IAgent) agent);
    }

    public static Tree InstantiateTree(TreeType treeType, IAgent agent)
    {
        return InstantiateTree(treeType, agent, null);
    }

    /// <summary>
    /// Each of the five tree types maps to its own class, built through the IAgent constructors
    /// that also reflect the agent's action methods into forwards. An unlisted type such as Unknown
    /// yields null.
    /// </summary>
    public static Tree InstantiateTree(TreeType treeType, IAgent agent, ICollection collection)
    {
        switch (treeType)
        {
            case TreeType.DefenderTree:
                return new BTFootDuelAIT0(agent, collection);
            case TreeType.GoalKeeperTree:
                return new BTFootDuelAIT1(agent, collection);
            case TreeType.PatrolTree:
                return new BTFootDuelAIT2(agent, collection);
            case TreeType.StopBallTree:
                return new BTFootDuelAIT3(agent, collection);
            case TreeType.TeammateTree:
                return new BTFootDuelAIT4(agent, collection);
        }
        
        return null;
    }

    public static ICollection InstantiateCollection(CollectionType collectionType)
    {
        return InstantiateCollection(collectionType, null);
    }

    public static ICollection InstantiateCollection(CollectionType collectionType, ICollection fallbackCollection)
    {
        return null;
    }
    public static bool SetGetForward(ICollection collection, int id, GetForward forward)
    {
        return false;
    }
    
    public static bool SetSetForward(ICollection collection, int id, SetForward forward)
    {
        return false;
    }
    public static bool ResetForwards(ICollection collection)
    {
        return ResetForwards(collection, null);
    }

    public static bool ResetForwards(ICollection collection, object target)
    {
        return false;
    }

    public static bool ReflectForwards(ICollection collection, object target)
    {
        return false;
    }
    

    public static TreeType Type(Tree tree)
    {
        if (tree is BTFootDuelAIT0) return TreeType.DefenderTree;
        if (tree is BTFootDuelAIT1) return TreeType.GoalKeeperTree;
        if (tree is BTFootDuelAIT2) return TreeType.PatrolTree;
        if (tree is BTFootDuelAIT3) return TreeType.StopBallTree;
        if (tree is BTFootDuelAIT4) return TreeType.TeammateTree;

        return TreeType.Unknown;
    }
    
    public static CollectionType Type(ICollection collection)
    {
        return CollectionType.Unknown;
    }
    
    /// <summary>
    /// A single shared empty array, returned for every collection.
    /// </summary>
    private static RecordType[] er = new RecordType[0];
    public static RecordType[] SupportedRecords(ICollection collection)
    {
        return er;
    }
    
    public static bool DidInstantiate(ICollection collection)
    {
        return false;
    }
    
    public static bool DidInstantiate(Tree tree)
    {
        if (tree is BTFootDuelAIT0) return true;
        if (tree is BTFootDuelAIT1) return true;
        if (tree is BTFootDuelAIT2) return true;
        if (tree is BTFootDuelAIT3) return true;
        if (tree is BTFootDuelAIT4) return true;

        return false;
    }

    /// <summary>
    /// IDs 14 to 29 inclusive count as actions, Unknown (29) included. For example, 24
    /// (PerformIdle) passes, while 13 and 30 fail.
    /// </summary>
    public static bool IsAction(int id)
    {
        return id > (int)ActionType.DidIShootTheBall - 1 && id < (int)ActionType.Unknown + 1;
    }

    /// <summary>
    /// The bounds 29 and 31 admit only 30, the single decorator ID.
    /// </summary>
    public static bool IsDecorator(int id)
    {
        return id > (int)DecoratorType.Unknown - 1 && id < (int)DecoratorType.Unknown + 1;
    }
}
