/*
 * Runs a penalty-shooting game as a chain of scheduled callbacks, with the private state value
 * m_CurrentState deciding which polling loop is still live. StartFlow resets lives, score,
 * difficulty and the on-screen displays, then defers to SetupShoot, which builds each round: it
 * generates a level at the current difficulty, arms the shoot controller and polls for a shot or a
 * timeout. OnShoot switches cameras and listens to the ball's trigger and collision events. A miss
 * trigger, a score trigger or the after-shot timeout settles the round through OnMiss or OnScore
 * and then OnEndCondition, which records the round and schedules the next SetupShoot. When lives
 * run out, SetupShoot either offers a single rewarded-video continue or ends the game, saving and
 * reporting scores and routing to GameOverURL. Each loop reschedules itself only while the state
 * still matches, and Dispose sets the state to None and detaches listeners so pending callbacks
 * stop.
 */
namespace LorriTra.FootDuel
{
  using LorriTra.Context;
  using LorriTra.Routing;
  using LorriTra.Math;
  using LorriTra.MessageBus;
  using LorriTra.CameraControl;
  using LorriTra.CameraControl.Internal;
  using static LorriTra.TypedUnityEvents;

  using UnityEngine;
  using UnityEngine.Events;

  using System;
  using System.Collections.Generic;

  public class LogicScoringFlow : ILogicScoringFlow, ILogic, IDisposable
  {
    #region Dependencies

    [Inject]
    private IFXService FX { get; set; }
    [Inject]
    private LevelGenerator LevelGenerator { get; set; }
    [Inject]
    private SetupController SetupController { get; set; }
    [Inject]
    private ShootBallController ShootBallController { get; set; }
    
    [Inject]
    private IRouter Router { get; set; }
    [Inject]
    private ICameraController CameraController { get; set; }
    [Inject]
    private IMessageBusService Bus { get; set; }

    #endregion

    #region Context

    /// <summary>
    /// Used only when the goal VFX anchor is resolved in Ball_TriggerEnter; while it is empty the
    /// anchor is never looked up and goal VFX fall back to the world origin.
    /// </summary>
    public string ContextLookupId { get; set; }

    #endregion

    public const string LastSessionDBKey = "LastSessionScoringData";

    #region Code-Driven Fields

    public UnityEvent onContinueStarted = new UnityEvent();
    public UnityEvent onGoalScored = new UnityEvent();
    public UnityEvent onGoalMissed = new UnityEvent();
    public UnityEvent onGameComplete = new UnityEvent();

    /// <summary>
    /// Static, so one event is shared by every instance; it is invoked once per game over with the
    /// index returned by RegisterNewScore.
    /// </summary>
    public static IntEvent onNewScoreIndex = new IntEvent();

    /// <summary>
    /// float.MaxValue means "not set yet"; m_ShootDate keeps it until a shot or a shoot timeout,
    /// and while m_WaitingToShoot is true currentTimeToShoot reads the live clock instead.
    /// </summary>
    private float m_RoundStartDate = float.MaxValue;
    private float m_ShootDate = float.MaxValue;
    private bool m_WaitingToShoot = false;

    /// <summary>
    /// The MaxValue/MinValue sentinels are replaced in StartFlow and at game over; gameDuration
    /// reads the stored pair only once m_GameIsRunning is false.
    /// </summary>
    private float m_GameStartDate = float.MaxValue;
    private float m_GameEndDate = float.MinValue;
    private bool m_GameIsRunning = false;

    private bool m_GameOver = false;
    /// <summary>
    /// Reset only in StartFlow, so the rewarded-video continue is offered at most once per game.
    /// </summary>
    private bool m_ShowedIncentivizedVideo = false;

    /// <summary>
    /// Last time each collision sound played, keyed by the literal categories "Bar", "Player" and
    /// "GoalKeeper"; it drives the FXCoolDownDuration throttle in Ball_CollisionEnter.
    /// </summary>
    private Dictionary<string, float> m_Ball_CollisionEnter_LastFXDate = new Dictionary<string, float>();
    /// <summary>
    /// Lives at the previous SetupShoot, so the last-life VFX fires only on the round where lives
    /// first become 1.
    /// </summary>
    private int m_LastLiveCount = 0;

    private State m_CurrentState = State.None;
    private bool m_Disposed = false;

    /// <summary>
    /// Handle for the current round's shoot subscription: disposing it disables shooting and
    /// removes the OnShoot listener. Whichever of OnShoot, the shoot timeout, OnEndCondition or
    /// Dispose comes first disposes it and sets it to null, which keeps a second dispose from
    /// running.
    /// </summary>
    private IDisposable m_SetupShoot_Unsubscribe = null;

    /// <summary>
    /// Compared against Time.time; set in OnShoot to the shot moment plus AfterShootTimeout
    /// milliseconds.
    /// </summary>
    private float m_WaitForEndCondition_TimeoutDate = float.MaxValue;

    /// <summary>
    /// Compared against Clock.time, not Time.time; set when a round is armed, e.g. ShootTimeout
    /// 5000 gives Clock.time + 5 seconds.
    /// </summary>
    private float m_WaitForShoot_TimeoutDate = float.MaxValue;

    private float m_WaitForRestart_RestartDate = float.MaxValue;
    /// <summary>
    /// Detaches the ball trigger and collision listeners added in OnShoot; null while no shot is in
    /// flight.
    /// </summary>
    private IDisposable m_WaitForEndCondition_Unsubscribe = null;

    /// <summary>
    /// Trail length saved before it is zeroed in SetupShoot and put back in OnShoot, so the trail
    /// is drawn only once the ball has been shot.
    /// </summary>
    private float m_BallTrailTime = 0f;

    /// <summary>
    /// Resolved lazily on the first goal and then reused for every later goal.
    /// </summary>
    private Transform m_GoalVFXTransformReference = null;
    /// <summary>
    /// Best score saved before this game started; current scores are compared with it rather than
    /// with HighScore, which moves during play.
    /// </summary>
    private int m_LastSessionHighScore = 0;
    private bool m_IsLastScoreTheHighScore = false;
    
