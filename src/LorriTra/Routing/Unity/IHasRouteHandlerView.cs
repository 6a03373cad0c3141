/*
 * Gives access to an IRouteHandlerView instance held by the implementer.
 */
namespace LorriTra.Routing.Unity
{
    public interface IHasRouteHandlerView
    {
        IRouteHandlerView Instance { get; }
    }
}
