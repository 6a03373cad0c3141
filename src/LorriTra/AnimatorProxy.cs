/*
 * Queues Animator parameter writes made through its four setters and applies them in Update once
 * the Animator obtained from a SourceProxy in OnEnable is present and active. Writes made before
 * the link arrives, or while the Animator is inactive, stay buffered until the next usable Update.
 * Each flush applies triggers, then bools, then floats, then integers, and empties each buffer
 * after applying it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra
{
    public class AnimatorProxy : MonoBehaviour
    {
        Animator m_Animator;

        [Header("Properties")]
        [SerializeField]
        SourceProxy m_AnimatorSource = new SourceProxy();

        /// <summary>
        /// A set, so requesting the same trigger several times before a flush fires it once.
        /// </summary>
        HashSet<string> m_TriggersToSet = new HashSet<string>();
        /// <summary>
        /// Keyed by parameter name, so only the last value before a flush is sent:
        /// SetFloat("speed", 1) then SetFloat("speed", 2) applies only 2.
        /// </summary>
        Dictionary<string, float> m_FloatsToSet = new Dictionary<string, float>();
        Dictionary<string, int> m_IntegersToSet = new Dictionary<string, int>();
        Dictionary<string, bool> m_BoolsToSet = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            m_TriggersToSet.Add(name);
        }
        public void SetFloat(string name, float value)
        {
            m_FloatsToSet[name] = value;
        }
        public void SetBool(string name, bool value)
        {
            m_BoolsToSet[name] = value;
        }
        public void SetInteger(string name, int value)
        {
            m_IntegersToSet[name] = value;
        }

        void OnEnable()
        {
            // The callback may run later, for example once a prefab proxy loads, so m_Animator can
            // stay null for a while.
            m_AnimatorSource.GetLink<Animator>((item) => m_Animator = item);
        }

        void Update()
        {
            // When this check fails nothing is cleared, so queued values wait for a later frame.
            if (m_Animator != null && m_Animator.isActiveAndEnabled)
            {
                if (m_TriggersToSet.Count > 0)
                {
                    foreach (string key in m_TriggersToSet)
                    {
                        m_Animator.SetTrigger(key);
                    }
                    m_TriggersToSet.Clear();
                }

                if (m_BoolsToSet.Count > 0)
                {
                    foreach (var pair in m_BoolsToSet)
                    {
                        m_Animator.SetBool(pair.Key, pair.Value);
                    }
                    m_BoolsToSet.Clear();
                }

                if (m_FloatsToSet.Count > 0)
                {
                    foreach (var pair in m_FloatsToSet)
                    {
                        m_Animator.SetFloat(pair.Key, pair.Value);
                    }
                    m_FloatsToSet.Clear();
                }

                if (m_IntegersToSet.Count > 0)
                {
                    foreach (var pair in m_IntegersToSet)
                    {
                        m_Animator.SetInteger(pair.Key, pair.Value);
                    }
                    m_IntegersToSet.Clear();
                }
            }
        }
    }
}
