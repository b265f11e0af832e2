/// <summary>
/// Standard achievements unlock at once; incremental ones count steps.
/// </summary>
public enum AchievementType
{
    Standard,
    Incremental
}
