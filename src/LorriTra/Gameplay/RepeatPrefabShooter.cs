/*
 * Fires the sibling PrefabShooter at m_Target repeatedly, with m_Delay thousandths of a second
 * between shots. The target defaults to this object's own transform.
 */
using System.Collections;
using UnityEngine;

namespace LorriTra.Gameplay {

    [RequireComponent(typeof(PrefabShooter))]
    public class RepeatPrefabShooter : MonoBehaviour {
        // Properties.
        [Header("Properties")]
        [SerializeField]
        private Transform m_Target;

        // Delay between shoots.
        [SerializeField]
        private int m_Delay = 200;

        private PrefabShooter m_Shooter;

        private void Awake() {
            m_Shooter = GetComponent<PrefabShooter>();

            // Use this as default target.
            m_Target = m_Target != null ? m_Target : transform;
        }

        /// <summary>
        /// The loop ends once the component is disabled, and Unity calls Start only once, so
        /// re-enabling does not resume shooting.
        /// </summary>
        private IEnumerator Start() {
            while (enabled) {
                m_Shooter.ShootAt(m_Target.position);
                yield return new WaitForSeconds(m_Delay * .001f);
            }
        }
    }
}
