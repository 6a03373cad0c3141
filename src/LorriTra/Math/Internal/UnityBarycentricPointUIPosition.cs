/*
 * Every frame, including in edit mode, places this UI element at a weighted sum of three anchor
 * RectTransforms' world positions, using the serialized coordinates as the weights.
 */
using System;
using UnityEngine;

namespace LorriTra.Math.Internal
{
	[ExecuteInEditMode]
	public class UnityBarycentricPointUIPosition : MonoBehaviour
	{
		[Header("Anchors")]
		[SerializeField]
		private RectTransform m_A = null;
		
		[SerializeField]
		private RectTransform m_B = null;
		
		[SerializeField]
		private RectTransform m_C = null;
		
		[SerializeField]
		private Vector3 m_Coordinates = Vector3.zero;
		
		private RectTransform m_Transform = null;
		
		private void Update()
		{
			// Caches the RectTransform once. On a non-UI transform it stays null, and Update
			// returns early.
			this.m_Transform = this.m_Transform ?? this.transform as RectTransform;
			
			if (this.m_A == null || this.m_B == null || this.m_C == null || this.m_Transform == null)
			{
				return;
			}
			
			// Pins both anchors to the parent's centre before the world position is set.
			this.m_Transform.anchorMin = Vector2.one * 0.5f;
			this.m_Transform.anchorMax = Vector2.one * 0.5f;
			
			// Weights (1,0,0) put the element on A, and (1/3,1/3,1/3) put it at the triangle's
			// centroid. Weights that do not sum to 1 also scale positions from the world origin.
			Vector3 targetPosition = this.m_A.position * this.m_Coordinates.x + this.m_B.position * this.m_Coordinates.y + this.m_C.position * this.m_Coordinates.z;
			
			this.m_Transform.position = targetPosition;
		}
	}
}
