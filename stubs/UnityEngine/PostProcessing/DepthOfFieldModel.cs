// Stand-in for UnityEngine.PostProcessing.DepthOfFieldModel (post-processing stack v1): depth-of-field settings held.
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// There is no Reset override here, unlike the package, where Reset sets m_Settings back to
    /// defaultSettings.
    /// </summary>
    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        public enum KernelSize
        {
            Small = 0,
            Medium = 1,
            Large = 2,
            VeryLarge = 3,
        }

        [Serializable]
        public struct Settings
        {
            public float focusDistance;
            public float aperture;
            public float focalLength;
            public bool useCameraFov;
            public KernelSize kernelSize;

            public static Settings defaultSettings
            {
                get { return new Settings { focusDistance = 10f, aperture = 5.6f, focalLength = 50f, useCameraFov = false, kernelSize = KernelSize.Medium }; }
            }
        }

        [SerializeField] private Settings m_Settings = Settings.defaultSettings;

        public Settings settings { get { return m_Settings; } set { m_Settings = value; } }
    }
}
