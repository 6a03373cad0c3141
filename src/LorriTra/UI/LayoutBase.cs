/*
 * Abstract slot layout contract: Transforms stored by integer slot index, with capacity,
 * occupancy, free-slot lookup, placement and removal.
 */
using UnityEngine;

namespace LorriTra.UI
{
	public abstract class LayoutBase : MonoBehaviour
	{
		public abstract int maxItemCount { get; }

		public abstract Transform GetItemAt(int index);

		public abstract bool IsSlotUsed(int index);

		public abstract int GetNextSlotIndex();

		public abstract void PlaceAt(Transform transform, int index);

		public abstract Transform RemoveAt(int index);

		public abstract int Remove(Transform value);
	}
}
