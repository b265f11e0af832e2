// Stand-in for Steamworks.SteamFriends (Steamworks.NET): the persona name is the operating system's user name; no avatars; the overlay asked for is recorded.
using System;
using UnityEngine;

namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>The dialog last passed to ActivateGameOverlay (null if none).</summary>
        public static string LastActivatedOverlay { get; private set; }

        static SteamFriends()
        {
            Engine.Resetting += () => LastActivatedOverlay = null;
        }

        public static string GetPersonaName() => Environment.UserName;

        /// <summary>0: the user has no avatar.</summary>
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) => 0;

        public static void ActivateGameOverlay(string pchDialog) => LastActivatedOverlay = pchDialog;
    }
}
