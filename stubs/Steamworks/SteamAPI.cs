// Stand-in for Steamworks.SteamAPI (Steamworks.NET): start-up always succeeds (no client, no sign-in); RunCallbacks delivers queued callbacks and call results.
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool initialized;

        static SteamAPI()
        {
            Engine.Resetting += () => initialized = false;
        }

        internal static bool IsInitialized => initialized;

        /// <summary>Never asks for a restart through the client.</summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;

        public static bool Init()
        {
            initialized = true;
            return true;
        }

        public static void Shutdown() => initialized = false;

        /// <summary>Delivers every callback and finished call queued since the last call (only after Init).</summary>
        public static void RunCallbacks()
        {
            if (!initialized) return;
            SteamUserStats.OnRunCallbacks();
            SteamDispatcher.RunCallbacks();
        }
    }
}
