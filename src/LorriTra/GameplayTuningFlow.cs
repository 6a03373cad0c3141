/*
 * Runs one kick-and-score round as an Animator state machine calls OnGameplayStateStart and
 * OnGameplayStateEnd with full-path state hashes. Preparing the shot resets the ball and fires
 * ShotPrepared. Waiting for a gesture polls the shoot controller each frame until its onShoot
 * fires PlayerGestureReceived. Waiting for the end condition then resolves the shot as a score or
 * a miss and, after a delay, fires EndConditionReached. Each state attaches its work by adding to
 * the shared m_Update delegate and subscribing listeners, and keeps an IDisposable that undoes
 * exactly that work when the outcome is decided or the state ends.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using LorriTra;
using System;

namespace LorriTra
{

/// <summary>
/// Gameplay flow.
/// </summary>
public class GameplayTuningFlow : MonoBehaviour
{
  /// <summary>
  /// Used if the Pause button is used.
  /// </summary>
  public void TriggerPause()
  {
  }

  /// <summary>
  /// Called by UnityEvent from PauseDialog when clicking on Go Back To Menu.
  /// </summary>
  public void TriggerGoBackToMenu()
  {
  }

  /// <summary>
  /// Hashes are compared against the full-path names built below, so a renamed state or prefix in
  /// the Animator silently stops matching. Prepare Shot has no end handler.
  /// </summary>
  public void OnGameplayStateStart(int stateHash)
  {
    if (stateHash == StateGameplayPrepareShot)
    {
      Gameplay_Start_PrepareShot();
    }
    else if (stateHash == StateGameplayWaitForPlayerGesture)
    {
      Gameplay_Start_WaitForPlayerGesture();
    }
    else if (stateHash == StateGameplayWaitForEndCondition)
    {
      Gameplay_Start_WaitForEndCondition();
    }
  }

  public void OnGameplayStateEnd(int stateHash)
  {
    if (stateHash == StateGameplayWaitForPlayerGesture)
    {
      Gameplay_End_WaitForPlayerGesture();
    }
    else if (stateHash == StateGameplayWaitForEndCondition)
    {
      Gameplay_End_WaitForEndCondition();
    }
  }

  void Awake()
  {
    m_AnimatorComponent = GetComponent<Animator>();
  }

  void OnEnable()
  {
    // Injection must come before reading the ball's position; the spot captured here is where
    // every round resets the ball.
    PerformInjections();

    m_BallInitialPosition = m_Ball.transform.position;
  }

  void Update()
  {
    m_Update();
  }

  private void Gameplay_Start_PrepareShot()
  {
    // Velocities are zeroed as well as position, so no motion carries over from the last shot.
    m_Ball.transform.position = m_BallInitialPosition;
    m_Ball.velocity = Vector3.zero;
    m_Ball.angularVelocity = Vector3.zero;
    m_ShootBallController.SetupSituation();

    m_AnimatorComponent.SetTrigger(HashShotPrepared);
  }

  private void Gameplay_Start_WaitForPlayerGesture()
  {
    m_Update += Gameplay_Update_WaitForPlayerGesture;
    m_ShootBallController.onShoot.AddListener(Gameplay_WaitForPlayerGesture_OnShoot);
    // The disposable reverses both subscriptions, and the state's end handler runs it.
    m_Gameplay_WaitForPlayerGesture_Subscription = new ActionDisposable(() =>
    {
      m_ShootBallController.onShoot.RemoveListener(Gameplay_WaitForPlayerGesture_OnShoot);
      m_Update -= Gameplay_Update_WaitForPlayerGesture;
    });
  }

  private void Gameplay_Update_WaitForPlayerGesture()
  {
    m_ShootBallController.UpdateInputRect();
  }

  private void Gameplay_WaitForPlayerGesture_OnShoot()
  {
    // The trigger is set before onKick is invoked, so kick listeners run with the transition
    // already requested.
    m_AnimatorComponent.SetTrigger(HashPlayerGestureReceived);

    onKick.Invoke();
  }

  private void Gameplay_End_WaitForPlayerGesture()
  {
    if (m_Gameplay_WaitForPlayerGesture_Subscription != null)
    {
      m_Gameplay_WaitForPlayerGesture_Subscription.Dispose();
      m_Gameplay_WaitForPlayerGesture_Subscription = null;
    }
  }

  private void Gameplay_Start_WaitForEndCondition()
  {
    // An earlier subscription is disposed first so the listeners and the update step are never
    // attached twice.
    if (m_Gameplay_Start_WaitForEndCondition_Subscription != null)
    {
      m_Gameplay_Start_WaitForEndCondition_Subscription.Dispose();
      m_Gameplay_Start_WaitForEndCondition_Subscription = null;
    }

    // With the default 3 s timeout at 60 frames per second, the miss fires after about 180 frames.
    m_TimeLeftBeforeFailed = m_AfterShootTimeout;
    m_ShootBallController.ball.GetComponent<TriggerDetector>().onTriggerEnter.AddListener(Gameplay_WaitForEndCondition_Ball_TriggerEnter);
    m_ShootBallController.ball.GetComponent<CollisionDetector>().onCollisionEnter.AddListener(Gameplay_WaitForEndCondition_Ball_CollisionEnter);
    m_Update += Gameplay_Update_WaitForEndCondition;
    // Whichever comes first, the timeout, a trigger or a qualifying collision, disposes this. The
    // other outcomes then stop listening, so only one result is reported per shot.
    m_Gameplay_Start_WaitForEndCondition_Subscription = new ActionDisposable(() =>
    {
      m_ShootBallController.ball.GetComponent<CollisionDetector>().onCollisionEnter.RemoveListener(Gameplay_WaitForEndCondition_Ball_CollisionEnter);
      m_ShootBallController.ball.GetComponent<TriggerDetector>().onTriggerEnter.RemoveListener(Gameplay_WaitForEndCondition_Ball_TriggerEnter);
      m_Update -= Gameplay_Update_WaitForEndCondition;
    });
  }

  private void Gameplay_Update_WaitForEndCondition()
  {
    m_TimeLeftBeforeFailed -= Time.deltaTime;
    if (m_TimeLeftBeforeFailed <= 0f)
    {
      OnMiss(m_ShootBallController.ball.transform.position, m_ShootBallController.ball.transform.rotation);
      m_Gameplay_Start_WaitForEndCondition_Subscription.Dispose();
      m_Gameplay_Start_WaitForEndCondition_Subscription = null;
    }
  }

  private void Gameplay_WaitForEndCondition_Ball_TriggerEnter(Collider other)
  {
    // Entering any trigger ends the shot: only the Score Trigger tag scores, and every other
    // trigger counts as a miss.
    if (other.gameObject.tag == "Score Trigger")
    {
      OnScore(m_ShootBallController.ball.transform.position, other.transform.rotation);
    }
    else
    {
      OnMiss(m_ShootBallController.ball.transform.position, other.transform.rotation);
    }
    m_Gameplay_Start_WaitForEndCondition_Subscription.Dispose();
    m_Gameplay_Start_WaitForEndCondition_Subscription = null;
  }

  private void Gameplay_WaitForEndCondition_Ball_CollisionEnter(Collision collision)
  {
    // Hitting the Tee or the Posts leaves the shot running; any other collision ends it as a miss.
    if (collision.gameObject.tag != "Tee" && collision.gameObject.tag != "Posts")
    {
      OnMiss(m_ShootBallController.ball.transform.position, collision.gameObject.transform.rotation);
      m_Gameplay_Start_WaitForEndCondition_Subscription.Dispose();
      m_Gameplay_Start_WaitForEndCondition_Subscription = null;
    }
  }

  private void Gameplay_End_WaitForEndCondition()
  {
    if (m_Gameplay_Start_WaitForEndCondition_Subscription != null)
    {
      m_Gameplay_Start_WaitForEndCondition_Subscription.Dispose();
      m_Gameplay_Start_WaitForEndCondition_Subscription = null;
    }
  }

  private void OnScore(Vector3 feedbackPosition, Quaternion feedbackRotation)
  {
    // The round ends through Invoke by name after m_DelayBetweenRounds seconds, so DoRoundEnded
    // must keep its name. The feedback object stays for 3 seconds on its own timer.
    StartCoroutine(ShowFeedbackAt(feedbackPosition, feedbackRotation, m_SuccessPrefab, 3f));
    Invoke("DoRoundEnded", m_DelayBetweenRounds);
    onGoalSuccess.Invoke();
  }

  private void OnMiss(Vector3 feedbackPosition, Quaternion feedbackRotation)
  {
    StartCoroutine(ShowFeedbackAt(feedbackPosition, feedbackRotation, m_MissPrefab, 3f));
    Invoke("DoRoundEnded", m_DelayBetweenRounds);
    onGoalFailure.Invoke();
  }

  private void DoRoundEnded()
  {
    m_AnimatorComponent.SetTrigger(HashEndConditionReached);
  }

  private void PerformInjections()
  {
    m_Ball = Resolver.GetOrResolveFirstByTag<Rigidbody>(m_Ball, "Ball");
    m_ShootBallController = Resolver.GetOrResolveFirstByTag<ShootBallController>(m_ShootBallController, string.Empty);
  }

  private IEnumerator ShowFeedbackAt(Vector3 position, Quaternion rotation, GameObject prefab, float duration)
  {
    GameObject instance = Instantiate(prefab);
    instance.transform.position = position;
    instance.transform.rotation = rotation;
    yield return new WaitForSeconds(duration);
    Destroy(instance);
  }

  private static void Dummy() {}

  [Header("Injections")]
  [SerializeField]
  private Rigidbody m_Ball;
  [SerializeField]
  private ShootBallController m_ShootBallController;

  [Header("Prefab")]
  [SerializeField]
  private GameObject m_SuccessPrefab;
  [SerializeField]
  private GameObject m_MissPrefab;

  [Header("Gameplay")]
  [SerializeField]
  private Vector3 m_WindForce = new Vector3(0f, 0f, 0f);
  [SerializeField]
  private float m_AfterShootTimeout = 3f;
  [SerializeField]
  private float m_DelayBetweenRounds = 2f;

  public UnityEvent onKick = new UnityEvent();
  public UnityEvent onGoalSuccess = new UnityEvent();
  public UnityEvent onGoalFailure = new UnityEvent();

  [Header("Private")]
  private Vector3 m_BallInitialPosition = Vector3.zero;
  /// <summary>
  /// Starts as an empty method so Update can call it without a null check while no state has added
  /// its step.
  /// </summary>
  private Action m_Update = Dummy;
  /// <summary>
  /// Reset to m_AfterShootTimeout whenever the end-condition wait starts.
  /// </summary>
  private float m_TimeLeftBeforeFailed = float.MaxValue;

  private Animator m_AnimatorComponent;
  private IDisposable m_Gameplay_WaitForPlayerGesture_Subscription;
  private IDisposable m_Gameplay_Start_WaitForEndCondition_Subscription;

  private static readonly int HashIsEnabled = Animator.StringToHash("IsEnabled");
  /// <summary>
  /// Trigger and state names must match the Animator Controller exactly, and the state names carry
  /// the Gameplay prefix.
  /// </summary>
  private static readonly int HashShotPrepared = Animator.StringToHash("ShotPrepared");
  private static readonly int HashPlayerGestureReceived = Animator.StringToHash("PlayerGestureReceived");
  private static readonly int HashEndConditionReached = Animator.StringToHash("EndConditionReached");

  private static readonly int StateGameplayPrepareShot = Animator.StringToHash("Gameplay.Prepare Shot");
  private static readonly int StateGameplayWaitForPlayerGesture = Animator.StringToHash("Gameplay.Wait For Player Gesture");
  private static readonly int StateGameplayWaitForEndCondition = Animator.StringToHash("Gameplay.Wait For End Condition");

}
}
