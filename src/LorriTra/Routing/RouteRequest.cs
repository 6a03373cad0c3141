/*
 * Carries a URL and its parameters to route handlers; copies of the struct share the same
 * parameter dictionary.
 */
using System.Collections.Generic;

namespace LorriTra.Routing
{
    public struct RouteRequest
    {
        public string url;
        public Dictionary<string, object> parameters;

        public RouteRequest(string url, Dictionary<string, object> parameters)
        {
            this.url = url;
            this.parameters = parameters;
        }
    }
}
