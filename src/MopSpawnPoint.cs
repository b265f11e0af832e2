/*
 * A parking spot for the mop: it highlights and accepts a drop only while the hand holds a
 * MopGrabberHand, and the drop puts the mop at a fixed world position and freezes it there.
 */
using UnityEngine;
using LanleTix;

public class MopSpawnPoint : SpawnPoint
{
    public Vector3 MopPos;
    public GameObject LookAtTarget;

    public MopSpawnPoint()
    { }

    /// <summary>
    /// Hover feedback appears only while holding a MopGrabberHand that may be dropped here.
    /// </summary>
    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        {
            if (Player.Me.ActiveMovable as MopGrabberHand != null && CheckDestination(Player.Me.ActiveMovable, this, false))
                base.OnHover(over, beforeClick, lookForRange); 
        }
    }
    public override void OnLeftClick()
    {
        // Goes on when holding a mop grabber, or with an empty hand while something already sits
        // on this point.
        if (Player.Me.ActiveMovable as MopGrabberHand != null || (spawn != null && Player.Me.ActiveMovable == null))
        {
            // Context mode with a current context and active repair mode both swallow the click.
            if (Singleton<ContextStrategyController>.Me.IsContextControllMode
                && Singleton<ContextStrategyController>.Me.IsCurrentContextMode)
            {
                return;
            }
            if (Singleton<RepairMode>.Me.IsActive)
            {
                return;
            }

            // An occupied point passes the click to the object on it, unless only one object is
            // allowed on this point.
            if (spawn != null)
            {
                if (OnlyOneObjectOnSpawnPoint)
                {
                    return;
                }
                spawn.OnLeftClick();
            }
            else if (!OwnerDisabled && Player.Me.ActiveMovable != null && CheckDestination(Player.Me.ActiveMovable, this, false))
            {
                MopGrabberHand MopGrabber = Player.Me.ActiveMovable as MopGrabberHand;
                // In the callback given to Drop, the mop is placed at MopPos in world space and
                // both the grabber's and the mop's bodies are made kinematic, so physics no longer
                // moves them; the stick is then aimed at LookAtTarget.
                Singleton<ActionsManager>.Me.Drop(this, () =>
                {
                    MopGrabber.mop.transform.position = MopPos;
                    MopGrabber.rb.isKinematic = true;
                    MopGrabber.mop.rb.isKinematic = true;
                    Mop.IsActive = false;
                    MopGrabber.mopStick.lookAtTarget=LookAtTarget;
                });
            }
        }
    }
}