    /// <summary>
    /// Barycentric position of the ball's start spot, reset each round; it stays empty and zero
    /// when no resolver is set or resolution fails.
    /// </summary>
    private string m_BallBarycentricZone = string.Empty;
    private float m_BallBarycentricX = 0f;
    private float m_BallBarycentricY = 0f;
    private float m_BallBarycentricZ = 0f;
    /// <summary>
    /// Name of the score trigger that was hit and the points it gave; both stay empty and 0 on a
    /// miss or timeout, and that is what gets recorded.
    /// </summary>
    private string m_HitZone = string.Empty;
    private int m_ScoreEarned = 0;
    /// <summary>
    /// Rounds of the current game, cleared in StartFlow, appended in OnEndCondition and saved at
    /// game over.
    /// </summary>
    private ScoringSessionModel m_LastSession;

    /// <summary>
    /// A round moves Setup → WaitingForShoot → WaitingForEndConditions → WaitingForRestart and back
    /// to Setup; None means no game is active or the flow is disposed.
    /// </summary>
    private enum State
    {
      None,
      Setup,
      WaitingForShoot,
      WaitingForEndConditions,
      WaitingForRestart,
    }

    [Serializable]
    public struct _ScoreTriggerRules
    {
      public string SFX;
      public string GoalVFX;
      public string[] BallVFXs;
      public int LivesEarned;
      public int ScorePoint;
      public int DifficultyUp;
      public string SignVFX;
      public bool shakeCamera;
      public string shakeCameraCategory;
    }
    #endregion

    #region Designer-Driven Fields

    /// <summary>
    /// Route opened at game over, after onGameComplete fires.
    /// </summary>
    public string GameOverURL { get; set; }

    #region LevelGeneratorRules

    /// <summary>
    /// CurrentDifficulty starts at StartDifficulty, rises on each goal and falls by
    /// DifficultyDownOnMiss on each miss, with a floor of 0; the code here sets no upper bound.
    /// </summary>
    public int StartDifficulty { get; set; }
    public int CurrentDifficulty { get; set; }
    public int DifficultyUpOnScore { get; set; }
    public int DifficultyDownOnMiss { get; set; }
    public int ScorePerGoal { get; set; }

    #endregion

    #region ScoreSystemRules

    public int CurrentScore { get; set; }
    public int StartScore { get; set; }

    /// <summary>
    /// CurrentLives starts at StartLives and loses 1 per miss or timeout; goal bonuses and a
    /// completed continue cap it at MaxLives, and any value of 0 or below ends the game unless a
    /// continue is offered.
    /// </summary>
    public int StartLives { get; set; }
    public int MaxLives { get; set; }
    public int CurrentLives { get; set; }

    /// <summary>
    /// Starts at the saved best score and follows CurrentScore upward through Mathf.Max in OnScore;
    /// this is the value reported to the leaderboard.
    /// </summary>
    public int HighScore { get; set; }

    #endregion

    #region LevelTimerRules

    /// <summary>
    /// ShootTimeout, UpdateRectDelay, AfterShootTimeout, DelayAfterEndConditions and
    /// FXCoolDownDuration are milliseconds, each multiplied by 0.001 where it is used.
    /// </summary>
    public int ShootTimeout { get; set; }
    /// <summary>
    /// When false, the waiting loop only refreshes the input rect and the round waits for a shot
    /// with no limit.
    /// </summary>
    public bool UseShootTimeout { get; set; }

    public int UpdateRectDelay { get; set; }

    public int AfterShootTimeout { get; set; }
    public int DelayAfterEndConditions { get; set; }

    #endregion

    #region ScoreTriggerRules

    /// <summary>
    /// Matched against the tag of the collider the ball enters; a tag in neither list leaves the
    /// round running.
    /// </summary>
    public string[] MissTriggerTags { get; set; }
    public string[] ScoreTriggerTags { get; set; }

    #endregion

    #region FXSystemRules

    public string ShootFXID { get; set; }

    public int FXCoolDownDuration { get; set; }

    public string GoalVFXTransformReferenceID { get; set; }

    public string ShootMissedFXID { get; set; }
    public string ShootScoredFXID { get; set; }

    public string ShootSFXID { get; set; }
    public string BarCollisionSFXID { get; set; }
    public string BallPlayerCollisionSFXID { get; set; }
    
    public string MissSFXID { get; set; }
    public string TimeoutSFXID { get; set; }
    
    public string LastLiveVFX { get; set; }

    public string SavedByGoalKeeperVFX { get; set; }

    /// <summary>
    /// Keyed by the name of the score trigger's GameObject, not its tag; a target with no entry
    /// gives the default points and difficulty step.
    /// </summary>
    public Dictionary<string, _ScoreTriggerRules> ScoreRules { get; set; }

    #endregion

    #region AudioSystemRules

    public string BackgroundMusicID { get; set; }
    public int BackgroundMusicCrossFadeDuration { get; set; }

    #endregion

    #region CameraSystemRules

    public string BeforeShootBehaviourName { get; set; }
    public string AfterShootBehaviourName { get; set; }
    public string ShakeBehaviourName { get; set; }
    public int CameraBehaviourCrossFadeDuration { get; set; }

    #endregion

    #region Barycentric

    /// <summary>
    /// Optional; without it every round records an empty zone and zero coordinates.
    /// </summary>
    public I2DBarycentricRegionResolver BarycentricResolver { get; set; }

    #endregion

    #region ContinueSystemRules

    /// <summary>
    /// The rewarded-video continue needs both videos, the rules, both animators with non-empty
    /// property names and the countdown timer; if any is missing, running out of lives ends the
    /// game at once.
    /// </summary>
    public Banner Banner { get; set; }

    public Interstitial Interstitial { get; set; }
    public InterstitialTotalPlayedGamesRules InterstitialTotalPlayedGamesRules { get; set; }

