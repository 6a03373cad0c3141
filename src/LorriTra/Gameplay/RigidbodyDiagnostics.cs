/*
 * Samples a rigidbody's speed and angular speed every m_UpdateDelay thousandths of a second while
 * recording is on. For each it keeps a minimum, a maximum and a running average, and writes them
 * to a UI Text. The target is assigned in the inspector or resolved by tag in Awake, and samples
 * are skipped while it is null. The statistics are never reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LorriTra.Gameplay {

    public class RigidbodyDiagnostics : MonoBehaviour {
        [Header("Target")]
        [SerializeField]
		[TagField]
        private string m_TargetTag = string.Empty;
        [SerializeField]
        private Rigidbody m_Target;

        [SerializeField]
        private int m_UpdateDelay = 200;

        [Header("GUI")]
        [SerializeField]
        private Text m_DebugText;

        /// <summary>
        /// Minimums start at float.MaxValue and show that value until a non-zero sample arrives.
        /// </summary>
        private float m_MinVelocity = float.MaxValue;
        private float m_MaxVelocity = 0;
        private float m_AvgVelocity = 0;

        private float m_MinAngularVelocity = float.MaxValue;
        private float m_MaxAngularVelocity = 0;
        private float m_AvgAngularVelocity = 0;

        private long m_SampleCount = 0;
        /// <summary>
        /// Turning recording off pauses sampling but keeps the statistics gathered so far.
        /// </summary>
        public void SetRecordMode(bool value) {
            m_Record = value;
        }

        private bool m_Record = false;

        private void Awake() {
            if (m_Target == null && !string.IsNullOrEmpty(m_TargetTag)) {
				m_Target = Resolver.GetOrResolveFirstByTag<Rigidbody>(m_Target, m_TargetTag);
            }
        }

        private IEnumerator Start() {
            while (enabled) {
                if (m_Target != null && m_Record) {
                    var velocity = m_Target.velocity.magnitude;
                    var angularVelocity = m_Target.angularVelocity.magnitude;

                    // Zero speeds are kept out of the minimum so that a resting body does not pin
                    // it at 0. They still count toward the maximum and the average.
                    if(velocity > 0) {
                        m_MinVelocity = Mathf.Min(m_MinVelocity, velocity);
                    }
                    
                    m_MaxVelocity = Mathf.Max(m_MaxVelocity, velocity);
                    m_AvgVelocity += velocity;

                    if (angularVelocity > 0) {
                        m_MinAngularVelocity = Mathf.Min(m_MinAngularVelocity, angularVelocity);
                    }

                    m_MaxAngularVelocity = Mathf.Max(m_MaxAngularVelocity, angularVelocity);
                    m_AvgAngularVelocity += angularVelocity;

                    m_SampleCount++;

                    // Update text.
                    if (m_DebugText != null) {
                        // The average divides the running sum by a count that has already been
                        // incremented, so the count is never zero here. Speeds 0, 2 and 4 show m
                        // 2.00, M 4.00 and avg 2.00.
                        string debugText = string.Format("Velocity: (m:{0:F2}, M:{1:F2}, avg:{2:F2})\n" +
                            "AngularVelocity: (m:{3:F2}, M:{4:F2}, avg:{5:F2})", 
                            m_MinVelocity, m_MaxVelocity, m_AvgVelocity / m_SampleCount,
                            m_MinAngularVelocity, m_MaxAngularVelocity, m_AvgAngularVelocity / m_SampleCount);
                        m_DebugText.text = debugText;
                    }
                }

                yield return new WaitForSeconds(m_UpdateDelay * .001f);
            }
        }
    }
}
