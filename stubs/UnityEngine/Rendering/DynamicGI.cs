// Stand-in for UnityEngine.DynamicGI (Unity engine): emissive colours held per renderer.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class DynamicGI
    {
        private static readonly ConditionalWeakTable<Renderer, object> s_Emissive = new ConditionalWeakTable<Renderer, object>();

        public static void SetEmissive(Renderer renderer, Color color)
        {
            if (renderer == null) return;
            s_Emissive.AddOrUpdate(renderer, color);
        }
    }
}
