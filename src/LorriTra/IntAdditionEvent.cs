/*
 * Keeps two integers and publishes their sum through onSumChanged, but does the addition in Update
 * rather than in the setters. The setters and the increment and decrement helpers only mark the
 * sum stale. The next Update recomputes it and raises the event once, so several changes in one
 * frame give one notification.
 */
using System;
using UnityEngine;

namespace LorriTra
{
    public class IntAdditionEvent : MonoBehaviour
    {
        [Flags] private enum PendingOperations
        {
            None = 1 << 0,
            UpdateSum = 1 << 1
        }
        [Header("Properties")]
        [SerializeField] private int m_A;
        [SerializeField] private int m_B;

        private int m_Sum;



        [Header("Events")]
        public TypedUnityEvents.IntEvent onSumChanged = new TypedUnityEvents.IntEvent();



        public int a
        {
            get
            {
                return m_A;
            }

            set
            {
                // Assigning the current value leaves the flag alone, so no event fires.
                if (m_A != value) {
                    m_A = value;
                    m_PendingOperation |= PendingOperations.UpdateSum;
                }
            }
        }

        public int b
        {
            get
            {
                return m_B;
            }

            set
            {
                if (m_B != value) {
                    m_B = value;
                    m_PendingOperation |= PendingOperations.UpdateSum;
                }
            }
        }


        public void IncrementA()
        {
            a++;
        }

        public void IncrementB()
        {
            b++;
        }

        public void DecrementA()
        {
            a--;
        }

        /// <summary>
        /// Writes the field directly, skipping the setter, so sum and onSumChanged keep the old
        /// value until a later change through a or b marks the sum stale.
        /// </summary>
        public void DecrementANoTrigger()
        {
            m_A--;
        }

        public void DecrementB()
        {
            b--;
        }


        public int sum { get { return m_Sum; } }



        /// <summary>
        /// Starts with UpdateSum set, so the first Update publishes the serialized A plus B even if
        /// nothing was assigned.
        /// </summary>
        private PendingOperations m_PendingOperation = PendingOperations.None | PendingOperations.UpdateSum;



        private void Update()
        {
            if ((m_PendingOperation & PendingOperations.UpdateSum) != 0)
            {
                // Cleared before invoking, so a listener that changes a or b sets the flag again
                // and gets a fresh sum next frame.
                m_PendingOperation &= ~PendingOperations.UpdateSum;
                m_Sum = m_A + m_B;
                onSumChanged.Invoke(m_Sum);
            }
        }
    }
}
