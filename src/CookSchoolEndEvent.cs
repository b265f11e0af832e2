/*
 * Analytics event reporting a finished cook school class. Initialize needs an EventData holding
 * the class id and the seconds spent, and adds the game version. Each value has a Unity Analytics
 * name and a DeltaDNA name, and Send hands the record to the base dispatcher. The parameterless
 * Initialize throws.
 */
using System;

public class CookSchoolEndEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        throw new NotSupportedException("CookSchoolEndEvent requires event data");
    }

    public void Initialize(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        // A payload of the wrong type becomes null here and throws InvalidCastException.
        var eventData = value as EventData;

        if (eventData == null)
        {
            throw new InvalidCastException("Incorrect cast type");
        }

        this.eventData = new AnalyticsEventData
        {
            AnalyticsKey = "CookSchoolEndEvent",
            DeltaDNAKey = "cookSchoolEndEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"cook_school_id", "cookSchoolId"}, new object[]{eventData.CookSchoolId}},
                    {new string[]{"cook_school_time", "cookSchoolTime"}, new object[]{eventData.CookSchoolTime}},
                    {new string[]{"game_version", "gameVersion"}, new object[] { VersionCheck.Version }}
                }
        };
    }

    public void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null)
    {
        SendEvent(eventData, analyticsEventType, callback);
    }

    internal class EventData
    {
        public int CookSchoolId { internal get; set; }

        public float CookSchoolTime { internal get; set; }
    }
}
