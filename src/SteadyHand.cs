/*
 * A perk whose description fills its first placeholder with the Shift button sprite.
 */
using UnityEngine;

public class SteadyHand : BasicPerk
{
    #region Public methods

    public override string GetDescription()
    {
        return string.Format(base.GetDescription(), TextIconsBank.Me.GetButtonSprite("Shift"));
    }

    #endregion Public methods
}
