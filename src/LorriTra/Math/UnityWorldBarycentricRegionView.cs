/*
 * Exposes one triangular region to the resolver. Whenever Unity deserializes this component, its
 * serialized corner and Referential transforms are copied into a single long-lived region object.
 * Because Instance always returns that same object, anything holding it sees the updated corners
 * after each copy.
 */
using System;
using LorriTra.Math;
using UnityEngine;

namespace LorriTra.Math 
{
	public class UnityWorldBarycentricRegionView : MonoBehaviour, ISerializationCallbackReceiver
	{
		[Header("Properties")]
		[SerializeField]
		private Transform m_A = null;
		
		[SerializeField]
		private Transform m_B = null;
		
		[SerializeField]
		private Transform m_C = null;
		
		[SerializeField]
		private Transform m_Referential = null;
		
		[Header("Debug")]
		[SerializeField]
		private Color m_DebugColor = Color.green;
		
		/// <summary>
		/// Created once per component and never replaced, which keeps references stored in the
		/// resolver's dictionary current.
		/// </summary>
		private UnityWorldBarycentricRegion m_Instance = new UnityWorldBarycentricRegion();
  
		
		public UnityWorldBarycentricRegion Instance
		{
			get
			{
				return this.m_Instance;
			}
		}		
		[System.Diagnostics.Conditional("DEBUG")]
		private void OnDrawGizmos()
		{
			if (this.m_A != null && this.m_B != null && this.m_C != null && this.m_Referential != null)
			{
			}
		}
		
		public void OnAfterDeserialize()
		{
			this.m_Instance.A = this.m_A;
			this.m_Instance.B = this.m_B;
			this.m_Instance.C = this.m_C;
			this.m_Instance.Referential = this.m_Referential;
		}
		
		public void OnBeforeSerialize()
		{
		}
	}
}
