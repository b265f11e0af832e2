using System;
using System.Collections.Generic;
using System.Text;
using Steamworks;
using UnityEngine;
using TelteVel.Interface;

namespace TelteVel.Implementations.Steam
{
    /// <summary>
    /// Steam backend. Initialize starts the API and creates the subsystems, Enable registers
    /// callbacks, and FixedUpdate pumps callbacks and flushes achievement stats.
    /// </summary>
    public class SteamGamingPlatform : AGamingPlatformSubsystems, IGamingPlatformInterfaceWithSubsystems
    {
        private CGameID _gameId;

        public event Action<ConnectionState> ConnectionStateChanged;
        public bool Initialized { get; private set; }

        private SteamAPIWarningMessageHook_t _steamApiWarningMessageHook;

        public GamingPlatformType GetPlatformType()
        {
            return GamingPlatformType.Steam;
        }

        #region Public methods

        public void Initialize()
        {
            // Both checks only log; start-up goes on even when they fail.
            if (!Packsize.Test())
                Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.");

            if (!DllCheck.Test())
                Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.");

            try
            {
                // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
                // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
                // This cannot be called from a custom wrapper. If you absolutely need a custom wrapper for your DRM, talk to Valve first.

                // Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
                // remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)"
                // See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown

                if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
                {
                    // Application.Quit does not stop this method at once, so SteamAPI.Init and
                    // CreateSubsystems still run afterwards.
                    Application.Quit();
                }
            }
            catch (DllNotFoundException e)
            {
                // We catch this exception here, as it will be the first occurrence of it.
                Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e);

                Application.Quit();
            }

            // Initializes the Steamworks API.
            // If this returns false then this indicates one of the following conditions:
            // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
            // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or
            //     debugger directly then you must have a [code-inserted-as-comment]steam_appid.txt[/code-inserted-as-comment] in your game directory next to the executable, 
            //     with your App ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a 
            //     different directory you may need to relocate the [code-inserted-as-comment]steam_appid.txt[/code-inserted-as-comment] file.
            // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
            // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
            // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
            // Valve's documentation for this is located here:
            // https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
            bool isSteamInitSucceeded = SteamAPI.Init();
            if (!isSteamInitSucceeded)
            {
                Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.");

                Application.Quit();
            }
            else
            {
                // The delegate is kept in a field so the garbage collector does not collect it
                // while native Steam code still holds the hook.
                _steamApiWarningMessageHook = SteamApiDebugTextHook;
                SteamClient.SetWarningMessageHook(_steamApiWarningMessageHook);

                Initialized = true;
            }

            // Subsystems are created even when Steam failed to start, so the subsystem properties
            // are never null after Initialize; each subsystem checks the manager's Initialized
            // flag itself.
            CreateSubsystems();
        }
        
        public void Shutdown()
        {
            SteamAPI.Shutdown();
        }

        public void Enable()
        {
            // SteamUtils needs a started API, so Enable must come after a successful Initialize.
            _gameId = new CGameID(SteamUtils.GetAppID());
            RegisterCallbacks();
        }

        public void FixedUpdate()
        {
            // Steam callbacks and call results, including leaderboard results, fire only from
            // inside RunCallbacks, so this must run regularly.
            SteamAPI.RunCallbacks();

            // Only achievements are pumped here; the leaderboard FixedUpdate that flushes its
            // stats is not called from this method.
            Subsystems[GamingPlatformSubsystemType.Achievements].FixedUpdate();
        }

        /// <summary>
        /// Create userInformation, sharing and storage.
        /// </summary>
        public void CreateSubsystems()
        {
            Subsystems = new Dictionary<GamingPlatformSubsystemType, IGamingPlatformSystem>
            {
                { GamingPlatformSubsystemType.Achievements,     new SteamAchievements() },
                { GamingPlatformSubsystemType.GameSaves,        new SteamGameSaves() },
                { GamingPlatformSubsystemType.InAppPurchases,   new SteamInAppPurchases() },
                { GamingPlatformSubsystemType.Leaderboards,     new SteamLeaderboards() },
                { GamingPlatformSubsystemType.UserInformation,  new SteamUserInformation() }
            };

            // Achievements request current stats here, before RunCallbacks can deliver the
            // stats-received callback.
            Subsystems[GamingPlatformSubsystemType.Achievements].Initialize();
            Subsystems[GamingPlatformSubsystemType.InAppPurchases].Initialize();
            Subsystems[GamingPlatformSubsystemType.GameSaves].Initialize();
            Subsystems[GamingPlatformSubsystemType.Leaderboards].Initialize();
            Subsystems[GamingPlatformSubsystemType.UserInformation].Initialize();
        }

        #endregion

        #region Private methods

        private static void SteamApiDebugTextHook(int nSeverity, StringBuilder pchDebugText)
        {
            Debug.LogWarning(pchDebugText);
        }
        
        private void RegisterCallbacks()
        {
            // The returned Callback handles are not kept in any field.
            Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            Callback<UserAchievementStored_t>.Create(OnAchievementStored);
        }
        
        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            if (!GamingPlatformManager.Initialized) return;
            // Results for other app ids are ignored; this depends on Enable having set _gameId.
            if ((ulong)_gameId != pCallback.m_nGameID) return;

            if (pCallback.m_eResult == EResult.k_EResultOK)
            {
                Debug.Log("Received stats and achievements from Steam\n");
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }

        private void OnUserStatsStored(UserStatsStored_t pCallback)
        {
            if ((ulong)_gameId != pCallback.m_nGameID) return;
            
            if (pCallback.m_eResult == EResult.k_EResultOK)
            {

            }
            else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
            {
                Debug.Log("StoreStats - some failed to validate");
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                UserStatsReceived_t userStatsReceived = new UserStatsReceived_t
                {
                    m_eResult = EResult.k_EResultOK,
                    m_nGameID = (ulong)_gameId
                };
                OnUserStatsReceived(userStatsReceived);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }

        private void OnAchievementStored(UserAchievementStored_t pCallback)
        {
        }

        #endregion Private methods

        public void ReparentObjectsCreatedByPlugins(Transform parent)
        {
        }
    }
}
