/*
 * Contracts for the stores that GameState exposes: ranked scores with social-reporting state,
 * scoring sessions of recorded shots, and app uptime sessions. Each has a real implementation and
 * an Empty variant that is returned when no GameState instance exists.
 */
namespace LorriTra._GameState
{
	using System.Collections.Generic;

	public interface IScoreDB
	{
		int highScore { get; }
		int cumulatedHighScore { get; }
		int cumulatedHighScoreCount { get; }
		int lastScore { get; }
		bool isLastScoreTheHighScore { get; }
		bool hasHighScore { get; }
		bool scoreWasSentToSocialPlatform { get; }
		void SetScoreWasSentToSocialPlatform();

		int RegisterNewScore(int highScore);
		void GetOrderedScores(int numberOfItems, List<IScore> scores);
	}

	public interface IScoringSessionDB
	{
		int totalNumberOfSessions { get; }
		void RegisterShoot(string ballBarycentricZone, float x, float y, float z, string hitZone, int scoreEarned);
		void StartSession();
	}

	public interface IAppSessionDB
	{
		int totalUpTime { get; }
		void StartSession();
		void EndSession();
	}
}
