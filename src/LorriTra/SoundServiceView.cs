/*
 * Plays looping music on one AudioSource and effects round-robin over a pool of sources, finding
 * clips by name in the serialized m_Audios table. Every volume or on/off setter marks the settings
 * dirty. Update saves dirty settings to PlayerPrefs once, and every frame maps the settings onto
 * the mixer's MusicVolume and SFXVolume parameters in decibels. Awake reads the mixer's starting
 * values as upper bounds and loads the saved settings. A login-state message on the bus triggers a
 * reload.
 */
using System.Linq;
using LorriTra.MessageBus;
using UnityEngine;
using UnityEngine.Audio;

namespace LorriTra
{
    public class SoundServiceView : MonoBehaviour
    {
        [System.Serializable]
        private class AudioMetadata
        {
            public AudioClip clip;
            public string name = string.Empty;
            public string tag = string.Empty;
        }



        /// <summary>
        /// Decibel level used for a zero or disabled volume.
        /// </summary>
        private const float MinVolume = -80f;

        [Header("Links")]
        [SerializeField] private AudioSource m_MusicSource;
        [SerializeField] private AudioSource[] m_SFXSources;
        [SerializeField] private AudioMixer m_GlobalMixer;

        [Header("Configuration")]
        [SerializeField] private AudioMetadata[] m_Audios = { };



        private float m_MusicVolume = 1f;
        private float m_SFXVolume = 1f;
        /// <summary>
        /// Mixer levels read in Awake and used as the top of each Lerp; they stay 0 when Awake's
        /// singleton check fails.
        /// </summary>
        private float m_MaxMusicVolume;
        private float m_MaxSFXVolume;

        private bool m_IsMusicEnabled = true;
        private bool m_IsSFXEnabled = true;

        private bool m_DoSaveInLocalStorage;

        /// <summary>
        /// Starts at -1 so the first effect uses source 0.
        /// </summary>
        private int m_LastPlayedSFXSource = -1;




        public void PlayMusic(string name)
        {
            // Names must be unique in m_Audios, because SingleOrDefault throws when two entries
            // match. An unknown name, or an entry without a clip, stops the music instead.
            var audio = m_Audios.SingleOrDefault(item => item.name == name);
            if (audio != null && audio.clip != null)
            {
                m_MusicSource.clip = audio.clip;
                m_MusicSource.Play();
                m_MusicSource.loop = true;
            }
            else
            {
                m_MusicSource.Stop();
            }
        }
            
        /// <summary>
        /// Unknown names are ignored without error.
        /// </summary>
        public void PlaySFX(string name)
        {
            var clip = GetSFX(name);

            if (clip != null)
            {
                PlaySFX(clip);
            }
        }

        public void StopMusic(string name)
        {
            var audio = m_Audios.SingleOrDefault(item => item.name == name);
            // Stops only if the named clip is the one currently loaded, so a track that has since
            // replaced it keeps playing.
            if (audio != null && audio.clip != null && m_MusicSource.clip == audio.clip)
            {
                m_MusicSource.Stop();
            }
        }

        public void StopMusic()
        {
            m_MusicSource.Stop();
        }

        /// <summary>
        /// Cycles through the pool, reusing sources in order: with three sources the indices go 0,
        /// 1, 2, 0. A reused source drops whatever it was still playing, and an empty pool makes
        /// the modulo divide by zero.
        /// </summary>
        public void PlaySFX(AudioClip clip)
        {
            m_LastPlayedSFXSource = (m_LastPlayedSFXSource + 1) % m_SFXSources.Length;
            m_SFXSources[m_LastPlayedSFXSource].clip = clip;
            m_SFXSources[m_LastPlayedSFXSource].Play();
        }

        public AudioClip GetSFX(string name)
        {
            var audio = m_Audios.SingleOrDefault(item => item.name == name);
            return audio != null && audio.clip != null ? audio.clip : null;
        }



        public float musicVolume
        {
            get
            {
                return m_MusicVolume;
            }

            // Stored as given; Mathf.Lerp in Update clamps the value to 0..1.
            set
            {
                m_MusicVolume = value;
                m_DoSaveInLocalStorage = true;
            }
        }