    public IncentivizedVideo IncentivizedVideo { get; set; }
    public IncentivizedVideo IncentivizedVideoBackup { get; set; }
    public IncentivizedVideoRulesAndParameters IncentivizedVideoRules { get; set; }

    public Animator ContinueScreenAnimator { get; set; }
    public string ContinueScreenAnimatorPropertyName { get; set; }

    public Animator ContinueCountdownAnimator { get; set; }
    public string ContinueCountdownAnimatorPropertyName { get; set; }
    public ContinueCountdown ContinueCountdownTimer { get; set; }

    #endregion

    #endregion

    #region Mapping

    public IMappingScoringFlow Mapping { get; set; }

    #endregion

    /// <summary>
    /// One-based level label, e.g. template index 0 with situation "Left" gives "Level 1 - Left".
    /// </summary>
    public string currentShootingSituation
    {
      get { return string.Format("Level {0} - {1}", LevelGenerator.currentTemplateIndex + 1, LevelGenerator.currentSituationName); }
    }

    /// <summary>
    /// Milliseconds from round start to the shot, or to now while still waiting; e.g. start 10.0 s
    /// and shot 12.3456 s give 2345.
    /// </summary>
    public int currentTimeToShoot
    {
      get
      {
        if (!m_WaitingToShoot)
        {
          return Mathf.FloorToInt((m_ShootDate - m_RoundStartDate) * 1000f);
        }

        return Mathf.FloorToInt((Time.realtimeSinceStartup - m_RoundStartDate) * 1000f);
      }
    }

    /// <summary>
    /// -1 until game over stores the index returned by RegisterNewScore.
    /// </summary>
    public int newScoreIndex { get; private set; }

    /// <summary>
    /// Whole seconds, floored: time since start while running, otherwise end minus start.
    /// </summary>
    public int gameDuration
    {
      get
      {
        if (!m_GameIsRunning)
        {
          return Mathf.FloorToInt(m_GameEndDate - m_GameStartDate);
        }

        return Mathf.FloorToInt(Time.realtimeSinceStartup - m_GameStartDate);
      }
    }

    #region ILogic

    /// <summary>
    /// Only logs; all per-game setup happens in StartFlow.
    /// </summary>
    public void Initialize()
    {
      Logger.Log(this, "LogicScoringFlow::Intialize");

    }

    /// <summary>
    /// Resets every per-game value and display, then defers the first round to SetupShoot. It can
    /// be called again for a new game, because it clears the game-over, disposed and continue
    /// flags.
    /// </summary>
    public void StartFlow()
    {
      Logger.Log(this, "StartFlow");

      m_GameOver = false;
      m_Disposed = false;
      m_ShowedIncentivizedVideo = false;

      Audio.PlayMusic(BackgroundMusicID, BackgroundMusicCrossFadeDuration);

      LorriTra._GameState.GameState.scoringSession.StartSession();
      // Rounds from any previous game are dropped here, so the saved session holds only this game.
      m_LastSession.rounds = new List<ScoringSessionModel._Round>();

      CurrentDifficulty = StartDifficulty;

      CurrentLives = StartLives;
      m_LastLiveCount = CurrentLives;

      CurrentScore = StartScore;

      Mapping.Show();

      m_IsLastScoreTheHighScore = true;

      m_GameStartDate = Time.realtimeSinceStartup;
      m_GameEndDate = float.MinValue;
      m_GameIsRunning = true;

      newScoreIndex = -1;
      // Snapshot of the best score before this game, used for the high-score comparisons at goals
      // and at game over.
      m_LastSessionHighScore = LorriTra._GameState.GameState.scores.highScore;
      HighScore = m_LastSessionHighScore;

      if (Mapping.HighScoreDisplays != null)
      {
        for (var i = 0; i < Mapping.HighScoreDisplays.Length; i++)
        {
          Mapping.HighScoreDisplays[i].value = m_LastSessionHighScore;
          Mapping.HighScoreDisplays[i].UpdateDisplay();
        }
      }


      if (Mapping.DifficultyDisplays != null)
      {
        for (var i = 0; i < Mapping.DifficultyDisplays.Length; ++i)
        {
          Mapping.DifficultyDisplays[i].value = CurrentDifficulty;
          Mapping.DifficultyDisplays[i].UpdateDisplay();
        }
      }

      if (Mapping.LiveDisplays != null)
      {
        for (var i = 0; i < Mapping.LiveDisplays.Length; ++i)
        {
          Mapping.LiveDisplays[i].value = CurrentLives;
          Mapping.LiveDisplays[i].UpdateDisplay();
        }
      }

      if (Mapping.ScoreDisplays != null)
      {
        for (var i = 0; i < Mapping.ScoreDisplays.Length; ++i)
        {
          Mapping.ScoreDisplays[i].value = CurrentScore;
          Mapping.ScoreDisplays[i].UpdateDisplay();
        }
      }

      if (Banner != null)
      {
        Banner.ShowOrHideBanner(true);
      }

      if (Interstitial != null)
      {
        Interstitial.Load();
      }

      // An expired continue countdown is handled like a declined video. The listener is added on
      // each StartFlow and removed at game over and in Dispose.
      if (ContinueCountdownTimer != null)
      {
        ContinueCountdownTimer.onTimeOut.AddListener(OnIncentivizedVideoIncomplete);
      }

      // The first round is built on a later update rather than inside StartFlow.
      Scheduler.ScheduleOnceNextUpdateOnMainThread(SetupShoot);
    }

    #endregion

    #region SetupShoot

    /// <summary>
    /// Sets game over and re-enters SetupShoot; lives are still 0 or below and the offer has
    /// already been used, so SetupShoot takes the game-over branch.
    /// </summary>
    private void OnIncentivizedVideoIncomplete()
    {
      m_GameOver = true;

      ContinueScreenAnimator.SetBool(ContinueScreenAnimatorPropertyName, false);

      RemoveIncentivizedVideoListeners();      

      SetupShoot();
    }

