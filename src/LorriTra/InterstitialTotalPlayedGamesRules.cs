/*
 * Decides, from the total number of games played, whether an interstitial or a highscore
 * interstitial may be shown.
 */
using UnityEngine;

namespace LorriTra
{
	[CreateAssetMenu(fileName = "InterstitialTotalPlayedGamesRules", menuName = "LorriTra/Interstitial Total Played Games Rules", order = 10000)]
    public class InterstitialTotalPlayedGamesRules : ScriptableObject
    {
		[SerializeField]
		int m_NumberOfGamesBeforeFirstInterstitial = 5;
		[SerializeField]
		int m_NumberOfGamesBetweenInterstitials = 3;
		[SerializeField]
		int m_NumberOfGamesBeforeFirstHighscoreInterstitial = 4;
		
		public bool CanShowInterstitial( int totalNumberOfGames )
		{
			// Same schedule as the video rules: the first interstitial comes after the configured
			// number of games, then one every configured interval. With the defaults 5 and 3,
			// games 5, 8 and 11 pass, 7 fails, and a non-positive setting blocks every game.
			bool canShowInterstitial = m_NumberOfGamesBeforeFirstInterstitial > 0 && m_NumberOfGamesBetweenInterstitials > 0 && totalNumberOfGames >= m_NumberOfGamesBeforeFirstInterstitial && ( totalNumberOfGames - m_NumberOfGamesBeforeFirstInterstitial ) % m_NumberOfGamesBetweenInterstitials == 0;
			return canShowInterstitial;
		}
		
		public bool CanShowHighscoreInterstitial( int totalNumberOfGames )
		{
			// A threshold only, with no interval: with the default 4, every game from the fourth
			// on passes.
			bool canShowHighscoreInterstitial = totalNumberOfGames >= m_NumberOfGamesBeforeFirstHighscoreInterstitial;
            return canShowHighscoreInterstitial;
		}
    }
}
