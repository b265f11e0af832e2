// Stand-in for UnityEngine.PostProcessing.ScreenSpaceReflectionModel (post-processing stack v1): reflection settings held.
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Unlike the post-processing package's model, this stub has no Reset override that restores
    /// Settings.defaultSettings, so m_Settings takes the defaults only when the object is created.
    /// </summary>
    [Serializable]
    public class ScreenSpaceReflectionModel : PostProcessingModel
    {
        public enum SSRResolution
        {
            High = 0,
            Low = 2,
        }

        public enum SSRReflectionBlendType
        {
            PhysicallyBased = 0,
            Additive = 1,
        }

        [Serializable]
        public struct IntensitySettings
        {
            public float reflectionMultiplier;
            public float fadeDistance;
            public float fresnelFade;
            public float fresnelFadePower;
        }

        [Serializable]
        public struct ReflectionSettings
        {
            public SSRReflectionBlendType blendType;
            public SSRResolution reflectionQuality;
            public float maxDistance;
            public int iterationCount;
            public int stepSize;
            public float widthModifier;
            public float reflectionBlur;
            public bool reflectBackfaces;
        }

        [Serializable]
        public struct ScreenEdgeMask
        {
            public float intensity;
        }

        [Serializable]
        public struct Settings
        {
            public ReflectionSettings reflection;
            public IntensitySettings intensity;
            public ScreenEdgeMask screenEdgeMask;

            public static Settings defaultSettings
            {
                get
                {
                    return new Settings
                    {
                        reflection = new ReflectionSettings
                        {
                            blendType = SSRReflectionBlendType.PhysicallyBased,
                            reflectionQuality = SSRResolution.Low,
                            maxDistance = 100f,
                            iterationCount = 256,
                            stepSize = 3,
                            widthModifier = 0.5f,
                            reflectionBlur = 1f,
                            reflectBackfaces = false,
                        },
                        intensity = new IntensitySettings { reflectionMultiplier = 1f, fadeDistance = 100f, fresnelFade = 1f, fresnelFadePower = 1f },
                        screenEdgeMask = new ScreenEdgeMask { intensity = 0.03f },
                    };
                }
            }
        }

        [SerializeField] private Settings m_Settings = Settings.defaultSettings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
