// Stand-in for Steamworks.LeaderboardEntry_t (Steamworks.NET): one downloaded leaderboard entry.
namespace Steamworks
{
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        /// <summary>1 is the best score.</summary>
        public int m_nGlobalRank;
        public int m_nScore;
        public int m_cDetails;
    }
}
