/*
 * A clickable whose click does only the base handling; its coroutine waits two end-of-frame points
 * before opening the final window for a recipe history.
 */
using System.Collections;
using UnityEngine;
using LanleTix;

public class OrderReady : Clickable
{
    public OrderReady()
    {
    }
    public override void OnLeftClick()
    {
        base.OnLeftClick();
    }

    private IEnumerator showFinal(RecipeHistory rh)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GUIKitchen.Me.finalWindow.OpenWindow(rh);
    }
}
