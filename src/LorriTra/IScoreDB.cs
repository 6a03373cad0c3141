using System.Collections.Generic;
using _GameState = LorriTra._GameState;

namespace LorriTra
{
    /// <summary>
    /// Score history with the last score, the best score, running totals and the social platform
    /// flag.
    /// </summary>
    public interface IScoreDB
    {
        int lastScore { get; }
        int highScore { get; }
        bool isLastScoreTheHighScore { get; }
        bool hasHighScore { get; }
        /// <summary>
        /// The cumulated values are a running sum and a count of high scores.
        /// </summary>
        int cumulatedHighScore { get; }
        int cumulatedHighScoreCount { get; }
        /// <summary>
        /// Stays true once SetScoreWasSentToSocialPlatform has been called.
        /// </summary>
        bool scoreWasSentToSocialPlatform { get; }

        /// <summary>
        /// Registers a new score and returns its position in the new ranking
        /// </summary>
        int RegisterNewScore(int highScore);

        /// <summary>
        /// Fills the list passed in by the caller rather than returning a new one, so the caller
        /// decides whether to clear it first.
        /// </summary>
        void GetOrderedScores(int numberOfItems, List<_GameState.IScore> scores);
        void SetScoreWasSentToSocialPlatform();
    }
}
