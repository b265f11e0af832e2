/*
 * Base class for analytics events. Create<T> builds an event with Activator and calls its
 * Initialize, with or without a payload. Subclasses pass their AnalyticsEventData to SendEvent,
 * which sends it to Unity Analytics, DeltaDNA or both, depending on AnalyticsManager's flags and
 * the requested target. Each data entry pairs a key array with a value array: index 0 feeds Unity
 * Analytics, and index 1, when present, feeds DeltaDNA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

public abstract class AnalyticsEvent
{
    protected AnalyticsEvent() { }

    public static T Create<T>() where T : IAnalyticsEvent
    {
        T instance = GetEventInstance<T>();
        instance.Initialize();

        return instance;
    }

    public static T Create<T>(object value) where T : IAnalyticsEvent
    {
        T instance = GetEventInstance<T>();
        instance.Initialize(value);

        return instance;
    }

    static T GetEventInstance<T>() where T : IAnalyticsEvent
    {
        // T must have a public parameterless constructor.
        return Activator.CreateInstance<T>();
    }

    protected void SendEvent(AnalyticsEventData eventData, AnalyticsEventType analyticsEventType = AnalyticsEventType.All,
        Action callback = null)
    {
        bool isUnityAnalyticsActive = AnalyticsManager.Me.UnityAnalyticsActive;
        bool isDeltaDNAEnabled = AnalyticsManager.Me.DeltaDNAActive;

        if (isUnityAnalyticsActive)
        {
            if (analyticsEventType == AnalyticsEventType.UnityAnalytics || analyticsEventType == AnalyticsEventType.All)
            {
                var data = GetData(eventData, AnalyticsEventType.UnityAnalytics);
                var result = Analytics.CustomEvent(eventData.AnalyticsKey, data);

                // The callback runs only when Unity Analytics returns Ok, so a DeltaDNA-only send
                // never calls it.
                if (result == AnalyticsResult.Ok && callback != null)
                {
                    callback();
                }
            }
        }

        if (isDeltaDNAEnabled)
        {
            if (analyticsEventType == AnalyticsEventType.DeltaDNA || analyticsEventType == AnalyticsEventType.All)
            {
                SendDeltaDNAEvent(eventData);
            }
        }
    }
	
    Dictionary<string, object> GetData(AnalyticsEventData eventData, AnalyticsEventType eventType)
    {
        var sourceData = eventData.Data;
        var resultData = new Dictionary<string, object>();

        if (sourceData == null || !sourceData.Any())
        {
            return resultData;
        }

        foreach (var pair in sourceData)
        {
            string key = string.Empty;
            object value = null; 

            if (eventType == AnalyticsEventType.UnityAnalytics)
            {
                key = pair.Key[0];
                value = pair.Value[0];
            }
            else
            {
                // With keys {"a", "b"} and values {1, 2}, Unity gets a=1 and DeltaDNA gets b=2. A
                // one-element value array gives both services the same value.
                key = pair.Key.Length > 1 ? pair.Key[1] : pair.Key[0];
                value = pair.Value.Length > 1 ? pair.Value[1] : pair.Value[0];
            }

            // Add throws if two entries resolve to the same key.
            resultData.Add(key, value);
        }

        return resultData;
    }

    void SendDeltaDNAEvent(AnalyticsEventData eventData)
    {
        DeltaDNA.GameEvent gameEvent = new DeltaDNA.GameEvent(eventData.DeltaDNAKey);
        var data = GetData(eventData, AnalyticsEventType.DeltaDNA);

        foreach (var pair in data)
        {
            gameEvent.AddParam(pair.Key, pair.Value);
        }

        // The event is recorded only when a DDNA instance exists; otherwise it is dropped.
        if (DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance != null)
        {
            DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.RecordEvent(gameEvent);
        }
    }

    protected int ConvertToTimeInterval(float time, int aliquot)
    {
        // Rounds time up to a whole number of aliquot-sized buckets and scales by aliquot/60 using
        // integer division. For example, time 130 with aliquot 120 gives Ceil(1.08)=2, times 2,
        // which is 4; an aliquot below 60 always gives 0.
        return (int)Mathf.Ceil(time / aliquot) * (aliquot / 60);
    }
}
