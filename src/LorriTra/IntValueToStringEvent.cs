/*
 * While the activation flag is on, sends a stored string to every trigger whose integer equals the
 * incoming value. Trigger values can be set singly for the first two entries or all at once from
 * an array.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class IntValueToStringEvent : MonoBehaviour
    {
        [System.Serializable]
        private class IntValueTrigger
        {
            public int value = int.MaxValue;
            public TypedUnityEvents.StringEvent onTrigger = new TypedUnityEvents.StringEvent();
        }

        [Header("API")]
        [SerializeField] private bool m_ActivationFlag;
        [SerializeField] private IntValueTrigger[] m_ValueTriggers = new IntValueTrigger[2];
        private string m_StringValue = string.Empty;

        // Properties
        public int[] triggerValues { set 
            {
                // Overwrites the value of every existing entry without changing the number of
                // entries. A null array or a short one fills the remaining entries with 0, so [5]
                // on two triggers gives 5 and 0; array items beyond the entry count are ignored.
                if (m_ValueTriggers != null)
                {
                    for (int i = 0; i < m_ValueTriggers.Length; ++i)
                    {
                        m_ValueTriggers[i].value = value != null && i < value.Length ? value[i] : default(int);
                    }
                }
            } 
        }
        
        /// <summary>
        /// This property needs at least one entry, and triggerValue1 needs at least two. New
        /// entries start at int.MaxValue.
        /// </summary>
        public int triggerValue0
        {
            get { return m_ValueTriggers[0].value; }
            set { m_ValueTriggers[0].value = value; }
        }

        public int triggerValue1
        {
            get { return m_ValueTriggers[1].value; }
            set { m_ValueTriggers[1].value = value; }
        }
        public bool activationFlag { get { return m_ActivationFlag; } set { m_ActivationFlag = value; } }
        public string stringValue { get { return m_StringValue; } set { m_StringValue = value; } }

        // Public Methods
        public void OnNext(int value)
        {
            // With the flag off, every incoming value is ignored.
            if (!m_ActivationFlag || m_ValueTriggers == null)
            {
                return;
            }

            // Every matching entry fires, not only the first, and each one receives m_StringValue
            // rather than the number.
            foreach (var iteratorValueTrigger in m_ValueTriggers)
            {
                if (value == iteratorValueTrigger.value)
                {
                    iteratorValueTrigger.onTrigger.Invoke(m_StringValue);
                }
            }
        }
    }
}
