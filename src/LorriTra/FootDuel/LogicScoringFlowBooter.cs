/*
 * Starts the injected scoring flow when its context completes. It also restarts the flow,
 * re-running its Initialize first, whenever a routed url matches HandledRestartURL. Initialize
 * registers this object with the router and Dispose unregisters it.
 */
using UnityEngine;
using LorriTra.FootDuel;
using LorriTra.Context;
using LorriTra.Routing;
using System;
using System.Text.RegularExpressions;

namespace LorriTra.FootDuel
{
	public class LogicScoringFlowBooter : IContextHandler, IRouteHandler, ILogic, IDisposable
	{
		[Inject ()]
		private ILogicScoringFlow Flow
		{
			get;
			set;
		}

		[Inject ()]
		private IRouter Router
		{
			get;
			set;
		}

		public Regex HandledRestartURL
		{
			get;
			set;
		}

		public void OnRequest (RouteRequest request)
		{
			// HandledRestartURL must be set before requests arrive; LogicScoringFlowBooterView
			// assigns it after deserialization.
			if (this.HandledRestartURL.Match (request.url).Success)
			{
				((ILogic)this.Flow).Initialize();
				this.Flow.StartFlow ();
			}
		}

		public void OnContextComplete ()
		{
			this.Flow.StartFlow ();
		}

		#region Implementation

		public object Owner {
			get;
			set;
		}

		public void Initialize ()
		{
			this.Router.AddHandler (this);
		}

		public void Dispose ()
		{
			this.Router.RemoveHandler (this);
		}

		#endregion
	}
}
