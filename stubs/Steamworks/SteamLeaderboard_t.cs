// Stand-in for Steamworks.SteamLeaderboard_t (Steamworks.NET): the handle of a leaderboard.
namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET's SteamLeaderboard_t, this stub implements neither IEquatable nor
    /// IComparable.
    /// </summary>
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }

        public static bool operator ==(SteamLeaderboard_t a, SteamLeaderboard_t b) => a.m_SteamLeaderboard == b.m_SteamLeaderboard;
        public static bool operator !=(SteamLeaderboard_t a, SteamLeaderboard_t b) => a.m_SteamLeaderboard != b.m_SteamLeaderboard;
        public override bool Equals(object other) => other is SteamLeaderboard_t c && c.m_SteamLeaderboard == m_SteamLeaderboard;
        public override int GetHashCode() => m_SteamLeaderboard.GetHashCode();
        public override string ToString() => m_SteamLeaderboard.ToString();
    }
}
