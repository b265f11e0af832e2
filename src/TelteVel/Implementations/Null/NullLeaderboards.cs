/*
 * A leaderboard implementation that does nothing: every method returns immediately and neither
 * event is raised, so callers get no leaderboard data or submit results.
 */
using System;
using TelteVel.Interface;

namespace TelteVel.Implementations.Null
{
    internal class NullLeaderboards : ILeaderboardInterface
    {
        public void Initialize()
        {
           
        }

        public void Shutdown()
        {
           
        }

        public void FixedUpdate()
        {
           
        }

        public void RequestForLeaderboards(string leaderboardType, LeaderboardColectionType collectionType, LeaderboardTimeSpan timeSpan)
        {
           
        }

        /// <summary>
        /// Scores are discarded, and a caller waiting for SubmitScoreResult gets no reply.
        /// </summary>
        public void SubmitScore(string leaderboardType, int score, bool delta = false)
        {
           
        }

        public void ShowNativeAllLeaderboardsUi()
        {
           
        }

        public void ShowNativeLeaderboradUi(string leaderboardType)
        {
           
        }

        public event Action<Leaderboard> RequestedLeaderboard;
        public event Action<bool, string> SubmitScoreResult;
    }
}
