/// <summary>
/// Video quality presets in the order of the settings switcher; Custom is its last entry (4), which
/// QualityManager also uses for a negative stored value. 3 (High) is the default.
/// </summary>
public enum QualityPresetType
{
    VeryLow = 0,
    Low = 1,
    Medium = 2,
    High = 3,
    Custom = 4
}
