/*
 * A perk usable only while no mop is active, player movement is enabled and the checkout stand is
 * inactive.
 */
using UnityEngine;

public class QuickSteps : BasicPerk
{
    #region Public methods

    public bool CanUsePerk()
    {
        return Mop.IsActive == false && KitchenInput.Me.PlayerMovementEnabled && CheckoutStand.Me.isActive == false;
    }

    /// <summary>
    /// Fills the base description's {0} placeholder with the Space button sprite.
    /// </summary>
    public override string GetDescription()
    {
        return string.Format(base.GetDescription(), TextIconsBank.Me.GetButtonSprite("Space"));
    }

    #endregion Public methods
}
