/*
 * Reads the Steam user's id and display name, returning an empty string for either while
 * GamingPlatformManager is not initialized.
 */
using Steamworks;
using TelteVel.Interface;

namespace TelteVel.Implementations.Steam
{
    // Maintain:https://steamcommunity.com/dev
    internal class SteamUserInformation : IUserInformationInterface
    {
        public void Initialize()
        {
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        public string GetUserId()
        {
            if (GamingPlatformManager.Initialized)
            {
                CSteamID steamId = SteamUser.GetSteamID();

                // Returns the 64-bit Steam ID as a decimal string.
                return steamId.m_SteamID.ToString();
            }

            return string.Empty;
        }

        public string GetUserName()
        {
            if (GamingPlatformManager.Initialized)
            {
                return SteamFriends.GetPersonaName();
            }

            return string.Empty;
        }
    }
}
