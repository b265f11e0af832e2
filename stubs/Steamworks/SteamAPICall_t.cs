// Stand-in for Steamworks.SteamAPICall_t (Steamworks.NET): the handle of an asynchronous call, answered through a CallResult.
namespace Steamworks
{
    /// <summary>
    /// Unlike Steamworks.NET's SteamAPICall_t, this stub implements neither IEquatable nor
    /// IComparable.
    /// </summary>
    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }

        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall == b.m_SteamAPICall;
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) => a.m_SteamAPICall != b.m_SteamAPICall;
        public override bool Equals(object other) => other is SteamAPICall_t c && c.m_SteamAPICall == m_SteamAPICall;
        public override int GetHashCode() => m_SteamAPICall.GetHashCode();
        public override string ToString() => m_SteamAPICall.ToString();
    }
}
