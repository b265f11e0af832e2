/*
 * Sets out DLC purchase and ownership on top of IGamingPlatformSystem. Outcomes arrive through
 * settable callback properties, so assigning one replaces any handler set earlier.
 */
using System;

namespace TelteVel.Interface
{
    /// <summary>
    /// DLC ownership and purchases on the gaming platform.
    /// </summary>
    public interface IInAppPurchasesInterface : IGamingPlatformSystem
    {
        Action<string> ErrorCallback { get; set; }
        Action<string, bool> TransactionCallback { get; set; }
        Action<bool> InAppModuleInitializeCallback { get; set; }
        Action<string> DefferedPurchaseCallback { get; set; }

        bool Initialized { get; }

        bool IsDlcPurchased(string dlcType);

        void BuyDlc(string dlcType);

        string GetCurrentPrice(string dlcType);

        void RestorePurchases();
    }
}
