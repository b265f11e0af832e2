/*
 * Reacts only while the player holds a KnifeBetter: hover goes to the base class with range
 * checking forced on, and a click parks the knife on a free spawn point.
 */
using LanleTix;

public class KnifeBlockStand : WorkStand
{
    public override void OnLeftClick()
    {
        if (Player.Me.ActiveTool is KnifeBetter)
        {
            KnifeBetter knife = (KnifeBetter)Player.Me.ActiveTool;
            // The rigidbody is made kinematic before the move, so gravity and collisions stop
            // driving the knife.
            knife.PhysicsController.MoveRigidbody.isKinematic = true;
            ActionsManager.Me.Move(knife, this.GetFreeSpawnPoint());
        }
        base.OnLeftClick();
    }

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        if (Player.Me.ActiveTool is KnifeBetter)
            base.OnHover(over, beforeClick, true);
    }
}
