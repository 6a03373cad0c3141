/*
 * Places keyed items, one Transform per string id, into a LayoutBase found on the same GameObject,
 * and remembers each id's slot index in PlayerPrefs so an item can return to the slot it last
 * held. Items added before a layout is available, or when no slot is free, wait in pending maps.
 * Removals, evictions and Awake schedule a pass that retries those items on the next main-thread
 * update. Index changes likewise schedule a save, and a login-state message reapplies the stored
 * indexes to the placed items.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using LorriTra.Context;
using LorriTra.MessageBus;

namespace LorriTra.UI
{
    public class SlotContainer : MonoBehaviour
    {
        [Header("Properties")]
        [SerializeField]
        private string m_Id = string.Empty;

        private LayoutBase m_Layout;

        /// <summary>
        /// Ids waiting for any free slot.
        /// </summary>
        private Dictionary<string, Transform> m_AddItemPending = new Dictionary<string, Transform>();
        /// <summary>
        /// Ids waiting for a specific slot; AddItemAt fills this while no layout exists.
        /// </summary>
        private Dictionary<string, AddItemAtArgs> m_AddItemAtPending = new Dictionary<string, AddItemAtArgs>();
        /// <summary>
        /// Last slot index per id, including ids not currently placed; this is the map that gets
        /// persisted.
        /// </summary>
        private Dictionary<string, int> m_IndexCache = new Dictionary<string, int>();

        private Dictionary<string, Transform> m_AddedItems = new Dictionary<string, Transform>();

        /// <summary>
        /// Spare maps that are swapped with the pending ones during a retry pass.
        /// </summary>
        private Dictionary<string, Transform> m_AddItemPending_Tmp = new Dictionary<string, Transform>();
        private Dictionary<string, AddItemAtArgs> m_AddItemAtPending_Tmp = new Dictionary<string, AddItemAtArgs>();

        private const string IndexCacheStorageKeyFormat = "SlotContainer({0}).m_IndexCache";

        #region Callbacks
        private void Awake()
        {
            // Loaded before anything can be placed, so the first placements can reuse stored
            // indexes.
            ProcessLoadCacheFromDisk();

            // If no LayoutBase is on this GameObject, m_Layout stays null and every add is queued.
            m_Layout = GetComponent<LayoutBase>();

            // Places whatever was queued by adds made before Awake set m_Layout.
            UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessTryToAddPendingItems);

            MessageBusServiceView.Instance.Service.GetTypedChannel<string>("LocalPlayerService.LocalPlayerLogStateChanged").Subscribe(LocalPlayerLogStateChanged_OnNext);
        }

        private void OnDestroy()
        {
            MessageBusServiceView.Instance.Service.GetTypedChannel<string>("LocalPlayerService.LocalPlayerLogStateChanged").Unsubscribe(LocalPlayerLogStateChanged_OnNext);
        }
        #endregion

        public bool ContainsKey(string id)
        {
            return m_AddedItems.ContainsKey(id) ||
                m_AddItemAtPending.ContainsKey(id) ||
                m_AddItemPending.ContainsKey(id);
        }

        /// <summary>
        /// Looks up placed items only; a pending or unknown id throws KeyNotFoundException.
        /// </summary>
        public Transform GetKey(string key)
        {
            return m_AddedItems[key];
        }

        /// <summary>
        /// Places an item at a given slot and evicts whatever occupies it. Repeated calls before a
        /// layout exists overwrite the queued index. An id that is already placed is ignored, even
        /// if the index differs.
        /// </summary>
        public void AddItemAt(Transform transform, string id, int index)
        {
            if (m_Layout == null)
            {
                m_AddItemAtPending[id] = new AddItemAtArgs() { index = index, instance = transform };
                return;
            }

            if (m_AddedItems.ContainsKey(id))
            {
                return;
            }

            // Store user existing item to swap it
            if (m_Layout.IsSlotUsed(index))
            {
                // Disable visual
                Transform existingItemAtIndex = m_Layout.GetItemAt(index);
                // The displaced item is hidden, detached and taken out of the layout; an item not
                // tracked by id simply stays in that state.
                existingItemAtIndex.gameObject.SetActive(false);

                // Restore item state
                existingItemAtIndex.SetParent(null, false);
                existingItemAtIndex.localPosition = Vector3.zero;

                // Remove from layout
                m_Layout.Remove(existingItemAtIndex);

                // Check if was initialized using id
                if (m_AddedItems.ContainsValue(existingItemAtIndex))
                {
                    // A tracked displaced item loses its stored index and is queued for any free
                    // slot, so the scheduled pass moves it to the next free index rather than back
                    // here.
                    KeyValuePair<string, Transform> existingItem = m_AddedItems.Single(p => p.Value == existingItemAtIndex);
                    m_AddedItems.Remove(existingItem.Key);

                    // Remove previous cached
                    m_IndexCache.Remove(existingItem.Key);
                    UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessSaveCacheIndexesToDisk);

                    // Store
                    m_AddItemPending.Add(existingItem.Key, existingItem.Value);

                    // Try to add
                    UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessTryToAddPendingItems);
                }
            }

            PlaceItemAndCacheIndex(transform, id, index);
        }

        /// <summary>
        /// Slot choice goes in this order: the id's stored index if that slot is free, else the
        /// layout's next free slot, else the pending queue. A stored index whose slot is taken is
        /// dropped and the map is saved, so it is not tried again.
        /// </summary>
        public void AddItem(Transform transform, string id)
        {
            // Store
            if (m_Layout == null)
            {
                m_AddItemPending[id] = transform;
                return;
            }

            if (m_AddedItems.ContainsKey(id))
            {
                return;
            }

            // Check by cache
            if (m_IndexCache.ContainsKey(id))
            {
                int cachedIndex = m_IndexCache[id];
                if (!m_Layout.IsSlotUsed(cachedIndex))
                {
                    PlaceItemAndCacheIndex(transform, id, cachedIndex);
                    return;
                }

                m_IndexCache.Remove(id);
                UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessSaveCacheIndexesToDisk);
            }

            // A negative index means the layout has no free slot.
            int freeIndex = m_Layout.GetNextSlotIndex();
            if (freeIndex >= 0)
            {
                PlaceItemAndCacheIndex(transform, id, freeIndex);
                return;
            }

            // Pending
            m_AddItemPending.Add(id, transform);
        }

        public void Remove(string id)
        {
            RemoveItem(id);
        }

        /// <summary>
        /// Checks the pending-at, pending and placed maps in that order. A pending item is handed
        /// back untouched, while a placed one is also forgotten from the index map. Returns null
        /// for an unknown id.
        /// </summary>
        public Transform RemoveItem(string id)
        {
            if (m_AddItemAtPending.ContainsKey(id))
            {
                AddItemAtArgs p = m_AddItemAtPending[id];
                m_AddItemAtPending.Remove(id);
                return p.instance;
            }
            if (m_AddItemPending.ContainsKey(id))
            {
                Transform p = m_AddItemPending[id];
                m_AddItemPending.Remove(id);
                return p;
            }

            if (m_AddedItems.ContainsKey(id))
            {
                Transform removedItem = m_AddedItems[id];
                m_AddedItems.Remove(id);

                // Remove from cache
                m_IndexCache.Remove(id);

                // Unity's null check is true for a destroyed Transform, so a destroyed item skips
                // the layout and reset steps but is still dropped from the maps.
                if (removedItem != null)
                {
                    m_Layout.Remove(removedItem);

                    // Restore item state
                    removedItem.gameObject.SetActive(false);
                    removedItem.SetParent(null, false);
                    removedItem.localPosition = Vector3.zero;
                }

                // Try to re-add items
                UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessTryToAddPendingItems);

                // Save missing item index to storage
                UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessSaveCacheIndexesToDisk);

                return removedItem;
            }
            return null;
        }

        private class AddItemAtArgs
        {
            public Transform instance;
            public int index;
        }

        #region Events
        /// <summary>
        /// The user id is not used; any login-state change schedules a restore of the stored
        /// indexes.
        /// </summary>
        private void LocalPlayerLogStateChanged_OnNext(string userId)
        {
            UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessRestoreCacheFromDisk);
        }
        #endregion

        /// <summary>
        /// Each pending map is swapped with its cleared spare before iterating, because AddItem and
        /// AddItemAt may queue an item again (no layout or no free slot) and must write into a map
        /// that is not being enumerated. Items at fixed indexes go first, so they claim their slots
        /// before free-slot items take the next free index. Destroyed instances are dropped, and
        /// every other item is re-activated before it is re-added.
        /// </summary>
        private void ProcessTryToAddPendingItems()
        {
            m_AddItemPending_Tmp.Clear();
            var tmp0 = m_AddItemPending;
            m_AddItemPending = m_AddItemPending_Tmp;
            m_AddItemPending_Tmp = tmp0;

            m_AddItemAtPending_Tmp.Clear();
            var tmp1 = m_AddItemAtPending;
            m_AddItemAtPending = m_AddItemAtPending_Tmp;
            m_AddItemAtPending_Tmp = tmp1;

            foreach (KeyValuePair<string, AddItemAtArgs> pendingSlotAt in m_AddItemAtPending_Tmp)
            {
                if (pendingSlotAt.Value.instance != null)
                {
                    pendingSlotAt.Value.instance.gameObject.SetActive(true);
                    AddItemAt(pendingSlotAt.Value.instance, pendingSlotAt.Key, pendingSlotAt.Value.index);
                }
            }

            foreach (KeyValuePair<string, Transform> pendingSlot in m_AddItemPending_Tmp)
            {
                if (pendingSlot.Value != null)
                {
                    pendingSlot.Value.gameObject.SetActive(true);
                    AddItem(pendingSlot.Value, pendingSlot.Key);
                }
            }
        }

        /// <summary>
        /// The id is appended to the object name once: "Slot" with id "7" becomes "Slot 7", and a
        /// later placement sees the suffix and leaves it. Callers check m_AddedItems first, since
        /// Dictionary.Add throws on a duplicate id.
        /// </summary>
        private void PlaceItemAndCacheIndex(Transform transform, string id, int cachedIndex)
        {
            // Add id suffix
            if (!transform.name.EndsWith(id))
            {
                transform.name = transform.name + " " + id;
            }

            m_Layout.PlaceAt(transform, cachedIndex);
            m_AddedItems.Add(id, transform);

            // A save is scheduled only when the stored index is new or differs.
            if (!m_IndexCache.ContainsKey(id) || m_IndexCache[id] != cachedIndex)
            {
                m_IndexCache[id] = cachedIndex;
                UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(ProcessSaveCacheIndexesToDisk);
            }
        }

        private void ProcessSaveCacheIndexesToDisk()
        {
            string serialized = SerializationService.JSONSerializer.Serialize(m_IndexCache, false);
            // With m_Id "inv" the key is "SlotContainer(inv).m_IndexCache", and the whole map is
            // written as JSON.
            PlayerPrefs.SetString(string.Format(IndexCacheStorageKeyFormat, m_Id), serialized);
        }

        /// <summary>
        /// Merges stored indexes into memory, keeping any index already present for an id.
        /// </summary>
        private void ProcessLoadCacheFromDisk()
        {
            string serialized = PlayerPrefs.GetString(string.Format(IndexCacheStorageKeyFormat, m_Id), string.Empty);
            if (!string.IsNullOrEmpty(serialized))
            {
                Dictionary<string, int> restored = SerializationService.JSONSerializer.Deserialize<Dictionary<string, int>>(serialized, false);
                if (restored != null)
                {
                    foreach (KeyValuePair<string, int> restoredIndex in restored)
                    {
                        if (!m_IndexCache.ContainsKey(restoredIndex.Key))
                        {
                            m_IndexCache.Add(restoredIndex.Key, restoredIndex.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the load at Awake, stored indexes overwrite the ones in memory. Each placed item
        /// that has an index is then placed again at it, and placed items without one stay where
        /// they are.
        /// </summary>
        private void ProcessRestoreCacheFromDisk()
        {
            string serialized = PlayerPrefs.GetString(string.Format(IndexCacheStorageKeyFormat, m_Id), string.Empty);
            if (!string.IsNullOrEmpty(serialized))
            {
                Dictionary<string, int> restored = SerializationService.JSONSerializer.Deserialize<Dictionary<string, int>>(serialized, false);
                if (restored != null)
                {
                    // last user cache index prior to user log in
                    foreach (KeyValuePair<string, int> restoredIndex in restored)
                    {
                        m_IndexCache[restoredIndex.Key] = restoredIndex.Value;
                    }
                }
            }
            // current user cache index
            foreach (KeyValuePair<string, Transform> item in m_AddedItems)
            {
                if (m_IndexCache.ContainsKey(item.Key))
                {
                    int index = m_IndexCache[item.Key];
                    m_Layout.PlaceAt(item.Value, index);
                }
            }
        }
    }
}
