/*
 * Animator state-machine behaviour that relays every state and state-machine callback to each
 * MonoBehaviour on the animator's GameObject implementing IStateInfoListener. Being
 * SharedBetweenAnimators, one instance serves all animators using the controller, so it keeps no
 * per-animator state and finds listeners from the animator argument. Listeners are looked up anew
 * on every callback, so components added or removed at runtime are picked up on the next call.
 */
namespace LorriTra
{
	using System.Linq;
	using UnityEngine;

	[SharedBetweenAnimatorsAttribute()]
	public sealed class StateInfoRelayer : StateMachineBehaviour
	{
		/// <summary>
		/// GetComponents searches only the animator's own GameObject, not its children or parents.
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateEnter(animator, stateInfo, layerIndex);
			}
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateExit(animator, stateInfo, layerIndex);
			}
		}

		/// <summary>
		/// Unity calls OnStateIK only for layers with IK Pass enabled.
		/// </summary>
		public override void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateIK(animator, stateInfo, layerIndex);
			}
		}

		/// <summary>
		/// State-machine callbacks carry no layer or state info, only the path hash of the
		/// sub-state machine.
		/// </summary>
		public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateMachineEnter(animator, stateMachinePathHash);
			}
		}

		public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateMachineExit(animator, stateMachinePathHash);
			}
		}

		public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateMove(animator, stateInfo, layerIndex);
			}
		}

		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			foreach (IStateInfoListener t in animator.GetComponents<MonoBehaviour>().Where(b => b is IStateInfoListener).Cast<IStateInfoListener>())
			{
				t.OnStateUpdate(animator, stateInfo, layerIndex);
			}
		}
	}
}
