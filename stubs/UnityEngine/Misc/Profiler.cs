// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): samples are not recorded; memory figures come from the runtime.
namespace UnityEngine.Profiling
{
    public sealed class Profiler
    {
        public static bool enabled { get; set; }
    }
}
