using System.Collections.Generic;

/// <summary>
/// One analytics event as both services see it: its name for each service and a table whose keys
/// and values hold the Unity Analytics entry first and, when given, the deltaDNA entry second.
/// </summary>
public class AnalyticsEventData
{
    public string AnalyticsKey { get; set; }
    public string DeltaDNAKey { get; set; }
    public Dictionary<string[], object[]> Data { get; set; }
}
