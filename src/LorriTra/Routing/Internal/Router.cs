/*
 * Central URL navigator. Requests come from public calls or from two message-bus string channels
 * and pass through GoTo, which sends them to every registered IRouteHandler, publishes them on the
 * navigation channel and appends them to a bounded history. GoTo first acts on directive URLs of
 * the form #back(n), #deeplinkOr(url), #unique(url), #lockAt(url) and #unlockTo(url). Until
 * OnContextComplete has fetched the navigation channel, requests are parked instead of dispatched.
 * A filtered deep link can be stored and used later as the target of GoToDeepLinkOr.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LorriTra.Context;
using LorriTra.MessageBus;
using UnityEngine;

namespace LorriTra.Routing.Internal
{
    public class Router : IRouter, IContextHandler, IDisposable
    {
        [Inject] private IMessageBusService MessageBus { get; set; }

        public const string MessageBusChannel_Navigation = "URLNavigationService";
        public const string MessageBusChannel_NavigationRoute = "URLNavigationServiceRoute";
        public const string MessageBusChannel_NavigationDeeplink = "URLNavigationServiceDeeplink";

        /// <summary>
        /// Each directive pattern is anchored at both ends and its .+ is greedy, so #lockAt(a(b))
        /// yields the inner url a(b).
        /// </summary>
        private static readonly Regex ActionBackRegex = new Regex("^#back\\((?<index>\\d+)\\)$");
        private static readonly Regex DeepLinkOrRegex = new Regex("^#deeplinkOr\\((?<url>.+)\\)$");
        private static readonly Regex LockAtRegex = new Regex("^#lockAt\\((?<url>.+)\\)$");
        private static readonly Regex UniqueRegex = new Regex("^#unique\\((?<url>.+)\\)$");
        private static readonly Regex UnlockToRegex = new Regex("^#unlockTo\\((?<url>.+)\\)$");

        private string m_DeepLink = string.Empty;

        [Obsolete]
        private IMessageBusChannel<string> m_MessageBusChannel_Navigation_StringChannelBus;
        private IMessageBusChannel<string> m_MessageBusChannel_NavigationRoute_StringChannelBus;
        private IMessageBusChannel<string> m_MessageBusChannel_NavigationDeeplink_StringChannelBus;

        private readonly List<IRouteHandler> m_RouteHandlers = new List<IRouteHandler>();

        private readonly List<RouteRequest> m_History = new List<RouteRequest>();

        private readonly Regex FacebookAuthorizedRegex = new Regex("^/authorize");

        private bool m_IsLocked;

        /// <summary>
        /// Holds at most one request made before the channels exist; a later early request
        /// overwrites it, together with its history flag.
        /// </summary>
        private RouteRequest? m_Pending_GoTo_URL;
        private bool m_Pending_GoTo_writeHistory = true;



        /// <summary>
        /// GoTo drops history entries beyond this count, oldest first; at the default of 0 nothing
        /// is kept.
        /// </summary>
        public int HistorySize { get; set; }

        public Regex[] IgnoredDeeplink { get; set; }


        public string DeepLink
        {
            get
            {
                return m_DeepLink;
            }

            // A value matching any IgnoredDeeplink pattern or the /authorize pattern is dropped
            // and the previous deep link stays; Regex.Match throws on a null value.
            set
            {
                var ignore = false;
                if (IgnoredDeeplink != null)
                {
                    foreach (var i in IgnoredDeeplink)
                    {
                        var m = i.Match(value);
                        if (m.Success)
                        {
                            ignore = true;
                            break;
                        }
                    }
                }

                if (!ignore)
                {
                    var m = FacebookAuthorizedRegex.Match(value);
                    ignore = m.Success;
                }

                if (!ignore)
                {
                    m_DeepLink = value;
                }
            }
        }



        public bool GoToDeepLinkOnValidDeepLink { get; set; }

        public IList<RouteRequest> History => m_History;



        /// <summary>
        /// Trims history back to the entry historyGap steps before the latest, then navigates there
        /// without writing history, so that entry becomes the last one. Example: with five entries
        /// and historyGap 2, index is 2, entries 4 and 3 are removed, and entry 2 is reopened. A
        /// gap reaching past the start clamps to entry 0. A negative gap makes index equal Count,
        /// and the lookup throws.
        /// </summary>
        public void GoToPrevious(int historyGap)
        {
            if (m_History.Count == 0) return;

            var index = Mathf.Max(0, m_History.Count - 1 - historyGap);

            for (int i = m_History.Count - 1; i > index; i--)
            {
                m_History.RemoveAt(i);
            }

            GoTo(m_History[index].url, m_History[index].parameters, false);
        }

        public void GoToWithoutHistory(string url, Dictionary<string, object> parameters = null)
        {
            GoTo(url, parameters, false);
        }

        public void GoTo(string url, Dictionary<string, object> parameters = null)
        {
            GoTo(url, parameters, true);
        }

        /// <summary>
        /// The stored deep link is not cleared, so every call goes back to it while it is set; the
        /// request is written to history.
        /// </summary>
        public void GoToDeepLinkOr(string defaultURL, Dictionary<string, object> parameters = null)
        {
            if (string.IsNullOrEmpty(DeepLink))
            {
                GoTo(defaultURL, parameters);
            }
            else
            {
                GoTo(DeepLink, parameters);
            }
        }

        /// <summary>
        /// A handler added after navigation has started is sent the latest history entry at once so
        /// it can catch up; the same handler may be added twice, and each copy is notified.
        /// </summary>
        public void AddHandler(IRouteHandler handler)
        {
            m_RouteHandlers.Add(handler);
            if (m_History.Count > 0)
            {
                handler.OnRequest(m_History[m_History.Count - 1]);
            }
        }

        public void RemoveHandler(IRouteHandler handler)
        {
            m_RouteHandlers.Remove(handler);
        }



        private void OnRoute(string url)
        {
            GoTo(url);
        }

        private void OnDeeplink(string url)
        {
            DeepLink = url;
            if (!string.IsNullOrEmpty(url) && GoToDeepLinkOnValidDeepLink)
            {
                GoTo(url);
            }
        }



        /// <summary>
        /// The navigation channel is fetched before the pending request is replayed, because its
        /// presence is what lets GoTo dispatch instead of parking again. A deep link left on the
        /// deeplink channel is adopted only when none was set earlier, and it goes through the
        /// setter, so the ignore patterns still apply.
        /// </summary>
        public void OnContextComplete()
        {
            #pragma warning disable 0618
            m_MessageBusChannel_Navigation_StringChannelBus = MessageBus.GetTypedChannel<string>(MessageBusChannel_Navigation);
            #pragma warning restore 0618
            m_MessageBusChannel_NavigationRoute_StringChannelBus = MessageBus.GetTypedChannel<string>(MessageBusChannel_NavigationRoute);
            m_MessageBusChannel_NavigationRoute_StringChannelBus.Subscribe(OnRoute);
            m_MessageBusChannel_NavigationDeeplink_StringChannelBus = MessageBus.GetTypedChannel<string>(MessageBusChannel_NavigationDeeplink);
            m_MessageBusChannel_NavigationDeeplink_StringChannelBus.Subscribe(OnDeeplink);

            if (string.IsNullOrEmpty(DeepLink) && m_MessageBusChannel_NavigationDeeplink_StringChannelBus.HasLastValue)
            {
                DeepLink = m_MessageBusChannel_NavigationDeeplink_StringChannelBus.LastValue;
            }

            if (m_Pending_GoTo_URL != null)
            {
                GoTo(m_Pending_GoTo_URL.Value.url, m_Pending_GoTo_URL.Value.parameters, m_Pending_GoTo_writeHistory);
                m_Pending_GoTo_URL = null;
            }
        }

        /// <summary>
        /// Removes only the route and deeplink subscriptions made in OnContextComplete.
        /// </summary>
        public void Dispose()
        {
            if (m_MessageBusChannel_NavigationRoute_StringChannelBus != null)
            {
                m_MessageBusChannel_NavigationRoute_StringChannelBus.Unsubscribe(OnRoute);
                m_MessageBusChannel_NavigationRoute_StringChannelBus = null;
            }

            if (m_MessageBusChannel_NavigationDeeplink_StringChannelBus != null)
            {
                m_MessageBusChannel_NavigationDeeplink_StringChannelBus.Unsubscribe(OnDeeplink);
                m_MessageBusChannel_NavigationDeeplink_StringChannelBus = null;
            }
        }



        private void GoTo(string url, Dictionary<string, object> parameters, bool writeHistory)
        {
            if (string.IsNullOrEmpty(url))
                return;

            if (m_MessageBusChannel_Navigation_StringChannelBus == null)
            {
                m_Pending_GoTo_URL = new RouteRequest(url, parameters);
                m_Pending_GoTo_writeHistory = writeHistory;
                return;
            }

            var m = ActionBackRegex.Match(url);
            if (m.Success)
            {
                // \d+ guarantees digits, but a number too large for int makes int.Parse throw; the
                // request's parameters are not carried over.
                var historyGap = int.Parse(m.Groups["index"].ToString());
                GoToPrevious(historyGap);
                return;
            }

            m = DeepLinkOrRegex.Match(url);
            if (m.Success)
            {
                GoToDeepLinkOr(m.Groups["url"].Value);
                return;
            }

            // #unique is skipped when its inner url equals the last url published on the
            // navigation channel. Otherwise the inner url replaces url and continues through the
            // lock checks below, so #unique(#lockAt(x)) works.
            m = UniqueRegex.Match(url);
            if (m.Success)
            {
                if (m_MessageBusChannel_Navigation_StringChannelBus.HasLastValue &&
                    m_MessageBusChannel_Navigation_StringChannelBus.LastValue == m.Groups["url"].Value)
                {
                    return;
                }
                url = m.Groups["url"].Value;
            }

            m = LockAtRegex.Match(url);
            if (m.Success)
            {
                // Navigates first, then locks, so the target itself gets through and only later
                // plain urls are blocked.
                GoTo(m.Groups["url"].Value);
                m_IsLocked = true;
                return;
            }

            m = UnlockToRegex.Match(url);
            if (m.Success)
            {
                // Unlocks before navigating so the target is not blocked.
                m_IsLocked = false;
                GoTo(m.Groups["url"].Value);
                return;
            }

            // The directive urls above are still handled while locked; only plain urls stop here,
            // with no error.
            if (m_IsLocked)
                return;

            var req = new RouteRequest(url, parameters);
            // Publish, then every handler, then history, so handlers see the new request before it
            // appears in History. Example: with HistorySize 20, a 21st entry removes the oldest.
            m_MessageBusChannel_Navigation_StringChannelBus.Publish(url);
            foreach (var i in m_RouteHandlers)
            {
                i.OnRequest(req);
            }

            if (writeHistory)
            {
                m_History.Add(req);
                while (m_History.Count > HistorySize)
                {
                    m_History.RemoveAt(0);
                }
            }
        }
    }
}
