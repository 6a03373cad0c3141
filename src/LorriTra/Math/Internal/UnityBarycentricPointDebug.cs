/*
 * Scene-view gizmo callback that asks the assigned resolver view which barycentric region contains
 * this object's world position, and returns early when no resolver is assigned.
 */
using System;
using UnityEngine;

namespace LorriTra.Math.Internal 
{
	public class UnityBarycentricPointDebug : MonoBehaviour 
	{
		[Header("Resolver")]
		[SerializeField]
		private UnityWorld2DBarycentricRegionResolverView m_Resolver = null;
		
		[System.Diagnostics.Conditional("DEBUG")]
		private void OnDrawGizmos()
		{
			if (this.m_Resolver == null)
			{
				return;
			}
			
			Vector3 coordinates;
			string regionName;
			
			if (this.m_Resolver.Instance.ResolveFromWorldPosition(this.transform.position, out coordinates, out regionName))
			{			
			}
		}
	}
}