    /// <summary>
    /// Sets lives rather than adding to them: numberOfLivesGranted 2 with MaxLives 3 gives 2, a
    /// grant of 5 gives 3, and with no rules 1 life is given. SetupShoot then starts a normal
    /// round.
    /// </summary>
    private void OnIncentivizedVideoComplete()
    {
      CurrentLives = Mathf.Clamp(IncentivizedVideoRules != null ? IncentivizedVideoRules.numberOfLivesGranted: 1, 0, MaxLives);

      m_GameOver = false;

      ContinueScreenAnimator.SetBool(ContinueScreenAnimatorPropertyName, false);

      if (Mapping.LiveDisplays != null)
      {
        for (var i = 0; i < Mapping.LiveDisplays.Length; ++i)
        {
          Mapping.LiveDisplays[i].value = CurrentLives;
          Mapping.LiveDisplays[i].UpdateDisplay();
        }
      }

      RemoveIncentivizedVideoListeners();

      SetupShoot();
    }

    /// <summary>
    /// Returns before touching the backup when the primary video is null; listeners are only added
    /// when both are set, so every pair added gets removed.
    /// </summary>
    private void RemoveIncentivizedVideoListeners()
    {
      if (IncentivizedVideo == null)
        return;

      IncentivizedVideo.onDiscarded.RemoveListener(OnIncentivizedVideoIncomplete);
      IncentivizedVideo.onResultIncomplete.RemoveListener(OnIncentivizedVideoIncomplete);
      IncentivizedVideo.onResultComplete.RemoveListener(OnIncentivizedVideoComplete);
      IncentivizedVideo.onShowFailed.RemoveListener(OnIncentivizedVideoComplete); // IF AD FAILS, REWARD

      if (IncentivizedVideoBackup == null)
        return;

      IncentivizedVideoBackup.onDiscarded.RemoveListener(OnIncentivizedVideoIncomplete);
      IncentivizedVideoBackup.onResultIncomplete.RemoveListener(OnIncentivizedVideoIncomplete);
      IncentivizedVideoBackup.onResultComplete.RemoveListener(OnIncentivizedVideoComplete);
      IncentivizedVideoBackup.onShowFailed.RemoveListener(OnIncentivizedVideoComplete); // IF AD FAILS, REWARD
    }

