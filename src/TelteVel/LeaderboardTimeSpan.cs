/// <summary>
/// Time window of a leaderboard request.
/// </summary>
public enum LeaderboardTimeSpan
{
    Daily,
    Weekly,
    AllTime
}
