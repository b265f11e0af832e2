/// <summary>
/// Equipment that may need power; the power manager switches it off in an outage.
/// </summary>
public interface IPossibleDependOnPower
{
    bool DependOnPower { get; }

    void SwitchOff();
}
