/*
 * Shows the last and best scores from GameState on every bound score display and passes the
 * high-score flag to the mapping. It then loads the last session's scoring data asynchronously to
 * set per-zone hit fractions and add one ball position per round. Mapping must be assigned before
 * Initialize, since every step reads it. Initialize adds a skip-button listener that Dispose
 * removes.
 */
using System;
using System.Collections.Generic;
using LorriTra._GameState;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTra.FootDuel
{
	/// <summary>
	/// Defines the needed bindings for the scoring display.
	/// </summary>
	public interface ILogicScoringDisplay : ILogic, IDisposable
	{
		IMappingScoringDisplay Mapping
		{
			get;
			set;
		}

		/// <summary>
		/// Forwards to the mapping; ball positions are only added in the load callback of
		/// Initialize, so a call before that load completes acts on whatever positions were added
		/// so far.
		/// </summary>
		void AnimateBalls ();
	}

	/// <summary>
	/// Logic for the scoring display.
	/// </summary>
	public class LogicScoringDisplay : ILogicScoringDisplay
    {
        public IMappingScoringDisplay Mapping { get; set; }

		#region Implementation

        public void AnimateBalls()
        {
            this.Mapping.AnimateBallPositions();
        }

		public void Initialize ()
		{
			int score = GameState.scores.lastScore;
			int highScore = GameState.scores.highScore;
			bool isLastScoreTheHighScore = GameState.scores.isLastScoreTheHighScore;

			if (this.Mapping.ScoreDisplays != null)
			{
				for (int i=0;i<this.Mapping.ScoreDisplays.Length;i++)
				{
					this.Mapping.ScoreDisplays[i].value = score;
					this.Mapping.ScoreDisplays[i].UpdateDisplay();
				}
			}

			if (this.Mapping.HighScoreDisplays != null)
			{
				for (int i=0;i<this.Mapping.HighScoreDisplays.Length;i++)
				{
					this.Mapping.HighScoreDisplays[i].value = highScore;
					this.Mapping.HighScoreDisplays[i].UpdateDisplay();
				}
			}

			this.Mapping.SetIsLastScoreTheHighScore(isLastScoreTheHighScore);

			//Zone stats
			DocumentDB.LoadAsync<ScoringSessionModel> ("LastSessionScoringData").Then (delegate(ScoringSessionModel model) {
				// Runs when the load completes; a model without rounds leaves zone statistics and
				// ball positions untouched.
				if (model.rounds != null)
				{
					Dictionary<string, int> zones = new Dictionary<string, int>();
					for (int i=0;i<model.rounds.Count;i++)
					{
						if (!string.IsNullOrEmpty( model.rounds[ i ].hitZone ))
						{
							if (zones.ContainsKey( model.rounds[ i ].hitZone ))
								zones[ model.rounds[ i ].hitZone ] += 1;
							else
								zones[ model.rounds[ i ].hitZone ] = 1;
						}
					}
					
					// Each hit counts as a fraction of all rounds, including rounds with no hit
					// zone: with 4 rounds and zone hits A, A, A the statistic for A is 3 × 0.25 =
					// 0.75. With zero rounds the dictionary is empty, so the infinite weight is
					// never used.
					float zoneWeight = 1/(float)model.rounds.Count;
					
					foreach (KeyValuePair<string, int> kvp in zones)
					{
						Mapping.SetHitZoneStatistic(kvp.Key, kvp.Value * zoneWeight);
					}

					for (int i=0;i<model.rounds.Count;i++)
					{
						this.Mapping.AddBallPosition(
							model.rounds[i].ballBarycentricRegionName, 
							new Vector3(
								model.rounds[i].ballBarycentricX, 
								model.rounds[i].ballBarycentricY, 
								model.rounds[i].ballBarycentricZ)
							);
					}
				}
			});

			if (this.Mapping.SkipButton != null)
			{
				this.Mapping.SkipButton.onClick.AddListener (new UnityEngine.Events.UnityAction (this.SkipButton_OnClick));
			}
		}

		public void Dispose ()
		{
			if (this.Mapping.SkipButton != null)
			{
				// A new delegate for the same method on the same instance compares equal to the
				// one added in Initialize, so this removes that listener.
				this.Mapping.SkipButton.onClick.RemoveListener (new UnityEngine.Events.UnityAction (this.SkipButton_OnClick));
			}
		}

		#endregion

		private void SkipButton_OnClick ()
		{
			this.Mapping.SetUseFastBallDelay();
		}
	}
}
