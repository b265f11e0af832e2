// Stand-in for Steamworks.SteamUser (Steamworks.NET): the local user's id, made from the operating system's user name.
using System;

namespace Steamworks
{
    public static class SteamUser
    {
        const ulong IndividualAccountBase = 76561197960265728UL;

        public static CSteamID GetSteamID()
        {
            SteamAPI.TestIfAvailable();
            uint hash = 2166136261;
            foreach (char c in Environment.UserName ?? string.Empty)
                hash = (hash ^ c) * 16777619;
            return new CSteamID(IndividualAccountBase + (hash & 0x7FFFFFFF));
        }
    }
}
