/*
 * When its context completes, hands DefaultURL and DefaultParameters to the injected router's
 * GoToDeepLinkOr. Both properties are null until something assigns them.
 */
using LorriTra.Context;
using System.Collections.Generic;

namespace LorriTra.Routing.Internal
{
    public class DeeplinkBooter : IDeeplinkBooter, IContextHandler
    {
        [Inject] private IRouter Router { get; set; }

        public string DefaultURL { get; set; }

        public void OnContextComplete()
        {
            Router.GoToDeepLinkOr(DefaultURL, DefaultParameters);
        }

        public Dictionary<string, object> DefaultParameters
        {
            get;
            set;
        }
    }
}
