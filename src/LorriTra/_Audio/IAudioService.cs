using UnityEngine;

namespace LorriTra._Audio
{
    /// <summary>
    /// Audio Service provides a mean to play a sound and music in the game
    /// </summary>
    public interface IAudioService
    {
        /// <summary>
        /// Mute applies to both music and sounds.
        /// </summary>
        bool muteEnabled { get; set; }

        /// <summary>
        /// Plays the selected background music with an optional cross fade duration
        /// </summary>
        void PlayMusic(string id, int crossFadeDuration = 0);

        /// <summary>
        /// Plays a sound with the given identifier
        /// </summary>
        void PlaySound(string id);

        /// <summary>
        /// Stops the music
        /// </summary>
        void StopMusic();
    }
}
