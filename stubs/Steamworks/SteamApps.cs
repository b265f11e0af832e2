// Stand-in for Steamworks.SteamApps (Steamworks.NET): DLC ownership; nothing is owned unless a test sets it. BIsDlcInstalled throws before SteamAPI.Init.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamApps
    {
        static readonly HashSet<uint> installed = new HashSet<uint>();

        static SteamApps()
        {
            Engine.Resetting += () => { lock (SteamDispatcher.Sync) installed.Clear(); };
        }

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            SteamAPI.TestIfAvailable();
            lock (SteamDispatcher.Sync) return installed.Contains(appID.m_AppId);
        }

        /// <summary>For tests only: marks a DLC as installed (owned) or not. Engine.Reset clears it.</summary>
        public static void TestSetDlcInstalled(AppId_t appID, bool isInstalled)
        {
            lock (SteamDispatcher.Sync)
            {
                if (isInstalled) installed.Add(appID.m_AppId);
                else installed.Remove(appID.m_AppId);
            }
        }
    }
}
