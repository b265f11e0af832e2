/*
 * Analytics event for a fame level change. Initialize accepts only an EventData payload and builds
 * one record: fame, fame level, cooking points, seconds and orders since the previous change,
 * whether fame rose, and the game version. Each value is listed under a Unity Analytics name and a
 * DeltaDNA name. Send passes the record to the base dispatcher; the parameterless Initialize
 * throws, so the event must be created with Create<T>(value).
 */
using System;

public class ChangeFameEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        throw new NotSupportedException("ChangeFameEvent requires event data");
    }

    public void Initialize(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        // The as-cast returns null for a payload of the wrong type, which is reported as
        // InvalidCastException, separately from the null check above.
        var eventData = value as EventData;

        if (eventData == null)
        {
            throw new InvalidCastException("Incorrect cast type");
        }

        this.eventData = new AnalyticsEventData
        {
            AnalyticsKey = "ChangeFameEvent",
            DeltaDNAKey = "changeFameEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"player_fame", "playerFame"}, new object[]{eventData.PlayerStats.fame}},
                    {new string[]{"player_fame_level", "playerFameLevel"}, new object[]{eventData.PlayerStats.fameLevel}},
                    {new string[]{"player_exp", "playerExp"}, new object[]{eventData.PlayerStats.cookingPoints}},
                    {new string[]{"player_time_from_last_fame_change_event", "playerTimeFromLastFameChangeEvent"}, new object[]{eventData.RealtimeFromLastFameLevelChangeEvent}},
                    {new string[]{"player_fame_increased", "playerFameInreased"}, new object[]{eventData.IsFameIncreased}},
                    {new string[]{"player_orders_count_from_last_fame_level", "playerOrdersCountFromLastFameLevel"}, new object[]{eventData.OrdersCountFromLastFameLevelChangeEvent}},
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
        /// <summary>
        /// The getters are internal, so code outside the assembly can fill the payload but not read
        /// it back.
        /// </summary>
        public PlayerStats PlayerStats { internal get; set; }

        public float RealtimeFromLastFameLevelChangeEvent { internal get; set; }

        public bool IsFameIncreased { internal get; set; }

        public int OrdersCountFromLastFameLevelChangeEvent { internal get; set; }
    }
}
