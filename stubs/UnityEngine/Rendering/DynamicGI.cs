// Stand-in for UnityEngine.DynamicGI (Unity engine): emissive colours held per renderer.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public sealed class DynamicGI
    {
        private static readonly ConditionalWeakTable<Renderer, object> s_Emissive = new ConditionalWeakTable<Renderer, object>();

        public static float indirectScale { get; set; } = 1f;
        public static float updateThreshold { get; set; } = 1f;

        public static void SetEmissive(Renderer renderer, Color color)
        {
            if (renderer == null) return;
            s_Emissive.AddOrUpdate(renderer, color);
        }

        // The colour last given to SetEmissive for this renderer (black when none).
        internal static Color GetEmissive(Renderer renderer)
        {
            object c;
            return renderer != null && s_Emissive.TryGetValue(renderer, out c) ? (Color)c : Color.black;
        }

        public static void UpdateEnvironment() { }
    }
}
