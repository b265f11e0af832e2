/*
 * Checks DLC ownership through Steam, using a map from game-side DLC keys to Steam app ids.
 * Initialize creates the map empty and marks the module ready. IsDlcPurchased asks Steam only
 * about keys present in the map and returns false otherwise. Buying and restoring have empty
 * bodies, pricing returns string.Empty, and none of the callback properties is invoked here.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using TelteVel.Interface;

namespace TelteVel.Implementations.Steam
{
    internal class SteamInAppPurchases
        : IInAppPurchasesInterface
    {
        /// <summary>
        /// Initialize creates this map, so IsDlcPurchased must not be called before Initialize or
        /// it dereferences null.
        /// </summary>
        private Dictionary<string, uint> _dlcMap;

        #region Properties

        public System.Action<string> ErrorCallback { get; set; }
        public System.Action<string, bool> TransactionCallback { get; set; }
        public System.Action<bool> InAppModuleInitializeCallback { get; set; }
        public System.Action<string> DefferedPurchaseCallback { get; set; }

        public bool Initialized { get; private set; }
        #endregion Properties

        #region Public methods

        public void Initialize()
        { 
            InitializeDlcMap();
                    
            Initialized = true;
        }
        
        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        public bool IsDlcPurchased(string dlcType)
        {
            if (GamingPlatformManager.Initialized && _dlcMap.ContainsKey(dlcType))
            {
                // Asks Steam whether the DLC is installed and uses that answer as purchased.
                return SteamApps.BIsDlcInstalled(new AppId_t(GetDlcIdByDlcType(dlcType)));
            }

            return false;
        }

        public void BuyDlc(string dlcType)
        {
          
        }

        #endregion Public methods
        
        private void InitializeDlcMap()
        {
            _dlcMap = new Dictionary<string, uint>();
        }

        private uint GetDlcIdByDlcType(string dlcType)
        {
            return _dlcMap[dlcType];
        }
        public string GetCurrentPrice(string dlcType)
        {
            return string.Empty;
        }

        public void RestorePurchases()
        {
        }
    }
}
