/// <summary>
/// Which scores a leaderboard request returns: everyone's or the user's friends'.
/// </summary>
public enum LeaderboardColectionType
{
    Public,
    Social
}
