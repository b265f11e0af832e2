// Stand-in for UnityEngine.PostProcessing.AmbientOcclusionModel (post-processing stack v1): ambient occlusion settings held.
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Unlike the post-processing package's model, this stub has no Reset override that restores
    /// Settings.defaultSettings, so m_Settings takes the defaults only when the object is created.
    /// </summary>
    [Serializable]
    public class AmbientOcclusionModel : PostProcessingModel
    {
        public enum SampleCount
        {
            Lowest = 3,
            Low = 6,
            Medium = 10,
            High = 16,
        }

        [Serializable]
        public struct Settings
        {
            public float intensity;
            public float radius;
            public SampleCount sampleCount;
            public bool downsampling;
            public bool forceForwardCompatibility;
            public bool ambientOnly;
            public bool highPrecision;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        intensity = 1f,
                        radius = 0.3f,
                        sampleCount = SampleCount.Medium,
                        downsampling = true,
                        forceForwardCompatibility = false,
                        ambientOnly = false,
                        highPrecision = false,
                    };
                }
            }
        }

        [SerializeField] private Settings m_Settings = Settings.defaultSettings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
