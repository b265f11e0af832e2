// Stand-in for Steamworks.SteamAPI (Steamworks.NET): start-up always succeeds (no client, no sign-in); RunCallbacks delivers queued callbacks and call results. Before Init (and after Shutdown) the interfaces' calls throw, as Steamworks.NET's do.
using System;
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

        /// <summary>What every interface call of Steamworks.NET checks first: the API must be initialised.</summary>
        internal static void TestIfAvailable()
        {
            if (!initialized) throw new InvalidOperationException("Steamworks is not initialized.");
        }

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
