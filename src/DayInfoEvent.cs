/*
 * Analytics event summarising the last finished day. It takes no payload: Initialize reads
 * PlayerStats.Me.LastDay at creation time and builds a record of day number, orders received and
 * finished, daily and total fame, daily distance, daily experience, total cash and game version,
 * each keyed for Unity Analytics and DeltaDNA. The record is sent under the PlayerInfoEvent keys.
 * The payload overload of Initialize throws.
 */
using System;

public class DayInfoEvent : AnalyticsEvent, IAnalyticsEvent
{
    AnalyticsEventData eventData;

    public void Initialize()
    {
        // The values are captured here, so later changes to the day history do not alter an event
        // that has already been created.
        var dayHistory = PlayerStats.Me.LastDay;

        eventData = new AnalyticsEventData
        {
            AnalyticsKey = "PlayerInfoEvent",
            DeltaDNAKey = "playerInfoEvent",
            Data = new System.Collections.Generic.Dictionary<string[], object[]>
                {
                    {new string[]{"player_day_number", "playerDayNumber"}, new object[]{dayHistory.dayNum}},
                    {new string[]{"player_orders_received", "playerOrdersReceived"}, new object[]{dayHistory.ordersReceived}},
                    {new string[]{"player_orders_finished", "playerOrdersFinished"}, new object[]{dayHistory.ordersFinished}},
                    {new string[]{"player_daily_fame", "playerDailyFame"}, new object[]{dayHistory.dailyFame}},
                    {new string[]{"player_entire_fame", "playerEntireFame"}, new object[]{dayHistory.entireFame}},
                    {new string[]{"player_daily_distance", "playerDailyDistance"}, new object[]{dayHistory.dailyDistance}},
                    {new string[]{"player_daily_experience", "playerDailyExperience"}, new object[]{dayHistory.dailyCP}},
                    {new string[]{"player_entire_cash", "playerEntrieCash"}, new object[]{dayHistory.entireCash}},
                    {new string[]{"game_version", "gameVersion"}, new object[] { VersionCheck.Version }}
                }
        };
    }

    public void Initialize(object value)
    {
        throw new NotSupportedException("DayInfoEvent takes no event data");
    }

    public void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null)
    {
        SendEvent(eventData, analyticsEventType, callback);
    }
}
