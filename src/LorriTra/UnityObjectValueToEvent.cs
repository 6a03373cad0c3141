/*
 * Sends an incoming Unity object to the event of the entry that holds the same object, or calls
 * onMissing with null when no entry does.
 */
#pragma warning disable 0649
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class UnityObjectValueToEvent : MonoBehaviour
    {
        [System.Serializable]
        private class UnityObjectValueEvent
        {
            public Object value;
            public TypedUnityEvents.UnityObjectEvent onValue;
        }

        // Attributes
        [Header("Events")]
        public TypedUnityEvents.UnityObjectEvent onMissing = new TypedUnityEvents.UnityObjectEvent();
        [SerializeField] private UnityObjectValueEvent[] m_OnValues = new UnityObjectValueEvent[0];

        // Public Methods
        public void OnNext(object value)
        {
            // Anything that is not a UnityEngine.Object becomes null here, and so it matches an
            // entry whose value was left empty.
            OnNext(value as Object);
        }

        public void OnNext(Object value)
        {
            // Scanning from the end lets a later duplicate entry win. The comparison uses Unity's
            // equality, so a destroyed object equals null.
            for (int i = m_OnValues.Length - 1; i >= 0; --i)
            {
                if (m_OnValues[i].value == value)
                {
                    m_OnValues[i].onValue.Invoke(value);
                    return;
                }
            }
            onMissing.Invoke(null);
        }
    }
}
