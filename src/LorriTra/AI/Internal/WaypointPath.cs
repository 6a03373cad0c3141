/*
 * Holds an ordered waypoint array, which stays empty until SetWaypoints replaces it.
 */
namespace LorriTra.AI.Internal {
    public class WaypointPath : IWaypointPath {
        /* PROPERTIES */

        public IWaypoint[]      Waypoints       { get; private set; }

        /* CONSTRUCTORS */

        public WaypointPath() {
            Waypoints = new IWaypoint[0];
        }

        /* METHODS */

        internal void SetWaypoints(IWaypoint[] waypoints) {
            // Stores the caller's array itself, so later edits to that array show through
            // Waypoints.
            Waypoints = waypoints;
        }
    }
}
