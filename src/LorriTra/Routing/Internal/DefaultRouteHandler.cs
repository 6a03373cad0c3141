/*
 * Routes URL requests to views chosen by regex rules. Once context injection completes, it adds
 * itself to the router. For each request every rule is tried in order: a matching rule creates its
 * view on the first match and reuses it afterwards, while a non-matching rule tears down any live
 * view, with the final destroy delayed through the scheduler. Dispose removes it from the router.
 */
using LorriTra.Context;
using System;
using System.Collections.Generic;
using static LorriTra.TypedUnityEvents;
using UnityEngine;

namespace LorriTra.Routing.Internal
{
	public class DefaultRouteHandler : IRouteHandler, IContextHandler
    {
		/// <summary>
		/// Holds one live view per rule, keyed by the rule value; rule copies holding the same
		/// regex, array and factory references find the same entry.
		/// </summary>
		private Dictionary<_RouteRule, Routing.IRouteHandlerView> m_RouteHandlerInstances = new Dictionary<_RouteRule, Routing.IRouteHandlerView>();

		[Context.Inject]
		private IRouter Router { get; set; }
		[Context.Inject]
		private ISchedulerService Scheduler { get; set; }

        public void OnContextComplete()
        {
            Router.AddHandler(this); 
        }

        [Serializable]
		public struct _RouteRule
        {
            public System.Text.RegularExpressions.Regex regex;
            public string[] regexParameters;
            public LorriTra.IFactory<Routing.IRouteHandlerView> viewFactory;
            public int timeBeforeEffectiveDestroy;
        }

		public List<_RouteRule> RouteRules { get; set; }

		public object Owner { get; set; }

        public void OnRequest(Routing.RouteRequest request)
        {
            if (this.RouteRules != null && request.url != null)
            {
                for (int i = 0; i < RouteRules.Count; i++)
                {
                    _RouteRule rule = this.RouteRules[i];
                    System.Text.RegularExpressions.Match regExMatch = rule.regex.Match(request.url);
                    if (regExMatch.Success)
                    {
						// Copying leaves the caller's dictionary unchanged and gives each matching
						// rule its own set.
						Dictionary<String, object> routeRuleParameters = request.parameters != null ? new Dictionary<String, object>(request.parameters) : new Dictionary<String, object>();

                        if (rule.regexParameters != null)
                        {
                            for (int j = 0; j < rule.regexParameters.Length; j++)
                            {
                                System.Text.RegularExpressions.Group regExGroup = regExMatch.Groups[rule.regexParameters[j]];
                                if (regExGroup != null)
                                    routeRuleParameters["GET_" + rule.regexParameters[j]] = regExGroup.Value;
                            }
                        }

						RouteRequest request_ = new RouteRequest (request.url, routeRuleParameters);
						IRouteHandlerView instance = null;

						// A null factory result is not cached, so the next matching request tries
						// again.
						if (!m_RouteHandlerInstances.ContainsKey (rule)) {
							instance = rule.viewFactory.Instantiate ();

							if (instance != null) {
                                instance.OnStart ();
								m_RouteHandlerInstances [rule] = instance;
							}
						} else {
							instance = m_RouteHandlerInstances [rule];
						}

						if (instance == null)
							continue;

						instance.OnRequest (request_);
					} else if (m_RouteHandlerInstances.ContainsKey (rule)) {
						var viewInstance = m_RouteHandlerInstances [rule];
						viewInstance.OnDestroy ();
						m_RouteHandlerInstances.Remove (rule);

						// timeBeforeEffectiveDestroy is in milliseconds: 500 gives a 0.5 second
						// gap between the view's OnDestroy and its removal.
						Scheduler.ScheduleInSecondsOnMainThread (() => {
							rule.viewFactory.Destroy (viewInstance);
						}, rule.timeBeforeEffectiveDestroy*0.001f);
                    }
                }
            }
        }

        public void Dispose()
        {
            if (Router != null)
                Router.RemoveHandler(this);
        }
    }
}
