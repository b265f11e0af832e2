// Stand-in for Steamworks.UserAchievementStored_t (Steamworks.NET): callback for each achievement StoreStats unlocked.
namespace Steamworks
{
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
    }
}
