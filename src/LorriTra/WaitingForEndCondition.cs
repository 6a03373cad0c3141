/*
 * Animator state that decides a shot's outcome. On entry it restarts a countdown and listens to
 * the ball's trigger and collision detectors. Entering a collider tagged "Score Trigger" raises
 * onScore. Entering any other trigger, colliding with anything not tagged Tee or Posts, or running
 * out of time raises onMiss. Each outcome then removes both listeners and fires the game-over
 * trigger on the animator that entered the state.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
	public class WaitingForEndCondition : StateMachineBehaviour
	{
		[Serializable]
		public class OnCompleteArgs
		{
			public Vector3 position;
			public Quaternion rotation;
		}

		[Serializable]
		public class OnCompleteEvent : UnityEvent<OnCompleteArgs>
		{
		}

		public ShootBallController shootBallController {
			get {
				return m_ShootBallController;
			}
			set {
				m_ShootBallController = value;
			}
		}

		public float timeout {
			get {
				return m_Timeout;
			}
			set {
				m_Timeout = value;
			}
		}

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter (animator, stateInfo, layerIndex);

			// The countdown restarts on every entry, and the animator is stored so OnComplete can
			// trigger it later.
			m_TimeLeftBeforeFailed = m_Timeout;

			m_Animator = animator;

			((UnityEvent<Collider>)m_ShootBallController.ball.GetComponent<TriggerDetector> ().onTriggerEnter).AddListener (Gameplay_WaitingEndCondition_Ball_TriggerEnter);
			((UnityEvent<Collision>)m_ShootBallController.ball.GetComponent<CollisionDetector> ().onCollisionEnter).AddListener (Gameplay_WaitingEndCondition_Ball_CollisionEnter);
		}
		
		public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate (animator, stateInfo, layerIndex);

			// Counts down in seconds of state updates, so with the default of 3 the miss fires
			// after about three seconds.
			m_TimeLeftBeforeFailed -= Time.deltaTime;

			if (m_TimeLeftBeforeFailed <= 0)
			{
				// A timeout reports the ball's own rotation, while the contact outcomes report the
				// rotation of the object that was hit.
				onMiss.Invoke(new OnCompleteArgs() { position = m_ShootBallController.ball.transform.position, rotation = m_ShootBallController.ball.transform.rotation });
				OnComplete ();
			}
		}

		private void Gameplay_WaitingEndCondition_Ball_TriggerEnter(Collider other)
		{
			if (other.gameObject.tag == "Score Trigger")
			{
				onScore.Invoke(new OnCompleteArgs() { position = m_ShootBallController.ball.transform.position, rotation = other.transform.rotation });
			}
			else
			{
				onMiss.Invoke(new OnCompleteArgs() { position = m_ShootBallController.ball.transform.position, rotation = other.transform.rotation });
			}

			OnComplete ();
		}

		private void Gameplay_WaitingEndCondition_Ball_CollisionEnter(Collision collision)
		{
			// Contact with the tee or the posts is ignored, and the state keeps waiting for
			// another outcome.
			if (collision.gameObject.tag != "Tee" && collision.gameObject.tag != "Posts")
			{
				onMiss.Invoke(new OnCompleteArgs() { position = m_ShootBallController.ball.transform.position, rotation = collision.gameObject.transform.rotation });
				OnComplete ();
			}
		}

		/// <summary>
		/// Removing both listeners here stops later contacts from reporting a second outcome for
		/// the same shot.
		/// </summary>
		private void OnComplete()
		{
			((UnityEvent<Collision>)m_ShootBallController.ball.GetComponent<CollisionDetector> ().onCollisionEnter).RemoveListener (Gameplay_WaitingEndCondition_Ball_CollisionEnter);
			((UnityEvent<Collider>)m_ShootBallController.ball.GetComponent<TriggerDetector> ().onTriggerEnter).RemoveListener (Gameplay_WaitingEndCondition_Ball_TriggerEnter);

			m_Animator.SetTrigger (m_GameOverTrigger);
		}

		[Header("Injections")]
		[SerializeField]
		private ShootBallController m_ShootBallController;

		[Header("Configuration")]
		[SerializeField]
		private float m_Timeout = 3;
		[SerializeField]
		private string m_GameOverTrigger = "GameOver";

		public OnCompleteEvent onMiss = new OnCompleteEvent();
		public OnCompleteEvent onScore = new OnCompleteEvent();

		private float m_TimeLeftBeforeFailed;
		private Animator m_Animator;
	}
}
