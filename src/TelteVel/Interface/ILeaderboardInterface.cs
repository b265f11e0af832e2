using System;

namespace TelteVel.Interface
{
    /// <summary>
    /// Leaderboards of the gaming platform.
    /// </summary>
    public interface ILeaderboardInterface : IGamingPlatformSystem
    {
        event Action<Leaderboard> RequestedLeaderboard;
        event Action<bool, string> SubmitScoreResult;

        void RequestForLeaderboards(string leaderboardType, LeaderboardColectionType collectionType, LeaderboardTimeSpan timeSpan);

        /// <summary>
        /// With delta the score is added to the stored one instead of replacing it.
        /// </summary>
        void SubmitScore(string leaderboardType, int score, bool delta = false);

        void ShowNativeAllLeaderboardsUi();

        void ShowNativeLeaderboradUi(string leaderboardType);
    }
}
