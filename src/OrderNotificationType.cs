/// <summary>
/// Stage of an order a notification reports.
/// </summary>
public enum OrderNotificationType
{
    New,
    NearEnd,
    Overtime,
    Cancelled
}
