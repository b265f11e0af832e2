/// <summary>
/// A setup element that can run at the task's finale instead of at its start.
/// </summary>
public interface ICookSchoolTaskSetupOrFinaleElement
{
    /// <summary>
    /// True when the element is applied at the finale.
    /// </summary>
    bool AtFinale { get; }
}
