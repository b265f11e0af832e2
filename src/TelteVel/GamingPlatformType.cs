/// <summary>
/// The platform the game runs on; None when no platform service is used.
/// </summary>
public enum GamingPlatformType
{
    None,
    Steam
}
