/*
 * Receives RouteRequest objects and carries a settable Owner reference.
 */
namespace LorriTra.Routing
{
    public interface IRouteHandler
    {
        object Owner { get; set; }
        void OnRequest(RouteRequest request);
    }
}
