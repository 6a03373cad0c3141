using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.Gameplay {
    /// <summary>
    /// Pooled launcher: puts a rigidbody at m_ShootSource and gives it m_Velocity toward the
    /// target, reusing instances round-robin once m_PoolSize exist.
    /// </summary>
    public class PrefabShooter : MonoBehaviour {
        // Prefab to be shoot around.
        [SerializeField]
        private Rigidbody m_Prefab;

        // Maximum prefab pool size.
        [SerializeField]
        private int m_PoolSize = 2;

        // Where the prefab will be shoot from.
        [SerializeField]
        private Transform m_ShootSource;

        // Prefab pool.
        private List<Rigidbody> m_InstancePool = new List<Rigidbody>();
        private int m_InstancePoolIndex;

        [SerializeField]
        private float m_Velocity = 1;

        public float Velocity { get => m_Velocity; set => m_Velocity = value; }

        [SerializeField]
        private Vector3 m_AngularVelocity = Vector3.zero;

        public Vector3 AngularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }

        public void ShootAt(Vector3 worldTarget) {
            Rigidbody currentPrefab = null;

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

            var sourcePosition = m_ShootSource.position;
            currentPrefab.position = sourcePosition;

            // If the target equals the source, normalized gives zero and the body is left at rest.
            var direction = worldTarget - currentPrefab.position;
            // Speed is always m_Velocity whatever the distance; for example a target 10 m away
            // with m_Velocity 5 gives 5 m/s along that line.
            var finalVelocity = direction.normalized * m_Velocity;
            currentPrefab.velocity = finalVelocity;

            var localAngularVelocity = m_AngularVelocity;
            var worldAngularVelocity = transform.TransformDirection(localAngularVelocity);
            currentPrefab.angularVelocity = worldAngularVelocity;
        }
    }
}
