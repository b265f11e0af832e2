/// <summary>
/// Clock events TimeManager raises.
/// </summary>
public enum TimeEventType
{
    NextSecond,
    NextMinute,
    NextHour,
    NextDay
}
