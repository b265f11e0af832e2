/// <summary>
/// Equipment that heats what is on or in it.
/// </summary>
public interface IHeater
{
    /// <summary>
    /// Current heat; 0 when off.
    /// </summary>
    float Heat { get; }
}
