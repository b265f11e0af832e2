// Stand-in for UnityEngine.Analytics.Analytics (Unity engine): events are kept in a list (nothing is sent) that the host can read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        private static readonly List<KeyValuePair<string, IDictionary<string, object>>> s_Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        static Analytics()
        {
            Engine.Resetting += () => { lock (s_Events) s_Events.Clear(); };
        }

        public static bool enabled { get; set; } = true;

        // Host access: the events recorded so far (name and a copy of the data), oldest first.
        public static IList<KeyValuePair<string, IDictionary<string, object>>> RecordedEvents
        {
            get { lock (s_Events) return s_Events.ToArray(); }
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            lock (s_Events) s_Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            return AnalyticsResult.Ok;
        }
    }
}
