// Stand-in for Steamworks.SteamLeaderboardEntries_t (Steamworks.NET): the handle of a downloaded set of leaderboard entries.
namespace Steamworks
{
    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }

        public override string ToString() => m_SteamLeaderboardEntries.ToString();
    }
}
