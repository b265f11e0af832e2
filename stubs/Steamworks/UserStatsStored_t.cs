// Stand-in for Steamworks.UserStatsStored_t (Steamworks.NET): callback after StoreStats.
namespace Steamworks
{
    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }
}
