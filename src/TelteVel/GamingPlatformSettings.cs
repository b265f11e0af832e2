/*
 * Defines an asset created in the editor that holds leaderboard names, DLC and achievement
 * mappings, a license key and a save file name. It is read at runtime through a lazily loaded
 * instance. Dlc and Achievement each pair a game-side key with a store-side value, and the four
 * lookup methods translate in either direction. Each lookup returns its first match, reports
 * success through the bool, and gives string.Empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TelteVel
{
    [CreateAssetMenu]
    public class GamingPlatformSettings : ScriptableObject
    {
        [Serializable]
        public class Dlc
        {
            public string gameKey;
            public string storeValue;
        }

        [Serializable]
        public class Achievement
        {
            public string gameKey;
            public string storeValue;
        }

        // Singleton in Resources
        private static GamingPlatformSettings instance;

        /// <summary>
        /// SteamLeaderboards reads these names and looks each one up on Steam at startup.
        /// </summary>
        public string[] leaderboards;
        public List<Dlc> dlc;
        public List<Achievement> achievements;

        // This key can be found in GooglePlayConsole -> Develloper Tools -> Services Interfaces -> Licensing pretend license
        [Tooltip("GooglePlayConsole > Narzędzia dla programistów > Usługi i Interfejsy API > Licencjonowanie i rozliczanie w ramach aplikacji")]
        public string LicenseKey;

        public string FileNameWithGameSaveDescriptions = "PlanarConquestMainSave";

        public static GamingPlatformSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    // Loads from a Resources folder. The result is cached only when it is
                    // non-null, so a missing asset is looked up again on every access and the
                    // property keeps returning null.
                    instance = Resources.Load("gamingPlatformSettings") as GamingPlatformSettings;
                }

                return instance;
            }
        }

        #region GetMethods

        public bool GetAchievementStoreValue(string key, out string storeValue)
        {
            // List.Find needs a non-null list. When game keys are duplicated, the first entry
            // wins.
            Achievement achievement = achievements.Find(aa => aa.gameKey == key);

            if (achievement != null)
            {
                storeValue = achievement.storeValue;

                return true;
            }

            // An out parameter must be assigned on every path, so callers should check the
            // returned bool rather than the empty string.
            storeValue = string.Empty;

            return false;
        }

        public bool GetAchievementGameKey(string value, out string gameKey)
        {
            Achievement achievement = achievements.Find(aa => aa.storeValue == value);

            if (achievement != null)
            {
                gameKey = achievement.gameKey;

                return true;
            }

            gameKey = string.Empty;

            return false;
        }

        public bool GetDlcStoreValue(string key, out string storeValue)
        {
            Dlc dlc = this.dlc.Find(aa => aa.gameKey == key);

            if (dlc != null)
            {
                storeValue = dlc.storeValue;

                return true;
            }

            storeValue = string.Empty;

            return false;
        }

        public bool GetDlcGameKey(string value, out string gameKey)
        {
            Dlc dlc = this.dlc.Find(aa => aa.storeValue == value);

            if (dlc != null)
            {
                gameKey = dlc.gameKey;

                return true;
            }

            gameKey = string.Empty;

            return false;
        }
        #endregion
    }
}
