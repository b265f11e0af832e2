/// <summary>
/// Connection of the game to the platform service.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}
