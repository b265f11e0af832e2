// Stand-in for Steamworks.SteamFriends (Steamworks.NET): the persona name is the operating system's user name; the signed-in user's large avatar is a blank placeholder image (SteamUtils holds it), others have none; the overlay asked for is recorded.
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

        public static string GetPersonaName()
        {
            SteamAPI.TestIfAvailable();
            return Environment.UserName;
        }

        /// <summary>The image handle of the user's large avatar: the placeholder for the signed-in user, 0 (no avatar) for anyone else.</summary>
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend)
        {
            SteamAPI.TestIfAvailable();
            return steamIDFriend == SteamUser.GetSteamID() ? SteamUtils.PlaceholderAvatar : 0;
        }

        public static void ActivateGameOverlay(string pchDialog)
        {
            SteamAPI.TestIfAvailable();
            LastActivatedOverlay = pchDialog;
        }
    }
}