    /// <summary>
    /// Entry point of every round and of game over. It is called from StartFlow, after each round's
    /// delay and from the continue callbacks, and it decides between a continue offer, game over
    /// and a new round.
    /// </summary>
    private void SetupShoot()
    {
      // A round scheduled before Dispose can still fire; this guard stops it.
      if (this == null || m_Disposed) return;

      // Clears what the previous round captured so a miss is recorded with an empty zone and a
      // score of 0.
      m_BallBarycentricX = 0f;
      m_BallBarycentricY = 0f;
      m_BallBarycentricZ = 0f;
      m_BallBarycentricZone = string.Empty;
      m_ScoreEarned = 0;
      m_HitZone = string.Empty;
      m_RoundStartDate = Time.realtimeSinceStartup;
      m_ShootDate = float.MaxValue;
      m_WaitingToShoot = true;

      Logger.Log(this, "LogicScoringFlow::SetupShoot");

      // Total session count, read by the video and interstitial rules.
      int numberOfGames = LorriTra._GameState.GameState.scoringSession.totalNumberOfSessions;

      if (CurrentLives <= 0)
      {
        if (!m_ShowedIncentivizedVideo &&
            IncentivizedVideo != null &&
            IncentivizedVideoBackup != null &&
            IncentivizedVideoRules != null &&
            ContinueScreenAnimator != null &&
            !string.IsNullOrEmpty(ContinueScreenAnimatorPropertyName) &&
            ContinueCountdownTimer != null &&
            ContinueCountdownAnimator != null &&
            !string.IsNullOrEmpty(ContinueCountdownAnimatorPropertyName) &&
            IncentivizedVideoRules.CanShowVideo(numberOfGames))
        {
          // Starts the continue offer and returns without building a round; SetupShoot runs again
          // from a video result or from the countdown timeout.
          ContinueScreenAnimator.SetBool(ContinueScreenAnimatorPropertyName, true);

          m_ShowedIncentivizedVideo = true;

          ContinueCountdownAnimator.SetTrigger(ContinueCountdownAnimatorPropertyName);

          IncentivizedVideo.onDiscarded.AddListener(OnIncentivizedVideoIncomplete);
          IncentivizedVideo.onResultIncomplete.AddListener(OnIncentivizedVideoIncomplete);
          IncentivizedVideo.onResultComplete.AddListener(OnIncentivizedVideoComplete);
          IncentivizedVideo.onShowFailed.AddListener(OnIncentivizedVideoComplete);

          IncentivizedVideoBackup.onDiscarded.AddListener(OnIncentivizedVideoIncomplete);
          IncentivizedVideoBackup.onResultIncomplete.AddListener(OnIncentivizedVideoIncomplete);
          IncentivizedVideoBackup.onResultComplete.AddListener(OnIncentivizedVideoComplete);
          IncentivizedVideoBackup.onShowFailed.AddListener(OnIncentivizedVideoComplete);

          onContinueStarted.Invoke();

          return;
        }

        // Lives are gone and no continue is possible or allowed, so fall through to the game-over
        // branch.
        m_GameOver = true;
      }
      
      if (m_GameOver)
      {
        // True only when the final score beats the best score from before this game.
        m_IsLastScoreTheHighScore = CurrentScore > m_LastSessionHighScore;
        newScoreIndex = LorriTra._GameState.GameState.scores.RegisterNewScore(CurrentScore);
        onNewScoreIndex.Invoke(newScoreIndex);
        // The score screen reads this session's rounds back under LastSessionDBKey.
        DocumentDB.SaveAsync<ScoringSessionModel>(LastSessionDBKey, m_LastSession);
        var highScoreAmongAllSessions = LorriTra._GameState.GameState.scores.cumulatedHighScore;
        Leaderboard.ReportScore(HighScore);
        Leaderboard.ReportCumulatedScore(highScoreAmongAllSessions);
        // Freezes gameDuration at the final value.
        m_GameEndDate = Time.realtimeSinceStartup;
        m_GameIsRunning = false;

        onGameComplete.Invoke();
        Router.GoTo(GameOverURL);
        Mapping.Hide();

        // State None makes any polling loop still scheduled return without rescheduling.
        m_CurrentState = State.None;

        // An interstitial shows when the total-games rule allows it, or when the last score was a
        // high score and the high-score rule allows it.
        if ((InterstitialTotalPlayedGamesRules != null && InterstitialTotalPlayedGamesRules.CanShowInterstitial(numberOfGames)) ||
            (LorriTra._GameState.GameState.scores != null && LorriTra._GameState.GameState.scores.isLastScoreTheHighScore && InterstitialTotalPlayedGamesRules != null && InterstitialTotalPlayedGamesRules.CanShowHighscoreInterstitial(numberOfGames)))
        {
          if (Interstitial != null)
          {
            Interstitial.Show();
          }
          
        }

        if (Banner != null)
        {
          Banner.ShowOrHideBanner(false);
        }

        if (ContinueCountdownTimer != null)
        {
          ContinueCountdownTimer.onTimeOut.RemoveListener(OnIncentivizedVideoIncomplete);
        }

        return;
      }

      // E.g. lives 2 → miss → 1: here lives are 1 and the last count is 2, so the VFX plays; if
      // the next round also starts at 1, it does not play again.
      if (CurrentLives == 1 && m_LastLiveCount != 1 && !string.IsNullOrEmpty(LastLiveVFX) && FX != null)
      {
        FX.StartFX(LastLiveVFX);
      }

      m_LastLiveCount = CurrentLives;

      m_CurrentState = State.Setup;

      // Clears the previous setup before the new level is built on a later update.
      SetupController.ProcessCleanup();      

      // m_Disposed is checked again inside because Dispose can run between scheduling this and
      // running it.
      Scheduler.ScheduleOnceNextUpdateOnMainThread(()=>
      {
        if (m_Disposed) return;

        LevelGenerator.SetDifficulty(CurrentDifficulty);
        var levelSummary = LevelGenerator.GenerateLevel();
        SetupController.ProcessSetup(levelSummary);
        ShootBallController.SetupSituation();

        var barycentricCoords = Vector3.zero;
        var barycentricZone = string.Empty;
        // Records where on the pitch the ball starts, in barycentric coordinates, for the round
        // record.
        if (BarycentricResolver != null &&
            BarycentricResolver.ResolveFromWorldPosition(ShootBallController.ball.position, out barycentricCoords, out barycentricZone))
        {
          m_BallBarycentricZone = barycentricZone;
          m_BallBarycentricX = barycentricCoords.x;
          m_BallBarycentricY = barycentricCoords.y;
          m_BallBarycentricZ = barycentricCoords.z;
        }

        if (ShootBallController.goalCenter != null && ShootBallController.ball != null)
        {
          var distance = (ShootBallController.goalCenter.position - ShootBallController.ball.position).magnitude;

          Mapping.SetDistance(distance);
          Mapping.UpdateDistanceDisplays();
        }

        var afterShootShakeBehaviour = CameraController.GetCameraBehaviour<UnityShakeCameraBehaviour>(ShakeBehaviourName);
        if (afterShootShakeBehaviour != null)
        {
          afterShootShakeBehaviour.ComputeBaseDistance();
        }

        // The after-shot camera is reset and the before-shot camera unfrozen, then the view blends
        // back from the after-shot camera to the before-shot one for aiming.
        CameraController.GetCameraBehaviour<UnityAfterShootCameraBehaviour>(AfterShootBehaviourName).ComputeBaseDistance();
        CameraController.GetCameraBehaviour<UnityAfterShootCameraBehaviour>(AfterShootBehaviourName).InitializeState();
        CameraController.GetCameraBehaviour<UnityBeforeShootCameraBehaviour>(BeforeShootBehaviourName).FreezeState(false);
        

        CameraController.CrossFade(AfterShootBehaviourName, BeforeShootBehaviourName, CameraBehaviourCrossFadeDuration);

        // The state is set before the loop is scheduled because Update_WaitingForShoot returns at
        // once in any other state.
        m_CurrentState = State.WaitingForShoot;
        Scheduler.ScheduleOnceNextUpdateOnMainThread(Update_WaitingForShoot);
        m_WaitForShoot_TimeoutDate = Clock.time + ShootTimeout * 0.001f;

        ShootBallController.onShoot.AddListener(OnShoot);

        // Bundles shutdown of this round's shooting so the first of shot, timeout, end condition
        // or Dispose can close it.
        m_SetupShoot_Unsubscribe = new ActionDisposable(() =>
        {
          ShootBallController.DisableShoot();
          ShootBallController.onShoot.RemoveListener(OnShoot);
        });

        TrailRenderer ballTrailRenderer = ShootBallController.ball.GetComponent<TrailRenderer>();
        if (ballTrailRenderer != null)
        {
          m_BallTrailTime = ballTrailRenderer.time;
          ballTrailRenderer.time = 0;
        }

        if (Mapping.TimerDisplays != null)
        {
          for (var i = 0; i < Mapping.TimerDisplays.Length; ++i)
          {
            Mapping.TimerDisplays[i].value = 0;
            Mapping.TimerDisplays[i].UpdateDisplay();
          }
        }
      });
    }

    #endregion

    #region Shoot

