/*
 * Runs a repeating shoot round as a small state machine driven by scheduler callbacks. Initialize
 * sets the difficulty and defers SetupShoot, which rebuilds the level and cameras and then waits
 * for the shoot controller's onShoot. OnShoot starts a timeout and listens for ball triggers;
 * whichever comes first schedules OnEndCondition, which waits a delay and calls SetupShoot again.
 * Polling loops reschedule themselves each update and stop as soon as m_CurrentState no longer
 * matches their phase. Listener removals are kept as disposables so each transition, and Dispose,
 * can undo them, and each phase raises a matching event.
 */
using UnityEngine;
using System;
using LorriTra.Context;
using LorriTra.CameraControl.Internal;

namespace LorriTra.Gameplay {
  public class SimpleShootLoopFlowLogic : IContextHandler, ILogic, IDisposable {

    #region Fields

    EventHandler m_Setup;
    EventHandler m_Shoot;
    EventHandler m_EndCondition;

    /// <summary>
    /// Every polling loop and the delayed restart compare against this value, so changing it is how
    /// a phase stops its own callbacks.
    /// </summary>
    State m_CurrentState;

    /// <summary>
    /// Removes the onShoot listener; it is set at the end of setup and cleared by OnShoot,
    /// OnEndCondition or Dispose.
    /// </summary>
    IDisposable m_SetupShoot_Unsubscribe;
    /// <summary>
    /// Removes the ball trigger listener; it is set in OnShoot and cleared by the timeout, a
    /// matching trigger hit, OnEndCondition or Dispose.
    /// </summary>
    IDisposable m_WaitForEndCondition_Unsubscribe;

    /// <summary>
    /// Deadline in Time.time seconds for the post-shot wait; float.MaxValue means no timeout is
    /// running.
    /// </summary>
    float m_WaitForEndCondition_TimeoutDate = float.MaxValue;

    /// <summary>
    /// Time.time at which the restart is due; it only feeds the timer display countdown.
    /// </summary>
    float m_WaitForRestart_RestartDate = float.MaxValue;

    #endregion

    #region Properties

    /// <summary>
    /// Every deferred step and polling loop in this class goes through this scheduler.
    /// </summary>
    [Inject] ISchedulerService Scheduler { get; set; }
    [Inject] IFXService FX { get; set; }

    [Inject] LevelGenerator LevelGenerator { get; set; }

    [Inject] SetupController SetupController { get; set; }
    [Inject] ShootBallController ShootBallController { get; set; }

    [Inject] LorriTra.CameraControl.ICameraController CameraController { get; set; }

    #endregion

    #region Interface Implementation

    /// <summary>
    /// Initialize dereferences CurrentProperties and Scheduler, so both must be set before this is
    /// called.
    /// </summary>
    public void OnContextComplete() {
      Initialize();
    }

    public event EventHandler Setup {
      add { m_Setup += value; }
      remove { m_Setup -= value; }
    }

    /// <summary>
    /// The null check skips raising the event when nothing is subscribed; the other two Trigger
    /// methods do the same.
    /// </summary>
    protected void TriggerSetup( EventArgs arg ) {
      if( m_Setup != null ) {
        m_Setup( this, arg );
      }
    }

    public event EventHandler Shoot {
      add { m_Shoot += value; }
      remove { m_Shoot -= value; }
    }

    protected void TriggerShoot( EventArgs arg ) {
      if( m_Shoot != null ) {
        m_Shoot( this, arg );
      }
    }

    public event EventHandler EndCondition {
      add { m_EndCondition += value; }
      remove { m_EndCondition -= value; }
    }

    protected void TriggerEndCondition( EventArgs arg ) {
      if( m_EndCondition != null ) {
        m_EndCondition( this, arg );
      }
    }

    /// <summary>
    /// Used without a null check everywhere, so it must be assigned before Initialize or any public
    /// method runs.
    /// </summary>
    public Properties CurrentProperties { get; set; }
    #endregion

    #region Public API

    /// <summary>
    /// Looks up the shake behaviour by its configured name and plays it at full weight; if the
    /// controller or the behaviour is missing, nothing happens.
    /// </summary>
    public void ShakeCamera() {
      if( CameraController != null ) {
        var ucb = CameraController.GetCameraBehaviour<UnityShakeCameraBehaviour>( CurrentProperties.ShakeCameraBehaviourName );
        if( ucb != null ) {
          ucb.Weight = 1f;
          ucb.Enabled = true;
          ucb.Play();
        }
      }
    }

