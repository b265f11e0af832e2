// Stand-in for Steamworks.LeaderboardScoreUploaded_t (Steamworks.NET): answer of UploadLeaderboardScore.
namespace Steamworks
{
    public struct LeaderboardScoreUploaded_t
    {
        /// <summary>1 when the upload was taken.</summary>
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        /// <summary>1 when the stored score changed.</summary>
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }
}
