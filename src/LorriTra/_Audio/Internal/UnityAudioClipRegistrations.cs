using UnityEngine;

namespace LorriTra._Audio.Internal
{
    using System;
    using System.Collections.Generic;
    using LorriTra.Context;

    /// <summary>
    /// A Unity specific implementation of the IAudioClipRegistrations. Stores all the AudioClips that should be registered with the Unity audio service.
    /// </summary>
    public class UnityAudioClipRegistrations : IContextHandler, IDisposable
    {
        public Dictionary<string, AudioClip> Clips { get; set; }

        [Inject] IAudioService Audio { get; set; }

        /// <summary>
        /// Implementing the method allows the object to be called when the context has been applied.
        /// </summary>
        public void OnContextComplete()
        {
            // Registration only works on the Unity implementation; any other injected
            // IAudioService makes this a no-op.
            UnityAudioService audioService = Audio as UnityAudioService;

            if(audioService == null)
            {
                return;
            }

            if(Clips != null)
            {
                foreach(KeyValuePair<string, AudioClip> kvp in Clips)
                {
                    audioService.RegisterAudioClip(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Mirrors OnContextComplete by unregistering every id it registered. It depends on the
        /// Audio service still being injected when the view is destroyed.
        /// </summary>
        public void Dispose()
        {
            UnityAudioService audioService = Audio as UnityAudioService;

            if(audioService == null)
            {
                return;
            }

            if(Clips != null)
            {
                foreach(KeyValuePair<string, AudioClip> kvp in Clips)
                {
                    audioService.UnregisterAudioClip(kvp.Key);
                }
            }
        }
    }
}
