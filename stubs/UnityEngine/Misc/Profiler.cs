// Stand-in for UnityEngine.Profiling.Profiler (Unity engine): samples are not recorded; memory figures come from the runtime.
namespace UnityEngine.Profiling
{
    public sealed class Profiler
    {
        public static bool enabled { get; set; }

        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }

        public static long GetTotalAllocatedMemoryLong() { return System.GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return System.GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSizeLong() { return System.GC.GetTotalMemory(false); }
        public static long GetMonoHeapSizeLong() { return System.GC.GetGCMemoryInfo().HeapSizeBytes; }
    }
}
