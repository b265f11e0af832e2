/// <summary>
/// Whether a highlighted path still fits its target.
/// </summary>
public enum PathActualStatus
{
    Actual,
    NotActual,
    Missing
}
