/*
 * Routes an integer to the event of the range it falls into. Each entry's from value opens a range
 * that lasts until the next entry's from value.
 */
#pragma warning disable 0649
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class IntValueToEvent : MonoBehaviour
    {
        [System.Serializable]
        private class IntValueEvent
        {
            public int from;
            public TypedUnityEvents.IntEvent onValue;
        }

        // Attributes
        [Header("Events")]
        public TypedUnityEvents.IntEvent onBelow = new TypedUnityEvents.IntEvent();
        [SerializeField] private IntValueEvent[] m_OnValues = new IntValueEvent[0];

        // Public Methods
        public void OnNext(int value)
        {
            // Awake sorts the entries by from, so index 0 holds the lowest bound. A value under
            // that bound, or any value when there are no entries, goes to onBelow.
            if (m_OnValues.Length == 0 || m_OnValues[0].from > value)
            {
                onBelow.Invoke(value);
                return;
            }

            // Scanning from the top picks the highest bound that is not above the value: with
            // bounds 0, 10 and 50, the value 25 goes to the entry at 10. Equal bounds keep their
            // inspector order under the stable sort, so the later one wins.
            for (int i = m_OnValues.Length - 1; i >= 0; --i)
            {
                if (m_OnValues[i].from <= value)
                {
                    m_OnValues[i].onValue.Invoke(value);
                    return;
                }
            }
        }

        // Monobehaviour
        void Awake()
        {
            m_OnValues = m_OnValues.OrderBy(v => v.from).ToArray();
        }
    }
}
