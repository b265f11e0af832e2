/// <summary>
/// Phases of a restaurant day, in the order they follow each other.
/// </summary>
public enum DayTimeType
{
    Preparation,
    Serve,
    Clean,
    EndDay
}
