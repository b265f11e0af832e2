using System.Collections.Generic;

namespace TelteVel.Interface
{
    /// <summary>
    /// Score is a long while the Steam entry score is an int, so every value copied from Steam
    /// fits.
    /// </summary>
    public class LeaderboardScore
    {
        public LeaderboardScore()
        {
        }

        /// User rank in leaderboard
        public int Rank { get; internal set; }

        /// User score
        public long Score { get; internal set; }

        /// Id of user Id
        public string PlayerId { get; internal set; }
    }

    /// <summary>
    /// Scores is null until it is set; the Steam backend fills it with one entry.
    /// </summary>
    public class Leaderboard
    {
        public Leaderboard()
        {
        }

        /// External Id
        public string Id { get; internal set; }

        /// Name of leaderboard
        public string Name { get; internal set; }

        /// List of score - user and score
        public List<LeaderboardScore> Scores { get; internal set; }
    }
}
