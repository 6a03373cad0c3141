// Stand-in for Unity's AudioSource: keeps its state and a play position that advances with time; no sound is made.
namespace UnityEngine
{
    /// <summary>
    /// The position grows by frame time times the absolute pitch, then wraps at the clip's end when
    /// looping and otherwise stops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool m_IsPlaying;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop = false;
        public bool mute = false;
        public bool playOnAwake = true;
        // Play position in seconds.
        public float time = 0f;

        public bool isPlaying { get { return m_IsPlaying; } }

        public void Play()
        {
            time = 0f;
            m_IsPlaying = clip != null;
        }

        public void Stop()
        {
            m_IsPlaying = false;
            time = 0f;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            m_IsPlaying = false;
        }

        private void Update()
        {
            if (!m_IsPlaying || clip == null)
            {
                return;
            }
            time += Time.deltaTime * Mathf.Abs(pitch);
            float length = clip.length;
            if (time >= length)
            {
                if (loop && length > 0f)
                {
                    time %= length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
