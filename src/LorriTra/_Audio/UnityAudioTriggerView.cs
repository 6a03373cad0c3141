using UnityEngine;
using LorriTra.Context;

namespace LorriTra._Audio
{
    /// <summary>
    /// A ContextInjectionView which triggers predefined audio after the first frame.
    /// </summary>
    public class UnityAudioTriggerView: ContextInjectionBase<UnityAudioTrigger>, ISerializationCallbackReceiver
    {
        [Header("Properties")]
        [SerializeField]
        string m_SFXID;

        /// <summary>
        /// Pushes the inspector id into the trigger instance after each deserialize.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_Instance.SFXID = m_SFXID;
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Start runs before this object's first frame update, so the sound plays once per
        /// activation of the view.
        /// </summary>
        void Start()
        {
            m_Instance.Trigger();
        }
    }
}
