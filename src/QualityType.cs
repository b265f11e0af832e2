/// <summary>
/// Video settings; the name is part of the PlayerPrefs key.
/// </summary>
public enum QualityType
{
    Resolution,
    Fullscreen,
    Antialiasing,
    AmbientOcclusion,
    ScreenSpaceReflection,
    Bloom,
    AnisotropicFiltering,
    Shadows,
    VerticalSynchronization,
    Effects,
    GlassQuality
}
