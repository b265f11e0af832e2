// Stand-in for Steamworks.SteamClient (Steamworks.NET): holds the warning hook; no warnings are raised here.
namespace Steamworks
{
    public static class SteamClient
    {
        internal static SteamAPIWarningMessageHook_t WarningHook { get; private set; }

        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
            SteamAPI.TestIfAvailable();
            WarningHook = pFunction;
        }
    }
}
