/*
 * Holds the inspector settings of a LogicScoringFlow and pushes them into that logic each time
 * Unity deserializes this component. On the way it turns the score-rule array into a dictionary
 * keyed by trigger name and casts the mapping to IMappingScoringFlow. Before serialization it
 * copies a subset of the logic's values back, so runtime changes to those values appear in the
 * inspector. As a context object definition it offers the logic under m_ObjectName, registered as
 * ILogicScoringFlow.
 */
using System;
using LorriTra;
using LorriTra.FootDuel;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.FootDuel
{	
	public class LogicScoringFlowView : LogicViewBase<LogicScoringFlow>, ISerializationCallbackReceiver, IContextObjectDefinition, IContextObjectInjection
	{
		/// <summary>
		/// Difficulty, score and lives values travel both ways: into the logic after
		/// deserialization and back from it before serialization.
		/// </summary>
		[Header ("Properties"), SerializeField]
		private int m_StartDifficulty;
		[SerializeField]
		private int m_CurrentDifficulty;
		[SerializeField]
		private int m_DifficultyUpOnScore;
		[SerializeField]
		private int m_DifficultyDownOnMiss;
		[SerializeField]
		private int m_ScorePerGoal;
		[SerializeField]
		private int m_CurrentScore;
		[SerializeField]
		private int m_StartScore;
		/// <summary>
		/// Pushed into the logic only; OnBeforeSerialize does not read MaxLives back, so this field
		/// keeps its inspector value.
		/// </summary>
		[SerializeField]
		private int m_MaxLives;
		[SerializeField]
		private int m_StartLives;
		[SerializeField]
		private int m_CurrentLives;
		[SerializeField]
		private int m_ShootTimeout;
		/// <summary>
		/// Like m_MaxLives, only pushed into the logic.
		/// </summary>
		[SerializeField]
		private bool m_UseShootTimeout;
		[SerializeField]
		private int m_UpdateRectDelay;
		[SerializeField]
		private int m_AfterShootTimeout;
		[SerializeField]
		private int m_DelayAfterEndConditions;
		[SerializeField]
		private string[] m_MissTriggerTags;
		[SerializeField]
		private string[] m_ScoreTriggerTags;
		[SerializeField]
		private string m_ShootFXID;
		[SerializeField]
		private string m_GameOverURL;
		
		/// <summary>
		/// Cast to IMappingScoringFlow after deserialization, so an assigned mapping must implement
		/// that interface or the cast throws InvalidCastException; an unassigned one passes through
		/// as null.
		/// </summary>
		[Header ("Mapping"), SerializeField]
		private MappingBase m_Mapping;
		
		[Header ("Context"), SerializeField]
		private string m_ObjectName = "Default";
		/// <summary>
		/// Passed to the logic as its ContextLookupId; not copied back.
		/// </summary>
		[SerializeField]
		private string m_ContextLookupId = "Default";
		
		[Header ("Camera"), SerializeField]
		private string m_BeforeShootBehaviourName = "BeforeShoot";
		[SerializeField]
		private string m_AfterShootBehaviourName = "AfterShoot";
		[SerializeField]
		private string m_ShakeBehaviourName = "Shake";
		[SerializeField]
		private int m_CameraBehaviourCrossFadeDuration;
		
		/// <summary>
		/// Defaults to 1000 and is pushed into the logic's FXCoolDownDuration; not copied back.
		/// </summary>
		[Header ("FX"), SerializeField]
		private int m_FXCoolDownDuration = 1000;
		[SerializeField]
		private string m_ShootMissedFXID;
		[SerializeField]
		private string m_ShootScoredFXID;
		[SerializeField]
		private string m_ShootSFXID;
		[SerializeField]
		private string m_BarCollisionSFXID;
		[SerializeField]
		private string m_MissSFXID;
		[SerializeField]
		private string m_TimeoutSFXID;
		[SerializeField]
		private string m_BallPlayerCollisionSFXID;
		[SerializeField]
		private string m_GoalVFXTransformReferenceID;
		[SerializeField]
		private string m_LastLiveVFX;
		[SerializeField]
		private string m_SavedByGoalKeeperVFX;

		[Header ("Audio"), SerializeField]
		private string m_BackgroundMusicID;
		[SerializeField]
		private int m_BackgroundMusicCrossFadeDuration;

		/// <summary>
		/// When unassigned, the logic's resolver is explicitly set to null rather than left as it
		/// was.
		/// </summary>
		[Header ("Barycentric Projection"), SerializeField]
		private LorriTra.Math.UnityWorld2DBarycentricRegionResolverView m_UnityWorld2DBarycentricRegionResolverView;

		/// <summary>
		/// Unity does not serialize dictionaries, so score rules are kept as an array of
		/// trigger-name and rule pairs and rebuilt into the logic's ScoreRules dictionary.
		/// </summary>
		[Header ("Score Rules"), SerializeField]
		private _ScoreRules[] m_ScoreRules = new _ScoreRules[0];

		[Header ("AdMob"), SerializeField]
		private Banner m_AdMobBanner;
		[SerializeField]
		private InterstitialTotalPlayedGamesRules m_InterstitialDisplayRules;
		[SerializeField]
		private Interstitial m_Interstitial;

		[Header ("AdTrial"), SerializeField]
		private IncentivizedVideo m_IncentivizedVideo;
		/// <summary>
		/// Assigned to the logic as IncentivizedVideoBackup, alongside the primary
		/// m_IncentivizedVideo.
		/// </summary>
		[SerializeField, Header ("HeyZap")]
		private IncentivizedVideo m_IncentivizedVideoBackup;
		[SerializeField]
		private IncentivizedVideoRulesAndParameters m_IncentivizedVideoRulesAndParameters;

		[Header ("Continue"), SerializeField]
		private Animator m_ContinueScreenAnimator;
		[SerializeField]
		private string m_ContinueScreenAnimatorPropertyName = "Show";
		[SerializeField]
		private Animator m_ContinueCountdownAnimator;
		[SerializeField]
		private string m_ContinueCountdownAnimatorPropertyName;
		[SerializeField]
		private ContinueCountdown m_ContinueCountdownTimer;

		#region Implementation

		public string ObjectName {
			get {
				return this.m_ObjectName;
			}
		}

		/// <summary>
		/// The logic is registered under the interface type, the same type LogicScoringFlowBooter
		/// declares for its injected Flow.
		/// </summary>
		public Type RegisteringType {
			get {
				return typeof(ILogicScoringFlow);
			}
		}

		/// <summary>
		/// The registered object is the logic instance itself, so the context and this view share
		/// one object.
		/// </summary>
		public object Instance {
			get {
				return this.Logic;
			}
		}

		[System.Serializable]
		private struct _ScoreRules 
		{
			public string triggerName;
			public LogicScoringFlow._ScoreTriggerRules rule;
		}

		#endregion
		
		#region ISerializationCallbackReceiver implementation
		
		/// <summary>
		/// Unity calls this after loading serialized data; Logic is used without a null check, so
		/// it must already exist here.
		/// </summary>
		public void OnAfterDeserialize ()
		{
			this.Logic.ContextLookupId = this.m_ContextLookupId;
			this.Logic.StartDifficulty = this.m_StartDifficulty;
			this.Logic.CurrentDifficulty = this.m_CurrentDifficulty;
			this.Logic.DifficultyUpOnScore = this.m_DifficultyUpOnScore;
			this.Logic.DifficultyDownOnMiss = this.m_DifficultyDownOnMiss;
			this.Logic.ScorePerGoal = this.m_ScorePerGoal;
			this.Logic.CurrentScore = this.m_CurrentScore;
			this.Logic.StartScore = this.m_StartScore;
			this.Logic.MaxLives = this.m_MaxLives;
			this.Logic.StartLives = this.m_StartLives;
			this.Logic.CurrentLives = this.m_CurrentLives;
			this.Logic.ShootTimeout = this.m_ShootTimeout;
			this.Logic.UseShootTimeout = this.m_UseShootTimeout;
			this.Logic.UpdateRectDelay = this.m_UpdateRectDelay;
			this.Logic.AfterShootTimeout = this.m_AfterShootTimeout;
			this.Logic.DelayAfterEndConditions = this.m_DelayAfterEndConditions;
			this.Logic.MissTriggerTags = this.m_MissTriggerTags;
			this.Logic.ScoreTriggerTags = this.m_ScoreTriggerTags;
			this.Logic.ShootMissedFXID = this.m_ShootMissedFXID;
			this.Logic.ShootScoredFXID = this.m_ShootScoredFXID;
			this.Logic.ShootFXID = this.m_ShootFXID;
			this.Logic.GameOverURL = this.m_GameOverURL;

			this.Logic.Mapping = (IMappingScoringFlow)this.m_Mapping;

			this.Logic.BeforeShootBehaviourName = this.m_BeforeShootBehaviourName;
			this.Logic.AfterShootBehaviourName = this.m_AfterShootBehaviourName;
			this.Logic.ShakeBehaviourName = this.m_ShakeBehaviourName;
			this.Logic.CameraBehaviourCrossFadeDuration = this.m_CameraBehaviourCrossFadeDuration;
			this.Logic.FXCoolDownDuration = this.m_FXCoolDownDuration;

			this.Logic.ShootSFXID = this.m_ShootSFXID;
			this.Logic.BarCollisionSFXID = this.m_BarCollisionSFXID;
			this.Logic.MissSFXID = this.m_MissSFXID;
			this.Logic.TimeoutSFXID = this.m_TimeoutSFXID;
			this.Logic.BallPlayerCollisionSFXID = this.m_BallPlayerCollisionSFXID;
			this.Logic.GoalVFXTransformReferenceID = this.m_GoalVFXTransformReferenceID;
			this.Logic.LastLiveVFX = this.m_LastLiveVFX;
			this.Logic.SavedByGoalKeeperVFX = this.m_SavedByGoalKeeperVFX;
			// An existing dictionary is reused, and entries are only added or overwritten, never
			// removed: rules from an earlier deserialization stay unless a rule with the same
			// trigger name replaces them. With duplicate trigger names in the array the later
			// entry wins, and a null trigger name makes the Dictionary indexer throw.
			this.Logic.ScoreRules = this.Logic.ScoreRules ?? new Dictionary<string, LogicScoringFlow._ScoreTriggerRules>();
			if (this.m_ScoreRules != null)
			{
				for (int i=0;i<this.m_ScoreRules.Length;i++)
				{
					this.Logic.ScoreRules[ this.m_ScoreRules[i].triggerName ] = 
						this.m_ScoreRules[i].rule;
				}
			}

			if (this.m_UnityWorld2DBarycentricRegionResolverView != null)
			{
				this.Logic.BarycentricResolver = this.m_UnityWorld2DBarycentricRegionResolverView.Instance;
			}
			else
			{
				this.Logic.BarycentricResolver = null;
			}

			this.Logic.BackgroundMusicCrossFadeDuration = this.m_BackgroundMusicCrossFadeDuration;
			this.Logic.BackgroundMusicID = this.m_BackgroundMusicID;

			//FOOT DUEL - AD STUFF
			this.Logic.InterstitialTotalPlayedGamesRules = this.m_InterstitialDisplayRules;
			// Ad and continue-screen objects are handed to the logic as assigned, null included;
			// none of them is read back before serialization.
			this.Logic.Interstitial = this.m_Interstitial;

			this.Logic.Banner = this.m_AdMobBanner;

			this.Logic.IncentivizedVideo = this.m_IncentivizedVideo;
			this.Logic.IncentivizedVideoBackup = this.m_IncentivizedVideoBackup;
			this.Logic.IncentivizedVideoRules = this.m_IncentivizedVideoRulesAndParameters;

			this.Logic.ContinueScreenAnimator = this.m_ContinueScreenAnimator;
			this.Logic.ContinueScreenAnimatorPropertyName = this.m_ContinueScreenAnimatorPropertyName;

			this.Logic.ContinueCountdownAnimator = this.m_ContinueCountdownAnimator;
			this.Logic.ContinueCountdownAnimatorPropertyName = this.m_ContinueCountdownAnimatorPropertyName;
			this.Logic.ContinueCountdownTimer = this.m_ContinueCountdownTimer;
		}
		
		/// <summary>
		/// Unity calls this before writing serialized data; the guard skips the copy while the
		/// logic does not exist yet. The values read back are difficulty, score, start and current
		/// lives, the timeouts and delays except UseShootTimeout, trigger tags, shoot FX and SFX
		/// identifiers, the game-over url and camera settings; all other fields keep their
		/// inspector values.
		/// </summary>
		public void OnBeforeSerialize ()
		{
			if (this.Logic != null)
			{
				this.m_StartDifficulty = this.Logic.StartDifficulty;
				this.m_CurrentDifficulty = this.Logic.CurrentDifficulty;
				this.m_DifficultyUpOnScore = this.Logic.DifficultyUpOnScore;
				this.m_DifficultyDownOnMiss = this.Logic.DifficultyDownOnMiss;
				this.m_ScorePerGoal = this.Logic.ScorePerGoal;
				this.m_CurrentScore = this.Logic.CurrentScore;
				this.m_StartScore = this.Logic.StartScore;
				this.m_StartLives = this.Logic.StartLives;
				this.m_CurrentLives = this.Logic.CurrentLives;
				this.m_ShootTimeout = this.Logic.ShootTimeout;
				this.m_UpdateRectDelay = this.Logic.UpdateRectDelay;
				this.m_AfterShootTimeout = this.Logic.AfterShootTimeout;
				this.m_DelayAfterEndConditions = this.Logic.DelayAfterEndConditions;
				this.m_MissTriggerTags = this.Logic.MissTriggerTags;
				this.m_ScoreTriggerTags = this.Logic.ScoreTriggerTags;
				this.m_ShootMissedFXID = this.Logic.ShootMissedFXID;
				this.m_ShootScoredFXID = this.Logic.ShootScoredFXID;
				this.m_ShootFXID = this.Logic.ShootFXID;
				this.m_GameOverURL = this.Logic.GameOverURL;
				
				this.m_BeforeShootBehaviourName = this.Logic.BeforeShootBehaviourName;
				this.m_AfterShootBehaviourName = this.Logic.AfterShootBehaviourName;
				this.m_ShakeBehaviourName = this.Logic.ShakeBehaviourName;
				this.m_CameraBehaviourCrossFadeDuration = this.Logic.CameraBehaviourCrossFadeDuration;
				
				this.m_ShootSFXID = this.Logic.ShootSFXID;
				this.m_BarCollisionSFXID = this.Logic.BarCollisionSFXID;
				this.m_MissSFXID = this.Logic.MissSFXID;
				this.m_TimeoutSFXID = this.Logic.TimeoutSFXID;
				this.m_BallPlayerCollisionSFXID = this.Logic.BallPlayerCollisionSFXID;
			}
		}

        #endregion
    }
}
