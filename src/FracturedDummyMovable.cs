/*
 * Provides a movable piece that is never saved, because SaveYourself returns null, and that
 * changes how picking and hovering work. When a move ends, its contains trigger is switched off
 * until the end of that frame. Clicks and hovers act on this object alone, or, when KitchenInput
 * has a positive hover range, on every movable that GetMovablesInRange gathers around it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FracturedDummyMovable : DummyMovable
{
    public int childId;

    public override MovableSave SaveYourself()
    {
        return null;
    }

    public override void OnMoveEnd(SpawnPoint to, Vector3 offset)
    {
        base.OnMoveEnd(to, offset);
        // The trigger stays off for the rest of the frame in which the move ended and is turned
        // back on at WaitForEndOfFrame.
        this.StartCoroutine(this.ResetContainsTrigger());
    }

    private IEnumerator ResetContainsTrigger()
    {
        this.PhysicsController.myContainsTrigger.enabled = false;
        yield return new WaitForEndOfFrame();
        this.PhysicsController.myContainsTrigger.enabled = true;
    }

    public override void OnLeftClick()
    {
        if (!this.IsMoving && !this.IsAttachedToMovableInHand)
        {
            var input = KitchenInput.Me;
            // Picking goes ahead only with an empty hand or while a container is active.
            if (Player.Me.ActiveMovable == null || Player.Me.ActiveContainer != null)
            {
                // Picks just this object when there is no hover range or no active container;
                // otherwise it picks the whole range around it.
                if (input.hoverRange <= 0f || Player.Me.ActiveContainer == null)
                {
                    ActionsManager.Me.Pick(this, null, null);
                }
                else
                {
                    ActionsManager.Me.Pick(GetMovablesInRange(this, input.hoverRange, input.HoverAllTypes), false);
                }
            }
        }
    }

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        if (this.IsAttachedToMovableInHand)
        {
            // While attached to the held movable, it is always forced to the un-hovered state,
            // whatever arguments are passed.
            base.OnHover(false, false, false);
            return;
        }

        if (!this.IsMoving)
        {
            var input = KitchenInput.Me;
            // Returns early when the hover state already matches and this is the last hovered
            // object, so the range list isn't rebuilt for nothing.
            if (this.IsHovered == over && input.LastHovered == this) return;
            // The range search runs only for the object actually under the cursor on enter, or the
            // last hovered one on exit. The nested calls pass lookForRange false so that
            // neighbours don't start their own searches.
            if (input.hoverRange > 0 &&
                ((over && input.CurrentHovered == this) || (!over && input.LastHovered == this)) && lookForRange)
            {
                input.hoveredRangeClickables =
                    GetMovablesInRange(this, input.hoverRange, input.HoverAllTypes).Cast<Clickable>().ToList();
                foreach (var cl in input.hoveredRangeClickables)
                {
                    cl.OnHover(over, beforeClick, false);
                }

                base.OnHover(over, beforeClick);
            }
            else
            {
                base.OnHover(over, beforeClick);
            }
        }
    }
}
