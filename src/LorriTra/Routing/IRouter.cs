/*
 * Navigates by URL string, with an optional parameter dictionary that defaults to null, and
 * records requests in History. GoToPrevious takes an integer gap into that history. GoToDeepLinkOr
 * takes a default URL to use alongside the DeepLink property. Handlers receive requests once they
 * are added, until they are removed.
 */
using System.Collections.Generic;

namespace LorriTra.Routing
{
    public interface IRouter
    {
        string DeepLink { get; set; }
        bool GoToDeepLinkOnValidDeepLink { get; set; }
        IList<RouteRequest> History { get; }

        void GoToPrevious(int historyGap);
        void GoToWithoutHistory(string url, Dictionary<string, object> parameters = null);
        void GoTo(string url, Dictionary<string, object> parameters = null);
        void GoToDeepLinkOr(string defaultURL, Dictionary<string, object> parameters = null);
        void AddHandler(IRouteHandler handler);
        void RemoveHandler(IRouteHandler handler);
    }
}
