// Stand-in for Steamworks.UserStatsReceived_t (Steamworks.NET): callback after RequestCurrentStats.
namespace Steamworks
{
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }
}
