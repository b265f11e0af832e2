using System;

/// <summary>
/// An analytics event: built by Initialize (with or without event data), then sent.
/// </summary>
public interface IAnalyticsEvent
{
    /// <summary>
    /// Builds an event that needs no data; events that need data throw NotSupportedException.
    /// </summary>
    void Initialize();

    /// <summary>
    /// Builds the event from its data object.
    /// </summary>
    void Initialize(object value);

    /// <summary>
    /// Sends the event built last; callback runs when the service accepted it.
    /// </summary>
    void Send(AnalyticsEventType analyticsEventType = AnalyticsEventType.All, Action callback = null);
}
