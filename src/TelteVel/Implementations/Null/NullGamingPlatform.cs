/*
 * Provides the platform that GamingPlatformManager returns when no platform-specific branch of its
 * build symbols picks another. Initialize fills the subsystem table with one no-op implementation
 * per subsystem type and only then sets Initialized, which the manager checks before forwarding
 * FixedUpdate or Shutdown. The reported platform type is None.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using TelteVel.Interface;

namespace TelteVel.Implementations.Null
{
    public class NullGamingPlatform : AGamingPlatformSubsystems, IGamingPlatformInterfaceWithSubsystems
    {
        public event Action<ConnectionState> ConnectionStateChanged;

        public bool Initialized
        {
            get;
            private set;
        }

        public GamingPlatformType GetPlatformType()
        {
            return GamingPlatformType.None;
        }

        public void Initialize()
        {
            CreateSubsystems();

            Initialized = true;
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }
        
        /// <summary>
        /// Each call replaces the whole table with fresh objects, dropping any state or event
        /// handlers the earlier ones held.
        /// </summary>
        public void CreateSubsystems()
        {
            Subsystems = new Dictionary<GamingPlatformSubsystemType, IGamingPlatformSystem>
            {
                {GamingPlatformSubsystemType.Achievements, new NullAchievements()},
                {GamingPlatformSubsystemType.GameSaves, new NullGameSaves()},
                {GamingPlatformSubsystemType.InAppPurchases, new NullInAppPurchases()},
                {GamingPlatformSubsystemType.Leaderboards, new NullLeaderboards()},
                {GamingPlatformSubsystemType.UserInformation, new NullUserInformation()}
            };
        }

        /// <summary>
        /// No-op, since this platform creates no scene objects that would need a parent.
        /// </summary>
        public void ReparentObjectsCreatedByPlugins(Transform parent)
        {
        }
    }
}