    /// <summary>
    /// Only sets the category on the shake behaviour; it does not start playback.
    /// </summary>
    public void SetShakeCameraCategory( string category ) {
      if( CameraController != null ) {
        var ucb = CameraController.GetCameraBehaviour<UnityShakeCameraBehaviour>( CurrentProperties.ShakeCameraBehaviourName );
        if( ucb != null ) {
          ucb.CurrentCategory = category;
        }
      }
    }
    #endregion

    #region Internal API

    /// <summary>
    /// Sets the starting difficulty, mirrors it on the display, and defers the first round by one
    /// update.
    /// </summary>
    public void Initialize() {

      CurrentProperties.CurrentDifficulty       = CurrentProperties.StartDifficulty;

      if ( CurrentProperties.Mapping != null ) {
        if ( CurrentProperties.Mapping.DifficultyDisplay != null ) {
          // The display is one-based: a StartDifficulty of 2 shows as 3.
          CurrentProperties.Mapping.DifficultyDisplay.value = CurrentProperties.CurrentDifficulty + 1;
          CurrentProperties.Mapping.DifficultyDisplay.UpdateDisplay();
        }
      }


      Scheduler.ScheduleOnceNextUpdateOnMainThread( SetupShoot );

    }

    /// <summary>
    /// Raises Setup, then cleans up in this update and builds the new level in the next one, ending
    /// in WaitingForShoot.
    /// </summary>
    void SetupShoot() {
      TriggerSetup( new EventArgs() );

      m_CurrentState = State.Setup;

      if ( CurrentProperties.Mapping != null ) {
        if ( CurrentProperties.Mapping.DifficultyDisplay != null ) {
          if ( CurrentProperties.GetDifficultyFromDifficultyDisplay ) {
            // This reverses the one-based mapping: a display value of 3 gives difficulty 2, so an
            // edited display changes the next round.
            CurrentProperties.CurrentDifficulty = CurrentProperties.Mapping.DifficultyDisplay.value - 1;
          }
        }
      }

      SetupController.ProcessCleanup();
      Scheduler.ScheduleOnceNextUpdateOnMainThread( () => {
        LevelGenerator.SetDifficulty( CurrentProperties.CurrentDifficulty );
        var s = LevelGenerator.GenerateLevel();
        SetupController.ProcessSetup( s );
        ShootBallController.SetupSituation();

        // Only the shake behaviour is null-checked; the before and after behaviours are used
        // directly, so they must exist under the configured names.
        var scb = CameraController.GetCameraBehaviour<UnityShakeCameraBehaviour>( CurrentProperties.ShakeCameraBehaviourName );
        if( scb != null ) {
          scb.ComputeBaseDistance();
        }

        CameraController.GetCameraBehaviour<UnityAfterShootCameraBehaviour>( CurrentProperties.AfterCameraBehaviourName ).ComputeBaseDistance();
        CameraController.GetCameraBehaviour<UnityAfterShootCameraBehaviour>( CurrentProperties.AfterCameraBehaviourName ).InitializeState();
        CameraController.GetCameraBehaviour<UnityBeforeShootCameraBehaviour>( CurrentProperties.BeforeCameraBehaviourName ).FreezeState( false );
        // A duration of 0 switches straight from the after-shoot camera back to the before-shoot
        // camera.
        CameraController.CrossFade( CurrentProperties.AfterCameraBehaviourName, CurrentProperties.BeforeCameraBehaviourName, 0 );

        /// Update the state
        m_CurrentState = State.WaitingForShoot;

        /// Update the rect of the shooting zone
        Scheduler.ScheduleOnceNextUpdateOnMainThread( Update_WaitingForShoot );

        // The matching removal is stored so that whichever transition comes next can detach this
        // listener exactly once.
        ShootBallController.onShoot.AddListener( OnShoot );
        m_SetupShoot_Unsubscribe = new ActionDisposable( () => {
          ShootBallController.onShoot.RemoveListener( OnShoot );
        });

        if ( CurrentProperties.Mapping != null ) {
          if ( CurrentProperties.Mapping.TimerDisplay != null ) {
            // The timer shows 0 while waiting for the shot.
            CurrentProperties.Mapping.TimerDisplay.value = 0;
            CurrentProperties.Mapping.TimerDisplay.UpdateDisplay();
          }
        }
      });
    }

