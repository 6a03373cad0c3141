/*
 * Animator state that waits for the player's kick. While it is active, it recomputes the
 * controller's gesture start rect every frame. When the controller raises onShoot, it removes its
 * listener, relays its own onShoot and fires the Shoot trigger. The listener is also removed when
 * the state exits without a shot.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LorriTra
{
	public class WaitingForPlayerGesture : StateMachineBehaviour
	{

		public ShootBallController shootBallController {
			get {
				return m_ShootBallController;
			}
			set {
				m_ShootBallController = value;
			}
		}

		public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter (animator, stateInfo, layerIndex);

			m_Animator = animator;

			m_ShootBallController.onShoot.AddListener(Gameplay_WaitingForPlayerGesture_OnShoot);
		}

		public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateUpdate(animator, stateInfo, layerIndex);

			// Recomputes the gesture start area every frame while waiting, which relies on the
			// controller's SetupSituation having already run.
			m_ShootBallController.UpdateInputRect();
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

			base.OnStateExit(animator, stateInfo, layerIndex);

			m_ShootBallController.onShoot.RemoveListener(Gameplay_WaitingForPlayerGesture_OnShoot);
		}

		private void Gameplay_WaitingForPlayerGesture_OnShoot()
		{
			// Unsubscribing before firing the trigger means one shot advances the state only once,
			// and the second removal on exit does no harm.
			m_ShootBallController.onShoot.RemoveListener(Gameplay_WaitingForPlayerGesture_OnShoot);

			onShoot.Invoke();

			m_Animator.SetTrigger(m_ShootTrigger);
		}

		[Header("Injections")]
		[SerializeField]
		private ShootBallController m_ShootBallController;

		[Header("Configuration")]
		[SerializeField]
		private string m_ShootTrigger = "Shoot";

		public UnityEvent onShoot = new UnityEvent();
		private Animator m_Animator;
	}
}
