/*
 * Base for waypoint-transform components that write metadata onto their waypoint.
 */
namespace LorriTra.AI.Internal {
    public abstract class UnityWaypointMetadataBase : UnityEngine.MonoBehaviour {
        public abstract void SetWaypointMetadata(IWaypoint waypoint);
    }
}
