/*
 * Forwards clicks from a UI Button, obtained through a SourceProxy in OnEnable, to its own onClick
 * event, and pushes its interactable value to that Button. Setting interactable, or enabling
 * m_SetInteractableOnAwake, raises a pending flag that Update consumes once a Button is linked.
 * The click listener is detached in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LorriTra
{
    public class ButtonProxy : MonoBehaviour
    {
        [SerializeField]
        bool m_SetInteractableOnAwake;

        private Button m_Button;

        [Header("Properties")]
        [SerializeField]
        SourceProxy m_ButtonSource = new SourceProxy();

        [Header("Events")]
        public UnityEvent onClick = new UnityEvent();

        [SerializeField]
        bool m_Interactable = true;

        public bool interactable 
        { 
            get { return m_Interactable; } 
            set { m_Interactable = value; m_PendingOperations |= PendingOperations.SetInteractable;} 
        }

        [Flags]
        enum PendingOperations
        {
            None = 1 << 0,
            SetInteractable = 1 << 1,
        }

        PendingOperations m_PendingOperations = PendingOperations.None;

        void Awake()
        {
            if (m_SetInteractableOnAwake)
            {
                m_PendingOperations |= PendingOperations.SetInteractable;
            }
        }

        void OnEnable()
        {
            m_ButtonSource.GetLink<Button>((button) => 
            {
                m_Button = button;
                // Removing before adding keeps a single subscription when OnEnable runs again
                // after a disable.
                m_Button.onClick.RemoveListener(Button_OnClick);
                m_Button.onClick.AddListener(Button_OnClick);
            });
        }

        void OnDisable()
        {
            if (m_Button != null)
            {
                m_Button.onClick.RemoveListener(Button_OnClick);
            }
        }

        void Update()
        {
            // The flag stays raised until a Button is linked, so a value set before linking is
            // applied later.
            if ((m_PendingOperations & PendingOperations.SetInteractable) != 0 && m_Button != null)
            {
                // XOR clears the bit here because the test above showed it is set.
                m_PendingOperations ^= PendingOperations.SetInteractable;
                m_Button.interactable = m_Interactable;
            }
        }

        private void Button_OnClick()
        {
            onClick.Invoke();
        }
    }
}
