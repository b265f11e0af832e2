// Stand-in for UnityEngine.PostProcessing.BloomModel (post-processing stack v1): bloom settings held.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class BloomModel : PostProcessingModel
    {
        /// <summary>
        /// Unlike the post-processing package's version, this BloomSettings has no thresholdLinear
        /// property that converts threshold between gamma and linear space.
        /// </summary>
        [Serializable]
        public struct BloomSettings
        {
            public float intensity;
            public float threshold;
            public float softKnee;
            public float radius;
            public bool antiFlicker;
        }

        [Serializable]
        public struct LensDirtSettings
        {
            public Texture texture;
            public float intensity;
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;
            public LensDirtSettings lensDirt;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        bloom = new BloomSettings { intensity = 0.5f, threshold = 1.1f, softKnee = 0.5f, radius = 4f, antiFlicker = false },
                        lensDirt = new LensDirtSettings { texture = null, intensity = 3f },
                    };
                }
            }
        }

        [SerializeField] private Settings m_Settings = Settings.defaultSettings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
