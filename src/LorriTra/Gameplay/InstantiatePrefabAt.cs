using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.Gameplay {
    /// <summary>
    /// Moves pooled instances to a target, cycling through at most m_PoolSize objects and reusing
    /// the oldest once the pool is full.
    /// </summary>
    public class InstantiatePrefabAt : MonoBehaviour {
        [SerializeField] private Transform m_Prefab;

        // Maximum prefab pool size.
        [SerializeField] private int m_PoolSize = 1;

        // Prefab pool.
        private List<Transform> m_InstancePool = new List<Transform>();
        private int m_InstancePoolIndex;

        public void InstantiateAt(Vector3 worldTarget) {
            Transform currentPrefab = null;

            // If the entire pool has been used, start from the beginning.
            // Or if the actual instances list is empty, but we can create more instances.
            if (m_InstancePoolIndex >= m_InstancePool.Count) {
                if (m_InstancePool.Count < m_PoolSize) {
                    currentPrefab = GameObject.Instantiate(m_Prefab);
                    currentPrefab.transform.SetParent(transform);
                    m_InstancePool.Add(currentPrefab);

                    // Ignore this new object for now, but set the index properly.
                    m_InstancePoolIndex = m_InstancePool.Count;
                }
                else if (m_InstancePool.Count > 0) {
                    m_InstancePoolIndex = 0;
                    currentPrefab = m_InstancePool[m_InstancePoolIndex];
                    ++m_InstancePoolIndex;
                }
            }
            // Otherwise just iterate.
            else {
                currentPrefab = m_InstancePool[m_InstancePoolIndex];
                ++m_InstancePoolIndex;
            }

            // Not in the pool anymore.
            if (currentPrefab == null) {
                return;
            }

            currentPrefab.position = worldTarget;
        }
    }
}
