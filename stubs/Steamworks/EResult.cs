// Stand-in for Steamworks.EResult (Steamworks.NET): result codes of the platform's calls.
namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultInvalidParam = 8
    }
}
