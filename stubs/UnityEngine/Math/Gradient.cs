// Stand-in for Unity's Gradient: color and alpha keys over [0, 1], evaluated by linear blending.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = (value ?? new GradientColorKey[0]).OrderBy(k => k.time).ToArray(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray(); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        /// <summary>
        /// Always blends linearly between keys; Unity's Gradient also has a Fixed mode, which this
        /// stub lacks.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck.Length > 0)
            {
                int i = Segment(ck.Select(k => k.time).ToArray(), time, out float t);
                c = i + 1 < ck.Length ? Color.Lerp(ck[i].color, ck[i + 1].color, t) : ck[i].color;
            }
            GradientAlphaKey[] ak = m_AlphaKeys;
            float a = 1f;
            if (ak.Length > 0)
            {
                int i = Segment(ak.Select(k => k.time).ToArray(), time, out float t);
                a = i + 1 < ak.Length ? Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, t) : ak[i].alpha;
            }
            return new Color(c.r, c.g, c.b, a);
        }

        // Index of the key starting the segment holding time, and the fraction along it (0 before the first key).
        private static int Segment(float[] times, float time, out float t)
        {
            t = 0f;
            if (time <= times[0])
            {
                return 0;
            }
            for (int i = 0; i + 1 < times.Length; i++)
            {
                if (time <= times[i + 1])
                {
                    float span = times[i + 1] - times[i];
                    t = span > 0f ? (time - times[i]) / span : 1f;
                    return i;
                }
            }
            return times.Length - 1;
        }
    }
}
