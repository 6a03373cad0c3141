/*
 * Places Transforms in a grid of rows and slots per row on a sphere or a cylinder around m_Parent,
 * each turned to face the parent. A slot index maps to row index / m_SlotPerRow and column index %
 * m_SlotPerRow, and the chosen algorithm supplies the coordinate and orientation delegates.
 * m_AllocatedSlots maps slot indices to items; entries whose item was destroyed are purged lazily
 * by IsSlotUsed and GetNextSlotIndex. A new item gets a random free slot, not the lowest.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.UI
{
	public class Row3DLayout : LayoutBase
	{
		private enum LayoutAlgorithm
		{
			Spherical,
			Cylindrical
		}

		private delegate Vector3 CoordinatesComputer(int rowIndex, int colIndex);
		private delegate Quaternion OrientationComputer(Transform parent, Transform reference, Transform instance);

		/// <summary>
		/// Fraction of a column step added to odd rows' azimuth; 0.5 staggers them halfway between
		/// columns.
		/// </summary>
		[SerializeField, Range(0, 1)]
		private float m_OddRowOffset = 0.0f;
		[SerializeField]
		private Transform m_Parent = null;
		[SerializeField]
		private Transform m_RotationReference = null;
		[SerializeField, Header("Layout")]
		private LayoutAlgorithm m_LayoutAlgorithm = LayoutAlgorithm.Spherical;
		[SerializeField, Header("Layout Properties")]
		private int m_SlotPerRow = 2;
		[SerializeField]
		private int m_RowCount = 2;
		[SerializeField, Header("Sphere Layout")]
		private float m_SphereRadius = 1.0f;
		[Range(-90, 90), SerializeField]
		private float m_SphereMaxInclination = 0.0f;
		[SerializeField, Range(-90, 90)]
		private float m_SphereMinInclination = 0.0f;
		[SerializeField, Header("Cylindrical Layout")]
		private float m_CylindricalRadius = 1.0f;
		[SerializeField]
		private float m_CylindricalMaxHeight = 0.0f;
		[SerializeField]
		private float m_CylindricalMinHeight = 0.0f;

		[ContextMenu("Show Slots")]
		private void ShowSlots() { m_DebugSlots = !m_DebugSlots; }

		private bool m_DebugSlots = false;
		private OrientationComputer m_ComputeOrientation;
		private CoordinatesComputer m_ComputeCoordinates;
		private Dictionary<int, Transform> m_AllocatedSlots = new Dictionary<int, Transform>();

		public override int maxItemCount { get { return m_SlotPerRow * m_RowCount; } }

		public override bool IsSlotUsed(int index)
		{
			// A destroyed item compares equal to null and leaves a stale entry, which is dropped
			// so the slot reads as free.
			if (m_AllocatedSlots.ContainsKey(index) && m_AllocatedSlots[index] == null)
			{
				m_AllocatedSlots.Remove(index);
			}
			return m_AllocatedSlots.ContainsKey(index);
		}

		public override Transform GetItemAt(int index)
		{
			if (!m_AllocatedSlots.ContainsKey(index)) { return null; }
			return m_AllocatedSlots[index];
		}

		public override int GetNextSlotIndex()
		{
			// Full by count, only stale entries can be reused: the first found is removed and
			// returned, else -1. Returning right after Remove keeps the loop from enumerating the
			// changed dictionary.
			if (m_AllocatedSlots.Count >= maxItemCount)
			{
				foreach (var pair in m_AllocatedSlots)
				{
					if (pair.Value == null)
					{
						m_AllocatedSlots.Remove(pair.Key);
						return pair.Key;
					}
				}
				return -1;
			}
			else /* m_AllocatedSlots.Count < maxItemCount */
			{
				// Picks a random rank among the free slots, then skips past used keys to reach it.
				var index = UnityEngine.Random.Range(0, maxItemCount - m_AllocatedSlots.Count);
				// Example with 6 slots and keys {1, 3}: rank 2 becomes 3 after counting key 1,
				// then 3 is taken so 4, the third free slot of 0, 2, 4, 5. Stale entries count as
				// taken here.
				index += m_AllocatedSlots.Count(pair => pair.Key <= index);
				while (m_AllocatedSlots.ContainsKey(index)) { ++index; }
				return index;
			}
		}

		public override void PlaceAt(Transform instance, int index)
		{
			// Passing false keeps the computed local position relative to m_Parent.
			instance.SetParent(m_Parent, false);
			var localTransform = instance.transform;
			var rowIndex = index / m_SlotPerRow;
			var colIndex = index % m_SlotPerRow;
			// Reads the algorithm on every call, so a change applies to later placements.
			localTransform.localPosition = CurrentCoordinatesComputer.Invoke(rowIndex, colIndex);
			// Set after the position, since orientation reads the instance's world position.
			localTransform.rotation = CurrentOrientationComputer.Invoke(m_Parent, m_RotationReference, localTransform);
			// An occupied slot is overwritten without returning or moving its old item.
			if (!m_AllocatedSlots.ContainsKey(index))
			{
				m_AllocatedSlots.Add(index, instance);
			}
			else
			{
				m_AllocatedSlots[index] = instance;
			}
		}

		public override Transform RemoveAt(int index)
		{
			if (m_AllocatedSlots.ContainsKey(index))
			{
				var value = m_AllocatedSlots[index];
				m_AllocatedSlots.Remove(index);
				return value;
			}
			return null;
		}

		public override int Remove(Transform value)
		{
			// Linear search; the first key holding the item is removed and returned, -1 if absent.
			if (m_AllocatedSlots.ContainsValue(value))
			{
				var key = m_AllocatedSlots.First(p => p.Value == value).Key;
				m_AllocatedSlots.Remove(key);
				return key;
			}
			return -1;
		}

		private void Awake()
		{
			// Cached as the fallback the selector properties return for values outside the two
			// cases.
			m_ComputeCoordinates = CurrentCoordinatesComputer;
			m_ComputeOrientation = CurrentOrientationComputer;
		}

		private CoordinatesComputer CurrentCoordinatesComputer
		{
			get
			{
				switch (m_LayoutAlgorithm)
				{
					case LayoutAlgorithm.Spherical: return new CoordinatesComputer(SphereComputeCoordinates);
					case LayoutAlgorithm.Cylindrical: return new CoordinatesComputer(CylinderComputeCoordinates);
					default: return m_ComputeCoordinates;
				}
			}
		}

		private OrientationComputer CurrentOrientationComputer
		{
			get
			{
				switch (m_LayoutAlgorithm)
				{
					case LayoutAlgorithm.Spherical: return new OrientationComputer(SphereComputeOrientation);
					case LayoutAlgorithm.Cylindrical: return new OrientationComputer(CylinderComputeOrientation);
					default: return m_ComputeOrientation;
				}
			}
		}

		private Vector3 SphereComputeCoordinates(int rowIndex, int colIndex)
		{
			// Example: 4 slots, odd row, column 1, offset 0.5 gives (1 + 0.5) * 90 = 135 degrees.
			var azimuth = (colIndex + ((rowIndex & 1) * m_OddRowOffset)) * 360.0f / m_SlotPerRow;
			// Rows span from min toward max without reaching it: min -30, max 30 and 3 rows give
			// -30, -10 and 10 degrees.
			var inclination = rowIndex * (m_SphereMaxInclination - m_SphereMinInclination) / m_RowCount + m_SphereMinInclination;
			// Positive inclination tilts forward downward, placing the slot below the parent's
			// horizontal plane.
			return Quaternion.Euler(inclination, azimuth, 0.0f) * Vector3.forward * m_SphereRadius;
		}

		private Quaternion SphereComputeOrientation(Transform parent, Transform reference, Transform instance)
		{
			if (parent == null || reference == null || instance == null) { return Quaternion.identity; }
			// The item faces the parent's world position, with its up taken from the reference.
			return Quaternion.LookRotation(parent.position - instance.position, reference.up);
		}

		private Vector3 CylinderComputeCoordinates(int rowIndex, int colIndex)
		{
			var azimuth = (colIndex + ((rowIndex & 1) * m_OddRowOffset)) * 360.0f / m_SlotPerRow;
			// Heights step like inclination: row r sits at min + r * (max - min) / m_RowCount.
			var height = rowIndex * (m_CylindricalMaxHeight - m_CylindricalMinHeight) / m_RowCount + m_CylindricalMinHeight;
			return Quaternion.Euler(0.0f, azimuth, 0.0f) * Vector3.forward * m_CylindricalRadius + Vector3.up * height;
		}

		private Quaternion CylinderComputeOrientation(Transform parent, Transform reference, Transform instance)
		{
			if (parent == null || reference == null || instance == null) { return Quaternion.identity; }
			var direction = parent.position - instance.position;
			// Flattening keeps the item upright while it faces the central axis.
			direction.y = 0.0f;
			return Quaternion.LookRotation(direction, reference.up);
		}
	}
}
