/// <summary>
/// Which analytics service an event goes to.
/// </summary>
public enum AnalyticsEventType
{
    All,
    UnityAnalytics,
    DeltaDNA
}
