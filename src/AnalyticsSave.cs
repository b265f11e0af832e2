/*
 * Holds analytics counters for the time and the number of orders since the last fame-level change,
 * and copies them onto AnalyticsManager.Me after a load. It writes no binary data, and its other
 * save hooks do nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AnalyticsSave : ISaveable
{
    public float RealtimeFromLastFameLevelChangeEvent, LastRealtimeFromLastFameLevelChangeEvent;
    public int OrdersCountFromLastFameLevelChangeEvent;

    public void AfterLoad()
    {
        AnalyticsManager.Me.RealtimeFromLastFameLevelChangeEvent = RealtimeFromLastFameLevelChangeEvent;
        // The sum cancels to the current Time.realtimeSinceStartup, up to float rounding. For
        // example, a saved 100 with realtime now at 5 gives 100 + (5 - 100) = 5.
        AnalyticsManager.Me.LastRealtimeFromLastFameLevelChangeEvent = LastRealtimeFromLastFameLevelChangeEvent + (Time.realtimeSinceStartup - LastRealtimeFromLastFameLevelChangeEvent);
        AnalyticsManager.Me.OrdersCountFromLastFameLevelChangeEvent = OrdersCountFromLastFameLevelChangeEvent;
    }

    public void BeforeSave()
    {
    }

    public bool BinaryData(out int id, out byte[] data)
    {
        data = null;
        id = int.MinValue;
        return false;
    }

    public void DeserializeBinary(Dictionary<int, byte[]> data)
    {
    }
}
