using System;

/// <summary>
/// Equipment a broken stand switches off and locks until it is repaired.
/// </summary>
public interface IDisableOnDestruction
{
    event Action OnSwitchOn;
    event Action OnSwitchOff;

    void LockAndSwitchOff();

    void Unlock();
}
