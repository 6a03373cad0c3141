// Stand-in for Unity's ParticleSystem: play state and the emission settings callers set; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_IsPlaying;

        public float playbackSpeed = 1f;
        public float emissionRate = 10f;

        public bool isPlaying { get { return m_IsPlaying; } }

        public void Play()
        {
            m_IsPlaying = true;
        }
    }
}
