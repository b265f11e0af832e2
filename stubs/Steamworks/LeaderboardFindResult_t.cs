// Stand-in for Steamworks.LeaderboardFindResult_t (Steamworks.NET): answer of FindLeaderboard.
namespace Steamworks
{
    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        /// <summary>1 when found.</summary>
        public byte m_bLeaderboardFound;
    }
}
