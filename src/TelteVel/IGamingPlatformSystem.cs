/// <summary>
/// Life cycle shared by the platform and each of its subsystems.
/// </summary>
public interface IGamingPlatformSystem
{
    void Initialize();

    void Shutdown();

    /// <summary>
    /// Called on every physics step while the platform is initialised.
    /// </summary>
    void FixedUpdate();
}
