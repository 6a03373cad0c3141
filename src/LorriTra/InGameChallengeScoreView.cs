/*
 * Lays out a grid of animated score markers under this UI object, one marker per challenge
 * attempt, and drives each marker's Animator with trigger names. Setting itemCount creates or
 * destroys child markers to match the count and then repositions every marker. SetItemState and
 * SetCurrentIndex only queue one trigger per index. Update fires a queued trigger once the marker
 * at that index exists and is active, so a request made while the marker is disabled waits and is
 * not lost. OnEnable rebuilds the marker list from the Animator children already present before it
 * syncs, and ExecuteInEditMode lets the same layout run in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
    [ExecuteInEditMode]
    public class InGameChallengeScoreView : MonoBehaviour
    {

        #region api

        /// <summary>
        /// Number of markers to show. A negative value is ignored and leaves the markers as they
        /// are. Any other value, including the current one, re-runs creation, destruction and
        /// layout.
        /// </summary>
        public int itemCount
        {
            get
            {
                return m_ItemCount;
            }
            set
            {
                if (value < 0)
                {
                    return;
                }

                m_ItemCount = value;

                SynchronizeItemCount();
            }
        }

        /// <summary>
        /// Only the latest request for an index is kept, because a later call for the same index
        /// overwrites the queued trigger. Clearing a trigger name in the inspector turns its state
        /// into a no-op. The index is not range-checked here, and Update skips any index that has
        /// no marker.
        /// </summary>
        public void SetItemState(int index, ItemState itemState)
        {
            string triggerName = null;

            switch (itemState)
            {
                case ItemState.NotShot:
                    triggerName = m_NotShotTriggerName;
                    break;
                case ItemState.Failed:
                    triggerName = m_FailedTriggerName;
                    break;
                case ItemState.Succeed:
                    triggerName = m_SuccessTriggerName;
                    break;
                case ItemState.RageQuit:
                    triggerName = m_RageQuitTriggerName;
                    break;
            }

            if (!string.IsNullOrEmpty(triggerName))
            {
                m_PendingTriggers[index] = triggerName;
            }
        }

        /// <summary>
        /// Shares the queue with SetItemState, so whichever of the two is called last for an index
        /// before the next Update is the trigger that fires.
        /// </summary>
        public void SetCurrentIndex(int index)
        {
            if (!string.IsNullOrEmpty(m_IsCurrentTriggerName))
            {
                m_PendingTriggers[index] = m_IsCurrentTriggerName;
            }
        }

        #endregion

        #region MonoBehaviour

        [Header("Items")]
        [SerializeField]
        private int m_ItemCount = 6;

        [Header("Layout")]
        [SerializeField]
        private Vector2 m_ItemSpace = Vector2.one;
        [SerializeField]
        private Vector2 m_ItemMinAnchor = Vector2.up;
        [SerializeField]
        private Vector2 m_ItemMaxAnchor = Vector2.up;
        [SerializeField]
        private Vector3 m_ItemScale = Vector3.one;
        [SerializeField]
        private Vector3 m_ItemRotation = Vector3.zero;
        /// <summary>
        /// One entry per row, each holding that row's base offset. Items fill down the rows before
        /// moving to the next column, so with two rows, indices 0 and 1 form column 0. The layout
        /// divides by this array's length.
        /// </summary>
        [SerializeField]
        private Vector2[] m_RowOffsets = new Vector2[2];

        [Header("Animator")]
        [SerializeField]
        private string m_NotShotTriggerName = "NotShot";
        [SerializeField]
        private string m_IsCurrentTriggerName = "IsCurrent";
        [SerializeField]
        private string m_FailedTriggerName = "Failed";
        [SerializeField]
        private string m_SuccessTriggerName = "Success";
        [SerializeField]
        private string m_RageQuitTriggerName = "RageQuit";

        private List<Animator> m_ItemInstances = new List<Animator>();
        /// <summary>
        /// Maps a marker index to the trigger name waiting to fire on it, so each marker has at
        /// most one pending trigger.
        /// </summary>
        private Dictionary<int, string> m_PendingTriggers = new Dictionary<int, string>();

        public enum ItemState
        {
            NotShot,
            Failed,
            Succeed,
            RageQuit
        }

        /// <summary>
        /// Adopts Animator children that already exist, such as ones created in edit mode and saved
        /// with the object, so the sync reuses them instead of spawning more. Children without an
        /// Animator are ignored.
        /// </summary>
        private void OnEnable()
        {
            m_ItemInstances.Clear();

            foreach (Transform child in transform)
            {
                var animator = child.GetComponent<Animator>();
                if (animator != null)
                {
                    m_ItemInstances.Add(animator);
                }
            }

            SynchronizeItemCount();
        }

        private void Update()
        {
            if (m_PendingTriggers.Count > 0)
            {
                // Fired indices are collected and removed after the loop, because a Dictionary
                // cannot be changed while it is being enumerated.
                var doneIndices = new List<int>();
                foreach (var triggerPair in m_PendingTriggers)
                {
                    // A missing or inactive marker keeps its trigger in the queue, so the trigger
                    // is retried every frame until the marker is active.
                    if (triggerPair.Key >= 0 && triggerPair.Key < m_ItemInstances.Count && m_ItemInstances[triggerPair.Key].isActiveAndEnabled)
                    {
                        m_ItemInstances[triggerPair.Key].SetTrigger(triggerPair.Value);
                        doneIndices.Add(triggerPair.Key);
                    }
                }

                foreach (var doneIndex in doneIndices)
                {
                    m_PendingTriggers.Remove(doneIndex);
                }
            }
        }

        private void SynchronizeItemCount()
        {

            var instanceCount = m_ItemInstances.Count;
            var delta = instanceCount - m_ItemCount;

            // A positive delta means there are more markers than requested, so the surplus at the
            // end of the list is destroyed.
            if (delta > 0)
            {
                //remove extra instanecs
                for (int i = m_ItemCount; i < instanceCount; i++)
                {
                    // Always takes the element at position m_ItemCount, because each removal
                    // shifts the later ones down. For example, with 8 markers and a count of 6,
                    // index 6 is removed twice.
                    var instance = m_ItemInstances[m_ItemCount];
                    m_ItemInstances.RemoveAt(m_ItemCount); //removing first element will shift following instances

                    // Destroy is deferred and cannot be used in edit mode, so DestroyImmediate is
                    // used when the game is not playing.
                    if (Application.isPlaying)
                    {
                        Destroy(instance.gameObject);
                    }
                    else
                    {
                        DestroyImmediate(instance.gameObject);
                    }
                }
            }

            for (int i = m_ItemInstances.Count; i < m_ItemCount; i++)
            {
                // New markers are clones of m_ItemPrefab, and the layout loop below parents them
                // and places them.
                var instance = Instantiate(m_ItemPrefab);
                m_ItemInstances.Add(instance);
            }

            var currentTransform = transform;
            for (int index = 0; index < m_ItemInstances.Count; index++)
            {
                var item = (RectTransform)m_ItemInstances[index].transform;

                // Passing false keeps the item's local values instead of keeping its world
                // position, so the anchors and offsets below are applied relative to this object.
                item.SetParent(currentTransform, false);
                item.anchorMin = m_ItemMinAnchor;
                item.anchorMax = m_ItemMaxAnchor;
                item.localScale = m_ItemScale;
                // Sets the world rotation, not the local rotation.
                item.rotation = Quaternion.Euler(m_ItemRotation);

                // Worked example with two rows and spacing (100, -50): index 3 gives colIndex 1
                // and rowIndex 1, so its position is m_RowOffsets[1] + (100, -50).
                var colIndex = index / m_RowOffsets.Length;
                var rowIndex = index % m_RowOffsets.Length;
                item.anchoredPosition = m_RowOffsets[rowIndex] + new Vector2(colIndex * m_ItemSpace.x, rowIndex * m_ItemSpace.y);
            }
        }

        [SerializeField]
        private Animator m_ItemPrefab;

        #endregion;
    }
}
