// Stand-in for Behave's BehaveResult: the outcome of ticking a node, action or tree.
namespace Behave.Runtime
{
    public enum BehaveResult
    {
        Running,
        Success,
        Failure
    }
}
