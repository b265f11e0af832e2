/*
 * Answers the achievements interface with no backend behind it: unlocking, incrementing and
 * resetting do nothing, every achievement reads as locked, and neither result event is ever raised
 * here, so anything waiting on UpdateAchievementResult or LoadAchievementsDescriptionsResult gets
 * no reply. NullGamingPlatform creates one of these in its subsystem table when it initializes.
 */
using System.Collections.Generic;
using System;
using TelteVel.Interface;

namespace TelteVel.Implementations.Null
{
    internal class NullAchievements : IAchievementsInterface, IGamingPlatformSystem
    {
        #region IAchievementsInterface methods

        public event Action<bool, string> UpdateAchievementResult;
        public event Action<List<Achievement>> LoadAchievementsDescriptionsResult;

        /// <summary>
        /// Assigned only in Initialize, to false; before Initialize runs it still reads false as
        /// the bool default.
        /// </summary>
        public bool AchivementsAreEnabled { get; private set; }
        public bool TemporaryDisableAchievements { get; set; }

        #endregion

        #region IGamingPlatformSystem methods

        public void Initialize()
        {
            InitializeInternalVariables();
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        public void RequestForAchievements()
        {
        }

        public void UnlockAchievement(string achievementId)
        {
        }

        public void IncrementAchievement(string achievementId, int value, int maxValue)
        {
        }

        public void ResetAchievement(string achievementId)
        {
        }

        public void ResetAllAchievements()
        {
        }

        /// <summary>
        /// Returns false for every id, including null or empty ones, so callers treat every
        /// achievement as locked.
        /// </summary>
        public bool IsAchievementUnlocked(string achievementId)
        {
            return false;
        }

        public void ShowNativeAchievementUi()
        {
        }

        #endregion

        /// <summary>
        /// Resets both flags, so a repeated Initialize also clears a TemporaryDisableAchievements
        /// value set by a caller.
        /// </summary>
        private void InitializeInternalVariables()
        {
            AchivementsAreEnabled = false;
            TemporaryDisableAchievements = false;
        }

        public void UpdateBitStat(string name, bool value, int index, params KeyValuePair<string, int[]>[] achievements)
        {
            
        }
    }
}
