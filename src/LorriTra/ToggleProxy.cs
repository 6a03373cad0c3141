/*
 * Relays value changes of a UI Toggle, obtained through a SourceProxy in OnEnable, through its own
 * BoolEvent, and detaches the listener in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LorriTra
{
    public class ToggleProxy : MonoBehaviour
    {
        private Toggle m_Link;

        [Header("Properties")]
        [SerializeField]
        SourceProxy m_Source = new SourceProxy();

        [Header("Events")]
        public BoolEvent onValueChanged = new BoolEvent();

        void OnEnable()
        {
            m_Source.GetLink<Toggle>((item) => 
            {
                m_Link = item;
                m_Link.onValueChanged.AddListener(Link_OnValueChanged);
            });
        }

        void OnDisable()
        {
            if (m_Link != null)
            {
                m_Link.onValueChanged.RemoveListener(Link_OnValueChanged);
            }
        }

        void Link_OnValueChanged(bool value)
        {
            onValueChanged.Invoke(value);
        }

        /// <summary>
        /// Concrete serializable subclass, since Unity serializes this event through a non-generic
        /// type.
        /// </summary>
        [Serializable]
        public class BoolEvent : UnityEngine.Events.UnityEvent<bool> {}
    }
}
