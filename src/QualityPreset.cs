/*
 * Defines a quality preset as a Unity asset. It holds one integer choice per video setting, with
 * the meaning of each index given in its tooltip, plus the resolution as a width-x-height string.
 * The full constructor builds a preset from the video screen's switcher values. Resolutions lists
 * the screen's supported modes as those strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu(fileName = "Quality", menuName = "Quality")]
public class QualityPreset : ScriptableObject
{
    [Header("Quality type")]
    public QualityPresetType QualityType;

    [Header("Post processing")]
    [Tooltip("0 - Off, 1 - Quality, 2 - Extreme quality")]
    public int Antialiasing;
    [Tooltip("0 - High + Downsampling, 1 - Medium, 2 - High")]
    public int AmbientOcclusion;
    [Tooltip("0 - Off, 1 - Low, 2 - High")]
    public int ScreenSpaceReflection;
    [Tooltip("0 - Off, 1 - On")]
    public int Bloom;

    [Header("Unity quality fields")]
    [Tooltip("0 - Off, 1 - Per texture, 2 - On")]
    public int AnisotropicFiltering;
    [Tooltip("0 - Hard + Medium, 1 - Soft + Medium, 2 - Soft + High, 3 - Soft + Ultra")]
    public int Shadows;
    [Tooltip("0 - Off, 1 - Every V Blank, 2 - Every Second V Blank")]
    public int VerticalSynchronization;
    [Tooltip("0 - Low, 1 - Medium, 2 - High")]
    public int Effects;
    /// <summary>
    /// Stored as text such as 1920x1080, matching the strings Resolutions produces, so the settings
    /// screen finds it by string comparison.
    /// </summary>
    public string Resolution;
    [Tooltip("0 - Off, 1 - On")]
    public int Fullscreen;
    [Tooltip("0 - Low, 1 - High")]
    public int GlassQuality;

    public QualityPreset() { }

    public QualityPreset(QualityPresetType qualityType, int antialiasing, int ambientOcclusion, int screenSpaceReflection, int bloom, int anisotropicFiltering, int shadows,
        int effects, string resolution, int fullscreen, int glassQuality)
    {
        QualityType = qualityType;
        Antialiasing = antialiasing;
        AmbientOcclusion = ambientOcclusion;
        ScreenSpaceReflection = screenSpaceReflection;
        Bloom = bloom;
        AnisotropicFiltering = anisotropicFiltering;
        Shadows = shadows;
        Effects = effects;
        Resolution = resolution;
        Fullscreen = fullscreen;
        GlassQuality = glassQuality;
    }
}
public class Resolutions
{
    /// <summary>
    /// Keyed by Unity's Resolution struct, which includes the refresh rate, so the same size can
    /// appear under several keys.
    /// </summary>
    public Dictionary<Resolution, string> AvaiableResolutions;

    public Resolutions()
    {
        Initialize();
    }

    void Initialize()
    {
        AvaiableResolutions = new Dictionary<Resolution, string>();

        foreach (var res in Screen.resolutions)
            AvaiableResolutions.Add(res, res.width + "x" + res.height);
    }

    public string[] GetAvaiableResolutions()
    {
        List<string> keys = new List<string>();
        foreach (var value in AvaiableResolutions)
            keys.Add(value.Value);

        // Distinct drops repeated text. For example, 1920x1080 at 60 Hz and at 144 Hz give a
        // single entry.
        return keys.Distinct().ToArray();
    }
}
