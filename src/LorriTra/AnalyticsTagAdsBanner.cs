/*
 * Records a DeltaDNA "adsBanner" analytics event each time the sibling AdMobBanner raises onShow.
 * Awake caches the banner, then OnEnable and OnDisable add and remove the OnShow listener. OnShow
 * builds the event from global GameState score and session totals plus a context label picked in
 * the Inspector, and adds the current score when a LogicScoringFlowView is assigned.
 */
using System.Collections.Generic;
using DeltaDNA;
using LorriTra._GameState;
using LorriTra.FootDuel;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    [RequireComponent(typeof(AdMobBanner))]
    public class AnalyticsTagAdsBanner : MonoBehaviour
    {
        #region Internal Types
        /// <summary>
        /// Screen the banner is shown on; the value is turned into text through the mapping below.
        /// </summary>
        private enum AdsBannerContext
        {
            MainMenu, GameOver, PreGameplayLoading, GameplayPhase
        }
        #endregion // Internal Types

        #region Static Fields
        /// <summary>
        /// All four context values have a label, so the lookup in OnShow finds a key for any of
        /// them, e.g. GameOver sends "Game Over".
        /// </summary>
        private static Dictionary<AdsBannerContext, string> s_AdsBannerContextMapping = new Dictionary<AdsBannerContext, string>
        {
            { AdsBannerContext.MainMenu, "Main Menu" },
            { AdsBannerContext.PreGameplayLoading, "Pre-Gameplay Loading" },
            { AdsBannerContext.GameplayPhase, "Gameplay Phase" },
            { AdsBannerContext.GameOver, "Game Over" },
        };
        #endregion // Static Fields

        #region Serialized Fields
        [SerializeField] private AdsBannerContext m_AdsInterstitialContext = default;
        [SerializeField] private LogicScoringFlowView m_LogicScoringFlowView = default;
        #endregion // Serialized Fields

        #region Cached Fields
        private AdMobBanner m_AdMobBanner = default;
        #endregion // Cached Fields

        /// <summary>
        /// Awake runs before OnEnable, so the banner is cached before the listener is added.
        /// </summary>
        private void Awake()
        {
            this.m_AdMobBanner = this.GetComponent<AdMobBanner>();
        }

        private void OnEnable()
        {
            this.m_AdMobBanner.onShow.AddListener(this.OnShow);
        }

        /// <summary>
        /// Removing the listener keeps a later OnEnable from registering OnShow twice and recording
        /// each show twice.
        /// </summary>
        private void OnDisable()
        {
            this.m_AdMobBanner.onShow.RemoveListener(this.OnShow);
        }

        private void OnShow()
        {
            // Shows that happen before the DeltaDNA SDK has started are not recorded.
            if (!DDNA.Instance.HasStarted) return;

            GameEvent evt = new GameEvent("adsBanner")
            .AddParam("bestScore", GameState.scores.highScore)
            .AddParam("totalScore", GameState.scores.cumulatedHighScore)
            .AddParam("totalNumberScores", GameState.scores.cumulatedHighScoreCount)
            .AddParam("totalTimePlayed", GameState.appSessions.totalUpTime)
            .AddParam("totalGamePlayed", GameState.scoringSession.totalNumberOfSessions)
            .AddParam("adsBannerContext", s_AdsBannerContextMapping[this.m_AdsInterstitialContext]);

            // A missing or destroyed view tests false, so the event is sent without a score.
            if (this.m_LogicScoringFlowView)
            {
                evt = evt.AddParam("score", this.m_LogicScoringFlowView.Logic.CurrentScore);
            }

            DDNA.Instance.RecordEvent(evt);
        }
    }
}
