/*
 * Inspector-facing wrapper that turns a serialized array of key and region-view pairs into the
 * dictionary held by its resolver instance. The dictionary is rebuilt in OnAfterDeserialize, which
 * Unity calls after loading this component's serialized data. That is the only place this class
 * fills it.
 */
using System;
using System.Collections.Generic;
using LorriTra.Math.Internal;
using UnityEngine;

namespace LorriTra.Math 
{
	public class UnityWorld2DBarycentricRegionResolverView : MonoBehaviour, ISerializationCallbackReceiver {
		
		[Serializable] private struct _Region
		{
			public string key;
			public UnityWorldBarycentricRegionView value;
		}
		
		[Header("Properties")]
		[SerializeField]
		private _Region[] m_Regions = new _Region[0];
		
		private UnityWorld2DBarycentricRegionResolver m_Instance = new UnityWorld2DBarycentricRegionResolver();
		
		public UnityWorld2DBarycentricRegionResolver Instance
		{
			get
			{
				return this.m_Instance;
			}
		}
		
		public void OnAfterDeserialize()
		{
			// Reuses the existing dictionary and clears it, so entries removed from the array do
			// not linger.
			this.m_Instance.Regions = this.m_Instance.Regions ?? new Dictionary<string, UnityWorldBarycentricRegion>();
			
			this.m_Instance.Regions.Clear();
			
			if (this.m_Regions != null)
			{
				for (int i = 0; i < this.m_Regions.Length; ++i)
				{
					// Entries with an empty key or no view are dropped. For a repeated key the
					// later entry wins, because the indexer overwrites.
					if (this.m_Regions[i].value != null && !string.IsNullOrEmpty(this.m_Regions[i].key))
					{
						// Stores the view's own region object, so that view's later
						// deserialization updates these corners in place.
						this.m_Instance.Regions[this.m_Regions[i].key] = this.m_Regions[i].value.Instance;
					}
				}
			}
		}
		
		public void OnBeforeSerialize()
		{
		}
		
		[System.Diagnostics.Conditional("DEBUG")]
		private void OnDrawGizmos()
		{
			
			if (this.m_Regions != null)
			{
				for (int i = 0; i < this.m_Regions.Length; ++i)
				{
					if (this.m_Regions[i].value == null || this.m_Regions[i].value.Instance.A == null || this.m_Regions[i].value.Instance.B == null || this.m_Regions[i].value.Instance.C == null)
					{
						continue;
					}
					
					Vector3 p = (this.m_Regions[i].value.Instance.A.position + this.m_Regions[i].value.Instance.B.position + this.m_Regions[i].value.Instance.C.position) * (1.0f / 3.0f);
				}
			}
		}
	}
}
