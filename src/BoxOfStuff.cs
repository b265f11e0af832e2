/*
 * A pickable box that refuses interaction while its BurnPart reports burning. Each frame,
 * alt-clicking the hovered box picks it up when the hand is empty or a container is active, and a
 * burning box that is held is thrown at once. A left click opens the kitchen GUI's box window, but
 * only when nothing is held.
 */
using UnityEngine;
using LanleTix;

public class BoxOfStuff : DummyMovable
{
    #region _Instance Public Properties_

    BurnPart burnpart;

    public bool IsBurning
    {
        get
        {
            // Without a BurnPart component the box is never treated as burning.
            if (burnpart != null)
                return burnpart.IsBurning;

            return false;
        }
    }

    #endregion


    #region _Instance Public Methods_

    public override void Start()
    {
        base.Start();

        burnpart = GetComponent<BurnPart>();
    }

    public override void Update()
    {
        if (GameManager.Paused)
            return;

        if (IsHovered && JoyfulInput.GetButtonDown("AltClick") && !GUIGenericWindow.AnyWindowActive && !IsBurning)
        {
            if (Player.Me.ActiveMovable == null || Player.Me.ActiveContainer != null)
            {
                ActionsManager.Me.Pick(this);
            }
        }

        if (Player.Me.ActiveMovable != null && Player.Me.ActiveMovable == this && IsBurning)
        {
            ActionsManager.Me.Throw(this);
        }
    }

    public override void OnLeftClick()
    {
        if (GameManager.Paused)
            return;

        if (Player.Me.ActiveMovable != null)
            return;

        if (IsBurning)
            return;
        
        hideHoverWindow();

        GUIKitchen.Me.boxOfStuff.OpenWindow();

        ShowOutline(false);
    }
    #endregion
}