    /// <summary>
    /// Refreshes the input rect, then reschedules itself after UpdateRectDelay seconds (0.5 by
    /// default); it ends on its first run after the state leaves WaitingForShoot.
    /// </summary>
    void Update_WaitingForShoot() {
      if( m_CurrentState != State.WaitingForShoot ) {
        return;
      }

      ShootBallController.UpdateInputRect();
      Scheduler.ScheduleInSecondsOnMainThread( Update_WaitingForShoot, CurrentProperties.UpdateRectDelay );
    }

    /// <summary>
    /// Leaves WaitingForShoot, switches cameras, starts the timeout and begins watching the ball's
    /// triggers for a miss or a score.
    /// </summary>
    void OnShoot() {
      TriggerShoot( new EventArgs() );

      /// Update the state
      m_CurrentState = State.WaitingForEndConditions;

      /// Delete the setup and shoot action
      if( m_SetupShoot_Unsubscribe != null ) {
        // Detaching here means further onShoot events in this round are ignored.
        m_SetupShoot_Unsubscribe.Dispose();
        m_SetupShoot_Unsubscribe = null;
      }

      /// Set the after camera behaviour
      CameraController.GetCameraBehaviour<UnityBeforeShootCameraBehaviour>( CurrentProperties.BeforeCameraBehaviourName ).FreezeState( true );
      CameraController.GetCameraBehaviour<UnityAfterShootCameraBehaviour>( CurrentProperties.AfterCameraBehaviourName ).Play();
      CameraController.CrossFade( CurrentProperties.BeforeCameraBehaviourName, CurrentProperties.AfterCameraBehaviourName, CurrentProperties.BehaviourCrossFadeDuration );

      /// Starts the time out
      m_WaitForEndCondition_TimeoutDate   = Time.time + CurrentProperties.AfterShootTimeout * 0.001f;
      // AfterShootTimeout is in milliseconds: with the default 2000, the deadline set above is two
      // seconds after the shot.
      Scheduler.ScheduleOnceNextUpdateOnMainThread( WaitForEndCondition_Update );

      /// Starts the fx
      FX.ShowFeedbackAt( CurrentProperties.ShootFXID, ShootBallController.ball.position, ShootBallController.ball.rotation );

      /// Starts to check if the ball hits a trigger
      var ball = ShootBallController.ball;
      // Without a TriggerDetector on the ball, only the timeout can end the round.
      if( ball != null ) {
        var td = ball.GetComponent<TriggerDetector>();
        if( td != null ) {
          td.onTriggerEnter.AddListener( Ball_TriggerEnter );
          // The lambda captures this detector, so the removal targets the same component even if
          // the controller's ball changes later.
          m_WaitForEndCondition_Unsubscribe = new ActionDisposable( () => {
            td.onTriggerEnter.RemoveListener( Ball_TriggerEnter );
          });
        }
      }
    }

    /// <summary>
    /// Polled every update while waiting after the shot; it either fires the timeout or shows the
    /// remaining seconds.
    /// </summary>
    void WaitForEndCondition_Update() {
      if( m_CurrentState != State.WaitingForEndConditions ) {
        return;
      }

      // On timeout, the deadline is reset and the trigger listener removed before OnEndCondition
      // is scheduled.
      if( Time.time >= m_WaitForEndCondition_TimeoutDate ) {
        /// End of the timeout
        m_WaitForEndCondition_TimeoutDate = float.MaxValue;


        if( m_WaitForEndCondition_Unsubscribe != null ) {
          m_WaitForEndCondition_Unsubscribe.Dispose();
          m_WaitForEndCondition_Unsubscribe = null;
        }

        Scheduler.ScheduleOnceNextUpdateOnMainThread( OnEndCondition );
      }
      else {
        if ( CurrentProperties.Mapping != null ) {
          if ( CurrentProperties.Mapping.TimerDisplay != null ) {
            // Remaining seconds: a deadline of 12.0 at Time.time 10.5 shows 1.5.
            CurrentProperties.Mapping.TimerDisplay.value = m_WaitForEndCondition_TimeoutDate - Time.time;
            CurrentProperties.Mapping.TimerDisplay.UpdateDisplay();
          }
        }
        Scheduler.ScheduleOnceNextUpdateOnMainThread( WaitForEndCondition_Update );
      }
    }

