using UnityEngine;

namespace LorriTra._Clock.Internal
{
    /// <summary>
    /// A Unity specific implementation of the IClock.
    /// </summary>
    public class UnityClock : IClock
    {
        /// <summary>
        /// Scaled time, so both values stop advancing while Time.timeScale is 0.
        /// </summary>
        public float time { get { return Time.time; } }
        public float deltaTime { get { return Time.deltaTime; } }
    }
}
