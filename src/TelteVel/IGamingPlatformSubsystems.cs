using TelteVel.Interface;

/// <summary>
/// Access to the subsystems of a gaming platform; each is null until the platform created them.
/// </summary>
public interface IGamingPlatformSubsystems
{
    IAchievementsInterface Achievements { get; }

    IUserInformationInterface UserInformation { get; }

    ILeaderboardInterface Leaderboards { get; }

    IInAppPurchasesInterface InAppPurchases { get; }

    IGameSavesInterface GameSaves { get; }
}
