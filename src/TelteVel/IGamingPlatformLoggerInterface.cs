/// <summary>
/// Extra sink for the platform log messages.
/// </summary>
public interface IGamingPlatformLoggerInterface
{
    void Log(string text);

    void LogError(string text);
}