    /// <summary>
    /// Shoot polling loop: it either times the round out or refreshes the input rect and
    /// reschedules itself; it stops once OnShoot or Dispose changes the state.
    /// </summary>
    private void Update_WaitingForShoot()
    {
      if (this == null || m_CurrentState != State.WaitingForShoot)
        return;

      if (UseShootTimeout && Clock.time >= m_WaitForShoot_TimeoutDate)
      {
        m_WaitForShoot_TimeoutDate = float.MaxValue;
        m_WaitingToShoot = false;
        m_ShootDate = Time.realtimeSinceStartup;

        // Disables shooting so a late shot cannot start OnShoot after the timeout has already
        // counted as a miss.
        if (m_SetupShoot_Unsubscribe != null)
        {
          m_SetupShoot_Unsubscribe.Dispose();
          m_SetupShoot_Unsubscribe = null;
        }

        Audio.PlaySound(TimeoutSFXID);
        OnMiss();

        Scheduler.ScheduleOnceNextUpdateOnMainThread(OnEndCondition);

        return;
      }
      
      ShootBallController.UpdateInputRect();

      // E.g. UpdateRectDelay 100 refreshes the input rect every 0.1 seconds.
      Scheduler.ScheduleInSecondsOnMainThread(Update_WaitingForShoot, UpdateRectDelay * 0.001f);
    }

    /// <summary>
    /// Runs once per round, since the shoot subscription is disposed here. It freezes the aiming
    /// camera, blends to the follow camera, starts the after-shot timeout and attaches the ball
    /// listeners that end the round.
    /// </summary>
    private void OnShoot()
    {
      if (this == null) return;

      Logger.Log(this, "LogicScoringFlow::OnShoot");

      m_WaitingToShoot = false;
      m_ShootDate = Time.realtimeSinceStartup;

      // Changed first so the shoot polling loop stops on its next pass.
      m_CurrentState = State.WaitingForEndConditions;

      if (m_SetupShoot_Unsubscribe != null)
      {
        m_SetupShoot_Unsubscribe.Dispose();
        m_SetupShoot_Unsubscribe = null;
      }

      CameraController.GetCameraBehaviour<UnityBeforeShootCameraBehaviour>(BeforeShootBehaviourName).FreezeState(true);
      CameraController.GetCameraBehaviour<UnityAfterShootCameraBehaviour>(AfterShootBehaviourName).Play();
            
      CameraController.CrossFade(BeforeShootBehaviourName, AfterShootBehaviourName, CameraBehaviourCrossFadeDuration);
      
      // E.g. AfterShootTimeout 3000 ends the round as a miss if no trigger is hit within 3
      // seconds.
      m_WaitForEndCondition_TimeoutDate = Time.time + AfterShootTimeout * 0.001f;
      Scheduler.ScheduleOnceNextUpdateOnMainThread(WaitForEndCondition_Update);

      FX.ShowFeedbackAt(ShootFXID, ShootBallController.ball.position, ShootBallController.ball.rotation);
      Audio.PlaySound(ShootSFXID);

      var ballTrailRenderer = ShootBallController.ball.GetComponent<TrailRenderer>();
      if (ballTrailRenderer != null)
      {
        ballTrailRenderer.time = m_BallTrailTime;
      }

      var ballRigidBody = ShootBallController.ball;

      // The handle exists before any listener is attached and receives the combined detach action
      // once every available detector has been wired.
      m_WaitForEndCondition_Unsubscribe = new ActionDisposable();

      // Starts from an empty lambda so the combined action is never null, even when the ball has
      // neither detector.
      Action unsubscribe = () => { };

      if (ballRigidBody != null)
      {
        var triggerDetector = ballRigidBody.GetComponent<TriggerDetector>();
        if (triggerDetector != null)
        {
          triggerDetector.onTriggerEnter.AddListener(Ball_TriggerEnter);
          unsubscribe += () => { triggerDetector.onTriggerEnter.RemoveListener(Ball_TriggerEnter); };
        }

        var collisionDetector = ballRigidBody.GetComponent<CollisionDetector>();
        if (collisionDetector != null)
        {
          collisionDetector.onCollisionEnter.AddListener(Ball_CollisionEnter);
          unsubscribe += () => { collisionDetector.onCollisionEnter.RemoveListener(Ball_CollisionEnter); };
        }
      }

      ((ActionDisposable)m_WaitForEndCondition_Unsubscribe).SetAction(unsubscribe);      
    }

    #endregion

    #region WaitForEndCondition

    /// <summary>
    /// Post-shot polling loop: it zeroes the timer displays each pass until a trigger changes the
    /// state or the timeout counts the shot as a miss.
    /// </summary>
    private void WaitForEndCondition_Update()
    {
      if (this == null || m_CurrentState != State.WaitingForEndConditions)
        return;

      if (Time.time >= m_WaitForEndCondition_TimeoutDate)
      {
        m_WaitForEndCondition_TimeoutDate = float.MaxValue;

        // The ball listeners are removed before the miss is applied so a late trigger cannot also
        // score or miss this round.
        if (m_WaitForEndCondition_Unsubscribe != null)
        {
          m_WaitForEndCondition_Unsubscribe.Dispose();
          m_WaitForEndCondition_Unsubscribe = null;
        }

        Audio.PlaySound(TimeoutSFXID);
        OnMiss();

        Scheduler.ScheduleOnceNextUpdateOnMainThread(OnEndCondition);

        return;
      }

      if (Mapping.TimerDisplays != null)
      {
        for (var i = 0; i < Mapping.TimerDisplays.Length; ++i)
        {
          Mapping.TimerDisplays[i].value = 0;
          Mapping.TimerDisplays[i].UpdateDisplay();
        }
      }

      Scheduler.ScheduleOnceNextUpdateOnMainThread(WaitForEndCondition_Update);
    }

    #endregion

    #region EndCondition/Dispose

    /// <summary>
    /// Setting the state to None and the disposed flag makes every pending scheduled callback
    /// return early; the rest detaches all listeners this class added.
    /// </summary>
    public void Dispose()
    {
      m_CurrentState = State.None;
      m_Disposed = true;

      if (m_SetupShoot_Unsubscribe != null)
      {
        m_SetupShoot_Unsubscribe.Dispose();
        m_SetupShoot_Unsubscribe = null;
      }

      if (m_WaitForEndCondition_Unsubscribe != null)
      {
        m_WaitForEndCondition_Unsubscribe.Dispose();
        m_WaitForEndCondition_Unsubscribe = null;
      }

      if (ContinueCountdownTimer != null)
      {
        ContinueCountdownTimer.onTimeOut.RemoveListener(OnIncentivizedVideoIncomplete);
      }

      RemoveIncentivizedVideoListeners();
    }

