/*
 * Exposes a platform's subsystems through typed properties, all backed by one dictionary keyed by
 * subsystem type. A derived platform must fill Subsystems before the properties are read, and
 * until then each property returns null. Each getter looks up its key and casts with as, so an
 * entry of a different type yields null instead of throwing.
 */
using System.Collections.Generic;
using TelteVel.Interface;

namespace TelteVel
{
    public abstract class AGamingPlatformSubsystems : IGamingPlatformSubsystems
    {
        public bool _initialized = false;
        public bool _requestedStats = false;
        public bool _statsShouldBeStored = false;
        public bool _temporaryDisableAchievements = false;
        public bool _statsAndAchievementsEnable = true;

        /// <summary>
        /// Derived classes fill this. The Steam platform builds it in CreateSubsystems with all
        /// five keys.
        /// </summary>
        protected Dictionary<GamingPlatformSubsystemType, IGamingPlatformSystem> Subsystems;

        public IAchievementsInterface Achievements
        {
            get
            {
                if (Subsystems == null) return null;
                // The indexer throws KeyNotFoundException if the dictionary exists but lacks the
                // key, and the same holds for every getter below.
                return Subsystems[GamingPlatformSubsystemType.Achievements] as IAchievementsInterface;
            }
        }

        public IUserInformationInterface UserInformation
        {
            get
            {
                if (Subsystems == null) return null;
                return Subsystems[GamingPlatformSubsystemType.UserInformation] as IUserInformationInterface;
            }
        }

        public ILeaderboardInterface Leaderboards
        {
            get
            {
                if (Subsystems == null) return null;
                return Subsystems[GamingPlatformSubsystemType.Leaderboards] as ILeaderboardInterface;
            }
        }

        public IInAppPurchasesInterface InAppPurchases
        {
            get
            {
                if (Subsystems == null) return null;
                return Subsystems[GamingPlatformSubsystemType.InAppPurchases] as IInAppPurchasesInterface;
            }
        }

        public IGameSavesInterface GameSaves
        {
            get
            {
                if (Subsystems == null) return null;
                return Subsystems[GamingPlatformSubsystemType.GameSaves] as IGameSavesInterface;
            }
        }

        public void SingletonClean()
        {
        }
    }
}
