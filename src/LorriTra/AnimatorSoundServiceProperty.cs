/*
 * On each enable, passes every animator slot and the sound service proxy through
 * Resolver.GetOrResolveFirstByTag with an empty tag. It then gives that proxy to every SoundState
 * behaviour found on the listed animators.
 */
using UnityEngine;
using LorriTra;

namespace LorriTra
{
    public class AnimatorSoundServiceProperty : MonoBehaviour
    {
        [Header("Injections")]
        [SerializeField]
        private Animator[] m_Animators = null;

        [SerializeField]
        private SoundServiceProxy m_SoundService = null;

        void OnEnable()
        {
            PerformInjections();

            // Runs after PerformInjections so the loop sees the resolved references. An empty
            // array assigns nothing.
            foreach (Animator animator in m_Animators)
            {
                var states = animator.GetBehaviours<SoundState>();

                foreach (SoundState state in states)
                {
                    state.SoundService = m_SoundService;
                }
            }
        }

        private void PerformInjections()
        {
            for (int i = 0; i < m_Animators.Length; ++i)
            {
                m_Animators[i] = Resolver.GetOrResolveFirstByTag<Animator>(m_Animators[i], string.Empty);
            }

            this.m_SoundService = Resolver.GetOrResolveFirstByTag<SoundServiceProxy>(this.m_SoundService, string.Empty);
        }


    }
}