    /// <summary>
    /// Plays contact sounds only. The checks run in order, so an object whose name ends in "Bar"
    /// counts as a bar even if it is tagged Player.
    /// </summary>
    private void Ball_CollisionEnter(Collision collision)
    {
      if (collision.gameObject.name.EndsWith("Bar"))
      {
        // E.g. with FXCoolDownDuration 300, a second bar hit 0.2 s after the first is silent, and
        // one 0.3 s or more after it plays.
        if (!m_Ball_CollisionEnter_LastFXDate.ContainsKey("Bar") || m_Ball_CollisionEnter_LastFXDate["Bar"] + (FXCoolDownDuration * 0.001f) <= Clock.time)
        {
          Audio.PlaySound(BarCollisionSFXID);
          m_Ball_CollisionEnter_LastFXDate["Bar"] = Clock.time;
        }
      }
      else if (collision.gameObject.tag == "Player")
      {
        if (!m_Ball_CollisionEnter_LastFXDate.ContainsKey("Player") || m_Ball_CollisionEnter_LastFXDate["Player"] + (FXCoolDownDuration * 0.001f) <= Clock.time)
        {
          Audio.PlaySound(BallPlayerCollisionSFXID);
          m_Ball_CollisionEnter_LastFXDate["Player"] = Clock.time;
        }
      }
      else if (collision.gameObject.layer == LayerMask.NameToLayer("GoalKeeper"))
      {
        if (!m_Ball_CollisionEnter_LastFXDate.ContainsKey("GoalKeeper") || m_Ball_CollisionEnter_LastFXDate["GoalKeeper"] + (FXCoolDownDuration * 0.001f) <= Clock.time)
        {          
          Audio.PlaySound(BallPlayerCollisionSFXID);

          if (!string.IsNullOrEmpty(SavedByGoalKeeperVFX) && FX != null)
          {
            // The save VFX appears at the first contact point of the collision.
            FX.ShowFeedbackAt(SavedByGoalKeeperVFX, collision.contacts[0].point, Quaternion.identity);
          }

          m_Ball_CollisionEnter_LastFXDate["GoalKeeper"] = Clock.time;
        }
      }
    }

    /// <summary>
    /// Decides how the round ends. Miss tags are checked first, so a tag in both lists counts as a
    /// miss. A score applies either the matching ScoreRules entry or the defaults, then updates
    /// lives, difficulty and score before OnScore refreshes the displays.
    /// </summary>
    private void Ball_TriggerEnter(Collider other)
    {
      if (this == null) return;

      var endCondition = false;
      if (Array.IndexOf(MissTriggerTags, other.gameObject.tag) != -1)
      {
        FX.ShowFeedbackAt(ShootMissedFXID, ShootBallController.ball.transform.position, other.transform.rotation);
        Audio.PlaySound(MissSFXID);

        OnMiss();

        endCondition = true;
      }
      else if (Array.IndexOf(ScoreTriggerTags, other.gameObject.tag) != -1)
      {
        if (m_GoalVFXTransformReference == null && !string.IsNullOrEmpty(GoalVFXTransformReferenceID) && !string.IsNullOrEmpty(ContextLookupId))
        {
          // The anchor is looked up at most once; when it is not found, goal VFX use the world
          // origin with no rotation.
          m_GoalVFXTransformReference = ContextService.GetContext(ContextLookupId).Resolve<Transform>(GoalVFXTransformReferenceID);
        }

        var goalVFXPosition = (m_GoalVFXTransformReference != null) ? m_GoalVFXTransformReference.position : Vector3.zero;
        var goalVFXRotation = (m_GoalVFXTransformReference != null) ? m_GoalVFXTransformReference.rotation : Quaternion.identity;

        var scoreEarned = 0;
        var difficultyEarned = 0;
        var livesEarned = 0;
        var signVFX = string.Empty;
        var shakeCamera = false;
        var shakeCategory = "Default";
        string[] ballVFX = null;

        FX.ShowFeedbackAt(ShootScoredFXID, ShootBallController.ball.transform.position, other.transform.rotation); // WE ASSUME THIS IS TO HAPPEN ALL-TIME

        if (ScoreRules != null && ScoreRules.ContainsKey(other.name))
        {
          var s = ScoreRules[other.name];

          if (!string.IsNullOrEmpty(s.SFX))
            Audio.PlaySound(s.SFX);

          if (!string.IsNullOrEmpty(s.GoalVFX))
            FX.ShowFeedbackAt(s.GoalVFX, goalVFXPosition, goalVFXRotation);

          livesEarned += s.LivesEarned;
          scoreEarned = s.ScorePoint;
          difficultyEarned = s.DifficultyUp;
          ballVFX = s.BallVFXs;
          signVFX = s.SignVFX;
          shakeCamera = s.shakeCamera;
          shakeCategory = string.IsNullOrEmpty(s.shakeCameraCategory) ? shakeCategory : s.shakeCameraCategory;
        }
        else
        {
          scoreEarned = ScorePerGoal;
          difficultyEarned = DifficultyUpOnScore;
        }

        // Capped, not wrapped: lives 3 with LivesEarned 1 and MaxLives 3 stay at 3.
        CurrentLives = Mathf.Min(CurrentLives + livesEarned, MaxLives);
        CurrentDifficulty += difficultyEarned;
        CurrentScore += scoreEarned;

        if (CameraController != null)
        {
          // The shake plays on every goal whenever the behaviour exists, using the category chosen
          // above.
          var shake = CameraController.GetCameraBehaviour<UnityShakeCameraBehaviour>(ShakeBehaviourName);

          if (shake != null)
          {
            shake.Weight = 1;
            shake.Enabled = true;
            shake.CurrentCategory = shakeCategory;
            shake.Play();
          }
        }

        if (FX != null)
        {
          if (!string.IsNullOrEmpty(signVFX))
          {
            FX.StartFX(signVFX);
          }

          if (ballVFX != null)
          {
            foreach (var vfx in ballVFX)
            {
              FX.ShowFeedbackAt(vfx, other.transform.position, other.transform.rotation);
            }
          }
        }

        //--Cache for later--
        m_HitZone = other.name;
        m_ScoreEarned = scoreEarned;

        OnScore();

        endCondition = true;
      }

      // Any round-ending trigger detaches the ball listeners first and then defers OnEndCondition
      // to a later update.
      if (endCondition)
      {
        if (m_WaitForEndCondition_Unsubscribe != null)
        {
          m_WaitForEndCondition_Unsubscribe.Dispose();
          m_WaitForEndCondition_Unsubscribe = null;
        }

        Scheduler.ScheduleOnceNextUpdateOnMainThread(OnEndCondition);
      }
    }

