/*
 * Clicking opens the plate checkout window of the box-of-stuff GUI, and the hover highlight shows,
 * only while the player holds no movable.
 */
using UnityEngine;

public class CheckoutPlateSpawner : Clickable
{
    public override void OnLeftClick() {
        if (Player.Me.ActiveMovable != null) return;
        hideHoverWindow();
        GUIKitchen.Me.boxOfStuff.OpenPlateCheckoutWindow();
    }

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true) {
        if (Player.Me.ActiveMovable == null)
            base.OnHover(over, beforeClick, lookForRange);
    }
}
