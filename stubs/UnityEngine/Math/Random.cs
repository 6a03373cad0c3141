// Stand-in for Unity's Random: a seedable static generator backed by System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // Saved generator state: the seed and how many numbers were drawn since.
        [Serializable]
        public struct State
        {
            internal int m_Seed;
            internal long m_Draws;
        }

        private static int s_Seed = Environment.TickCount;
        private static long s_Draws;
        private static System.Random s_Generator = new System.Random(s_Seed);

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Draws = 0;
            s_Generator = new System.Random(seed);
        }

        // Restoring replays the draws from the seed.
        public static State state
        {
            get
            {
                State st = new State();
                st.m_Seed = s_Seed;
                st.m_Draws = s_Draws;
                return st;
            }
            set
            {
                InitState(value.m_Seed);
                while (s_Draws < value.m_Draws)
                {
                    Next();
                }
            }
        }

        /// <summary>
        /// Next draws from System.Random.NextDouble, which stays below 1, so value and Range(float)
        /// reach their upper end only when a draw rounds up on the cast to float; Unity gives both
        /// ends as inclusive.
        /// </summary>
        private static double Next()
        {
            s_Draws++;
            return s_Generator.NextDouble();
        }

        // Uniform in [0, 1].
        public static float value { get { return (float)Next(); } }

        // Uniform float in [min, max].
        public static float Range(float min, float max)
        {
            return min + (float)Next() * (max - min);
        }

        // Uniform int in [min, max): max is excluded; min when the range is empty.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            long span = (long)max - min;
            long offset = (long)(Next() * span);
            return (int)(min + Math.Min(offset, span - 1));
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = (float)Next() * 2f - 1f;
                float phi = (float)Next() * 2f * Mathf.PI;
                float r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(phi), r * Mathf.Sin(phi), z);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 dir = onUnitSphere;
                return dir * (float)Math.Cbrt(Next());
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float phi = (float)Next() * 2f * Mathf.PI;
                float r = Mathf.Sqrt((float)Next());
                return new Vector2(r * Mathf.Cos(phi), r * Mathf.Sin(phi));
            }
        }
    }
}
