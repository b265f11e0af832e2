/// <summary>
/// Keys of the subsystems a gaming platform provides.
/// </summary>
public enum GamingPlatformSubsystemType
{
    Achievements,
    UserInformation,
    Leaderboards,
    InAppPurchases,
    GameSaves
}
