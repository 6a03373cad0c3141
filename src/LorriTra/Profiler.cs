/*
 * Wraps Unity's profiler sample calls in methods marked Conditional("PROFILE"), so calls to them,
 * argument evaluation included, are dropped where that symbol is undefined. Every BeginSample
 * needs a matching EndSample.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;

namespace LorriTra
{
    public static class Profiler
    {
        [Conditional("PROFILE")]
        public static void BeginSample(string sampleName)
        {
            UnityEngine.Profiling.Profiler.BeginSample(sampleName);
        }
        [Conditional("PROFILE")]
        public static void BeginSample(string sampleName, object context)
        {
            // A context that is not a UnityEngine.Object becomes null through the as cast.
            UnityEngine.Profiling.Profiler.BeginSample(sampleName, context as Object);
        }
        [Conditional("PROFILE")]
        public static void EndSample()
        {
            UnityEngine.Profiling.Profiler.EndSample();
        }
    }
}
