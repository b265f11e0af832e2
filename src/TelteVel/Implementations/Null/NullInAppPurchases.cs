/*
 * Answers the in-app purchases interface with no store: no DLC counts as bought, every price reads
 * "0", and a purchase attempt fails at once through TransactionCallback.
 */
using System;
using TelteVel.Interface;

namespace TelteVel.Implementations.Null
{
    internal class NullInAppPurchases : IInAppPurchasesInterface, IGamingPlatformSystem
    {
        public System.Action<string> ErrorCallback { get; set; }
        public System.Action<string, bool> TransactionCallback { get; set; }
        public System.Action<bool> InAppModuleInitializeCallback { get; set; }
        public System.Action<string> DefferedPurchaseCallback { get; set; }

        public bool Initialized { get; private set; }

        /// <summary>
        /// Leaves Initialized false even after this call, unlike the other no-op subsystems, and
        /// never calls InAppModuleInitializeCallback, so callers see the store as unavailable.
        /// </summary>
        public void Initialize()
        {
            Initialized = false;
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        public bool IsDlcPurchased(string dlcType)
        {
            return false;
        }
        public void BuyDlc(string dlcType)
        {
            // Reports failure synchronously, so the handler runs before BuyDlc returns; with no
            // handler set nothing happens.
            if (TransactionCallback != null) TransactionCallback(dlcType, false);
        }

        public string GetCurrentPrice(string dlcType)
        {
            return "0";
        }

        public void RestorePurchases()
        {
        }
    }
}
