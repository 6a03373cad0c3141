// Stand-in for Unity's AnimatorStateInfo: what an Animator reports about the state a layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private int m_FullPathHash;
        private int m_ShortNameHash;
        private int m_TagHash;
        private float m_NormalizedTime;
        private float m_Length;
        private float m_Speed;
        private bool m_Loop;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, int tagHash, float normalizedTime, float length, float speed, bool loop)
        {
            m_FullPathHash = fullPathHash;
            m_ShortNameHash = shortNameHash;
            m_TagHash = tagHash;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_Loop = loop;
        }

        public int fullPathHash { get { return m_FullPathHash; } }
        public int shortNameHash { get { return m_ShortNameHash; } }
        public int tagHash { get { return m_TagHash; } }
        // Time in the state over its length: the integer part counts completed loops.
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }

        // True for the full path ("Layer.State") or the short name ("State").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return m_FullPathHash != 0 && (hash == m_FullPathHash || hash == m_ShortNameHash);
        }

        public bool IsTag(string tag)
        {
            return m_FullPathHash != 0 && Animator.StringToHash(tag) == m_TagHash;
        }
    }
}
