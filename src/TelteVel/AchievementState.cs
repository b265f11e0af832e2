/// <summary>
/// Visibility of an achievement on the platform.
/// </summary>
public enum AchievementState
{
    Hidden,
    Revealed,
    Unlocked
}
