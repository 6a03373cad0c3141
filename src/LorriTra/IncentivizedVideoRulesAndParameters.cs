/*
 * Configures when a rewarded video may be offered, counted in games played, and how many lives it
 * grants.
 */
using UnityEngine;
namespace LorriTra
{
	[CreateAssetMenu(fileName = "IncentivizedVideoRulesAndParameters", menuName = "LorriTra/Incentivized Video Rules And Parameters", order = 10000)]
    public class IncentivizedVideoRulesAndParameters : ScriptableObject
    {
		[SerializeField]
		int m_NumberOfGamesBeforeFirstVideo = 5;
		[SerializeField]
		int m_NumberOfGamesBetweenVideos = 3;
		[SerializeField]
		int m_NumberOfLivesGranted = 3;
		
		public int numberOfLivesGranted { get { return m_NumberOfLivesGranted; } }
		
		public bool CanShowVideo(int totalNumberOfGames)
		{
			// Both settings must be positive; the short-circuit also keeps the modulo from
			// dividing by zero. With the defaults 5 and 3, games 5, 8 and 11 pass, while 4 and 6
			// fail.
			bool canShowVideo = m_NumberOfGamesBeforeFirstVideo > 0 && m_NumberOfGamesBetweenVideos > 0 && totalNumberOfGames >= m_NumberOfGamesBeforeFirstVideo && (totalNumberOfGames - m_NumberOfGamesBeforeFirstVideo) % m_NumberOfGamesBetweenVideos == 0;
			return canShowVideo;
		}
    }
}
