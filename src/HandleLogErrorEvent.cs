/*
 * Analytics event for an error or exception log message. Initialize needs an EventData with the
 * message and stack trace, passes both through Truncate with a limit of 510, and stores them with
 * the game version under Unity Analytics and DeltaDNA names. Send forwards the record. The
 * parameterless Initialize throws.
 */
using System;
using LanleTix;
public class HandleLogErrorEvent : AnalyticsEvent, IAnalyticsEvent
{
    private AnalyticsEventData eventData;

    public void Initialize()
    {
        throw new NotSupportedException("HandleLogErrorEvent requires event data");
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

        var error = eventData.Error.Truncate(510);
        var stack = eventData.Stack.Truncate(510);

        this.eventData = new AnalyticsEventData
        {
            AnalyticsKey = "HandleLogErrorEvent",
            DeltaDNAKey = "handleLogErrorEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"log_error", "logError"}, new object[]{error}},
                    {new string[]{"log_stack", "logStack"}, new object[]{stack}},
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
        public string Error { internal get; set; }

        public string Stack { internal get; set; }
    }
}
