/*
 * Compares incoming integers with a threshold and calls onReach for values at or above it and
 * onBelow for values under it. An optional activation flag string can block all input. With
 * onceInLifetime set, the component goes silent after its first reach.
 */
#pragma warning disable 0649
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    public class IntThresholdEvent : MonoBehaviour
    {
        // Attributes
        [SerializeField] private bool m_RequireActivationFlag;
        [SerializeField] private int m_Threshold;

        [Header("API")]
        [SerializeField] private bool m_OnceInLifetime = true;

        [Header("Activation Flag")]
        [SerializeField] private string m_FlagValue = string.Empty;
        
        private bool m_HasTriggered = false;

        // Events
        public TypedUnityEvents.IntEvent onBelow = new TypedUnityEvents.IntEvent();
        public TypedUnityEvents.IntEvent onReach = new TypedUnityEvents.IntEvent();

        // Properties
        public bool onceInLifetime { get { return m_OnceInLifetime; } set { m_OnceInLifetime = value; } }
        public bool requireActivationFlag { get { return m_RequireActivationFlag; } set { m_RequireActivationFlag = value; } }
        public int threshold { get { return m_Threshold; } set { m_Threshold = value; } }
        public string flagValue { get { return m_FlagValue; } set { m_FlagValue = value; } }

        // Public Methods
        public void OnNext(int value)
        {
            // With requireActivationFlag set, a flag value of exactly "0" drops the input; any
            // other string, including an empty one, lets it through.
            if (m_RequireActivationFlag && m_FlagValue.Equals("0"))
            {
                return; // Activation flag triggered
            }

            // m_HasTriggered is set but never cleared in this class. With threshold 10 and
            // onceInLifetime set, 5 calls onBelow, 10 calls onReach, and after that even 3 calls
            // nothing.
            if (!m_OnceInLifetime || !m_HasTriggered)
            {
                if (value >= m_Threshold)
                {
                    onReach.Invoke(value);
                    m_HasTriggered = true;
                }
                else
                {
                    onBelow.Invoke(value);
                }
            }
        }
    }
}
