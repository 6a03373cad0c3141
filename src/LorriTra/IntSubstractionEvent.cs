/*
 * Computes a minus b once per frame after either input changes and reports the difference through
 * onResultChanged. The setters only raise a pending flag, and Update clears the flag, recomputes
 * and invokes the event, so several changes within one frame produce a single event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class IntSubstractionEvent : MonoBehaviour
    {
        [Flags]
        private enum PendingOperations
        {
            None = 0x1 << 0,
            UpdateSum = 0x1 << 1
        }

        // Attributes
        [Header("Properties")]
        [SerializeField] private int m_A;
        [SerializeField] private int m_B;

        private int m_Sum;
        /// <summary>
        /// UpdateSum is set from the start, so the first Update reports the difference of the
        /// serialized values even if no setter has run.
        /// </summary>
        private PendingOperations m_PendingOperation = PendingOperations.None | PendingOperations.UpdateSum;

        [Header("Events")]
        public TypedUnityEvents.IntEvent onResultChanged = new TypedUnityEvents.IntEvent();

        // Properties
        public int a
        {
            get { return m_A; }
            set
            {
                // Assigning the value the field already holds raises no flag and therefore no
                // event.
                if (m_A != value)
                {
                    m_A = value;
                    m_PendingOperation |= PendingOperations.UpdateSum;
                }
            }
        }

        public int b
        {
            get { return m_B; }
            set
            {
                if (m_B != value)
                {
                    m_B = value;
                    m_PendingOperation |= PendingOperations.UpdateSum;
                }
            }
        }

        public int sum
        {
            get { return m_Sum; }
        }

        // Monobehaviour
        void Update()
        {
            if ((m_PendingOperation & PendingOperations.UpdateSum) != 0)
            {
                // The flag is cleared before the event is invoked, so a listener that sets a or b
                // schedules a new result for the next frame.
                m_PendingOperation &= ~PendingOperations.UpdateSum;
                // For example, a = 7 and b = 10 give -3.
                m_Sum = m_A - m_B;
                onResultChanged.Invoke(m_Sum);
            }
        }
    }
}
