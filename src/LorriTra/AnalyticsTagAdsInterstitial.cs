/*
 * Sends a DeltaDNA "adsInterstitial" event whenever the AdMobInterstitial on the same object fires
 * onShow. The listener is hooked up only while the component is enabled, using the reference
 * cached in Awake. The event carries lifetime score and play totals from GameState, a Main Menu or
 * Game Over label, and the live score when a scoring view is linked.
 */
using System.Collections.Generic;
using DeltaDNA;
using LorriTra._GameState;
using LorriTra.FootDuel;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
    [RequireComponent(typeof(AdMobInterstitial))]
    public class AnalyticsTagAdsInterstitial : MonoBehaviour
    {
        #region Internal Types
        /// <summary>
        /// Only two contexts exist here, and both appear in the label table below.
        /// </summary>
        private enum AdsInterstitialContext
        {
            MainMenu, GameOver
        }
        #endregion // Internal Types

        #region Static Fields
        private static Dictionary<AdsInterstitialContext, string> s_AdsInterstitialContextMapping = new Dictionary<AdsInterstitialContext, string>
        {
            { AdsInterstitialContext.MainMenu, "Main Menu" },
            { AdsInterstitialContext.GameOver, "Game Over" },
        };
        #endregion // Static Fields

        #region Serialized Fields
        [SerializeField] private AdsInterstitialContext m_AdsInterstitialContext = default;
        [SerializeField] private LogicScoringFlowView m_LogicScoringFlowView = default;
        #endregion // Serialized Fields

        #region Cached Fields
        private AdMobInterstitial m_AdMobInterstitial = default;
        #endregion // Cached Fields

        /// <summary>
        /// RequireComponent makes sure an AdMobInterstitial sits beside this component, so this
        /// lookup has something to return.
        /// </summary>
        private void Awake()
        {
            this.m_AdMobInterstitial = this.GetComponent<AdMobInterstitial>();
        }

        private void OnEnable()
        {
            this.m_AdMobInterstitial.onShow.AddListener(this.OnShow);
        }

        /// <summary>
        /// Unsubscribing on disable keeps a re-enabled component from holding two OnShow listeners.
        /// </summary>
        private void OnDisable()
        {
            this.m_AdMobInterstitial.onShow.RemoveListener(this.OnShow);
        }

        private void OnShow()
        {
            // Nothing is recorded until the DeltaDNA SDK reports it has started.
            if (!DDNA.Instance.HasStarted) return;

            GameEvent evt = new GameEvent("adsInterstitial")
            .AddParam("bestScore", GameState.scores.highScore)
            .AddParam("totalScore", GameState.scores.cumulatedHighScore)
            .AddParam("totalNumberScores", GameState.scores.cumulatedHighScoreCount)
            .AddParam("totalTimePlayed", GameState.appSessions.totalUpTime)
            .AddParam("totalGamePlayed", GameState.scoringSession.totalNumberOfSessions)
            .AddParam("adsInterstitialContext", s_AdsInterstitialContextMapping[this.m_AdsInterstitialContext]);

            // The score parameter is added only when a view is linked and still alive.
            if (this.m_LogicScoringFlowView)
            {
                evt = evt.AddParam("score", this.m_LogicScoringFlowView.Logic.CurrentScore);
            }

            DDNA.Instance.RecordEvent(evt);
        }
    }
}