    /// <summary>
    /// Can be reached from the timeout or from a trigger hit; it raises EndCondition, releases any
    /// remaining listeners and schedules the next round.
    /// </summary>
    void OnEndCondition() {
      TriggerEndCondition( new EventArgs() );

      /// Update the state
      m_CurrentState = State.WaitingForRestart;

      /// Delete the setup and shoot action
      if( m_SetupShoot_Unsubscribe != null ) {
        m_SetupShoot_Unsubscribe.Dispose();
        m_SetupShoot_Unsubscribe = null;
      }

      /// Cancel the end condition
      if( m_WaitForEndCondition_Unsubscribe != null ) {
        m_WaitForEndCondition_Unsubscribe.Dispose();
        m_WaitForEndCondition_Unsubscribe = null;
      }

      /// Schedule the setup state
      var delay = CurrentProperties.DelayAfterEndConditions * 0.001f;
      // DelayAfterEndConditions is in milliseconds: the default 1000 gives a restart one second
      // from now.
      m_WaitForRestart_RestartDate = Time.time + delay;
      // The restart is scheduled with no cancel handle, so it only runs if the state is still
      // WaitingForRestart when the delay ends.
      Scheduler.ScheduleInSecondsOnMainThread( () => {
        if( m_CurrentState == State.WaitingForRestart ) {
          SetupShoot();
        }
      }, delay );
      // Starts the restart countdown on the timer display.
      Scheduler.ScheduleOnceNextUpdateOnMainThread( WaitingForRestart_Update );
    }

    /// <summary>
    /// Shows the seconds left until restart each update; it stops once SetupShoot moves the state
    /// to Setup.
    /// </summary>
    void WaitingForRestart_Update() {
      if( m_CurrentState != State.WaitingForRestart ) {
        return;
      }

      if ( CurrentProperties.Mapping != null ) {
        if ( CurrentProperties.Mapping.TimerDisplay != null ) {
          CurrentProperties.Mapping.TimerDisplay.value = m_WaitForRestart_RestartDate - Time.time;
          CurrentProperties.Mapping.TimerDisplay.UpdateDisplay();
        }
      }
      Scheduler.ScheduleOnceNextUpdateOnMainThread( WaitingForRestart_Update );
    }
    #endregion

    #region IDisposable

    /// <summary>
    /// Setting State.None makes every pending polling callback and the delayed restart return at
    /// their next check; event subscribers are left attached.
    /// </summary>
    public void Dispose() {
      /// Stop everything.
      m_CurrentState = State.None;

      if( m_SetupShoot_Unsubscribe != null ) {
        m_SetupShoot_Unsubscribe.Dispose();
        m_SetupShoot_Unsubscribe = null;
      }

      if( m_WaitForEndCondition_Unsubscribe != null ) {
        m_WaitForEndCondition_Unsubscribe.Dispose();
        m_WaitForEndCondition_Unsubscribe = null;
      }
    }
    #endregion

    #region Trigger logic

    /// <summary>
    /// Miss tags are checked first, so a tag listed in both arrays counts as a miss; a tag in
    /// neither is ignored and the ball keeps flying.
    /// </summary>
    void Ball_TriggerEnter( Collider other ) {
      bool process = false;
      if( Array.IndexOf<string>( CurrentProperties.MissTriggerTags, other.gameObject.tag ) != -1 ) {
        // Missed
        FX.ShowFeedbackAt( CurrentProperties.ShootMissedFXID, ShootBallController.ball.transform.position, other.transform.rotation );
        process = true;
      }
      else if( Array.IndexOf<string>( CurrentProperties.ScoreTriggerTags, other.gameObject.tag ) != -1 ) {
        // Scored
        FX.ShowFeedbackAt( CurrentProperties.ShootScoredFXID, ShootBallController.ball.transform.position, other.transform.rotation );
        process = true;
      }

      // The listener is removed before scheduling, so only the first matching trigger in a round
      // schedules OnEndCondition.
      if( process ) {
        // End the wait for the current end condition.
        if( m_WaitForEndCondition_Unsubscribe != null ) {
          m_WaitForEndCondition_Unsubscribe.Dispose();
          m_WaitForEndCondition_Unsubscribe = null;
        }

        Scheduler.ScheduleOnceNextUpdateOnMainThread( OnEndCondition );
      }
    }
    #endregion

    #region Properties class

    /// <summary>
    /// Serialized settings for the loop; durations are integer milliseconds except UpdateRectDelay,
    /// which is in seconds.
    /// </summary>
    [Serializable]
    public class Properties {

