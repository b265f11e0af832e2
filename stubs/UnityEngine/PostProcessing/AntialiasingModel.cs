// Stand-in for UnityEngine.PostProcessing.AntialiasingModel (post-processing stack v1): anti-aliasing settings held.
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Unlike the post-processing package's model, this stub has no Reset override that restores
    /// Settings.defaultSettings, so m_Settings takes the defaults only when the object is created.
    /// </summary>
    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
        public enum Method
        {
            Fxaa = 0,
            Taa = 1,
        }

        public enum FxaaPreset
        {
            ExtremePerformance = 0,
            Performance = 1,
            Default = 2,
            Quality = 3,
            ExtremeQuality = 4,
        }

        [Serializable]
        public struct FxaaSettings
        {
            public FxaaPreset preset;

            public static FxaaSettings defaultSettings { get { return new FxaaSettings { preset = FxaaPreset.Default }; } }
        }

        [Serializable]
        public struct TaaSettings
        {
            public float jitterSpread;
            public float sharpen;
            public float stationaryBlending;
            public float motionBlending;

            public static TaaSettings defaultSettings
            {
                get { return new TaaSettings { jitterSpread = 0.75f, sharpen = 0.3f, stationaryBlending = 0.95f, motionBlending = 0.85f }; }
            }
        }

        [Serializable]
        public struct Settings
        {
            public Method method;
            public FxaaSettings fxaaSettings;
            public TaaSettings taaSettings;

            public static Settings defaultSettings
            {
                get { return new Settings { method = Method.Fxaa, fxaaSettings = FxaaSettings.defaultSettings, taaSettings = TaaSettings.defaultSettings }; }
            }
        }

        [SerializeField] private Settings m_Settings = Settings.defaultSettings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
