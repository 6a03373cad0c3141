// Stand-in for Unity's Profiler: samples are not recorded (no profiler here); memory size of a
// texture is its pixel data at four bytes per pixel.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void BeginSample(string name, Object targetObject)
        {
        }

        public static void EndSample()
        {
        }

        // Only textures have a size this stand-in can measure; other objects count as zero.
        public static int GetRuntimeMemorySize(Object o)
        {
            Texture texture = o as Texture;
            if (texture == null)
            {
                return 0;
            }
            return texture.width * texture.height * 4;
        }
    }
}
