/*
 * Plays sounds and music through Unity AudioSources, looking clips up by string id in a registry
 * filled through RegisterAudioClip. Sound effects rotate through AvailableAudioSource. Music
 * alternates between MusicAudioSource entries, with a cross-fade run through Scheduler. Muting
 * drives the mixer's "MasterVolume" parameter, and OnStartCoroutine keeps re-applying it until the
 * mixer reports the expected value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LorriTra._Audio.Internal
{
    public class UnityAudioService : IAudioService
    {
        // Attributes
        private bool m_MuteEnabled;
        /// <summary>
        /// Index of the music source that currently plays; it starts at 0.
        /// </summary>
        private int m_PrimaryMusicAudioSourceIndex;
        private Dictionary<string, AudioClip> m_UnityAudioClips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Starts at -1 so the first PlaySound uses index 0; with three sources the order is 0, 1,
        /// 2, 0.
        /// </summary>
        private int m_LastAudioSourceUsed = -1;

        // Properties
        public AudioSource[] AvailableAudioSource { get; set; }
        public AudioSource[] MusicAudioSource { get; set; }
        public AudioMixer MainAudioMixer { get; set; }
        public object DebugObject { get; set; }
        public Dictionary<string, AudioClip> DebugRegisteredAudioClips { get { return m_UnityAudioClips; } }
        public bool muteEnabled
        {
            get { return m_MuteEnabled; }
            set
            {
                m_MuteEnabled = value;
                if (MainAudioMixer)
                {
                    // -80 dB silences the mix and 0 dB leaves it unchanged. Without a mixer
                    // nothing happens, and the mixer must expose a parameter under this name.
                    MainAudioMixer.SetFloat("MasterVolume", value ? -80f : 0f);
                }
            }
        }

        public IEnumerator OnStartCoroutine()
        {
            if (!MainAudioMixer)
            {
                yield break;
            }

            bool initialValueIsSet = false;
            int mandatoryFrameLeft = 1;
            do
            {
                float expected = muteEnabled ? -80f : 0f;
                float actual = 0f;
                MainAudioMixer.SetFloat("MasterVolume", expected);
                initialValueIsSet = MainAudioMixer.GetFloat("MasterVolume", out actual);
                // A read-back that succeeds and matches counts only from its second occurrence,
                // because mandatoryFrameLeft goes 1, 0, -1. The loop therefore runs at least two
                // frames and retries every frame until then. muteEnabled is read again on each
                // pass, so a change made during startup is honoured.
                initialValueIsSet = initialValueIsSet && expected == actual && --mandatoryFrameLeft < 0;

                yield return new WaitForEndOfFrame();
            } while (!initialValueIsSet);
        }

        // Public Methods
        public void StopMusic()
        {
            if (MusicAudioSource != null)
            {
                for (int i = 0; i < MusicAudioSource.Length; ++i)
                {
                    MusicAudioSource[i].Stop();
                }
            }
        }

        public void PlayMusic(string id, int crossFadeDuration)
        {
            // Alternation needs at least two sources; with fewer, no music plays.
            if (MusicAudioSource == null || MusicAudioSource.Length < 2)
            {
                return; // No source no music
            }

            // An unknown id leaves the new source without a clip, so the cross-fade only fades the
            // old music out.
            var clip = m_UnityAudioClips != null && m_UnityAudioClips.ContainsKey(id) ? m_UnityAudioClips[id] : null;

            AudioSource previousSource = MusicAudioSource[m_PrimaryMusicAudioSourceIndex];
            // With two sources the roles swap on each call, 0 to 1 and then 1 to 0; with three
            // sources they cycle 0, 1, 2.
            m_PrimaryMusicAudioSourceIndex = (m_PrimaryMusicAudioSourceIndex + 1) % MusicAudioSource.Length;
            AudioSource newSource = MusicAudioSource[m_PrimaryMusicAudioSourceIndex];

            newSource.clip = clip;
            newSource.volume = 0f;
            newSource.Play();

            Scheduler.StartCoroutine(CrossFadeSources(previousSource, newSource, crossFadeDuration));
        }

        public void PlaySound(string id)
        {
            if (string.IsNullOrEmpty(id) || m_UnityAudioClips == null || !m_UnityAudioClips.ContainsKey(id))
            {
                return; // Invalid id, no clip
            }
            if (AvailableAudioSource == null || AvailableAudioSource.Length == 0)
            {
                return; // Nothing to play the sound
            }

            AudioClip clip = m_UnityAudioClips[id];
            // A source still playing an earlier sound is restarted with the new clip when the
            // rotation reaches it.
            m_LastAudioSourceUsed = (m_LastAudioSourceUsed + 1) % AvailableAudioSource.Length;
            AudioSource audioSource = AvailableAudioSource[m_LastAudioSourceUsed];
            audioSource.clip = clip;
            audioSource.Play();
        }

        // Internal Methods
        internal void RegisterAudioClip(string id, AudioClip clip)
        {
            if (string.IsNullOrEmpty(id))
            {
                return; // Invalid id
            }
            if (clip == null)
            {
                return; // Invalid clip
            }

            if (m_UnityAudioClips.ContainsKey(id))
            {
                // Already registered and is ok
            }
            // Registering an id that already exists replaces its clip.
            m_UnityAudioClips[id] = clip;
        }

        internal void UnregisterAudioClip(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return; // Invalid id
            }
            if (!m_UnityAudioClips.ContainsKey(id))
            {
                // Not registered, nothing to remove
                return;
            }
            m_UnityAudioClips.Remove(id);
        }

        // Helpers
        private IEnumerator CrossFadeSources(AudioSource firstSource, AudioSource secondSource, int duration)
        {
            if (firstSource == null || secondSource == null)
            {
                yield break;
            }

            // A zero or negative duration switches the sources instantly.
            if (duration <= 0)
            {
                firstSource.volume = 0f;
                firstSource.Stop();
                secondSource.volume = 1f;
                yield break;
            }

            // The duration is in milliseconds: 500 puts the end half a second after now and makes
            // _1_duration equal to 2.
            float endDate = Clock.time + duration * 0.001f;
            float _1_duration = 1f / (duration * 0.001f);
            while (firstSource != null && secondSource != null && Clock.time < endDate)
            {
                // The fade is linear: 0.2 s into a 500 ms fade, delta is 0.3 * 2 = 0.6, so the old
                // source plays at volume 0.6 and the new one at 0.4.
                float delta = (endDate - Clock.time) * _1_duration;
                firstSource.volume = delta;
                secondSource.volume = 1 - delta;
                yield return new WaitForEndOfFrame();
            }
            // The loop can end before the last frame sets the volumes exactly, so the new source
            // is set to full here.
            secondSource.volume = 1f;
            firstSource.Stop();
        }
    }
}
