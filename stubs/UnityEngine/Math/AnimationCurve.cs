// Stand-in for Unity's AnimationCurve and Keyframe: keys sorted by time, evaluated by cubic
// Hermite interpolation with the keys' tangents, clamped to the first/last key outside them.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Evaluate clamps outside the keys and finds the pair of keys around the time by a linear
    /// scan. It hands them to Hermite, which blends the two values using the left key's outTangent
    /// and the right key's inTangent, scaled by the gap in time. Unlike Unity, Keyframe has no
    /// weights and the curve has no wrap modes, so tangents are never weighted and the ends always
    /// clamp.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;
        private float m_InTangent;
        private float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = 0f;
            m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        // The keys, copied in and out; setting sorts them by time.
        public Keyframe[] keys
        {
            get { return (Keyframe[])Keys.Clone(); }
            set
            {
                // OrderBy is stable: keys at equal times keep their order.
                m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
            }
        }

        public int length { get { return Keys.Length; } }

        private Keyframe[] Keys { get { return m_Keys ?? (m_Keys = new Keyframe[0]); } }

        public float Evaluate(float time)
        {
            Keyframe[] k = Keys;
            if (k.Length == 0)
            {
                return 0f;
            }
            if (time <= k[0].time)
            {
                return k[0].value;
            }
            if (time >= k[k.Length - 1].time)
            {
                return k[k.Length - 1].value;
            }
            int i = 0;
            while (i < k.Length - 2 && time >= k[i + 1].time)
            {
                i++;
            }
            return Hermite(k[i], k[i + 1], time);
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            // An infinite tangent makes a step: hold the left key's value.
            if (float.IsInfinity(m0) || float.IsInfinity(m1))
            {
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        // Straight line between two keys (tangents set to the slope).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, slope, slope),
                new Keyframe(timeEnd, valueEnd, slope, slope));
        }
    }
}