        public float sfxVolume
        {
            get
            {
                return m_SFXVolume;
            }

            set
            {
                m_SFXVolume = value;
                m_DoSaveInLocalStorage = true;
            }
        }

        public bool isMusicEnabled
        {
            get
            {
                return m_IsMusicEnabled;
            }

            set
            {
                m_IsMusicEnabled = value;
                m_DoSaveInLocalStorage = true;
            }
        }

        public bool isSFXEnabled
        {
            get
            {
                return m_IsSFXEnabled;
            }

            set
            {
                m_IsSFXEnabled = value;
                m_DoSaveInLocalStorage = true;
            }
        }



        private void Awake()
        {
            // Mixer bounds and saved settings are set up only when EnforceSingleInstance returns
            // true, but the bus subscription below is made in every case.
            if (SingletonUtilities.EnforceSingleInstance(this))
            {
                m_GlobalMixer.GetFloat("MusicVolume", out m_MaxMusicVolume);
                m_GlobalMixer.GetFloat("SFXVolume", out m_MaxSFXVolume);
                LoadFromLocalStorage();
            }

            SingletonServiceView<IMessageBusService, MessageBusService, MessageBusServiceView>.Instance.Service
                .GetTypedChannel<string>("LocalPlayerService.LocalPlayerLogStateChanged")
                .Subscribe(LocalPlayerLogStateChanged_OnNext);
        }

        private void Update()
        {
            if (m_DoSaveInLocalStorage)
            {
                m_DoSaveInLocalStorage = false;
                SaveToLocalStorage();
            }

            // Maps volume linearly onto decibels. With a mixer bound of 0 dB, a volume of 0.5
            // gives Lerp(-80, 0, 0.5) = -40 dB, and a disabled channel uses 0, giving -80 dB. This
            // runs every frame, so the mixer always follows the fields.
            var value = Mathf.Lerp(MinVolume, m_MaxSFXVolume, m_IsSFXEnabled? m_SFXVolume : 0f);
            m_GlobalMixer.SetFloat("SFXVolume", value);

            value = Mathf.Lerp(MinVolume, m_MaxMusicVolume, m_IsMusicEnabled? m_MusicVolume : 0f);
            m_GlobalMixer.SetFloat("MusicVolume", value);
        }

        private void OnDestroy()
        {
            SingletonServiceView<IMessageBusService, MessageBusService, MessageBusServiceView>.Instance.Service
                .GetTypedChannel<string>("LocalPlayerService.LocalPlayerLogStateChanged")
                .Unsubscribe(LocalPlayerLogStateChanged_OnNext);
        }



        /// <summary>
        /// The id is not used; the reload is handed to the scheduler's next main-thread update
        /// instead of running inside the bus callback.
        /// </summary>
        private void LocalPlayerLogStateChanged_OnNext(string localId) {
            UnitySchedulerServiceView.Service.ScheduleOnceNextUpdateOnMainThread(LoadFromLocalStorage);
        }



        private void SaveToLocalStorage() 
        {
            // Booleans are stored as 1 or 0 ints; loading treats any nonzero value as true.
            PlayerPrefs.SetFloat("SoundController.musicVolume", m_MusicVolume);
            PlayerPrefs.SetFloat("SoundController.sfxVolume", m_SFXVolume);
            PlayerPrefs.SetInt("SoundController.isMusicEnabled", m_IsMusicEnabled ? 1 :0);
            PlayerPrefs.SetInt("SoundController.isSFXEnabled", m_IsSFXEnabled ? 1 : 0);
        }
            
        private void LoadFromLocalStorage() 
        {
            // Goes through the setters, so loading also marks the settings dirty and the next
            // Update writes the same values back.
            musicVolume = PlayerPrefs.GetFloat("SoundController.musicVolume", 1f);
            sfxVolume = PlayerPrefs.GetFloat("SoundController.sfxVolume", 1f);
            isMusicEnabled = PlayerPrefs.GetInt("SoundController.isMusicEnabled", 1) != 0;
            isSFXEnabled = PlayerPrefs.GetInt("SoundController.isSFXEnabled", 1) != 0;
        }
    }
}
