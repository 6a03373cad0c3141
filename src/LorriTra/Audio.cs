using RSG;
using LorriTra.Context;
using LorriTra._Audio;

namespace LorriTra
{
    public static class Audio
    {
        /// <summary>
        /// The singleton instance of the Audio.
        /// </summary>
        static IAudioService s_Instance = null;
        /// <summary>
        /// Keeps the mute choice made before any service is registered, so it can be handed over
        /// once one resolves.
        /// </summary>
        static bool s_MuteEnabled = false;
        
        /// <summary>
        /// Static property that forward to the 'muteEnabled' property of the Audio singleton.
        /// </summary>
        internal static bool muteEnabled { get { return IsAvailable ? s_Instance.muteEnabled : s_MuteEnabled; } set { s_MuteEnabled = value; if(IsAvailable) s_Instance.muteEnabled = value; } }

        /// <summary>
        /// Resolution is lazy and cached: once a service is found it is kept even if it is
        /// unregistered later. While none is found, every call asks the default context again.
        /// </summary>
        public static bool IsAvailable { get {
            if(s_Instance == null) { // early out if you previously discovered a non null value
                s_Instance = ContextService.Default.ResolveFirst<IAudioService>();
                // Hands the stored mute setting to the new service so a choice made before it
                // existed is not lost.
                if(s_Instance != null) s_Instance.muteEnabled = s_MuteEnabled; // sync state with actual value that will now be inherited
            }
            return s_Instance != null;
        } }

        /// <summary>
        /// Static method that forward to the 'PlayMusic' method of the singleton Audio instance.
        /// Plays the music track or tracks assigned to the 'musicId' property of this component.
        /// If the clip is already being played, it will play the next track assigned to the 'musicId' (if there is one).
        /// If the end of the list is reached, we will loop from the start.
        /// </summary>
        /// <param name="id">The ID of the music to play.</param>
        /// <param name="crossFadeDuration">The duration of the crossfade should the track have changed.</param>
        public static void PlayMusic(string id, int crossFadeDuration = 0)
        {
            // All forwarding calls become silent no-ops while no audio service is registered.
            if(IsAvailable) s_Instance.PlayMusic(id, crossFadeDuration);
        }

        /// <summary>
        /// Static method that forward to the 'PlaySound' method of the singleton Audio instance.
        /// Plays the sfx track or tracks assigned that have been assigned to the 'sfxId' property of this component.
        /// If the clip is already being played, it will play the next track assigned to the 'sfxId' (if there is one).
        /// If the end of the list is reached, we will loop from the start. 
        /// </summary>
        /// <param name="id">The ID of the sound clip to play.</param>
        public static void PlaySound(string id)
        {
            if(IsAvailable) s_Instance.PlaySound(id);
        }

        /// <summary>
        /// Static method that forward to the 'StopMusic' method of the singleton Audio instance.
        /// Stops the music clip that is currently being played.
        /// </summary>
        public static void StopMusic()
        {
            if(IsAvailable) s_Instance.StopMusic();
        }
    }
}
