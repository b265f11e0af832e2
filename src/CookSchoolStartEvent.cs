/*
 * Analytics event reporting that a cook school class started. Initialize needs an EventData with
 * the class id and adds the game version, keyed for both services. Send forwards the record and an
 * optional callback to the base dispatcher, which AnalyticsManager uses to set its per-class
 * PlayerPrefs flag.
 */
using System;

public class CookSchoolStartEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        throw new NotSupportedException("CookSchoolStartEvent requires event data");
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
            AnalyticsKey = "CookSchoolStartEvent",
            DeltaDNAKey = "cookSchoolStartEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"cook_school_id", "cookSchoolId"}, new object[]{eventData.CookSchoolId}},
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
    }
}
