/*
 * Fires onMatch when the last value passed to SetValue equals the configured match string, using
 * an exact, case-sensitive comparison.
 */
#pragma warning disable 0649
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class StringEventToValueEvent : MonoBehaviour
    {
        // Attributes
        [Header("Configurations")]
        [SerializeField] private string m_StringMatch; // Inspector, Automatic by layout or Code
        private bool m_PendingMatch;
        private string m_Value;

        // Events
        public UnityEvent onMatch = new UnityEvent();

        // Properties
        public string stringToMatch
        {
            set
            {
                m_StringMatch = value;
                if (m_PendingMatch)
                {
                    TryMatch();
                }
            }
        }

        // Public Methods
        public void SetValue(string value)
        {
            m_Value = value;
            TryMatch();
        }

        public void TryMatch()
        {
            // A null or empty match string defers the check: the value is kept, and setting
            // stringToMatch retries the match. For example, SetValue("win") followed by
            // stringToMatch = "win" fires onMatch.
            m_PendingMatch = string.IsNullOrEmpty(m_StringMatch);
            if (!m_PendingMatch && m_Value.Equals(m_StringMatch))
            {
                onMatch.Invoke();
            }
        }
    }
}
