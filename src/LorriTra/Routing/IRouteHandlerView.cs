/*
 * A route handler with added start and destroy lifecycle hooks.
 */
namespace LorriTra.Routing
{
    public interface IRouteHandlerView
        : IRouteHandler
    {
        void OnStart();
        void OnDestroy();
    }
}
