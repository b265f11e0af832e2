/// <summary>
/// A condition a cook-school task or quest step waits for.
/// </summary>
public interface ICookSchoolTaskFinishCondition
{
    /// <summary>
    /// True when the condition is met.
    /// </summary>
    bool Check();
}
