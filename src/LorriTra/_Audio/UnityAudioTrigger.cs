using UnityEngine;

namespace LorriTra._Audio
{
    /// <summary>
    /// A class triggers predefined audio. Make visible to the scene via ContextInjectionView.
    /// </summary>
    public class UnityAudioTrigger
    {
        public string SFXID { get; set; }

        /// <summary>
        /// Plays the sound under SFXID; nothing happens while no audio service is available.
        /// </summary>
        public void Trigger()
        {
            Audio.PlaySound(SFXID);
        }
    }
}
