using System;

namespace LorriTra.Routing.VisualComponents
{
	/// <summary>
	/// Default route view logic: a route handler view that its LogicViewBase initializes and disposes.
	/// </summary>
	public interface ILogicDefaultRouteHandlerView : ILogic, IDisposable, Routing.IRouteHandlerView
	{
	}
}
