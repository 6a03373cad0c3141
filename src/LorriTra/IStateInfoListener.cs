/*
 * Listens to animator state-machine events using the same signatures as Unity's
 * StateMachineBehaviour callbacks. State events pass the Animator, the AnimatorStateInfo and the
 * layer index. Entering or leaving a whole state machine passes only the Animator and the state
 * machine's path hash.
 */
using UnityEngine;

namespace LorriTra
{
    /// <summary>
    /// An AnimatorStateBehaviour that acts as an animation event listener
    /// </summary>
    public interface IStateInfoListener
    {
        void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        void OnStateMachineEnter(Animator animator, int stateMachinePathHash);
        void OnStateMachineExit(Animator animator, int stateMachinePathHash);
        void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
        void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
    }
}
