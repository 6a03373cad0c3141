/*
 * Sends an input field's current text to the listeners of a string event each time Trigger is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;
using static LorriTra.TypedUnityEvents;

namespace LorriTra.UI
{
    public class StringEventFromInputField : MonoBehaviour
    {    
        [Header("Injections")]

        [SerializeField]
        private InputField m_SourceInputField = null;

        [Header("Events")]

        public StringEvent onGet = new StringEvent();

        public void Trigger()
        {
            // The text is read when Trigger runs, not on each edit.
            onGet.Invoke(m_SourceInputField.text);
        }
    }
}
