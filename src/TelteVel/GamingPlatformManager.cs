using System;
using System.Collections;
using TelteVel;
using UnityEngine;

namespace TelteVel
{
   
   public class GamingPlatformManager : LanleTix.Singleton<GamingPlatformManager>
    {
        #region PublicInterface

        public event Action<ConnectionState> ConnectionStateChanged;

        public static TelteVel.Interface.IAchievementsInterface Achievements
        {
            get
            {
                return Me._internalImplementation.Achievements;
            }
        }

        public static TelteVel.Interface.IUserInformationInterface UserInformation
        {
            get
            {
                return Me._internalImplementation.UserInformation;
            }
        }

        public static TelteVel.Interface.ILeaderboardInterface Leaderboards
        {
            get
            {
                return Me._internalImplementation.Leaderboards;
            }
        }

        public static TelteVel.Interface.IInAppPurchasesInterface InAppPurchases
        {
            get
            {
                return Me._internalImplementation.InAppPurchases;
            }
        }

        public static TelteVel.Interface.IGameSavesInterface GameSaves
        {
            get
            {
                return Me._internalImplementation.GameSaves;
            }
        }       

        public static bool Initialized
        {
            get
            {
                return Me._internalImplementation.Initialized;
            }
        }

        public IGamingPlatformInterfaceWithSubsystems InternalImplementation
        {
            get
            {
                return _internalImplementation;
            }
        }

        public static GamingPlatformType GetPlatformType()
        {
            if (!Initialized) return GamingPlatformType.None;
            return Me._internalImplementation.GetPlatformType();
        }
        #endregion

        #region HelperPublicFields

        public bool autoInit;

        #endregion

        #region PrivateFields

        private IGamingPlatformInterfaceWithSubsystems _internalImplementation;

        #endregion

        #region Implementation

        protected override void Init()
        {
            _internalImplementation = CreateInternalImplementation();

            if (autoInit) ManuallyInit();
        }

        public void ManuallyInit()
        {
            RegisterCallbacks();

            Me._internalImplementation.Initialize();

            Me._internalImplementation.ReparentObjectsCreatedByPlugins(this.transform);
        }

        public void SingletonClean()
        {
        }

        void FixedUpdate()
        {
            if (!Initialized) return;

            Me._internalImplementation.FixedUpdate();
        }

        protected override void SingletonClose()
        {
            if (this != Me || !Initialized) return;

            Me._internalImplementation.Shutdown();
            UnregisterCallbacks();
        }

        private static IGamingPlatformInterfaceWithSubsystems CreateInternalImplementation()
        {
#if NO_PLATFORM_DEPENDENT
#elif PLATFORM_STEAM
            return new TelteVel.Implementations.Steam.SteamGamingPlatform();

#elif !UNITY_IPHONE && !UNITY_ANDROID && !UNITY_PS4 && !UNITY_XBOXONE && !UNITY_SWITCH
#elif PLATFORM_GOOGLE_PLAY
             return new TelteVel.Implementations.GooglePlay.GooglePlayGamingPlatform();
#elif (UNITY_IPHONE || UNITY_TVOS) && !NO_GPGS && !PLATFORM_STEAM && !PLATFORM_GOOGLE_PLAY
             return new TelteVel.Implementations.GameCenter.GameCenterGamingPlatform();
#else
#endif

            return new TelteVel.Implementations.Null.NullGamingPlatform();
        }

        public static void StartChildCoroutine(IEnumerator coroutineMethod)
        {
            Me.StartCoroutine(coroutineMethod);
        }

        void RegisterCallbacks()
        {
            _internalImplementation.ConnectionStateChanged += OnConnectionStateChanged;
        }

        void UnregisterCallbacks()
        {
            _internalImplementation.ConnectionStateChanged -= OnConnectionStateChanged;
        }

        void OnConnectionStateChanged(ConnectionState state)
        {
            if (ConnectionStateChanged != null) ConnectionStateChanged(state);
        }

        #endregion
    }
}
