/*
 * Wraps a UI InputField obtained through a SourceProxy, relaying its value-changed and end-edit
 * events through its own StringEvents and exposing its text. Text written before the field is
 * linked is held and applied when the link callback runs. Listeners are removed before being added
 * so repeated enables keep one subscription, and are removed in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LorriTra
{
    public class InputFieldProxy : MonoBehaviour
    {
        private InputField m_InputField;

        [Header("Properties")]
        [SerializeField]
        SourceProxy m_Source = new SourceProxy();

        [Header("Events")]
        public StringEvent onValueChange = new StringEvent();
        public StringEvent onEditEnd = new StringEvent();

        [Serializable]
        public class StringEvent : UnityEvent<string>
        {

        }

        string m_ValueToSet = string.Empty;
        /// <summary>
        /// Separate from the value so a pending empty string still overwrites the field's text when
        /// it links.
        /// </summary>
        bool m_HasAValueToSet = false;

        public string text
        {
            get
            {
                // Before linking, this returns the pending value, or an empty string if none was
                // set.
                return m_InputField != null ? m_InputField.text : m_ValueToSet;
            }
            set
            {
                if (m_InputField == null)
                {
                    m_ValueToSet = value;
                    m_HasAValueToSet = true;
                }
                else
                {
                    m_InputField.text = value;
                }
            }
        }

        void OnEnable()
        {
            m_Source.GetLink<InputField>((item) => 
            {
                m_InputField = item;
                m_InputField.onValueChanged.RemoveListener(InputField_OnValueChange);
                m_InputField.onEndEdit.RemoveListener(InputField_OnEndEdit);
                m_InputField.onValueChanged.AddListener(InputField_OnValueChange);
                m_InputField.onEndEdit.AddListener(InputField_OnEndEdit);
                // The pending value is applied once and the flag cleared, so later re-enables
                // leave edits made in the field intact.
                if (m_HasAValueToSet)
                {
                    m_InputField.text = m_ValueToSet;
                    m_HasAValueToSet = false;
                }
            });
        }

        void OnDisable()
        {
            if (m_InputField != null)
            {
                m_InputField.onValueChanged.RemoveListener(InputField_OnValueChange);
                m_InputField.onEndEdit.RemoveListener(InputField_OnEndEdit);
            }
        }

        private void InputField_OnValueChange(string value)
        {
            onValueChange.Invoke(value);
        }

        private void InputField_OnEndEdit(string value)
        {
            onEditEnd.Invoke(value);
        }
    }
}
