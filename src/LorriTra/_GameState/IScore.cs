using System;

namespace LorriTra._GameState
{
    /// <summary>
    /// Score for a thing
    /// </summary>
    public interface IScore
    {
        /// <summary>
        /// Value of the score
        /// </summary>
        int score { get; }

        /// <summary>
        /// Date at which this was last updated
        /// </summary>
        DateTime lastUpdated { get; }
    }
}
