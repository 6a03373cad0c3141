using UnityEngine;

namespace LorriTra.Math
{
    /// <summary>
    /// Provides a mean to resolve a barycentric region from a world position
    /// </summary>
    public interface I2DBarycentricRegionResolver
    {
        /// <summary>
        /// Returns false when the position lies in no region; coordinates and regionName are then
        /// not meaningful.
        /// </summary>
        bool ResolveFromWorldPosition(Vector3 worldPosition, out Vector3 coordinates, out string regionName);
    }
}
