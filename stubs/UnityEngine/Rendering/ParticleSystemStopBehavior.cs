// Stand-in for UnityEngine.ParticleSystemStopBehavior (Unity engine).
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }
}
