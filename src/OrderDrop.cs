/*
 * A clickable that, after the base click handling, puts down the page the player holds if it is an
 * order or an order photo.
 */
using UnityEngine;
using LanleTix;

public class OrderDrop : Clickable
{
    public OrderDrop()
    {
    }

    public override void OnLeftClick()
    {

        base.OnLeftClick();

        if (Player.Me.currentPage is Order || Player.Me.currentPage is OrderPhoto)
        {
            Player.Me.DropPage();
        }
    }
}