      #region Fields

      [SerializeField] int m_StartDifficulty;
      /// <summary>
      /// Overwritten from StartDifficulty in Initialize, and from the display in SetupShoot when
      /// enabled.
      /// </summary>
      [SerializeField] int m_CurrentDifficulty;

      [SerializeField] string m_ShootFXID;

      /// <summary>
      /// When true, every SetupShoot reads the difficulty back from the difficulty display.
      /// </summary>
      [SerializeField] bool m_GetDifficultyFromDifficultyDisplay;
      #endregion

      #region Properties

      public int StartDifficulty {
        get { return m_StartDifficulty; }
        set { m_StartDifficulty = value; }
      }

      public int CurrentDifficulty {
        get { return m_CurrentDifficulty; }
        set { m_CurrentDifficulty = value; }
      }

      public float UpdateRectDelay {
        get { return m_UpdateRectDelay; }
        set { m_UpdateRectDelay = value; }
      }
      /// <summary>
      /// Seconds between input rect refreshes while waiting for the shot.
      /// </summary>
      [SerializeField] float m_UpdateRectDelay = 0.5f;

      public int AfterShootTimeout {
        get { return m_AfterShootTimeout; }
        set { m_AfterShootTimeout = value; }
      }
      [SerializeField] int m_AfterShootTimeout = 2000;

      public int DelayAfterEndConditions {
        get { return m_DelayAfterEndCondition; }
        set { m_DelayAfterEndCondition = value; }
      }
      [SerializeField] int m_DelayAfterEndCondition = 1000;

      public string[] MissTriggerTags {
        get { return m_MissTriggerTags; }
        set { m_MissTriggerTags = value; }
      }
      /// <summary>
      /// Empty arrays by default, so no tag matches until some are configured.
      /// </summary>
      [SerializeField] string[] m_MissTriggerTags = new string[0];

      public string[] ScoreTriggerTags {
        get { return m_ScoreTriggerTags; }
        set { m_ScoreTriggerTags = value; }
      }
      [SerializeField] string[] m_ScoreTriggerTags = new string[0];

      public string ShootMissedFXID {
        get { return m_ShootMissedFXID; }
        set { m_ShootMissedFXID = value; }
      }
      [SerializeField] string m_ShootMissedFXID = "ShootMissed";

      public string ShootScoredFXID {
        get { return m_ShootScoredFXID; }
        set { m_ShootScoredFXID = value; }
      }
      [SerializeField] string m_ShootScoredFXID = "ShootScored";

      public string ShootFXID {
        get { return m_ShootFXID; }
        set { m_ShootFXID = value; }
      }

      public bool GetDifficultyFromDifficultyDisplay {
        get { return m_GetDifficultyFromDifficultyDisplay; }
        set { m_GetDifficultyFromDifficultyDisplay = value; }
      }

      public string BeforeCameraBehaviourName {
        get { return m_BeforeCameraBehaviourName; }
        set { m_BeforeCameraBehaviourName = value; }
      }
      [SerializeField] string m_BeforeCameraBehaviourName = "BeforeShoot";

      public string AfterCameraBehaviourName {
        get { return m_AfterCameraBehaviourName; }
        set { m_AfterCameraBehaviourName = value; }
      }
      [SerializeField] string m_AfterCameraBehaviourName = "AfterShoot";

      public string ShakeCameraBehaviourName {
        get { return m_ShakeCameraBehaviourName; }
        set { m_ShakeCameraBehaviourName = value; }
      }
      [SerializeField] string m_ShakeCameraBehaviourName = "Shake";

      public int BehaviourCrossFadeDuration {
        get { return m_BehaviourCrossFadeDuration; }
        set { m_BehaviourCrossFadeDuration = value; }
      }
      [SerializeField] int m_BehaviourCrossFadeDuration = 500;

      /// <summary>
      /// An auto property, so Unity does not serialize it; the view assigns it after
      /// deserialization.
      /// </summary>
      public ISimpleShootLoopFlowMapping Mapping { get; set; }
      #endregion
    }
    #endregion

    #region State enum

    /// <summary>
    /// Values follow the order of one round; None is the idle state that Dispose sets.
    /// </summary>
    enum State {
      None = 0,
      Setup = 1,
      WaitingForShoot,
      WaitingForEndConditions,
      WaitingForRestart,
    }
    #endregion
  }
}
