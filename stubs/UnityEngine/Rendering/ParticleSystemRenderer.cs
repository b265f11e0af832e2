// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): render settings held.
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
