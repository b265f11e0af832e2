// Stand-in for Steamworks.CSteamID (Steamworks.NET): a 64-bit user id.
namespace Steamworks
{
    /// <summary>
    /// Lacks Steamworks.NET's ulong conversions, Nil, IsValid and the account-id helpers.
    /// </summary>
    public struct CSteamID : System.IEquatable<CSteamID>
    {
        public ulong m_SteamID;

        public CSteamID(ulong id) { m_SteamID = id; }

        public static bool operator ==(CSteamID a, CSteamID b) => a.m_SteamID == b.m_SteamID;
        public static bool operator !=(CSteamID a, CSteamID b) => a.m_SteamID != b.m_SteamID;
        public bool Equals(CSteamID other) => m_SteamID == other.m_SteamID;
        public override bool Equals(object other) => other is CSteamID c && c.m_SteamID == m_SteamID;
        public override int GetHashCode() => m_SteamID.GetHashCode();
        public override string ToString() => m_SteamID.ToString();
    }
}
