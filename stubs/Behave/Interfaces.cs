// Stand-in for Behave's agent, action-class and collection interfaces.
namespace Behave.Runtime
{
    // The object a tree runs for: the fallback handler of every action and the judge of
    // priority selectors.
    public interface IAgent
    {
        BehaveResult Tick(Tree sender);

        void Reset(Tree sender);

        int SelectTopPriority(Tree sender, params int[] ids);
    }

    // A class whose action methods are reflected into a tree. The tree calls Init once before its
    // first tick, Tick on each tree tick until it answers other than Running, Reset when the tree
    // is reset, and OnForward the first time each of its actions is about to run (false keeps
    // that action from running: it fails).
    public interface IActionClass
    {
        BehaveResult Init(Tree sender);

        bool OnForward(Tree sender);

        BehaveResult Tick(Tree sender);

        void Reset(Tree sender);
    }

    // A Behave record collection. This library build defines no records, so nothing is asked of it.
    public interface ICollection
    {
    }
}
