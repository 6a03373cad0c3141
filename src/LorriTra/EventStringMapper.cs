using System;
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// Maps incoming names onto output strings and re-raises them through onEvent.
    /// </summary>
    public class EventStringMapper : MonoBehaviour
    {
        /// <summary>
        /// array of mapping for the string
        /// </summary>
        [HeaderAttribute("Configuration")]
        [SerializeField] private Mapping[] m_Mappings = new Mapping[0];
        /// <summary>
        /// Event being raised by an input
        /// </summary>
        public TypedUnityEvents.StringEvent onEvent = new TypedUnityEvents.StringEvent();
        public void Trigger(string name)
        {
            for (int i = 0; i < m_Mappings.Length; i++)
            {
                // Every mapping that lists the name fires, so one name can raise several events;
                // an unlisted name raises nothing.
                if (Array.IndexOf(m_Mappings[i].keys, name) != -1)
                {
                    onEvent.Invoke(m_Mappings[i].value);
                }
            }
        }
        [Serializable]
        private class Mapping
        {
            /// <summary>
            /// the output value of the transformation
            /// </summary>
            public string value;
            public string[] keys;
        }
    }
}
