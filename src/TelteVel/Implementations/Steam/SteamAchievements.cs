/*
 * Handles achievements through Steam user stats. Calls that change achievements or stats set
 * storeStats. FixedUpdate then calls StoreStats on each tick until Steam accepts it, so writes are
 * sent later rather than at the call. Except for Initialize, every method that touches Steam first
 * checks GamingPlatformManager.Initialized and otherwise does nothing or returns false.
 * UpdateBitStat packs boolean flags into numbered int stats, then unlocks each listed achievement
 * whose expected stat values all match.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using TelteVel.Interface;

namespace TelteVel.Implementations.Steam
{
    internal class SteamAchievements : IAchievementsInterface
    {
        public event Action<bool, string> UpdateAchievementResult;
        public event Action<List<Achievement>> LoadAchievementsDescriptionsResult;

        public bool AchivementsAreEnabled { get; private set; }
        public bool TemporaryDisableAchievements { set;get; }

        private bool storeStats = false;


        public void Initialize()
        {
            // Asks Steam for the user's stats; SteamGamingPlatform handles the reply as
            // UserStatsReceived_t. GetStat and GetAchievement rely on that data having arrived.
            SteamUserStats.RequestCurrentStats();
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
            // When StoreStats returns false the flag stays set, so the upload is retried on the
            // next tick.
            if (GamingPlatformManager.Initialized && storeStats) storeStats = !SteamUserStats.StoreStats();
        }

        public void UpdateBitStat(string name, bool value, int index, params KeyValuePair<string, int[]>[] achievements)
        {
            if (!GamingPlatformManager.Initialized)
            
                return;

            // An index of -1 leaves every stat untouched.
            if (index != -1)
            {
                // Each int stat holds 32 flags in stats named name_0, name_1 and so on. For
                // example, index 70 goes to stat name_2, bit 70 - 64 = 6.
                int bitsPerStat = sizeof(int) * 8;

                int statIndex = index / bitsPerStat;
                string stateName = name + "_" + statIndex.ToString();

                int indexIntoThisState = index - statIndex * bitsPerStat; // THIS MEANS THAT I CAN STORE UP TO 32 BLOCK DIFFERENT

                int value1;
                bool found = SteamUserStats.GetStat(stateName, out value1);
                // If the stat cannot be read from Steam, nothing is written and no achievement is
                // checked.
                if (found)
                {
                    value1 = LanleTix.Utils.SetBitToInt(value1, indexIntoThisState, value);
                    SteamUserStats.SetStat(stateName, value1);

                    // Each pair maps an achievement id to the whole int value expected for stat
                    // name_j at position j. Stats that cannot be read are skipped and so count as
                    // matching, which means an empty array unlocks its achievement at once.
                    for (int ii = 0; ii < achievements.Length; ii++)
                    {
                        bool areAllValuesOkForAchivement = true;
                        for (int j = 0; j < achievements[ii].Value.Length; j++)
                        {
                            int statValueForThisAchievement = 0;

                            if (SteamUserStats.GetStat(name + "_" + j.ToString(), out statValueForThisAchievement))
                            {
                                if (achievements[ii].Value[j] != statValueForThisAchievement)
                                {
                                    areAllValuesOkForAchivement = false;
                                    break;
                                }
                            }
                        }

                        if (areAllValuesOkForAchivement)
                        {
                            UnlockAchievement(achievements[ii].Key);
                        }
                    }
                }
            }
        }

        public void RequestForAchievements()
        {
            
        }

        public void UnlockAchievement(string achievementId)
        {
            if (GamingPlatformManager.Initialized)
            {
                SteamUserStats.SetAchievement(achievementId);
                storeStats = true;
            }
        }

        public void IncrementAchievement(string achievementId, int value, int maxValue)
        {
            int statValue;
            if (GamingPlatformManager.Initialized && SteamUserStats.GetStat(achievementId, out statValue))
            {
                // Adds to the stat that has the same name as the achievement; if that stat cannot
                // be read, nothing happens.
                SteamUserStats.SetStat(achievementId, statValue + value);
                storeStats = true;
            }
        }

        public void ResetAchievement(string achievementId)
        {
            if (GamingPlatformManager.Initialized)
            {
                SteamUserStats.ClearAchievement(achievementId);
                storeStats = true;
            }
        }

        public void ResetAllAchievements()
        {
            if (GamingPlatformManager.Initialized)
            {
                // The true argument resets achievements as well as stats.
                SteamUserStats.ResetAllStats(true);
                storeStats = true;
            }
        }

        public bool IsAchievementUnlocked(string achievementId)
        {
            if (GamingPlatformManager.Initialized)
            {
                bool isAchievementUnlocked;
                SteamUserStats.GetAchievement(achievementId, out isAchievementUnlocked);

                return isAchievementUnlocked;
            }

            return false;
        }

        public void ShowNativeAchievementUi()
        {
        }
    }
}
