/// <summary>
/// A change the first-play tutorial applies when it starts.
/// </summary>
public interface IFirstPlaySetupElement
{
    /// <summary>
    /// True when the change has to be applied again after loading a save.
    /// </summary>
    bool ApplyAfterLoad { get; }

    void Apply();
}
