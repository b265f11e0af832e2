// Stand-in for UnityEngine.QualitySettings (Unity engine): quality settings held.
namespace UnityEngine
{
    /// <summary>
    /// Holds quality settings as plain static values that change nothing drawn. They are set to
    /// fixed defaults on first use and again on each Engine.Resetting event.
    /// </summary>
    public sealed class QualitySettings : Object
    {
        private static int s_Level;

        static QualitySettings()
        {
            Defaults();
            Engine.Resetting += Defaults;
        }

        private static void Defaults()
        {
            s_Level = 3;
            vSyncCount = 1;
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.Medium;
            shadowProjection = ShadowProjection.StableFit;
            shadowDistance = 40f;
            shadowCascades = 2;
            anisotropicFiltering = AnisotropicFiltering.Enable;
            antiAliasing = 0;
            masterTextureLimit = 0;
            pixelLightCount = 2;
            lodBias = 1f;
            maximumLODLevel = 0;
            softParticles = false;
            realtimeReflectionProbes = true;
            maxQueuedFrames = 2;
        }

        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static ShadowProjection shadowProjection { get; set; }
        public static float shadowDistance { get; set; }
        public static int shadowCascades { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int pixelLightCount { get; set; }
        public static float lodBias { get; set; }
        public static int maximumLODLevel { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static int maxQueuedFrames { get; set; }
    }
}
