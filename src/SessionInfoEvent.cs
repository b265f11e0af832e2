/*
 * Builds and sends an analytics event with session timings and the game version.
 * Initialize(object) must be called with an EventData before Send, because Send forwards whatever
 * eventData holds.
 */
using System;
using System.Collections.Generic;
using LanleTix;

public class SessionInfoEvent : AnalyticsEvent, IAnalyticsEvent
{
    private AnalyticsEventData eventData;

    public SessionInfoEvent() { }

    /// <summary>
    /// This event cannot be built without timings, so the parameterless form always throws.
    /// </summary>
    public void Initialize()
    {
        throw new NotSupportedException("SessionInfoEvent needs event data");
    }

    public void Initialize(object value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException("value");
        }
        var info = value as EventData;
        if (info == null)
        {
            throw new System.InvalidCastException("Incorrect cast type");
        }

        // Each entry pairs two key names with their values. Each timing is sent both through
        // ConvertToTimeInterval with 300 and as raw seconds, and the session time is
        // Time.realtimeSinceStartup.
        eventData = new AnalyticsEventData()
        {
            AnalyticsKey = "SessionInfoEvent",
            DeltaDNAKey = "sessionInfoEvent",
            Data = new Dictionary<string[], object[]>
            {
                { new [] { "session_time", "sessionTime" }, new object[] { ConvertToTimeInterval(UnityEngine.Time.realtimeSinceStartup, 300), UnityEngine.Time.realtimeSinceStartup } },
                { new [] { "sandbox_session_time", "sandboxSessionTime" }, new object[] { ConvertToTimeInterval(info.SandboxModeSessionTime, 300),info.SandboxModeSessionTime } },
                { new [] { "career_session_time", "careerSessionTime" }, new object[] { ConvertToTimeInterval(info.CareerModeSessionTime, 300), info.CareerModeSessionTime } },
                { new [] { "game_version", "gameVersion" }, new object[] { VersionCheck.Version } }
            }
        };
    }

    public void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null)
    {
        SendEvent(eventData, analyticsEventType, callback);
    }

    internal class EventData
    {
        public EventData() { }

        /// <summary>
        /// Setters are public but getters are internal, so only code in this assembly can read the
        /// timings back.
        /// </summary>
        public float SandboxModeSessionTime { internal get; set; }
        public float CareerModeSessionTime { internal get; set; }
    }
}
