// Stand-in for Steamworks.LeaderboardScoresDownloaded_t (Steamworks.NET): answer of a leaderboard download; read the entries with GetDownloadedLeaderboardEntry.
namespace Steamworks
{
    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }
}
