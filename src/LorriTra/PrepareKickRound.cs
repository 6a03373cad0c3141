/*
 * Animator state behaviour that fires the configured setup-complete trigger as soon as its state
 * is entered, which moves the state machine straight on. The controller reference and the two
 * getter delegates can be set and read from outside, but nothing in the state itself uses them.
 */
using UnityEngine;
using System;

namespace LorriTra
{
	public class PrepareKickRound : StateMachineBehaviour {

		public ShootBallController shootBallController
		{
			get
			{
				return m_ShootBallController;
			}
			set
			{
				m_ShootBallController = value;
			}
		}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{

			base.OnStateEnter(animator, stateInfo, layerIndex);

			animator.SetTrigger(m_SetupCompleteTrigger);
		}

		[Header("Injections")]
		[SerializeField]
		private ShootBallController m_ShootBallController;
		
		[Header("Configuration")]
		[SerializeField]
		private string m_SetupCompleteTrigger = "SetupComplete";

		public Func<Vector3> windGetter;
		public Func<Vector3> ballPositionGetter;

	}
}