    /// <summary>
    /// Shared by trigger misses and both timeouts. E.g. difficulty 2 with DifficultyDownOnMiss 3
    /// drops to 0, not -1; lives can reach 0 or below, and the next SetupShoot handles that.
    /// </summary>
    private void OnMiss()
    {
      if (this == null) return;

      CurrentLives -= 1;
      CurrentDifficulty = Mathf.Max(0, CurrentDifficulty - DifficultyDownOnMiss);

      if (Mapping.LiveDisplays != null)
      {
        for (var i = 0; i < Mapping.LiveDisplays.Length; ++i)
        {
          Mapping.LiveDisplays[i].value = CurrentLives;
          Mapping.LiveDisplays[i].UpdateDisplay();
        }
      }

      if (Mapping.DifficultyDisplays != null)
      {
        for(var i = 0; i < Mapping.DifficultyDisplays.Length; ++i)
        {
          Mapping.DifficultyDisplays[i].value = CurrentDifficulty;
          Mapping.DifficultyDisplays[i].UpdateDisplay();
        }
      }

      onGoalMissed.Invoke();
    }

    /// <summary>
    /// Lives, score and difficulty have already been changed by Ball_TriggerEnter; this only pushes
    /// them to the displays and updates the high score.
    /// </summary>
    private void OnScore()
    {
      if (this == null) return;

      if (Mapping.LiveDisplays != null)
      {
        for (var i = 0; i < Mapping.LiveDisplays.Length; ++i)
        {
          Mapping.LiveDisplays[i].value = CurrentLives;
          Mapping.LiveDisplays[i].UpdateDisplay();
        }
      }

      if (Mapping.ScoreDisplays != null)
      {
        for (var i = 0; i < Mapping.ScoreDisplays.Length; ++i)
        {
          Mapping.ScoreDisplays[i].value = CurrentScore;
          Mapping.ScoreDisplays[i].UpdateDisplay();
        }
      }

      HighScore = Mathf.Max(CurrentScore, HighScore);
      Mapping.SetHighScore(HighScore);

      Mapping.UpdateHighScoreDisplay();
      // Compared with the score from before this game, so an equal score does not count as a new
      // high score.
      Mapping.SetIsCurrentScoreTheHighScore(CurrentScore > m_LastSessionHighScore);

      if (Mapping.DifficultyDisplays != null)
      {
        for (var i = 0; i < Mapping.DifficultyDisplays.Length; ++i)
        {
          Mapping.DifficultyDisplays[i].value = CurrentDifficulty;
          Mapping.DifficultyDisplays[i].UpdateDisplay();
        }
      }

      onGoalScored.Invoke();
    }

    /// <summary>
    /// Closes a round: it records it in the persistent session and in m_LastSession, disposes any
    /// remaining handles and schedules the next SetupShoot.
    /// </summary>
    private void OnEndCondition()
    {
      if (this == null) return;

      LorriTra._GameState.GameState.scoringSession.RegisterShoot(m_BallBarycentricZone, m_BallBarycentricX, m_BallBarycentricY, m_BallBarycentricZ, m_HitZone, m_ScoreEarned);
      m_LastSession.rounds.Add(new ScoringSessionModel._Round { hitZone = m_HitZone, score = m_ScoreEarned, ballBarycentricRegionName = m_BallBarycentricZone, ballBarycentricX = m_BallBarycentricX, ballBarycentricY = m_BallBarycentricY, ballBarycentricZ = m_BallBarycentricZ });

      Logger.Log(this, "LogicScoringFlow::OnEndCondition");

      m_CurrentState = State.WaitingForRestart;

      // Usually already disposed by OnShoot or the timeout; the null checks make this harmless.
      if (m_SetupShoot_Unsubscribe != null)
      {
        m_SetupShoot_Unsubscribe.Dispose();
        m_SetupShoot_Unsubscribe = null;
      }

      if (m_WaitForEndCondition_Unsubscribe != null)
      {
        m_WaitForEndCondition_Unsubscribe.Dispose();
        m_WaitForEndCondition_Unsubscribe = null;
      }

      // E.g. DelayAfterEndConditions 1500 starts the next round 1.5 seconds later.
      var delayBeforeRestart = DelayAfterEndConditions * 0.001f;

      m_WaitForRestart_RestartDate = Time.time + delayBeforeRestart;

      Scheduler.ScheduleInSecondsOnMainThread(SetupShoot, delayBeforeRestart);
      Scheduler.ScheduleOnceNextUpdateOnMainThread(WaitingForRestart_Update);
    }

    #endregion

    #region WaitingForRestart

    /// <summary>
    /// Keeps the timer displays at zero during the gap between rounds; it stops once SetupShoot or
    /// Dispose changes the state.
    /// </summary>
    private void WaitingForRestart_Update()
    {
      if (this == null || m_CurrentState != State.WaitingForRestart)
        return;

      if (Mapping.TimerDisplays != null)
      {
        for (var i = 0; i < Mapping.TimerDisplays.Length; ++i)
        {
          Mapping.TimerDisplays[i].value = 0;
          Mapping.TimerDisplays[i].UpdateDisplay();
        }
      }

      Scheduler.ScheduleOnceNextUpdateOnMainThread(WaitingForRestart_Update);
    }

    #endregion
  }
}
