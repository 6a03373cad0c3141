/*
 * Finds which named triangular region contains a world position, testing regions in dictionary
 * order and returning the first match. Each region's three corners and the position are converted
 * into the local space of its Referential transform and flattened onto local X and Z, so height
 * along local Y is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.Math 
{
	public class UnityWorld2DBarycentricRegionResolver : I2DBarycentricRegionResolver
	{
		public Dictionary<string, UnityWorldBarycentricRegion> Regions { get; set; }
		
		public bool ResolveFromWorldPosition(Vector3 worldPosition, out Vector3 coordinates, out string regionName)
		{
			if (this.Regions != null)
			{
				foreach (var region in this.Regions)
				{
					// A region with any missing transform is skipped instead of ending the search.
					if (region.Value.A == null || region.Value.B == null || region.Value.C == null || region.Value.Referential == null)
					{
						continue;
					}
					
					Vector3 localA = region.Value.Referential.InverseTransformPoint(region.Value.A.position);
					Vector3 localB = region.Value.Referential.InverseTransformPoint(region.Value.B.position);
					Vector3 localC = region.Value.Referential.InverseTransformPoint(region.Value.C.position);
					Vector3 localPosition = region.Value.Referential.InverseTransformPoint(worldPosition);
					
					Vector2 a = new Vector2(localA.x, localA.z);
					Vector2 b = new Vector2(localB.x, localB.z);
					Vector2 c = new Vector2(localC.x, localC.z);
					Vector2 p = new Vector2(localPosition.x, localPosition.z);
					
					Vector3? barycentricCoords = Barycentric.ComputeBarycentricCoordinates(p, a, b, c);
					
					// Inside means all three weights lie in [0,1]. For example, (0.2,0.3,0.5)
					// matches while (1.2,-0.1,-0.1) does not. Points on an edge count as inside.
					if (barycentricCoords != null && barycentricCoords.Value.x >= 0 && barycentricCoords.Value.x <= 1 && barycentricCoords.Value.y >= 0 && barycentricCoords.Value.y <= 1 && barycentricCoords.Value.z >= 0 && barycentricCoords.Value.z <= 1)
					{
						coordinates = barycentricCoords.Value;
						regionName = region.Key;
						
						return true;
					}
				}
			}
			
			// With no Regions or no containing region, the outputs are zero and null, and the
			// result is false.
			coordinates = Vector3.zero;
			regionName = null;
			
			return false;
		}
	}
}
