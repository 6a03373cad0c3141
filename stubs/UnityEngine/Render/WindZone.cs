// Stand-in for Unity's WindZone: the wind settings callers set and read; it blows on nothing.
namespace UnityEngine
{
    public class WindZone : Component
    {
        public float windMain = 1f;
        public float windTurbulence = 1f;
        public float windPulseMagnitude = 0.5f;
        public float windPulseFrequency = 0.01f;
    }
}
