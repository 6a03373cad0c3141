/*
 * Animator state behaviour that ties sound to a state through a SoundServiceProxy. Entering the
 * state plays its music and enter effect. Exiting stops that music and plays the exit effect.
 */
using UnityEngine;

namespace LorriTra
{
    public class SoundState : StateMachineBehaviour
    {
        [Header("Links")]
        [SerializeField] private SoundServiceProxy m_SoundService;

        [Header("Configuration")]
        [SerializeField] private string m_Music;
        [SerializeField] private string m_SFXOnEnter;
        [SerializeField] private string m_SFXOnExit;



        public SoundServiceProxy SoundService
        {
            get
            {
                return m_SoundService;
            }
            set
            {
                m_SoundService = value;
            }
        }



        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            // With no proxy assigned nothing plays. An unmatched music name makes the service stop
            // the current music, while an unmatched effect name plays nothing.
            if (m_SoundService != null) {
                m_SoundService.PlayMusic(m_Music);
                m_SoundService.PlaySFX(m_SFXOnEnter);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            if (m_SoundService != null) {
                // Stops the music only if it is still this state's clip, so music set by another
                // state in the meantime keeps playing.
                m_SoundService.StopMusic(m_Music);
                m_SoundService.PlaySFX(m_SFXOnExit);
            }
        }
    }
}
