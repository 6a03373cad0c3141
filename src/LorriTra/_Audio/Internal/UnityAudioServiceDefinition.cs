using UnityEngine;
using UnityEngine.Audio;
using LorriTra.Context;

namespace LorriTra._Audio.Internal
{
    /// <summary>
    /// Sets up and registers an instance of the UnityAudioService.
    /// </summary>
    public class UnityAudioServiceDefinition : ContextDefinitionBase<UnityAudioService, IAudioService>, ISerializationCallbackReceiver
    {
        /// <summary>
        /// The main audio mixer.
        /// </summary>
        [Header("Mixer")]
        [SerializeField]
        AudioMixer m_MainAudioMixer;

        /// <summary>
        /// The audio sources available to the service.
        /// This is how we serialize an array of AudioSources that we inject.
        /// </summary>
        [Header("Audio Sources")]
        [SerializeField]
        AudioSource[] m_Sources = new AudioSource[0];

        /// <summary>
        /// The music audio source.
        /// </summary>
        [SerializeField]
        AudioSource[] m_MusicAudioSource = new AudioSource[0];

        /// <summary>
        /// Copies the inspector values into the service instance after every deserialize, so editor
        /// edits reach the runtime instance before Start.
        /// </summary>
        public void OnAfterDeserialize()
        {
            m_Instance.DebugObject = this;
            m_Instance.AvailableAudioSource = m_Sources;
            m_Instance.MusicAudioSource = m_MusicAudioSource;
            m_Instance.MainAudioMixer = m_MainAudioMixer;
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// The service's startup work runs as a coroutine on this MonoBehaviour, so it stops if
        /// this object is disabled or destroyed.
        /// </summary>
        void Start()
        {
            StartCoroutine(m_Instance.OnStartCoroutine());
        }
    }
}
