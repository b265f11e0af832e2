// Stand-in for UnityEngine.PostProcessing.ColorGradingModel (post-processing stack v1): grading settings held.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        public enum Tonemapper
        {
            None = 0,
            ACES = 1,
            Neutral = 2,
        }

        [Serializable]
        public struct TonemappingSettings
        {
            public Tonemapper tonemapper;
        }

        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
            public float temperature;
            public float tint;
            public float hueShift;
            public float saturation;
            public float contrast;
        }

        /// <summary>
        /// Holds only tonemapping and basic: the package's settings also carry channel mixer,
        /// colour wheels and curves, and its tonemapping adds neutral-curve parameters.
        /// </summary>
        [Serializable]
        public struct Settings
        {
            public TonemappingSettings tonemapping;
            public BasicSettings basic;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        tonemapping = new TonemappingSettings { tonemapper = Tonemapper.Neutral },
                        basic = new BasicSettings { postExposure = 0f, temperature = 0f, tint = 0f, hueShift = 0f, saturation = 1f, contrast = 1f },
                    };
                }
            }
        }

        [SerializeField] private Settings m_Settings = Settings.defaultSettings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
