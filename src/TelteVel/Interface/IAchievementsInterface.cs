using System;
using System.Collections.Generic;

namespace TelteVel.Interface
{
    /// <summary>
    /// Achievements and stats of the gaming platform.
    /// </summary>
    public interface IAchievementsInterface : IGamingPlatformSystem
    {
        event Action<bool, string> UpdateAchievementResult;
        event Action<List<Achievement>> LoadAchievementsDescriptionsResult;

        bool AchivementsAreEnabled { get; }
        bool TemporaryDisableAchievements { get; set; }

        void RequestForAchievements();

        void UnlockAchievement(string achievementId);

        /// <summary>
        /// Adds value to the achievement's stat; maxValue is optional (0 means no cap given).
        /// </summary>
        void IncrementAchievement(string achievementId, int value, int maxValue = 0);

        void ResetAchievement(string achievementId);

        void ResetAllAchievements();

        bool IsAchievementUnlocked(string achievementId);

        void ShowNativeAchievementUi();

        /// <summary>
        /// Sets bit index of the flag set kept in the stats name_0, name_1 ... to forceUpdate, then
        /// unlocks each listed achievement whose expected stat values all match.
        /// </summary>
        void UpdateBitStat(string name, bool forceUpdate, int index, params KeyValuePair<string, int[]>[] achievements);
    }
}
