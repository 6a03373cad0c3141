/*
 * Forwards every sound call and property to the SoundServiceView held in the inherited Link and
 * checks Link for null each time. Callers such as SoundState can therefore hold this object even
 * when no sound service is linked.
 */
using UnityEngine;

namespace LorriTra
{
    public class SoundServiceProxy : ProxyBase<SoundServiceView>
    {
        public void PlayMusic(string name)
        {
            if (Link != null)
                Link.PlayMusic(name);
        }

        public void PlaySFX(string name)
        {
            if (Link != null)
                Link.PlaySFX(name);
        }

        public void StopMusic(string name)
        {
            if (Link != null)
                Link.StopMusic(name);
        }

        public void StopMusic()
        {
            if (Link != null)
                Link.StopMusic();
        }

        public void PlaySFX(AudioClip clip)
        {
            if (Link != null)
                Link.PlaySFX(clip);
        }

        /// <summary>
        /// Returns null without a Link, the same result as an unknown name on the service.
        /// </summary>
        public AudioClip GetSFX(string name)
        {
            return Link != null ? Link.GetSFX(name) : null;
        }



        public float musicVolume
        {
            get
            {
                // Without a Link the volume reads as 0, not the service's default of 1, and writes
                // are dropped.
                return Link != null ? Link.musicVolume : 0f;
            }

            set
            {
                if (Link != null)
                    Link.musicVolume = value;
            }
        }

        public float sfxVolume
        {
            get
            {
                return Link != null ? Link.sfxVolume : 0f;
            }

            set
            {
                if (Link != null)
                    Link.sfxVolume = value;
            }
        }

        public bool isMusicEnabled
        {
            get
            {
                // Without a Link both switches read as off.
                return Link != null ? Link.isMusicEnabled : false;
            }

            set
            {
                if (Link != null)
                    Link.isMusicEnabled = value;
            }
        }

        public bool isSFXEnabled
        {
            get
            {
                return Link != null ? Link.isSFXEnabled : false;
            }

            set
            {
                if (Link != null)
                    Link.isSFXEnabled = value;
            }
        }
    }
}
