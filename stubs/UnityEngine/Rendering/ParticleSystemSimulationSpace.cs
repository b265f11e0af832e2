// Stand-in for UnityEngine.ParticleSystemSimulationSpace (Unity engine).
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2,
    }
}
