/*
 * Waypoint data for patrols: a loop mode, a waypoint with a position, rotation and named metadata,
 * and a path exposing its waypoints as an array.
 */
using UnityEngine;

namespace LorriTra.AI
{
	public enum PatrolLoopMode
	{
		Once,
		Endless,
		Boomerang
	}

	public interface IWaypoint
	{
		Vector3 position { get; }
		Quaternion rotation { get; }

		void SetMetadata( string name, object value );
		object GetMetadata( string name, object defaultValue = null );
		/// <summary>
		/// The class constraint allows the null default, and this overload returns TType so callers
		/// need no cast.
		/// </summary>
		TType GetMetadata<TType>( string name, TType defaultValue = null ) where TType: class;
	}


	public interface IWaypointPath
	{
		IWaypoint[] Waypoints { get; }
	}
}
