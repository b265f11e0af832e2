// Stand-in for Steamworks.ELeaderboardUploadScoreMethod (Steamworks.NET): keep the better score or always replace it.
namespace Steamworks
{
    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2
    }
}
